using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host: does what the engine does for the start scene, and no more. It points the settings at this
/// machine, builds the scene, runs the frame loop and prints what the screen shows.
/// Arguments: --data DIR --update-host HOST:PORT [--seconds N]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = 60f;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") Application.persistentDataPath = args[i + 1];
			else if (args[i] == "--update-host") HotVersionData.UpdateHost = args[i + 1];
			else if (args[i] == "--seconds") seconds = float.Parse(args[i + 1]);
		}
		System.IO.Directory.CreateDirectory(Application.persistentDataPath);
		bool hallLoaded = false;
		AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { if (e.LoadedAssembly.GetName().Name == "hall") hallLoaded = true; };

		Placeholders.Register();
		Scene.Build();
		VelnetraSDK sdk = VelnetraSDK.Self;
		sdk.e_Return_click += () => Console.WriteLine("e_Return_click");
		sdk.OnGamePause += rs => Console.WriteLine("OnGamePause " + rs);

		DateTime end = DateTime.Now.AddSeconds(seconds);
		string shown = null;
		int afterHall = -1;
		while (DateTime.Now < end && !Application.quitRequested)
		{
			Engine.Tick();
			shown = PrintLabels(shown);
			if (hallLoaded && afterHall < 0)
			{
				afterHall = 0;
				sdk.PlatCallUnity3d_API("{\"type\":\"hello\"}");
				Input.PressKey(KeyCode.Escape);
				Engine.SendToAll("OnApplicationPause", true);
				sdk.EnterGame("mj");
			}
			else if (afterHall >= 0 && ++afterHall == 60) sdk.EnterGame("mj");
			else if (afterHall == 120) break;
			Thread.Sleep(33);
		}
		Console.WriteLine(hallLoaded ? "hall loaded" : "hall did not load");
		return hallLoaded ? 0 : 1;
	}

	/// <summary>Prints the texts of the active labels under UIHall when they change.</summary>
	static string PrintLabels(string shown)
	{
		List<string> texts = new List<string>();
		Collect(GameObject.Find("UIHall").transform, texts);
		string now = string.Join(" | ", texts);
		if (now != shown) Console.WriteLine("[screen] " + now.Replace("\n", " "));
		return now;
	}

	static void Collect(Transform t, List<string> texts)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text)) texts.Add(label.text);
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), texts);
	}
}
