/*
 * Checks Config's user and VIP experience tables, game lookup and public settings, and
 * LanguagePack's prefixed keys, against the data TestHost.Fresh loads. CheckTable runs one table
 * through its level, progress and fraction functions, so both tables share one set of boundary
 * rules and differ only in the capped flag.
 */
using System;
using MyJson;
using Xunit;

public class ConfigTests
{
	// at, below and above each entry, then past the top
	static void CheckTable(Config.Pro_UserExp[] t, Func<int, int> level, Func<int, int[]> exp, Func<int, float> per, bool capped)
	{
		Assert.True(t.Length > 1);
		for (int i = 1; i < t.Length; i++)
		{
			// e is entry i's threshold and d its gap from the previous entry; with thresholds 0,
			// 100 and 250 and i = 1, exp(99) is [99, 100], per(99) is 0.99 and exp(100) is [0,
			// 150], the start of the next gap.
			int e = t[i].expe, d = e - t[i - 1].expe;
			bool top = i == t.Length - 1;
			Assert.Equal(t[i].lv, level(e));
			Assert.Equal(t[i - 1].lv, level(e - 1));
			Assert.Equal(t[i].lv, level(e + 1));
			Assert.Equal(new[] { d - 1, d }, exp(e - 1));
			Assert.Equal((d - 1) / (float)d, per(e - 1), 5);
			// At the top entry there is no next gap, so progress stays full: [d, d] and 1.
			Assert.Equal(top ? new[] { d, d } : new[] { 0, t[i + 1].expe - e }, exp(e));
			Assert.Equal(top ? 1f : 0f, per(e));
		}
		int last = t[t.Length - 1].expe, span = last - t[t.Length - 2].expe;
		Assert.Equal(t[t.Length - 1].lv, level(last + 5000));
		// 5000 past the top, the user table keeps counting (span + 5000) while the capped VIP
		// table stops at span.
		Assert.Equal(new[] { capped ? span : span + 5000, span }, exp(last + 5000));
		Assert.Equal(1f, per(last + 5000));
	}

	[Fact]
	public void LevelsFollowUserTable()
	{
		TestHost.Fresh();
		var list = Config.pro_User_Exp_List;
		CheckTable(list.User_Exp_List, Config.GetLevel, Config.GetExp, Config.GetPer, false);
		CheckTable(list.Vip_Exp_List, Config.GetVipLevel, Config.GetVipExp, Config.GetVipPer, true);
		// The second argument picks the table, 0 for user and 1 for VIP; an unknown level gives
		// null.
		Assert.Same(list.User_Exp_List[1], Config.GetPro_UserExp(list.User_Exp_List[1].lv, 0));
		Assert.Same(list.Vip_Exp_List[2], Config.GetPro_UserExp(list.Vip_Exp_List[2].lv, 1));
		Assert.Null(Config.GetPro_UserExp(999, 0));
		var pub = Config.publicConfig;
		Assert.False(string.IsNullOrEmpty(pub.healthTip));
		Assert.Equal((ResManage.Self.GetConfig("publish")["publishContentArr"] as JsonNode_Array).Count, pub.publishContentArr.Length);
	}

	[Fact]
	public void GameListFindsConfigAndAddress()
	{
		// The address is the bytes 127, 0, 0, 1 packed by BitConverter, which Convert2IP is
		// expected to turn back into dotted form.
		var g = new GameConfig("mj", BitConverter.ToInt32(new byte[] { 127, 0, 0, 1 }, 0), 9000, 4, "71_3", 71, 5, "p", 2);
		Config.gameDic["71_3"] = g;
		Assert.Same(g, Config.GetGameConfigById(71, 3));
		Assert.Same(g, Config.GetGameConfigByKey("71_3"));
		Assert.Equal(new[] { "127.0.0.1" }, g.Convert2IP());
		var j = (JsonNode_Object)MyJson.MyJson.Parse(g.ToString());
		Assert.Equal("mj", (string)(j["gameName"] as JsonNode_ValueString));
		Assert.Equal(9000, (int)(j["port"] as JsonNode_ValueNumber));
		Assert.Equal(5, (int)(j["serverID"] as JsonNode_ValueNumber));
	}

	[Fact]
	public void TextComesFromLangPackByPrefix()
	{
		TestHost.Fresh();
		var d = Global_Variable.langPack.dict;
		Assert.Equal(d["g_1"], LanguagePack.TipsGame(1));
		Assert.Equal(d["g_e_1"], LanguagePack.TipsGameError(1));
		Assert.Equal(d["sg_1"], LanguagePack.TipsSmallGame(1));
		Assert.Equal(d["sg_e_1"], LanguagePack.TipsSmallGameError(1));
		Assert.Equal(d["r_1"], LanguagePack.TipsRole(1));
		Assert.Equal(d["r_e_1"], LanguagePack.TipsRoleError(1));
		Assert.Equal(d["r_1"], LanguagePack.Tips("r_1"));
		// Guards that the pack holds real text, so the equalities above cannot pass on a key
		// echoed back.
		Assert.NotEqual("g_1", d["g_1"]);
		// Missing keys are expected back as the key itself.
		Assert.Equal("g_e_404", LanguagePack.TipsGameError(404));
		Assert.Equal("no.such.key", LanguagePack.Tips("no.such.key"));
	}
}
