/*
 * Exercises Desk seating, the per-uid player dictionary, seat rotation, match state and the
 * Global_Variable updates that reach seated players, recording each OnPlayerChanged as "uid:type".
 * xUnit builds a new instance for each test, so the constructor gives every test a fresh host, a
 * new MatchInfo, INDESK status and the recorder. Dispose unhooks the recorder, unloads the game
 * and resets status, because Desk's events and Desk.Self are static and would otherwise carry into
 * the next test.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class DeskTests : IDisposable
{
	readonly List<string> changes = new List<string>();
	readonly Event_DeskPlayerChanged rec;

	public DeskTests()
	{
		TestHost.Fresh();
		Global_Variable.CurrMatchInfo = new MatchInfo();
		Global_Variable.sys_status = SYSTEMSTATUS.INDESK;
		rec = (p, t) => changes.Add(p.Baseinfo.uid + ":" + t);
		Desk.OnPlayerChanged += rec;
	}

	public void Dispose()
	{
		Desk.OnPlayerChanged -= rec;
		Desk.UnloadGame();
		Global_Variable.sys_status = SYSTEMSTATUS.NOLOGINROLE;
	}

	static Player P(int uid, string nick = "")
	{
		Player p = new Player();
		p.Baseinfo.uid = uid;
		p.Baseinfo.nick = nick;
		return p;
	}

	[Fact]
	public void SeatingPlayersRaisesChangesOnlyInDesk()
	{
		Desk.LoadGame(3);
		Desk d = Desk.Self;
		d.AddCellToPlayerDic(2).jifen = 1;
		Assert.Same(d.AddCellToPlayerDic(2), d.GetCellFromPlayerDic(2));
		// Seating while INGAME is expected to raise no change.
		Global_Variable.sys_status = SYSTEMSTATUS.INGAME;
		d.PlayerArr[0] = P(1, "a");
		Assert.Empty(changes);
		Global_Variable.sys_status = SYSTEMSTATUS.INDESK;
		Player p2 = P(2, "b");
		p2.jifen = 7;
		// Seating is expected to set playerIndex to the slot and to copy jifen 7 over the
		// dictionary cell's earlier 1.
		d.PlayerArr[2] = p2;
		Assert.Equal(2, p2.playerIndex);
		Assert.Equal(7, d.PlayerDic[2].jifen);
		Assert.False(d.AllPlayerInDesk);
		d.PlayerArr[1] = P(3);
		Assert.True(d.AllPlayerInDesk);
		Assert.Equal(2, d.GetPlayerIndexByUid(2));
		Assert.Equal(-1, d.GetPlayerIndexByUid(9));
		Assert.Equal("b", d.GetPlayerNickByUid(2));
		Assert.Equal("", d.GetPlayerNickByUid(9));
		// Clearing an already empty seat is expected to raise no second OutDesk.
		d.PlayerArr[1] = null;
		d.PlayerArr[1] = null;
		Assert.Equal(new[] { "2:InDesk", "3:InDesk", "3:OutDesk" }, changes);
		// Reset is expected to empty the seats and raise OutDesk for those still seated, uid 1
		// then uid 2.
		d.Reset();
		Assert.Null(d.PlayerArr[0]);
		Assert.Equal(new[] { "1:OutDesk", "2:OutDesk" }, changes.GetRange(3, 2));
		// Of the uids 2 and 5, only 2 had a cell, and only that cell is expected to remain.
		d.ClearPlayerDic(new List<int> { 2, 5 });
		Assert.Equal(new[] { 2 }, d.PlayerDic.Keys);
		int oper = 0, enter = 0;
		DataUpdate o = i => oper = i;
		Event_EnterDeskCompleted e = i => enter = i;
		Desk.OnPlayerOper += o;
		Desk.OnEnterDesk += e;
		Desk.SetPlayerOper(3);
		d.EnterDesk(4);
		Desk.OnPlayerOper -= o;
		Desk.OnEnterDesk -= e;
		Assert.Equal((3, 4), (oper, enter));
	}

	[Fact]
	public void GetPlayerIndexRotatesAroundMySite()
	{
		Desk.LoadGame(4);
		Desk.Self.MySite = 1;
		// With MySite 1 of 4 seats, seat s maps to (s + 3) % 4: 0 gives 3, 1 gives 0, 2 gives 1, 3
		// gives 2.
		Assert.Equal(new sbyte[] { 3, 0, 1, 2 }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, s => Desk.Self.GetPlayerIndex((sbyte)s)));
		Global_Variable.CurrMatchInfo.character = 2;
		// With character 2 the seat is expected back unchanged.
		Assert.Equal(3, Desk.Self.GetPlayerIndex(3));
	}

	[Fact]
	public void GlobalEventsUpdateSeatedPlayer()
	{
		Desk.LoadGame(2);
		Player a = P(11), b = P(12, "bob");
		Desk.Self.PlayerArr[0] = a;
		Desk.Self.PlayerArr[1] = b;
		changes.Clear();
		// Expected: uid 11, whose nick was empty, becomes "ann" while "bob" is kept, though
		// GetNickName("12") still gives "x".
		Global_Variable.HttpGetUserNick(new Dictionary<string, string> { { "11", "ann" }, { "12", "x" } }, 2);
		Assert.Equal(("ann", "bob", "x"), (a.Baseinfo.nick, b.Baseinfo.nick, Global_Variable.GetNickName("12")));
		Player u = P(11, "new");
		u.jifen = 5; u.rank = 2; u.state = 1; u.currCritVal = 9;
		Global_Variable.PlayerInfoReady(u);
		Global_Variable.UpdatePlayerInfo(u);
		Global_Variable.UpdatePlayerRank(u);
		Global_Variable.UpdatePlayerCrit(u);
		Global_Variable.PlayerInfoReconnect(u);
		Global_Variable.UpdatePlayerInfo(P(99));
		Assert.Equal(new[] { "11:GetName", "11:Ready", "11:UpdateInfo", "11:UpdateRank", "11:UpdateCrit", "11:Reconnet" }, changes);
		Assert.Equal(("new", 5, 2, 1, 9), (a.Baseinfo.nick, a.jifen, a.rank, (int)a.state, a.currCritVal));
	}

	[Fact]
	public void ReloadAndUnloadLeaveNoStaleSeats()
	{
		Desk.LoadGame(2);
		Desk.Self.PlayerArr[0] = P(5);
		// Reloading replaces the desk, so the uid 5 seated before is expected to get no second
		// UpdateInfo.
		Desk.LoadGame(2);
		Desk.Self.PlayerArr[1] = P(5);
		changes.Clear();
		Global_Variable.UpdatePlayerInfo(P(5));
		Assert.Equal(new[] { "5:UpdateInfo" }, changes);
		Desk.UnloadGame();
		Assert.Null(Desk.Self);
		// With no desk loaded the update is expected not to throw.
		Global_Variable.UpdatePlayerInfo(P(5));
	}

	[Fact]
	public void MatchStateBfStateAndHiddenNick()
	{
		Desk.LoadGame(2);
		MatchInfo m = Global_Variable.CurrMatchInfo;
		m.state = MatchState.READY;
		// DeskState 3 is expected to move a READY match to MATCHING; in BF mode DeskState 1 leaves
		// it READY.
		Desk.Self.DeskState = 3;
		Assert.Equal((3, MatchState.MATCHING), (Desk.Self.DeskState, m.state));
		Global_Variable.CurrMatchInfo = new MatchInfo { mode = GameMode.BF, state = MatchState.READY };
		Desk.Self.DeskState = 1;
		Assert.Equal(MatchState.READY, Global_Variable.CurrMatchInfo.state);
		GameConfig old = Config.currGameConfig;
		Config.currGameConfig = new GameConfig("g", 0, 0, 2, "k", 1, 1, "", 0);
		Player a = P(7, "ann");
		// With a two-seat game config, a seated player is expected to get BF_state 1 while an
		// unseated one stays 0.
		Desk.Self.PlayerArr[1] = a;
		Assert.Equal((1, 0), (a.BF_state, P(8).BF_state));
		Config.currGameConfig = old;
		// With showNick off, the nick is expected to read as a fixed placeholder.
		Global_Variable.CurrMatchInfo.showNick = false;
		Assert.Equal("参赛选手", a.Baseinfo.nick);
		Global_Variable.CurrMatchInfo.showNick = true;
		Assert.Equal("ann", a.Baseinfo.nick);
	}
}
