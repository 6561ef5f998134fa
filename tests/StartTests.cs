/*
 * Boots the program against a local HTTP server and checks the start path end to end: the loading
 * screen's texts, the hot-update results reported through updateOver, the hall and mj modules
 * loading, and the SDK's input, pause and focus handling. Served builds a throwaway server folder,
 * and Boot restarts the engine on a data folder. Console output is captured for the whole test, so
 * Out is how the tests see what the game modules did.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
	/// <summary>
	/// The real console writer, kept so Dispose can put it back after each test.
	/// </summary>
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();
	string Out { get { lock (log) return log.ToString(); } }

	public StartTests() { Console.SetOut(TextWriter.Synchronized(log)); }

	public void Dispose() { Console.SetOut(console); }

	/// <summary>
	/// Copies every config JSON from the build output, plus the hall and mj assemblies under dll,
	/// into a new temp folder, so tests can change the served files freely.
	/// </summary>
	static string Served()
	{
		string dir = Path.Combine(Path.GetTempPath(), "velnetra-tests", Guid.NewGuid().ToString("N")), b = AppContext.BaseDirectory;
		Directory.CreateDirectory(Path.Combine(dir, "config"));
		Directory.CreateDirectory(Path.Combine(dir, "dll"));
		foreach (string f in Directory.GetFiles(Path.Combine(b, "Resources", "config"), "*.json"))
			File.Copy(f, Path.Combine(dir, "config", Path.GetFileName(f)));
		foreach (string g in new[] { "hall", "mj" })
			File.Copy(Path.Combine(b, g + ".dll"), Path.Combine(dir, "dll", g + ".dll"));
		return dir;
	}

	// A start of the program on that data folder: a new scene; returns the updateOver record.
	static List<string> Boot(string data, int port)
	{
		Engine.Reset();
		// Sets Loading's private static self to null, so the new scene's loading screen is not one
		// cached by an earlier Boot.
		typeof(Loading).GetField("self", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Application.persistentDataPath = data;
		HotVersionData.UpdateHost = "127.0.0.1:" + port;
		Placeholders.Register();
		Scene.Build();
		List<string> over = new List<string>();
		// Each outcome is stored as group:result, e.g. config:verUpdate, in arrival order.
		VelnetraRes.Self.updateOver += (g, t) => over.Add(g + ":" + t);
		return over;
	}

	static string Label(string path)
	{
		return GameObject.Find("UIHall/Camera/Loading/root/info/" + path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void StartLoadsHallShowsLoadingAndEntersGame()
	{
		string served = Served();
		int port = TestHost.FreePort();
		Server.HttpServer srv = Server.HttpServer.Start(port, served);
		try
		{
			Screen.width = 1080;
			Screen.height = 720;
			List<string> over = Boot(TestHost.Fresh(), port);
			// The width changes only after Boot, so this shows manualHeight was fixed from the
			// 1080x720 screen when the scene was built.
			Screen.width = 1280;
			Assert.Equal(870, GameObject.Find("UIHall").GetComponent<UIRoot>().manualHeight);
			Engine.Tick();
			HashSet<string> texts = new HashSet<string>();
			// Drives the engine until done holds or the limit of 20 runs out, sampling the loading
			// text on every check so short-lived stage texts are caught.
			Func<Func<bool>, bool> run = done => Engine.RunUntil(() => { texts.Add(Label("text")); return done(); }, 20);
			Assert.True(run(() => Out.Contains("hall.GameSDK.LoadGame ran")));
			// Config and hall update at start; mj is untouched until EnterGame.
			Assert.Equal(new[] { "config:verUpdate", "hall:verUpdate" }, over);
			Assert.Contains("[TalkingDataGA] OnStart", Out);

			Config.PublishConfig pub = Config.publicConfig;
			Assert.NotEmpty(pub.healthTip);
			Assert.Equal(pub.healthTip, Label("publishContent/healthTipLb"));
			for (int i = 0; i < 4; i++)
				Assert.Equal(pub.publishContentArr[i], Label("publishContent/publishContentLb" + i));
			// n counts the served config files; the last resource-file text shows the finished
			// count, e.g. with 5 files it ends in （5/5）.
			int n = Directory.GetFiles(Path.Combine(served, "config")).Length;
			Assert.Contains(texts, t => t.StartsWith("正在更新配置文件"));
			Assert.Contains(texts, t => t.StartsWith("正在更新资源列表"));
			Assert.Contains(texts, t => t.StartsWith("正在更新资源文件") && t.EndsWith("（" + n + "/" + n + "）"));

			VelnetraSDK sdk = VelnetraSDK.Self;
			List<(float at, string text)> ticks = new List<(float, string)>();
			sdk.OnTimeTickCount += () => ticks.Add((Time.time, Label("text")));
			// Ticks until three OnTimeTickCount events arrive or 200 ticks pass; the gap between
			// the second and third must be about one second, and each tick shows a different text.
			for (int i = 0; i < 200 && ticks.Count < 3; i++) Engine.Tick();
			Assert.InRange(ticks[2].at - ticks[1].at, 1f, 1.1f);
			Assert.Equal(3, ticks.Select(t => t.text).Distinct().Count());
			Assert.Contains(Label("tips"), Global_Variable.loadingTips.dict.Values);

			Assert.Equal("", VelnetraSDK.CallPlatform_API("com.x", 1, "{}"));
			sdk.PlatCallUnity3d_API("{\"k\":1}");
			Assert.Contains("hall.GameSDK.PlatCallU3d got: {\"k\":1}", Out);

			int back = 0, paused = -1;
			sdk.e_Return_click += () => back++;
			sdk.OnGamePause += s => paused = s;
			// With texit not "1", Escape only raises e_Return_click; with "1" it requests quit and
			// the counter stays at 1. Both texit and quitRequested are reset so later steps don't
			// quit.
			Input.PressKey(KeyCode.Escape);
			Engine.Tick();
			Assert.Equal((1, false), (back, Application.quitRequested));
			PacketInfo.texit = "1";
			Input.PressKey(KeyCode.Escape);
			Engine.Tick();
			PacketInfo.texit = "0";
			Assert.Equal((1, true), (back, Application.quitRequested));
			Application.quitRequested = false;
			Engine.SendToAll("OnApplicationPause", true);
			Assert.Equal(0, paused);
			// at marks the log length, so only output from regaining focus is checked: it must log
			// OnStart and no OnEnd.
			int at = Out.Length;
			Engine.SendToAll("OnApplicationFocus", true);
			Assert.Contains("OnStart", Out.Substring(at));
			Assert.DoesNotContain("OnEnd", Out.Substring(at));

			// sys_status is ROLETOGAME only around ShowLoading, so the entering-game text comes
			// from that status alone.
			SYSTEMSTATUS was = Global_Variable.sys_status;
			Loading.Self.Hide();
			Global_Variable.sys_status = SYSTEMSTATUS.ROLETOGAME;
			Loading.Self.ShowLoading();
			Global_Variable.sys_status = was;
			Assert.True(Loading.Visible);
			Assert.StartsWith("正在进入游戏", Label("text"));

			sdk.EnterGame("mj");
			Assert.StartsWith("正在检查资源更新", Label("text"));
			Assert.True(run(() => Out.Contains("mj.GameSDK.LoadGame ran")));
			Assert.Equal("mj:verUpdate", over.Last());
			// A second EnterGame unloads and reloads mj; three parts after the split means two
			// loads, and the last record becomes verHaveUpdate.
			sdk.EnterGame("mj");
			Assert.True(run(() => Out.Split("mj.GameSDK.LoadGame ran").Length == 3));
			Assert.Contains("mj.GameSDK.UnLoadGame ran", Out);
			Assert.Equal("mj:verHaveUpdate", over.Last());
		}
		finally { srv.Stop(); }
	}

	/// <summary>
	/// Serves broken hot-update data: config requests and unknown paths get unparsable JSON,
	/// hot_ver.php announces version 7 with a URL template back to this listener, mj_7.json lists
	/// mj/a.txt with the SHA-1 of "good" and size 4, and a.txt returns a body of the same length
	/// whose hash differs.
	/// </summary>
	static HttpListener BrokenList(int port)
	{
		HttpListener l = new HttpListener();
		l.Prefixes.Add("http://127.0.0.1:" + port + "/");
		l.Start();
		Task.Run(async () =>
		{
			while (l.IsListening)
				try
				{
					// A failed request, including the one pending when the listener closes, is
					// dropped; the loop ends once IsListening is false.
					HttpListenerContext c = await l.GetContextAsync();
					string p = c.Request.Url.PathAndQuery, body = p.Contains("hottype=config") ? "{broken" : p.Contains("hot_ver.php") ? "{\"ver\":\"7\",\"url\":\"http://127.0.0.1:" + port + "/{0}/{1}\"}"
						: p.EndsWith("mj_7.json") ? "{\"v\":7,\"h\":\"x\",\"r\":{\"mj/a.txt\":{\"h\":\"" + Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("good"))) + "\",\"s\":4}}}" : p.EndsWith("a.txt") ? "evil" : "{broken";
					c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
					c.Response.Close();
				}
				catch { }
		});
		return l;
	}

	[Fact]
	public void HotUpdateSyncsFilesAndEndsEachWay()
	{
		string served = Served(), data = TestHost.Fresh(), mj = Path.Combine(served, "mj");
		Directory.CreateDirectory(mj);
		File.WriteAllText(Path.Combine(mj, "a.txt"), "a1");
		File.WriteAllText(Path.Combine(mj, "b.txt"), "b");
		int port = TestHost.FreePort();
		Server.HttpServer srv = Server.HttpServer.Start(port, served);
		List<string> over = null;
		// Boots again on the same data folder, waits for config and hall, and enters mj when a
		// third result is wanted. port is captured, so reassigning it later points the next boot
		// elsewhere.
		Func<string[], List<string>> start = want =>
		{
			over = Boot(data, port);
			Engine.RunUntil(() => over.Count == 2, 20);
			if (want.Length > 2)
			{
				VelnetraSDK.Self.EnterGame("mj");
				Engine.RunUntil(() => over.Count == 3, 20);
			}
			Assert.Equal(want, over);
			return over;
		};
		try
		{
			start(new[] { "config:verUpdate", "hall:verUpdate", "mj:verUpdate" });
			// Files are stored with Base64 SHA-1 and byte size: "a1" gives s 2.
			VersionInfo loc = ResManage.Self.GetLocalVersion("mj");
			Assert.Equal(Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("a1"))), loc.r["mj/a.txt"].h);
			Assert.Equal(2, loc.r["mj/a.txt"].s);
			Assert.Equal(srv.Hot.VersionInfo("mj")["h"], loc.h);
			Assert.Equal("b", File.ReadAllText(Path.Combine(data, "mj", "b.txt")));

			File.WriteAllText(Path.Combine(mj, "a.txt"), "a22");
			File.Delete(Path.Combine(mj, "b.txt"));
			File.WriteAllText(Path.Combine(mj, "c.txt"), "c");
			// A directory where c.txt must go makes the mj sync end in verErr; once it is removed,
			// the next start completes the update.
			Directory.CreateDirectory(Path.Combine(data, "mj", "c.txt"));
			start(new[] { "config:verSame", "hall:verSame", "mj:verErr" });
			Directory.Delete(Path.Combine(data, "mj", "c.txt"));
			start(new[] { "config:verSame", "hall:verSame", "mj:verUpdate" });
			Assert.Equal("a22", File.ReadAllText(Path.Combine(data, "mj", "a.txt")));
			Assert.False(File.Exists(Path.Combine(data, "mj", "b.txt")));
			Assert.Equal(new[] { "dll/mj.dll", "mj/a.txt", "mj/c.txt" }, ResManage.Self.GetLocalVersion("mj").r.Keys.OrderBy(k => k));
			Assert.Equal(srv.Hot.VersionInfo("mj")["v"], ResManage.Self.GetLocalVersion("mj").v);

			// With mj gone from the server, verZero deletes its local files and mj_ver.json.
			Directory.Delete(mj, true);
			File.Delete(Path.Combine(served, "dll", "mj.dll"));
			start(new[] { "config:verSame", "hall:verSame", "mj:verZero" });
			Assert.False(File.Exists(Path.Combine(data, "mj", "a.txt")) || File.Exists(Path.Combine(data, "dll", "mj.dll")));
			Assert.False(File.Exists(Path.Combine(data, "mj_ver.json")));

			// With the server down both groups report verHotErr, yet hall still loads again within
			// 5.
			srv.Stop();
			int halls = Out.Split("hall.GameSDK.LoadGame ran").Length;
			start(new[] { "config:verHotErr", "hall:verHotErr" });
			Assert.True(Engine.RunUntil(() => Out.Split("hall.GameSDK.LoadGame ran").Length > halls, 5));

			// The new port sends this boot to the broken listener: config fails at the hot step,
			// hall and mj end in verErr, and a.txt with the wrong hash is never written.
			port = TestHost.FreePort();
			HttpListener broken = BrokenList(port);
			start(new[] { "config:verHotErr", "hall:verErr", "mj:verErr" });
			Assert.False(File.Exists(Path.Combine(data, "mj", "a.txt")));
			broken.Close();
		}
		finally { srv.Stop(); }
	}
}
