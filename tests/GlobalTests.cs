/*
 * Checks that PacketInfo keeps its defaults when run off the device and that ExitAndorid requests
 * quit, and that ShareData keys its parsed list by each item's type, skipping null entries.
 */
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
	public void ShareDataKeysItemsByType()
	{
		ShareData s = new ShareData();
		s.Unserialized("{\"list\":[{\"type\":3},null,{\"type\":5}]}");
		Assert.Equal(new[] { 3, 5 }, s.list.Keys);
	}
}
