using UnityEngine;
using Xunit;

public class GlobalTests
{
	[Fact]
	public void PacketInfoKeepsDefaultsOffPlatform()
	{
		TestHost.Fresh();
		PacketInfo.GetPacketInfo();
		Assert.Equal(("0", "0", "0", Config.GameChannel.ToString()), (PacketInfo.widthPixels, PacketInfo.heightPixels, PacketInfo.isThird, PacketInfo.Channelid));
		Application.quitRequested = false;
		PacketInfo.ExitAndorid("1");
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
	}

	[Fact]
	public void UpdateUrlUsesHostSetting()
	{
		string old = HotVersionData.UpdateHost;
		HotVersionData.UpdateHost = "127.0.0.1:8123";
		string url = string.Format(HotVersionData.UpdateUrl, "1", "hall", HotVersionData.UpdateVer, 13);
		HotVersionData.UpdateHost = old;
		Assert.Equal("http://127.0.0.1:8123/pophp/hotver/hot_ver.php?packetid=1&hottype=hall&version=" + Config.Ver_Local + "&math=13", url);
	}

	[Fact]
	public void Md5IsLowerHex()
	{
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GameMath.getMd5Hash("abc"));
	}

	[Fact]
	public void AccountFileIsReadBackAfterSave()
	{
		string dir = TestHost.Fresh();
		Operate_Text.Deal_LocalAccount(new Account { uid = 1, uname = "a" });
		Operate_Text.Deal_LocalAccount(new Account { uid = 2, uname = "b" });
		Assert.StartsWith(dir, Global_Variable.AccountPath);
		Assert.Equal(new[] { "b", "a" }, Global_Variable.account.accountlist.ConvertAll(x => x.uname));
	}

	[Fact]
	public void ShareDataKeysItemsByType()
	{
		ShareData s = new ShareData();
		s.Unserialized("{\"list\":[{\"type\":3},null,{\"type\":5}]}");
		Assert.Equal(new[] { 3, 5 }, s.list.Keys);
	}
}
