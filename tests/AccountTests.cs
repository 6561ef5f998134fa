/*
 * Runs UserAccountSys calls against a local Server.HttpServer or against dead URLs and checks what
 * event_useraccount reports, then checks Operate_Text's local account list, file helpers and
 * texture helpers. Call hooks the event before firing the request and ticks the engine until an
 * answer arrives or ten wall-clock seconds pass. WithUrls resets the host, adds a MessageHelper
 * and swaps Global_Variable.links_list.HttpUrl only for the body, restoring the old list even when
 * an assertion throws.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class AccountTests
{
	static string Url(int port) => "http://127.0.0.1:" + port + "/api";

	// Ticks HttpManager (started by MessageHelper) until event_useraccount fires.
	static (int st, int type, string[] val, Bonus[] bonus) Call(Action call, float dt = 1f / 30f)
	{
		(int, int, string[], Bonus[])? got = null;
		Event_UserAccount h = (s, t, v, b) => got = (s, t, v, b);
		UserAccountSys.event_useraccount += h;
		try
		{
			call();
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			// Each pass steps engine time by dt and sleeps 10 ms so the server can reply; the
			// cutoff is wall-clock time, so a larger dt lets long engine-time waits fit inside it.
			while (got == null && DateTime.UtcNow < end) { Engine.Tick(dt); Thread.Sleep(10); }
			Assert.NotNull(got);
			return got.Value;
		}
		finally { UserAccountSys.event_useraccount -= h; }
	}

	static void WithUrls(string[] urls, Action body)
	{
		TestHost.Fresh();
		new GameObject("http").AddComponent<MessageHelper>();
		string[] old = Global_Variable.links_list.HttpUrl;
		Global_Variable.links_list.HttpUrl = urls;
		try { body(); }
		finally { Global_Variable.links_list.HttpUrl = old; }
	}

	[Fact]
	public void AccountCalls_AnswersReachCallbacks()
	{
		int port = TestHost.FreePort();
		var srv = Server.HttpServer.Start(port, Path.GetTempPath());
		try
		{
			WithUrls(new[] { Url(port) }, () =>
			{
				// A fresh account is expected to give status 1 with no phone bound yet.
				var r = Call(UserAccountSys.InitAccountSys);
				Assert.Equal((1, AccountType.InitAccount), (r.st, r.type));
				Assert.False(Global_Variable.curr_account_isTel);
				r = Call(() => UserAccountSys.ModifyNick("Neo"));
				// The new nick is expected back in val[0], with a first bonus worth 100.
				Assert.Equal((1, AccountType.ModifyNick, "Neo", 100), (r.st, r.type, r.val[0], r.bonus[0].val));
				r = Call(() => UserAccountSys.ModifyNick(" "));
				// A blank nick is expected to fail with status 0 and null values.
				Assert.Equal((0, AccountType.ModifyNick, null), (r.st, r.type, r.val));
				r = Call(() => UserAccountSys.BindingPhoneNumber("13800000000"));
				Assert.Equal((1, AccountType.BindPhoneNum, "13800000000"), (r.st, r.type, r.val[0]));
				r = Call(() => UserAccountSys.RealNameAuthentication("Li", "11010519491231002X"));
				Assert.Equal((1, AccountType.RealNameAuth), (r.st, r.type));
				Assert.Equal(new[] { "Li", "11010519491231002X" }, r.val);
				// After the binding and the real-name call, a second init is expected to set both
				// flags.
				Call(UserAccountSys.InitAccountSys);
				Assert.True(Global_Variable.curr_account_isTel && Global_Variable.curr_account_isCard);
				r = Call(() => UserAccountSys.ChangePassword("p1", "p1", "old"));
				Assert.Equal((1, AccountType.ChangePassword, MessageDate.JalrevexPwdMd5("p1")), (r.st, r.type, r.val[0]));
				r = Call(() => UserAccountSys.UnBindingPhoneNumber("13800000000"));
				Assert.Equal((1, AccountType.UnBindPhoneNum, "13800000000"), (r.st, r.type, r.val[0]));
				// Unbinding the same number a second time is expected to fail with status 0.
				r = Call(() => UserAccountSys.UnBindingPhoneNumber("13800000000"));
				Assert.Equal((0, AccountType.UnBindPhoneNum, null), (r.st, r.type, r.val));
			});
		}
		finally { srv.Stop(); }
	}

	[Fact]
	public void ServerDown_RetriesOverUrlsThenReportsHttpError()
	{
		// Both URLs use free ports with nothing listening, so every try fails.
		WithUrls(new[] { Url(TestHost.FreePort()), Url(TestHost.FreePort()) }, () =>
		{
			var r = Call(() => UserAccountSys.ModifyNick("Neo"), 0.5f);
			Assert.Equal((RESULT_STATUS.HTTPERROR, AccountType.ModifyNick, null), (r.st, r.type, r.val));
			// Engine time of at least 2 + 4 + 8 = 14 seconds shows the waits between the four
			// tries.
			Assert.True(Time.time >= 2 + 4 + 8, "backoff between 4 tries");
		});
		int port = TestHost.FreePort();
		var srv = Server.HttpServer.Start(port, Path.GetTempPath());
		try
		{
			// First URL dead, second live: success is expected, so a failed try moves on to the
			// next URL in the list.
			WithUrls(new[] { Url(TestHost.FreePort()), Url(port) }, () =>
				Assert.Equal(1, Call(() => UserAccountSys.ModifyNick("Neo"), 0.1f).st));
		}
		finally { srv.Stop(); }
	}

	[Fact]
	public void LocalAccount_SavesOrdersAndReadsBack()
	{
		TestHost.Fresh();
		Account A(string n, int lqd = 0) => new Account { uname = n, nick = n, lqd = lqd };
		// Nulling Global_Variable.account makes the next read come from what was saved.
		string Saved() { Global_Variable.account = null; return string.Join(",", Global_Variable.account.accountlist.ConvertAll(a => a.uname)); }
		Operate_Text.Deal_LocalAccount(A("a"));
		Assert.Equal("a", Saved());
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, Global_Variable.account.onlystr);
		Operate_Text.Deal_LocalAccount(A("b"));
		Assert.Equal("b,a", Saved());
		Operate_Text.Deal_LocalAccount(A("a"));
		// Newest save goes first, re-saving "a" moves it to the front without a duplicate, and an
		// account with lqd 1 goes last.
		Assert.Equal("a,b", Saved());
		Operate_Text.Deal_LocalAccount(A("c", 1));
		Assert.Equal("a,b,c", Saved());
		// With isThird "1" the list is expected to stay unchanged; finally puts "0" back for later
		// tests.
		PacketInfo.isThird = "1";
		try { Operate_Text.Deal_LocalAccount(A("d")); }
		finally { PacketInfo.isThird = "0"; }
		Assert.Equal("a,b,c", Saved());
	}

	[Fact]
	public void FileHelpers_WriteReadAndFailureReturns()
	{
		string f = TestHost.Fresh() + "/sub/deep/a.json";
		// The sub/deep folders do not exist yet: APPEND is expected to return -1 and both readers
		// to report nothing.
		Assert.Equal(-1, Operate_Text.WriteFile(f, "x", IO_Type.APPEND, File_Type.JSON));
		Assert.Equal("", Operate_Text.GetFile(f));
		Assert.Null(Operate_Text.GetFileData(f));
		Assert.Equal(1, Operate_Text.WriteFile(f, "{\"k\":1}", IO_Type.REPLACE, File_Type.JSON));
		Assert.Equal(1, Operate_Text.WriteFile(f, "汉", IO_Type.APPEND, File_Type.STRING));
		Assert.Equal("{\"k\":1}汉", Operate_Text.GetFile(f));
		Assert.Equal(1, Operate_Text.WriteFile(f, "new", IO_Type.REPLACE, File_Type.XML));
		Assert.Equal("new"u8.ToArray(), Operate_Text.GetFileData(f));
		// A value that is not a string (the int 5) is expected to return 0 and leave the file as
		// it was.
		Assert.Equal(0, Operate_Text.WriteFile(f, 5, IO_Type.REPLACE, File_Type.JSON));
		Assert.Equal("new", Operate_Text.GetFile(f));
	}

	[Fact]
	public void TextureHelpers_DownloadFolderAndResourcesFallback()
	{
		string dir = TestHost.Fresh(), name = Guid.NewGuid().ToString("N") + ".png";
		var noise = new Texture2D(40, 30);
		var rnd = new System.Random(1);
		for (int x = 0; x < 40; x++) for (int y = 0; y < 30; y++) noise.SetPixel(x, y, new Color((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble()));
		Operate_Text.SaveTexture(name, noise);
		Operate_Text.GetTexture(name);
		Assert.Equal((40, 30), (ResManage.Self.GetTexture(name).width, ResManage.Self.GetTexture(name).height));
		Assert.Equal(40, Operate_Text.GetTextureFromLocal(Global_Variable.DLTexturePath + name).width);
		// A 4×4 texture is expected not to be saved.
		Operate_Text.SaveTexture("small.png", new Texture2D(4, 4));
		Assert.False(File.Exists(Global_Variable.DLTexturePath + "small.png"));
		var res = new Texture2D(7, 7);
		// Resources keys carry no extension: "icons/r.png" is expected to resolve to "icons/r",
		// and the unreadable .jpg to its path without extension; an unregistered path gives null.
		Resources.Register("icons/r", res);
		Resources.Register(dir + "/bad", res);
		File.WriteAllText(dir + "/bad.jpg", "not an image");
		Assert.Same(res, Operate_Text.GetTextureFromLocal("icons/r.png"));
		Assert.Same(res, Operate_Text.GetTextureFromLocal(dir + "/bad.jpg"));
		Assert.Null(Operate_Text.GetTextureFromLocal(dir + "/none.png"));
	}
}
