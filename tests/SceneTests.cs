/*
 * Tests the scene helpers. These cover SoundHelper's background track, effect pools and voice
 * ducking using generated WAV files; ResHelper's sound and effect lookup; role animation loading
 * and switching; particle sorting above a panel; background scaling; viewport fitting; a camera
 * replacement shader; and two singletons. The constructor resets the host and captures console
 * output in log, so tests can check the messages the helpers print. Dispose restores every static
 * the tests change: the console, the Resources root, the screen size, the PacketInfo pixel strings
 * and NGUITools.soundVolume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class SceneTests : IDisposable
{
	readonly string root = Resources.Root;
	readonly TextWriter con = Console.Out;
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// onScreenResize is cleared so that handlers registered in an earlier test do not run here.
	/// </summary>
	public SceneTests() { TestHost.Fresh(); Console.SetOut(log); UICamera.onScreenResize = null; }

	public void Dispose()
	{
		Console.SetOut(con);
		Resources.Root = root;
		Screen.width = 1280; Screen.height = 720;
		PacketInfo.widthPixels = PacketInfo.heightPixels = "0";
		NGUITools.soundVolume = 1f;
	}

	// Clips as WAV files under a fresh Resources root, a ResHelper and the SoundHelper of the scene.
	static SoundHelper Sound(params (string name, float secs)[] clips)
	{
		string dir = Path.Combine(Application.persistentDataPath, "res");
		Directory.CreateDirectory(Path.Combine(dir, "Sound"));
		Resources.Root = dir;
		// Each clip is written as Sound/<name>.wav under a fresh root that Resources is pointed
		// at.
		foreach (var (n, s) in clips) File.WriteAllBytes(Path.Combine(dir, "Sound", n + ".wav"), Wav(s));
		new GameObject("VelnetraSDK").AddComponent<ResHelper>();
		GameObject go = new GameObject("SoundHelper");
		// SoundHelper gets a "sourceAudio" child. Sources leaves that child out and counts only
		// the sources the helper adds.
		new GameObject("sourceAudio").AddComponent<AudioSource>().transform.parent = go.transform;
		return go.AddComponent<SoundHelper>();
	}

	static byte[] Wav(float secs)
	{
		// The WAV is 8 kHz, mono, 8-bit PCM, so n bytes equals the sample count. For example, 0.2
		// s gives 1600 bytes and a RIFF size of 1636.
		int n = (int)(8000 * secs);
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		// The fmt chunk fields are, in order: chunk size 16, PCM format 1, 1 channel, 8000 Hz,
		// 8000 bytes/s, block align 1 and 8 bits.
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
		return ms.ToArray();
	}

	static List<AudioSource> Sources(SoundHelper s)
	{
		var l = new List<AudioSource>();
		foreach (Transform t in s.transform) if (t.name != "sourceAudio") l.Add(t.GetComponent<AudioSource>());
		return l;
	}

	[Fact]
	public void SoundHelper_BackgroundLoopsSwapsAndFades()
	{
		SoundHelper s = Sound(("bg", 1f), ("bg2", 1f));
		// RePlaySound with no background source playing creates none.
		s.RePlaySound("bg", 1);
		Assert.Empty(Sources(s));
		s.PlaySound("bg", 1, 0.6f);
		Engine.RunFrames(60);
		// Type 1 plays on one looping source at the given volume.
		AudioSource back = Assert.Single(Sources(s));
		Assert.True(back.loop && back.isPlaying);
		Assert.Equal("bg", back.clip.name);
		Assert.Equal(0.6f, back.volume, 3);
		s.PlaySound("bg2", 1);
		// The clip switch and the 0.4 volume happen on the same source; no second source is added.
		s.RePlaySound("bg2", 1, 0.4f, 0.2f);
		Engine.RunFrames(20);
		Assert.Same(back, Assert.Single(Sources(s)));
		Assert.Equal("bg2", back.clip.name);
		Assert.Equal(0.4f, back.volume, 3);
		s.RePlaySound("bg", 1);
		Assert.Equal("bg", back.clip.name);
		s.SoundValBack = 0.5f;
		s.SmoothBackSound(0.2f, 0.1f);
		Engine.RunFrames(5);
		// With SoundValBack at 0.5, SmoothBackSound(0.2, 0.1) is expected to leave the volume at
		// 0.1 after five frames.
		Assert.Equal(0.1f, back.volume, 3);
		s.BackSoundEnable = false;
		// When BackSoundEnable is false, a type 1 PlaySound leaves the current clip unchanged.
		s.PlaySound("bg2", 1);
		Assert.Equal("bg", back.clip.name);
	}

	[Fact]
	public void SoundHelper_PoolsReuseFreeSourcesAndGrow()
	{
		SoundHelper s = Sound(("hit", 0.2f), ("click", 2f));
		s.PlaySound("hit", 2, 0.3f);
		// The first source is still busy, so a second one is added. The 0.3 volume argument is not
		// applied to type 2; the volume is expected to be 1.
		s.PlaySound("hit", 2);
		List<AudioSource> pool = Sources(s);
		Assert.Equal(2, pool.Count);
		Assert.True(pool[0].isPlaying && !pool[0].loop);
		Assert.Equal(1f, pool[0].volume);
		Engine.RunFrames(8);
		Assert.True(pool[0].enabled && pool[1].enabled);
		Engine.RunFrames(3);
		// The 0.2 s clips have finished by now, and finished sources are disabled, not removed.
		Assert.False(pool[0].enabled || pool[1].enabled);
		s.PlaySound("hit", 2);
		s.PlaySound("nothing", 2);
		// A free source is reused, and an unknown clip adds nothing.
		Assert.Equal(2, Sources(s).Count);
		s.PlaySound("click", 3, 0.3f);
		Assert.Equal(0.3f, Sources(s)[2].volume);
		s.SoundValOther = 0.7f;
		s.PlaySound("click", 3);
		pool = Sources(s);
		Assert.Equal(4, pool.Count);
		// Setting SoundValOther also updates the existing type 3 source that was started at 0.3.
		Assert.Equal(new[] { 0.7f, 0.7f }, new[] { pool[2].volume, pool[3].volume });
		Assert.Equal(0.7f, NGUITools.soundVolume);
		s.PlayerSoundEnable = false;
		s.OtherSoundEnable = false;
		// Once both flags are off, NGUITools.soundVolume drops to 0, and disabled types add no
		// sources.
		Assert.Equal(0f, NGUITools.soundVolume);
		s.PlaySound("click", 2);
		s.PlaySound("click", 3);
		Assert.Equal(4, Sources(s).Count);
		s.OtherSoundEnable = true;
		Assert.Equal(0.7f, NGUITools.soundVolume);
	}

	[Fact]
	public void SoundHelper_SetVoiceLowersAndRaises()
	{
		SoundHelper s = Sound(("bg", 1f), ("click", 2f));
		s.PlaySound("bg", 1);
		s.PlaySound("click", 2);
		s.PlaySound("click", 3);
		Engine.RunFrames(20);
		s.SetVoice(true);
		Engine.RunFrames(5);
		// SetVoice(true) lowers every source, and the NGUI volume, to 0.1.
		foreach (AudioSource a in Sources(s)) Assert.Equal(0.1f, a.volume, 3);
		Assert.Equal(0.1f, NGUITools.soundVolume, 3);
		s.SetVoice(false);
		Engine.RunFrames(5);
		// SetVoice(false) restores the background to 0.5 and both effects to 1.
		Assert.Equal(new[] { 0.5f, 1f, 1f }, Sources(s).ConvertAll(a => (float)Math.Round(a.volume, 3)));
	}

	[Fact]
	public void ResHelper_LoadSoundFindsClipOrNumberedSet()
	{
		Sound(("one", .1f), ("one_1", .1f), ("set_1", .1f), ("set_2", .1f), ("gap_1", .1f), ("gap_3", .1f));
		ResHelper r = ResHelper.Self;
		var set = new HashSet<string>();
		// Forty draws make it very unlikely that either of two choices is missed. "gap" always
		// gives gap_1 because the numbering stops at the missing gap_2.
		for (int i = 0; i < 40; i++) { set.Add(r.LoadSound("set").name); Assert.Equal("gap_1", r.LoadSound("gap").name); }
		Assert.Equal(new HashSet<string> { "set_1", "set_2" }, set);
		// An exact clip name wins over a numbered set.
		Assert.Equal("one", r.LoadSound("one").name);
		Assert.Null(r.LoadSound("none"));
		AudioClip extra = AudioClip.Create("one", 10, 1, 100, false);
		// The cached set win_2 and win_3 is used even though there is no win_1.
		r.LoadGameSoundFromCache(new UnityEngine.Object[] { AudioClip.Create("win_2", 10, 1, 100, false), AudioClip.Create("win_3", 10, 1, 100, false), extra });
		var got = new HashSet<UnityEngine.Object>();
		set.Clear();
		for (int i = 0; i < 40; i++) { set.Add(r.LoadSound("win").name); got.Add(r.LoadSound("one")); }
		Assert.Equal(new HashSet<string> { "win_2", "win_3" }, set);
		// After caching, "one" returns both the file clip and the cached clip over the draws.
		Assert.Equal(2, got.Count);
		Assert.Contains(extra, got);
	}

	[Fact]
	public void RoleAniHelper_LoadsRoleFromConfigAndChangesIt()
	{
		Placeholders.Register();
		Resources.Register("RoleAni/r9/r9_z_SkeletonData", new SkeletonDataAsset(RoleAniName.idle1));
		Resources.Register("RoleAni/r9/r9_Material 1", new Material(Shader.Find("Spine/Skeleton")));
		Transform parent = new GameObject("girl").transform;
		// The role is placed under parent with uniform scale 22 at the given local position, and
		// its shadow starts active.
		roleAni ani = RoleAniHelper.Self.LoadRole("10004", parent, 22f, new Vector3(0, 50, 0), false);
		Assert.Same(parent, ani.transform.parent);
		Assert.Equal(Vector3.one * 22f, ani.transform.localScale);
		Assert.Equal(new Vector3(0, 50, 0), ani.transform.localPosition);
		Assert.Equal(new Vector3(0, -1, 0), ani.tranAni.localPosition);
		Assert.Equal("10004_Material", ani.CurrMaterial.name);
		Assert.Equal("10004_SkeletonData", ani.Ani.skeletonDataAsset.name);
		GameObject shadow = ani.transform.Find("shadow").gameObject;
		Assert.True(shadow.activeSelf);
		RoleAniHelper.Self.RoleConfig.RoleAniDic["r9"] = new RoleAniItem { offset = Vector3.up, scale = Vector3.one * 2, rotation = new Vector3(0, 90, 0) };
		// ChangeRole loads the r9 assets registered above and applies the replaced config entry to
		// tranAni. With true, the shadow is expected to be hidden.
		RoleAniHelper.Self.ChangeRole(ani, "r9", true);
		Assert.Equal("r9_z_SkeletonData", ani.Ani.skeletonDataAsset.name);
		Assert.Equal("r9_Material 1", ani.CurrMaterial.name);
		Assert.Equal((Vector3.up, Vector3.one * 2), (ani.tranAni.localPosition, ani.tranAni.localScale));
		Assert.Equal(90f, ani.tranAni.localEulerAngles.y, 3);
		Assert.False(shadow.activeSelf);
		RoleAniHelper.Self.ChangeRole(ani, "nobody", false);
		// An unknown role only prints a message, which is captured in log.
		Assert.Contains("not found Role;role==nobody", log.ToString());
	}

	[Fact]
	public void RoleAni_OneShotReturnsToIdle()
	{
		Placeholders.Register();
		roleAni ani = RoleAniHelper.Self.LoadRole("10004", new GameObject("p").transform, 1f, Vector3.zero, false);
		ani.SetAnimation(0, RoleAniName.win, false);
		Engine.RunFrames(20);
		Assert.Equal(RoleAniName.win, ani.Ani.state.GetCurrent(0).Animation);
		Engine.RunFrames(20);
		Spine.TrackEntry cur = ani.Ani.state.GetCurrent(0);
		// After the one-shot "win" ends, the track returns to a looping idle1 or idle2.
		Assert.Contains(cur.Animation, new[] { RoleAniName.idle1, RoleAniName.idle2 });
		Assert.True(cur.Loop);
		ani.SetAnimation(0, "dance", false);
		Assert.Contains("not found ainName;role=10004_SkeletonData,aniname=dance", log.ToString());
		UIPanel panel = new GameObject("panel").AddComponent<UIPanel>();
		panel.sortingOrder = 4;
		RoleAniHelper.Self.SetRoleDepth(ani, panel);
		// The role renders one sorting order above the panel: 4 + 1 = 5.
		Assert.Equal(5, ani.Ani.GetComponent<MeshRenderer>().sortingOrder);
	}

	[Fact]
	public void ParticleManager_PlacesEffectAbovePanel()
	{
		Placeholders.RegisterSound();
		new GameObject("VelnetraSDK").AddComponent<ResHelper>();
		UIPanel panel = new GameObject("panel").AddComponent<UIPanel>();
		panel.sortingOrder = 3;
		Transform parent = new GameObject("parent").transform;
		parent.position = new Vector3(10, 0, 0);
		ParticlePro pro = ParticleManager.GetParticleInfo(ParticleName.bo_1, panel, parent, new Vector3(1, 2, 0));
		Assert.Same(parent, pro.Partrans.parent);
		// The effect sits at the parent's position plus the offset: (10 + 1, 0 + 2, 0).
		Assert.Equal(new Vector3(11, 2, 0), pro.Partrans.position);
		Assert.NotNull(pro.particleSystem);
		Renderer r = pro.Partrans.GetChild(0).GetComponent<Renderer>();
		Engine.Tick();
		Assert.Equal(4, r.sortingOrder);
		panel.sortingOrder = 7;
		Engine.Tick();
		// The renderer follows panel changes on each tick, always one above: 3 → 4, then 7 → 8.
		Assert.Equal(8, r.sortingOrder);
		Assert.Null(ParticleManager.GetParticleInfo((ParticleName)99, panel, parent, Vector3.zero));
		pro.DestroyThis();
		Engine.Tick();
		// Unity's overloaded == treats a destroyed object as null, which Assert.Null would not.
		Assert.True(pro.ParObj == null);
		Placeholders.Prefab("mjPrefabs/eff_hu");
		GameObject a = ResHelper.Self.GetEffect("hu");
		Assert.NotNull(a);
		// Each GetEffect call returns a new instance.
		Assert.NotSame(a, ResHelper.Self.GetEffect("hu"));
		Assert.Null(ResHelper.Self.GetEffect("none"));
	}

	[Fact]
	public void BGResize_ScalesByAspectAndOnResize()
	{
		new GameObject("UICamera").AddComponent<UICamera>();
		Transform bg = new GameObject("bg").AddComponent<BGResize>().transform;
		Engine.Tick();
		// At 1280×720 (aspect 16/9) the expected scale is x = 20·16/9 with z = 20.
		Assert.Equal(new Vector3(20f * 16 / 9, 0, 20f), bg.localScale);
		Screen.width = 1152;
		Engine.Tick();
		// At 1152×720 (aspect 1.6) the factor changes to 21.2.
		Assert.Equal(21.2f * 1.6f, bg.localScale.x, 3);
		PacketInfo.widthPixels = "1024";
		PacketInfo.heightPixels = "768";
		Screen.width = 1280;
		Engine.Tick();
		// PacketInfo's 1024×768 takes over from the screen size, giving aspect 4/3 with factor 23.
		Assert.Equal(23f * 4 / 3, bg.localScale.x, 3);
		Assert.Equal(23f, bg.localScale.z, 3);
		UnityEngine.Object.Destroy(bg.gameObject);
		Engine.Tick();
		PacketInfo.widthPixels = "0";
		Screen.width = 1152;
		Engine.Tick();
		// After the object is destroyed, a resize leaves its last scale untouched.
		Assert.Equal(23f, bg.localScale.z, 3);
	}

	[Fact]
	public void UIViewport_FitsRectAndSizeToCorners()
	{
		Camera src = new GameObject("src").AddComponent<Camera>();
		src.orthographic = true;
		UIViewport vp = new GameObject("vp").AddComponent<UIViewport>();
		vp.sourceCamera = src;
		vp.fullSize = 2f;
		Camera cam = vp.GetComponent<Camera>();
		Engine.Tick();
		// With no corners set, the camera covers the whole screen.
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
		(vp.topLeft = new GameObject("tl").transform).position = new Vector3(-40f / 9, 2.5f, 10);
		(vp.bottomRight = new GameObject("br").transform).position = new Vector3(40f / 9, -2.5f, 10);
		Engine.Tick();
		// The corners sit at half the source view's extent each way, giving rect (0.25, 0.25, 0.5,
		// 0.5) and size 1, which is fullSize 2 times the height fraction 0.5.
		Assert.Equal(new[] { 0.25f, 0.25f, 0.5f, 0.5f, 1f }, Array.ConvertAll(new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height, cam.orthographicSize }, f => (float)Math.Round(f, 4)));
	}

	[Fact]
	public void VelnetraYinzi_SetsReplacementShaderBeforeRender()
	{
		GameObject go = new GameObject("cam");
		Camera cam = go.AddComponent<Camera>();
		velnetraYinzi y = go.AddComponent<velnetraYinzi>();
		Shader sh = Shader.Find("Velnetra/Yinzi");
		// The shader field is private, so it is set through reflection.
		typeof(velnetraYinzi).GetField("shader", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(y, sh);
		Engine.Tick();
		Assert.Same(sh, cam.replacementShader);
		Assert.Equal(string.Empty, cam.replacementTag);
	}

	[Fact]
	public void GameRunObj_HidesAtStartAndShows_GameIEnKeepsFirst()
	{
		GameObject run = new GameObject("GameRunObj");
		GameRunObj g = run.AddComponent<GameRunObj>();
		Assert.Same(g, GameRunObj.Self);
		// The object deactivates itself when added, yet Self is already set.
		Assert.False(run.activeSelf);
		g.Show();
		Assert.Same(run, GameObject.Find("GameRunObj"));
		g.Hide();
		// GameObject.Find sees only active objects, so it shows whether Show and Hide took effect.
		Assert.Null(GameObject.Find("GameRunObj"));
		GameIEn first = new GameObject("a").AddComponent<GameIEn>();
		new GameObject("b").AddComponent<GameIEn>();
		// A second GameIEn does not replace the first as Self.
		Assert.Same(first, GameIEn.Self);
	}
}
