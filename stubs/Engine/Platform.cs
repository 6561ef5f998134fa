// Stand-in for the game engine's UnityEngine API (see stubs/README.md): application, screen, input, time, log, device, random, layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
		/// <summary>
		/// Always reports LinuxPlayer, whatever the host. Unity reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static bool quitRequested { get; set; }
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are settable fixed values here. In Unity they are read-only and report
		/// the real window or display size.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
		/// <summary>Host: GetKeyDown(k) is true during the next Tick.</summary>
		public static void PressKey(KeyCode k) { lock (next) next.Add(k); }
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
		internal static void BeginFrame() { down.Clear(); lock (next) { down.UnionWith(next); next.Clear(); } }
		internal static void EndFrame() => down.Clear();
	}

	public static class Time
	{
		internal static double timeD;
		public static float time => (float)timeD;
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { timeD += dt; deltaTime = dt; frameCount++; Input.BeginFrame(); }
		internal static void Reset() { timeD = 0; deltaTime = 0; frameCount = 0; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.WriteLine("[Error] " + message);
		public static void LogException(Exception e) => Console.WriteLine("[Error] " + e);
	}

	public static class SystemInfo
	{
		static string id;
		/// <summary>SHA-1 (hex) of the machine id: stable per machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id != null) return id;
				string src = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(src))).ToLowerInvariant();
			}
		}
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>Integer in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "2d", "3d", "GameUI" };
		/// <summary>Layer number of a name in the stand-in's fixed table, -1 if unknown.</summary>
		public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
	}
}
