/*
 * Exercises the table pieces that ResHelper hands out: mahjong tiles, full and mini cards, the
 * desk-sweeping effect and the table camera. Each test starts from a fresh engine with table
 * placeholders registered. It takes pieces from ResHelper.Self, advances frames with
 * Engine.RunFrames, and then reads sprites, transforms and raised events. Sprite and Spr look
 * under a piece's root child, and Near compares vectors within 0.001.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TableTests
{
	/// <summary>
	/// ResHelper sits on an object named VelnetraSDK, which CameraScene later finds by that name to
	/// add the SDK component.
	/// </summary>
	static void Setup() { TestHost.Fresh(); Placeholders.RegisterTable(); new GameObject("VelnetraSDK").AddComponent<ResHelper>(); }
	static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 1e-3f, want + " != " + got);
	static string Sprite(Component c, string child) => c.transform.Find("root/" + child).GetComponent<UISprite>().spriteName;
	static UISprite Spr(Component c, string child) => c.transform.Find("root/" + child).GetComponent<UISprite>();

	/// <summary>
	/// The cases pin the suit boundaries: 7 is suit 1 and 8 suit 2, 18 is 2 and 19 is 3, 30 and 40
	/// are 4, 41 gives 0, and -3 still gives 1. In each case the face mesh is named after the
	/// value.
	/// </summary>
	[Theory]
	[InlineData(-3, 1)] [InlineData(7, 1)] [InlineData(8, 2)] [InlineData(18, 2)] [InlineData(19, 3)] [InlineData(30, 4)] [InlineData(40, 4)] [InlineData(41, 0)]
	public void TileSuitAndMeshFollowValue(int val, int suit)
	{
		Setup();
		Majiang mj = ResHelper.Self.GetMajiang();
		mj.PaiVal = (sbyte)val;
		Assert.Equal(suit, mj.Huase);
		Assert.Equal(val.ToString(), mj.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh.name);
	}

	[Fact]
	public void TileFlagsLayersColoursAndReset()
	{
		Setup();
		Majiang mj = ResHelper.Self.GetMajiang();
		Transform face = mj.transform.GetChild(0);
		mj.To3D = true;
		mj.PaiVal = 12;
		// A value in the first list gives suit 5 and shows flg1 on the 3d layer while To3D is set.
		// A value in the second list gives suit 6, hides flg1 and shows flg0, and To2D then moves
		// its mark to the 2d layer.
		mj.SetLaizi(new List<sbyte> { 12 }, null);
		Assert.Equal(5, mj.Huase);
		GameObject lai = face.Find("flg1(Clone)").gameObject;
		Assert.True(lai.activeSelf);
		Assert.Equal(LayerMask.NameToLayer("3d"), lai.transform.GetChild(0).gameObject.layer);
		mj.SetLaizi(null, new List<sbyte> { 12 });
		Assert.Equal(6, mj.Huase);
		Assert.False(lai.activeSelf);
		Assert.True(face.Find("flg0(Clone)").gameObject.activeSelf);
		mj.To2D = true;
		Assert.Equal(LayerMask.NameToLayer("2d"), face.Find("flg0(Clone)/mark").gameObject.layer);

		// Colour, turn and select change the face's material, its rotation and a -0.06 z offset.
		// Hiding the tile undoes all of these and also zeroes the value and clears EventsEnable.
		mj.SetColor(MjColor.select);
		Assert.Equal("select", face.GetComponent<Renderer>().sharedMaterial.name);
		mj.TurnRound = true;
		Assert.True(face.localRotation == Quaternion.Euler(0, 0, -90));
		mj.ISelected = true;
		Near(new Vector3(0, 0, -0.06f), face.localPosition);
		mj.EventsEnable = true;
		mj.Visible = false;
		Assert.False(mj.gameObject.activeSelf);
		Assert.Equal(0, mj.PaiVal);
		Assert.False(mj.ISelected || mj.TurnRound || mj.EventsEnable);
		Assert.Equal("normal", face.GetComponent<Renderer>().sharedMaterial.name);
		Assert.Equal(Vector3.zero, face.localPosition);
		Assert.True(face.localRotation == Quaternion.Euler(0, -180, 90));
	}

	[Fact]
	public void TileMovesAndAnimates()
	{
		Setup();
		Majiang mj = ResHelper.Self.GetMajiang();
		// Only the first LocalPos is kept as home: MoveBack returns to (1,0,0), not (9,9,9), and
		// restores a scale of one.
		mj.LocalPos = new Vector3(1, 0, 0);
		mj.LocalPos = new Vector3(9, 9, 9);
		// Duration 0 snaps; 0.5 tweens, so after three frames y lies between 2 and 4.
		mj.MoveTo(new Vector3(0, 2, 0), 0);
		Near(new Vector3(0, 2, 0), mj.transform.localPosition);
		mj.MoveTo(new Vector3(0, 4, 0), 0.5f);
		Engine.RunFrames(3);
		Assert.InRange(mj.transform.localPosition.y, 2.1f, 3.9f);
		Engine.RunFrames(15);
		Near(new Vector3(0, 4, 0), mj.transform.localPosition);
		mj.transform.localScale = new Vector3(2, 2, 2);
		mj.MoveBack(0.2f);
		Engine.RunFrames(10);
		Near(new Vector3(1, 0, 0), mj.transform.localPosition);
		Near(Vector3.one, mj.transform.localScale);

		Animation ani = mj.GetComponent<Animation>();
		// When the animation finishes, the component is disabled and its time is left at 0.5.
		mj.PlayAni(MjAni.mjDaopai, true);
		Assert.True(ani.enabled && ani.isPlaying);
		Engine.RunFrames(20);
		Assert.False(ani.enabled);
		Assert.Equal(0.5f, ani[MjAni.mjDaopai.ToString()].time);
	}

	/// <summary>
	/// Way codes: press down, hover in and drag over give 1; press up, hover out and drag out give
	/// 2; click and drop give 0. Each message fires eventPai exactly once, passing the tile itself.
	/// </summary>
	[Theory]
	[InlineData("OnPress", true, 1)] [InlineData("OnPress", false, 2)] [InlineData("OnClick", null, 0)] [InlineData("OnHover", true, 1)]
	[InlineData("OnHover", false, 2)] [InlineData("OnDragOut", null, 2)] [InlineData("OnDragOver", null, 1)] [InlineData("OnDrop", null, 0)]
	public void TileMessagesReachEventPai(string msg, object arg, int way)
	{
		Setup();
		Majiang mj = ResHelper.Self.GetMajiang();
		var got = new List<int>();
		mj.eventPai += (m, w) => { Assert.Same(mj, m); got.Add(w); };
		mj.gameObject.SendMessage(msg, arg);
		Assert.Equal(new[] { way }, got);
	}

	[Fact]
	public void MiniCardShowsFaceBackAndDepth()
	{
		Setup();
		PokerMini pk = ResHelper.Self.GetPokerMini();
		// A queen of hong uses the 12-red value sprite at 28x30 and depths 16 to 18. A joker
		// switches to the 15 sprite at 18x52. The third call shows the back, disables the value
		// sprite and reports v_Back.
		pk.Show(5, PK_Hua.h_Hong, PK_Val.v_Q, 2);
		Assert.Equal(new[] { "face", "12-red", "hong" }, new[] { Sprite(pk, "back"), Sprite(pk, "paival"), Sprite(pk, "dahua") });
		Assert.Equal(new[] { 16, 17, 18, 28, 30 }, new[] { Spr(pk, "back").depth, Spr(pk, "paival").depth, Spr(pk, "dahua").depth, Spr(pk, "paival").width, Spr(pk, "paival").height });
		pk.Show(9, PK_Hua.h_Daw, PK_Val.v_JOKER, 0);
		Assert.Equal(new[] { "15", "dwang" }, new[] { Sprite(pk, "paival"), Sprite(pk, "dahua") });
		Assert.Equal(new[] { 18, 52 }, new[] { Spr(pk, "paival").width, Spr(pk, "paival").height });
		pk.Show(0, PK_Hua.h_Hei, PK_Val.v_3, 1);
		Assert.Equal("back", Sprite(pk, "back"));
		Assert.False(Spr(pk, "paival").enabled);
		Assert.Equal(PK_Val.v_Back, pk.Paival);
		pk.Hide();
		Assert.False(pk.Visible);
	}

	[Fact]
	public void CardMarksSelectsAndTakesEvents()
	{
		Setup();
		Poker pk = ResHelper.Self.GetPoker();
		// An ace shows value 1 with both suit sprites. A small joker hides xiaohua and makes the
		// value sprite 160 high, and the laizi suit uses the lai sprite.
		pk.Show(3, PK_Hua.h_Cao, PK_Val.v_A, 1);
		Assert.Equal(new[] { "face1", "1", "cao", "cao" }, new[] { Sprite(pk, "back"), Sprite(pk, "paival"), Sprite(pk, "dahua"), Sprite(pk, "xiaohua") });
		Assert.Equal(new[] { 8, 13, 50 }, new[] { Spr(pk, "back").depth, Spr(pk, "cover").depth, Spr(pk, "paival").width });
		pk.Show(3, PK_Hua.h_Xiaow, PK_Val.v_joker);
		Assert.False(Spr(pk, "xiaohua").enabled);
		Assert.Equal(160, Spr(pk, "paival").height);
		pk.Show(3, PK_Hua.h_Laizi, PK_Val.v_3);
		Assert.Equal(new[] { "3", "lai" }, new[] { Sprite(pk, "paival"), Sprite(pk, "dahua") });
		pk.IsMarked = true;
		pk.SetDizhu(true);
		Assert.True(Spr(pk, "cover").enabled && Spr(pk, "flgdz").enabled);
		// Selecting raises both the root and the collider centre by 30; SelectBack clears the flag
		// at once and lowers them over time.
		pk.IsSelected = true;
		Near(new Vector3(0, 30, 0), pk.transform.Find("root").localPosition);
		Near(new Vector3(0, 30, 0), pk.GetComponent<BoxCollider>().center);
		pk.SelectBack(0.2f);
		Assert.False(pk.IsSelected);
		Engine.RunFrames(10);
		Near(Vector3.zero, pk.transform.Find("root").localPosition);
		Near(Vector3.zero, pk.GetComponent<BoxCollider>().center);
		pk.Init();
		Assert.False(Spr(pk, "cover").enabled || Spr(pk, "flgdz").enabled || pk.IsMarked);

		// Card codes differ from the tile's: click 0, press down 1, press up 3, drag over 2.
		var got = new List<int>();
		pk.onPokerClick += (p, w) => got.Add(w);
		pk.gameObject.SendMessage("OnClick");
		pk.gameObject.SendMessage("OnPress", true);
		pk.gameObject.SendMessage("OnPress", false);
		pk.gameObject.SendMessage("OnDragOver", pk.gameObject);
		Assert.Equal(new[] { 0, 1, 3, 2 }, got);
	}

	[Fact]
	public void CardMoveFormsTweenOrSnap()
	{
		Setup();
		PokerMini pk = ResHelper.Self.GetPokerMini();
		// Move has four forms: a snap with duration 0, a tween between two positions, a tween of
		// position and scale together, and a move to another transform's world position that also
		// returns scale from 2 to one.
		pk.Move(new Vector3(5, 0, 0), 0);
		Near(new Vector3(5, 0, 0), pk.transform.localPosition);
		pk.Move(Vector3.zero, new Vector3(0, 10, 0), 0.3f);
		Engine.RunFrames(2);
		Assert.InRange(pk.transform.localPosition.y, 0.5f, 9.5f);
		Engine.RunFrames(10);
		Near(new Vector3(0, 10, 0), pk.transform.localPosition);
		pk.Move(Vector3.zero, Vector3.one, Vector3.one, new Vector3(2, 2, 2), 0.2f);
		Engine.RunFrames(8);
		Near(Vector3.one, pk.transform.localPosition);
		Near(new Vector3(2, 2, 2), pk.transform.localScale);
		Transform to = new GameObject("to").transform;
		to.position = new Vector3(3, 3, 3);
		pk.Move(pk.transform, to, 0.2f);
		Engine.RunFrames(8);
		Near(to.position, pk.transform.position);
		Near(Vector3.one, pk.transform.localScale);
	}

	[Fact]
	public void ClearDeskSweepsThenReturns()
	{
		TestHost.Fresh();
		GameObject desk = new GameObject("desk");
		// ClearDesk is added while the desk is inactive, so Unity runs its Awake at
		// SetActive(true), after the four pushers already sit 5 units out on each side.
		desk.SetActive(false);
		float[,] at = { { 0, -5 }, { 5, 0 }, { 0, 5 }, { -5, 0 } };
		for (int i = 0; i < 4; i++)
		{
			GameObject p = new GameObject("push" + i);
			p.transform.parent = desk.transform;
			p.transform.localPosition = new Vector3(at[i, 0], 0, at[i, 1]);
			p.AddComponent<Rigidbody>().useGravity = false;
		}
		ClearDesk cd = desk.AddComponent<ClearDesk>();
		desk.SetActive(true);
		Transform p0 = desk.transform.Find("push0"), p1 = desk.transform.Find("push1");
		// Mid-sweep, push0 has moved from z -5 toward the centre and push1 is stretched along z.
		// After 110 frames in all, both are back at their start positions and stay there.
		cd.Clear();
		Engine.RunFrames(30);
		Assert.InRange(p0.localPosition.z, -4.5f, -3.5f);
		Assert.InRange(p1.localScale.z, 6f, 8f);
		Engine.RunFrames(80);
		Near(new Vector3(0, 0, -5), p0.localPosition);
		Near(new Vector3(5, 0, 0), p1.localPosition);
		Engine.RunFrames(5);
		Near(new Vector3(0, 0, -5), p0.localPosition);
		cd.Clear();
		Engine.RunFrames(10);
		// Init during a sweep puts the pushers back within two frames.
		cd.Init();
		Engine.RunFrames(2);
		Near(new Vector3(0, 0, -5), p0.localPosition);
	}

	/// <summary>
	/// Builds a hall root, GameRunObj with camRoot and Main Camera, and a SoundHelper with its
	/// audio source, and adds the SDK component disabled. It then shows the game and unloads the
	/// camera helper so each test gets a new one.
	/// </summary>
	static Transform CameraScene()
	{
		Setup();
		new GameObject("UIHall").AddComponent<UIRoot>();
		GameObject run = new GameObject("GameRunObj"), camRoot = new GameObject("camRoot"), cam = new GameObject("Main Camera");
		camRoot.transform.parent = run.transform;
		cam.transform.parent = camRoot.transform;
		cam.AddComponent<Camera>();
		run.AddComponent<GameRunObj>();
		GameObject sound = new GameObject("SoundHelper");
		new GameObject("sourceAudio").AddComponent<AudioSource>().transform.parent = sound.transform;
		sound.AddComponent<SoundHelper>();
		GameObject.Find("VelnetraSDK").AddComponent<VelnetraSDK>().enabled = false;
		GameRunObj.Self.Show();
		CameraHelper.UnloadGame();
		return camRoot.transform;
	}

	[Fact]
	public void CameraStartsByAspectShakesAndMoves()
	{
		Transform root = CameraScene();
		// The start pose depends on the aspect when Self is first read: 4:3 gives (0,9,-15.7), and
		// a later screen change leaves it there. A new Self after UnloadGame at 16:9 gives
		// (0,7,-12.7) with a 28° tilt.
		Screen.width = 1024; Screen.height = 768;
		CameraHelper cam = CameraHelper.Self;
		Screen.width = 1280; Screen.height = 720;
		Near(new Vector3(0, 9, -15.7f), root.localPosition);
		CameraHelper.UnloadGame();
		cam = CameraHelper.Self;
		Near(new Vector3(0, 7, -12.7f), root.localPosition);
		Assert.True(root.rotation == Quaternion.Euler(28, 0, 0));

		// On Shake's first frame the rig is one unit along (0,11.2,-9.9) from its pose; within
		// eight more frames it is back.
		VelnetraSDK.Self.StartCoroutine(cam.Shake(1f));
		Engine.RunFrames(1);
		Near(new Vector3(0, 7, -12.7f) + new Vector3(0, 11.2f, -9.9f).normalized, root.localPosition);
		Engine.RunFrames(8);
		Near(new Vector3(0, 7, -12.7f), root.localPosition);

		// MoveAndRotate reaches (0,8.3,-11.1) at 38.5° after 14 frames, then returns to the start
		// pose.
		VelnetraSDK.Self.StartCoroutine(cam.MoveAndRotate(0.2f));
		Engine.RunFrames(14);
		Near(new Vector3(0, 8.3f, -11.1f), root.localPosition);
		Assert.True(root.localRotation == Quaternion.Euler(38.5f, 0, 0));
		Engine.RunFrames(20);
		Near(new Vector3(0, 7, -12.7f), root.localPosition);
		Assert.True(root.localRotation == Quaternion.Euler(28, 0, 0));
	}

	[Fact]
	public void CameraTiltsWithGravityWithinLimits()
	{
		Transform cam = CameraScene().GetChild(0);
		CameraHelper helper = CameraHelper.Self;
		// The finally block restores a resting accelerometer and turns tilting off even when an
		// assertion fails.
		try
		{
			helper.GravityAccEnable(true);
			Engine.RunFrames(3);
			// A tilt of (0.9,0.9,-0.5) moves the camera to (-0.314,-0.314,0) and turns it by
			// 0.618°; disabling puts it back at the origin.
			Input.acceleration = new Vector3(0.9f, 0.9f, -0.5f);
			Engine.RunFrames(5);
			Near(new Vector3(-0.314f, -0.314f, 0), cam.localPosition);
			Assert.True(cam.localRotation == Quaternion.Euler(-0.618f, 0.618f, 0));
			helper.GravityAccEnable(false);
			Assert.Equal(Vector3.zero, cam.localPosition);
			Assert.True(cam.localRotation == Quaternion.identity);
			// With these values the same tilt stops at (-0.1,-0.2,0), matching the second and
			// third entries.
			helper.SetVals(new[] { 12.18f, 0.1f, 0.2f, 1f, 1f });
			helper.GravityAccEnable(true);
			Engine.RunFrames(10);
			Near(new Vector3(-0.1f, -0.2f, 0), cam.localPosition);
		}
		finally { Input.acceleration = new Vector3(0, 0, -1); helper.GravityAccEnable(false); }
	}
}
