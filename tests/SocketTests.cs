/*
 * Tests MessageManage's three links, where index 1 is Role, 2 is Game and 3 is SmallGame. They run
 * against an echo server started once for the class, and against raw TcpListeners that accept but
 * never answer unless the test sends. Each test subscribes handlers that log "c<i>:v" on connect,
 * "x<i>" on close, "m<i>:scmd" on message and "h<i>" on heartbeat. Game messages go to got along
 * with the frame they arrived on. MessageManage is static, so Dispose removes every handler,
 * clears the sockets, unlocks decoding and resets uid, token and heartbeat settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SocketTests : IDisposable
{
	/// <summary>
	/// The static initializer starts the echo server once for every test in the class.
	/// </summary>
	static readonly int Echo = StartEcho();
	static int StartEcho() { int p = TestHost.FreePort(); GameSocketServer.Start(p); return p; }
	readonly List<string> log = new List<string>();
	readonly List<(int frame, MessageDate m)> got = new List<(int, MessageDate)>();
	readonly Links_List links;
	readonly int[] heart;
	readonly Event_Connected_Role conR; readonly Event_Connected_Game conG, conS;
	readonly Event_SocketClose_Role clR; readonly Event_SocketClose_Game clG, clS;
	readonly Event_MessageArrivaled_Role msR; readonly Event_MessageArrivaled_Game msG, msS, hG, hS;

	public SocketTests()
	{
		TestHost.Fresh();
		new GameObject("net").AddComponent<MessageHelper>();
		links = Global_Variable.links_list;
		// The heartbeat settings are saved so that Dispose can restore values the tests change.
		heart = new[] { links.heartupdate, links.hearttimeovershort, links.hearttimeoverlong };
		conR = v => log.Add("c1:" + v); conG = v => log.Add("c2:" + v); conS = v => log.Add("c3:" + v);
		clR = () => log.Add("x1"); clG = () => log.Add("x2"); clS = () => log.Add("x3");
		// Game messages record Time.frameCount so a test can check they arrive one per frame.
		msR = m => log.Add("m1:" + m.scmd); msS = m => log.Add("m3:" + m.scmd); msG = m => got.Add((Time.frameCount, m));
		hG = m => log.Add("h2"); hS = m => log.Add("h3");
		MessageManage.event_Connected_Role += conR; MessageManage.event_Connected_Game += conG; MessageManage.event_Connected_SmallGame += conS;
		MessageManage.event_SocketClose_Role += clR; MessageManage.event_SocketClose_Game += clG; MessageManage.event_SocketClose_SmallGame += clS;
		MessageManage.event_MessageArrivaled_Role += msR; MessageManage.event_MessageArrivaled_Game += msG; MessageManage.event_MessageArrivaled_SmallGame += msS;
		MessageManage.event_Heart_Game += hG; MessageManage.event_Heart_SmallGame += hS;
	}

	public void Dispose()
	{
		MessageManage.event_Connected_Role -= conR; MessageManage.event_Connected_Game -= conG; MessageManage.event_Connected_SmallGame -= conS;
		MessageManage.event_SocketClose_Role -= clR; MessageManage.event_SocketClose_Game -= clG; MessageManage.event_SocketClose_SmallGame -= clS;
		MessageManage.event_MessageArrivaled_Role -= msR; MessageManage.event_MessageArrivaled_Game -= msG; MessageManage.event_MessageArrivaled_SmallGame -= msS;
		MessageManage.event_Heart_Game -= hG; MessageManage.event_Heart_SmallGame -= hS;
		MessageManage.ClearGameSocket(); MessageManage.ClearRoleSocket(); MessageManage.ClearSmallGameSocket();
		MessageManage.UnLockDecode(); MessageManage.OnClosed(); MessageManage.OnConnected();
		MessageManage.MessageUid = 0; MessageManage.MessageToken = 0;
		links.heartupdate = heart[0]; links.hearttimeovershort = heart[1]; links.hearttimeoverlong = heart[2];
	}

	/// <summary>
	/// Pumps the engine until the condition holds or 5 s pass.
	/// </summary>
	static bool Wait(Func<bool> c) => Engine.RunUntil(c, 5);
	/// <summary>
	/// The condition is never true, so this simply runs the engine for s seconds.
	/// </summary>
	static void Idle(float s) => Engine.RunUntil(() => false, s);
	static TcpListener Listen(out int port) { var l = new TcpListener(IPAddress.Loopback, port = TestHost.FreePort()); l.Start(); return l; }
	/// <summary>
	/// Builds raw frame bytes with cmd 9. With a 3-byte body the frame is 19 bytes, so the header
	/// is 16.
	/// </summary>
	static byte[] Frame(ushort scmd, params byte[] body) { var m = new MessageDate(); m.InitMessageHead(9, scmd, 0, 0, 0); m.WriteBody(body); return m.GetBytes(); }

	string Connect(int index, params int[] ports)
	{
		log.Clear();
		MessageManage.AsyncConnectServer(ports.Select(p => new tcpLinks { url = "127.0.0.1", port = p }).ToArray(), index);
		// Waits for the first connect event and returns it. A value of 1 means connected and 2
		// means every address failed.
		Assert.True(Wait(() => log.Any(s => s[0] == 'c')));
		return log.First(s => s[0] == 'c');
	}

	[Fact]
	public void ConnectMovesPastDeadAddresses()
	{
		int dead1 = TestHost.FreePort(), dead2 = TestHost.FreePort();
		Assert.False(MessageManage.IsGameConnected);
		// The free ports have no listener, so the connect fails on them and moves on to the echo
		// port.
		Assert.Equal("c2:1", Connect(2, dead1, Echo, dead2));
		Assert.True(MessageManage.IsGameConnected);
		Assert.False(MessageManage.IsRoleConnected || MessageManage.IsSmallGameConnected);
		Assert.Equal("c1:1", Connect(1, dead2, Echo));
		Assert.Equal("c3:1", Connect(3, Echo, dead1));
		Assert.True(MessageManage.IsRoleConnected && MessageManage.IsSmallGameConnected);
		var m = new MessageDate(); MessageManage.InitMessageHead(m, 9, 31);
		Assert.Equal(0, MessageManage.SendRoleMessage(m));
		m = new MessageDate(); MessageManage.InitMessageHead(m, 9, 33);
		Assert.Equal(0, MessageManage.SendSmallGameMessage(m));
		// Echoed replies arrive on the event of the link they were sent on.
		Assert.True(Wait(() => log.Contains("m1:31") && log.Contains("m3:33")));
		MessageManage.ClearGameSocket();
		// Once every address fails, the connect event carries 2 and the Role link is left as it
		// was.
		Assert.Equal("c2:2", Connect(2, dead1, dead2));
		Assert.False(MessageManage.IsGameConnected);
		Assert.True(MessageManage.IsRoleConnected);
	}

	[Fact]
	public void ConnectShufflesAddresses()
	{
		var a = Listen(out int pa); var b = Listen(out int pb);
		var seen = new HashSet<int>();
		// If the order were fixed, one port would never be seen; with a random order the chance of
		// that over 20 tries is 2·2⁻²⁰.
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal("c2:1", Connect(2, pa, pb));
			seen.Add(((IPEndPoint)MessageManage.Socket_Game.Client.RemoteEndPoint).Port);
			MessageManage.ClearGameSocket();
		}
		a.Stop(); b.Stop();
		Assert.Equal(2, seen.Count);
	}

	[Fact]
	public void GameMessagesEchoOnePerFrameInOrder()
	{
		MessageManage.MessageUid = 7; MessageManage.MessageToken = 8;
		var m = new MessageDate(); MessageManage.InitMessageHead(m, 3, 1);
		// Sending before the link exists returns -1.
		Assert.Equal(-1, MessageManage.SendGameMessage(m));
		Connect(2, Echo);
		for (ushort s = 1; s <= 3; s++)
		{
			m = new MessageDate(); MessageManage.InitMessageHead(m, 3, s); m.WriteBody(new byte[] { (byte)s, 0, 9 });
			Assert.Equal(0, MessageManage.SendGameMessage(m));
		}
		Assert.True(Wait(() => got.Count == 3));
		Assert.Equal(new[] { 1, 2, 3 }, got.Select(g => (int)g.m.scmd));
		// Three messages arrive on three distinct frames.
		Assert.Equal(3, got.Select(g => g.frame).Distinct().Count());
		// The uid and token set before connecting are written into each header and echoed back.
		Assert.All(got, g => Assert.Equal((3, 7, 8), ((int)g.m.cmd, g.m.uid, g.m.token)));
		Assert.All(got, g => Assert.Equal(new byte[] { (byte)g.m.scmd, 0, 9 }, g.m.Body));
	}

	[Fact]
	public void JoinedAndSplitFramesAndLockDecode()
	{
		var l = Listen(out int p);
		Connect(2, p);
		using var s = l.AcceptSocket();
		MessageManage.LockDecode();
		// Two frames joined in one send are both held while decoding is locked, then both
		// delivered.
		s.Send(Frame(1, 1).Concat(Frame(2, 2, 2)).ToArray());
		Idle(0.3f);
		Assert.Empty(got);
		MessageManage.UnLockDecode();
		Assert.True(Wait(() => got.Count == 2));
		byte[] f = Frame(3, 5, 6, 7);
		// The first 10 bytes are only part of the 16-byte header, and 17 bytes still lack two body
		// bytes, so nothing is delivered until the last 2 arrive.
		s.Send(f, 0, 10, SocketFlags.None); Idle(0.15f);
		s.Send(f, 10, 7, SocketFlags.None); Idle(0.15f);
		Assert.Equal(2, got.Count);
		s.Send(f, 17, 2, SocketFlags.None);
		Assert.True(Wait(() => got.Count == 3));
		Assert.Equal(new[] { 1, 2, 3 }, got.Select(g => (int)g.m.scmd));
		Assert.Equal(new byte[] { 2, 2 }, got[1].m.Body);
		Assert.Equal(new byte[] { 5, 6, 7 }, got[2].m.Body);
		l.Stop();
	}

	[Fact]
	public void HeartbeatAnswersRaiseHeartEventsAndKeepLink()
	{
		links.heartupdate = 50; links.hearttimeovershort = 300; links.hearttimeoverlong = 600;
		Connect(2, Echo); Connect(3, Echo);
		MessageManage.OpenGameHeart(); MessageManage.OpenSmallGameHeart();
		// The echo answers every beat, so heart events keep firing and no close is raised.
		Assert.True(Wait(() => log.Count(s => s == "h2") >= 15 && log.Contains("h3")));
		Assert.True(MessageManage.IsGameConnected && MessageManage.IsSmallGameConnected);
		Assert.DoesNotContain("x2", log);
	}

	[Theory]
	[InlineData(50, 300, 0)]
	[InlineData(0, 0, 300)]
	public void SilentServerEndsLink(int beat, int shortT, int longT)
	{
		links.heartupdate = beat; links.hearttimeovershort = shortT; links.hearttimeoverlong = longT;
		var l = Listen(out int p);
		Connect(2, p);
		var t = DateTime.UtcNow;
		MessageManage.OpenGameHeart();
		Assert.True(Wait(() => log.Contains("x2")));
		// The close must come after at least 0.25 s and within 3 s.
		Assert.InRange((DateTime.UtcNow - t).TotalSeconds, 0.25, 3);
		Assert.False(MessageManage.IsGameConnected);
		l.Stop();
	}

	[Fact]
	public void ServerClosingRaisesCloseOnce()
	{
		var l = Listen(out int p);
		Connect(2, p);
		l.AcceptSocket().Close();
		Assert.True(Wait(() => log.Contains("x2")));
		Engine.RunFrames(5);
		// More frames pass without a second close event.
		Assert.Equal(1, log.Count(s => s == "x2"));
		Assert.False(MessageManage.IsGameConnected);
		Connect(2, p);
		using (var c = l.AcceptSocket()) c.Send(Frame(4, 1));
		Assert.True(Wait(() => log.Contains("x2")));
		// A frame sent just before the server closes is still delivered, and only one close
		// follows.
		Assert.Equal(new[] { 4 }, got.Select(g => (int)g.m.scmd));
		Engine.RunFrames(5);
		Assert.Equal(1, log.Count(s => s == "x2"));
		l.Stop();
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(2, false)]
	[InlineData(3, false)]
	[InlineData(1, true)]
	[InlineData(2, true)]
	[InlineData(3, true)]
	public void CloseAndClearRaiseCloseOnceOnMainLoop(int index, bool clear)
	{
		Connect(index, Echo);
		Action act = clear ? new Action[] { MessageManage.ClearRoleSocket, MessageManage.ClearGameSocket, MessageManage.ClearSmallGameSocket }[index - 1]
			: new Action[] { MessageManage.CloseRoleSocket, MessageManage.CloseGameSocket, MessageManage.CloseSmallGameSocket }[index - 1];
		// Calling twice must still raise a single close event, and it is raised on a later frame,
		// not inside the call.
		act(); act();
		Assert.DoesNotContain("x" + index, log);
		Engine.RunFrames(3);
		Assert.Equal(new[] { "x" + index }, log.Where(s => s[0] == 'x'));
		Assert.False(MessageManage.IsRoleConnected || MessageManage.IsGameConnected || MessageManage.IsSmallGameConnected);
		// Clear drops the socket reference, while Close keeps it.
		Assert.Equal(clear, new[] { MessageManage.Socket_Role, MessageManage.Socket_Game, MessageManage.Socket_SmallGame }[index - 1] == null);
	}

	[Fact]
	public void ApplicationQuitClosesSockets()
	{
		var l = Listen(out int p);
		Connect(2, p); Connect(1, p); Connect(3, p);
		using var a = l.AcceptSocket(); using var b = l.AcceptSocket(); using var c = l.AcceptSocket();
		a.ReceiveTimeout = b.ReceiveTimeout = c.ReceiveTimeout = 2000;
		Engine.SendToAll("OnApplicationQuit", null);
		// A receive of 0 bytes on the server side shows the client shut the link down; the 2 s
		// timeout bounds the wait.
		Assert.Equal(0, a.Receive(new byte[1]));
		Assert.Equal(0, b.Receive(new byte[1]));
		Assert.Equal(0, c.Receive(new byte[1]));
		Assert.False(MessageManage.IsGameConnected || MessageManage.IsRoleConnected || MessageManage.IsSmallGameConnected);
		l.Stop();
	}
}
