/*
 * Checks that record types keep their content through their text form. Each VoBase sample is
 * serialized, read into a fresh instance, serialized again and compared as text, and the text must
 * also parse as standard JSON. The samples include nulls inside arrays and maps, non-ASCII text,
 * embedded newlines and quotes, and empty default instances. HttpData is checked to keep its
 * "data" object as raw JSON text. ToString on several game objects is checked to produce parseable
 * JSON with escaping and 64-bit values intact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RecordTests
{
	/// <summary>
	/// The quote in pwd exercises escaping on every account written.
	/// </summary>
	static Account Acc(int uid, string nick) { return new Account { uid = uid, uname = "u" + uid, pwd = "p\"w", lqd = 3, nick = nick }; }
	static Config.Pro_UserExp Exp(int lv) { return new Config.Pro_UserExp { lv = lv, expe = lv * 100, gift_cost_old = 7, gift_cost = 5 }; }

	public static IEnumerable<object[]> Records()
	{
		VoBase[] all = {
			Acc(7, null),
			new AccountList { accountlist = new List<Account> { Acc(1, "甲"), Acc(2, "b") }, WriteTime = 99 },
			new Bonus { etype = 1, id = 2, val = 3, ele = 4 },
			new LangPack { lang = "zh", dict = new Dictionary<string, string> { { "a", "一" }, { "b", "x\ny" } } },
			new LangPack(),
			new MatchTabInfo { dict = new List<MatchTab> { new MatchTab { id = 1, info = "i", tips = null, icon = 4 } } },
			new ShareData { list = new Dictionary<int, ShareItem> { { 2, new ShareItem { type = 2 } }, { 5, new ShareItem { type = 5 } } } },
			new Links_List { HttpUrl = new[] { "http://a", null }, TcpLinks = new[] { new tcpLinks { url = "h", port = 9 }, null }, PayUrl = "p", heartupdate = 5, hearttimeovershort = 6, hearttimeoverlong = 7 },
			new RoleAniConfig { RoleAniDic = new Dictionary<string, RoleAniItem> { { "r1", new RoleAniItem { offset = new Vector3(0.1f, -1, 2), rotation = new Vector3(0, 180, 0), scale = new Vector3(2, 2, 2) } } } },
			new RoleAniConfig(),
			new LoadingTips { dict = new Dictionary<string, string> { { "1", "tip" } } },
			new Config.Pro_UserExpList { User_Exp_List = new[] { Exp(1), null, Exp(3) } },
			new Config.PublishConfig { healthTip = "h", publishContentArr = new[] { "a", "b" } },
			new UserAccountSys.accountinit { tel = 1, card = 2 },
			new UserAccountSys.modifynick { unick = "n", bonus = new[] { new Bonus { id = 8, val = 1 }, null } },
			new UserAccountSys.bindingphone { utel = "138" },
			new UserAccountSys.realnameauthentication { ucard = "c", utname = null },
			new UserAccountSys.changepwd { upwd = "x" },
			new GameServerOther { dict = new Dictionary<string, CongfigItem> { { "mj", new CongfigItem { pnum = 4, dll = "mj", pic = null } } } },
		};
		// Each record is wrapped as a one-argument row for the Theory.
		foreach (var r in all) yield return new object[] { r };
	}

	[Theory]
	[MemberData(nameof(Records))]
	public void RecordSurvivesTextRoundTrip(VoBase rec)
	{
		string text = rec.Serialized().ToString();
		// The record type must have a public parameterless constructor for Activator.
		var back = (VoBase)Activator.CreateInstance(rec.GetType());
		back.Unserialized(text);
		// The texts are compared rather than fields, so anything dropped or reordered on the way
		// back shows up as a difference.
		Assert.Equal(text, back.Serialized().ToString());
		// System.Text.Json throws if the text is not standard JSON.
		System.Text.Json.JsonDocument.Parse(text).Dispose();
	}

	[Fact]
	public void HttpDataKeepsDataObjectAsText()
	{
		var h = new HttpData();
		h.Unserialized("{\"status\":3,\"data\":{\"k\":[1,\"v\"]}}");
		Assert.Equal(3, h.status);
		// The nested object comes back as compact JSON text, not as a parsed value.
		Assert.Equal("{\"k\":[1,\"v\"]}", h.data);
		h = new HttpData();
		h.Unserialized("{\"status\":1,\"data\":null}");
		Assert.Null(h.data);
	}

	[Fact]
	public void ToStringWritesParsableJson()
	{
		Global_Variable.CurrMatchInfo = new MatchInfo();
		var b = new PlayerBaseInfo { uid = 5, nick = "a\"b", coin1 = 1L << 40 };
		object[] all = { new Player { siteid = 2, jifen = -30, resource = 7 }, b,
			new PropItem { itemid = 3, recvtype = 255 }, new ThrowItem { itemName = null, comsumeNum = 2 },
			new GameConfig("g", 1, 2, 3, "k", 4, 5, "p", 6) };
		foreach (object o in all)
		{
			using var doc = System.Text.Json.JsonDocument.Parse(o.ToString());
			// Each result must be an object with at least one property.
			Assert.True(doc.RootElement.EnumerateObject().GetEnumerator().MoveNext());
		}
		using var pb = System.Text.Json.JsonDocument.Parse(b.ToString());
		Assert.Equal("a\"b", pb.RootElement.GetProperty("nick").GetString());
		// 2^40 is beyond the int range and must survive exactly as a 64-bit number.
		Assert.Equal(1L << 40, pb.RootElement.GetProperty("coin1").GetInt64());
	}
}
