/*
 * Checks BitHelper's byte conversions, ByteArray, BitmapData's clamped pixel reads and
 * EventListenerManager's listener table. Bit reaches the internal BitHelper by reflection and
 * picks the overload from the arguments' runtime types, so a byte array and a boxed int select the
 * (byte[], int) reader.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using YunvaIM;

public class HelperTests
{
	// BitHelper is internal: called the way a loaded assembly reaches it
	static object Bit(string m, params object[] a) { return typeof(ByteArray).Assembly.GetType("BitHelper").GetMethod(m, a.Select(x => x.GetType()).ToArray()).Invoke(null, a); }
	static byte[] Bytes(object v) { return (byte[])Bit("getBytes", v); }

	[Fact]
	public void BitHelperRoundTripsAtOffset()
	{
		var v2 = new Vector2(1.5f, -2); var v3 = new Vector3(3, 4.25f, -5); var v4 = new Vector4(6, 7, 8, -9.5f);
		var b = new Bounds(new Vector3(1, 2, 3), new Vector3(4, 6, 8));
		byte[] all = new byte[] { 0xEE }.Concat(Bytes(v2)).Concat(Bytes(v3)).Concat(Bytes(v4)).Concat(Bytes(b)).Concat(Bytes(new Color32(10, 20, 30, 40))).ToArray();
		// One lead byte, then Vector2 8, Vector3 12, Vector4 16, Bounds 24 (center and size) and
		// Color32 4: 65 bytes, placing the values at offsets 1, 9, 21, 37 and 61.
		Assert.Equal(1 + 8 + 12 + 16 + 24 + 4, all.Length);
		Assert.Equal(v2, Bit("ToVector2", all, 1));
		Assert.Equal(v3, Bit("ToVector3", all, 9));
		Assert.Equal(v4, Bit("ToVector4", all, 21));
		Assert.Equal(Bytes(b.center), all.Skip(37).Take(12));
		Assert.Equal(Bytes(b.size), all.Skip(49).Take(12));
		Bounds back = (Bounds)Bit("ToBounds", all, 37);
		Assert.Equal(b.center, back.center);
		Assert.Equal(b.size, back.size);
		// Color32 is expected to be written alpha first: 40, 10, 20, 30.
		Assert.Equal(new byte[] { 40, 10, 20, 30 }, all.Skip(61));
		Assert.Equal(new Color32(10, 20, 30, 40), Bit("ToColor32", all, 61));
	}

	[Fact]
	public void ByteArrayKeepsEveryWrite()
	{
		var a = new ByteArray();
		Assert.Empty(a.GetAllBytes());
		a.writeByte(1); a.writeByte(255);
		Assert.Equal(new byte[] { 1, 255 }, a.GetAllBytes());
		a.writeByte(7);
		Assert.Equal(new byte[] { 1, 255, 7 }, a.GetAllBytes());
	}

	[Fact]
	public void BitmapDataClampsOutOfRangePixels()
	{
		Color[] px = new Color[6];
		for (int i = 0; i < 6; i++) px[i] = new Color(i / 10f, 0, 0, 1);
		var bmp = new BitmapData(px, 3, 2);
		// Pixels are row-major at index y * 3 + x, and out-of-range coordinates clamp to the edge:
		// (-4, -1) gives (0, 0), (9, 0) gives (2, 0), and (3, 2) gives (2, 1), index 5.
		Assert.Equal(px[3], bmp.getPixelColor(0, 1));
		Assert.Equal(px[0], bmp.getPixelColor(-4, -1));
		Assert.Equal(px[2], bmp.getPixelColor(9, 0));
		Assert.Equal(px[3], bmp.getPixelColor(-1, 5));
		Assert.Equal(px[5], bmp.getPixelColor(3, 2));
		var tex = new Texture2D(2, 2);
		tex.SetPixel(1, 1, px[4]);
		// Built from a 2×2 texture, (7, 7) clamps to (1, 1).
		Assert.Equal(px[4], new BitmapData(tex).getPixelColor(7, 7));
	}

	[Fact]
	public void VoiceCallbacksAddInvokeRemove()
	{
		// Read by reflection so the test can see keys being added and removed.
		var table = (IDictionary)typeof(EventListenerManager).GetField("mProtocolEventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		EventListenerManager.UnInit();
		var p = (ProtocolEnum)9001;
		string seen = "";
		Callback<object> a = o => seen += "a" + o, b = o => seen += "b" + o;
		Callback<object> bad = o => throw new InvalidOperationException("boom");
		EventListenerManager.AddListener(p, a);
		EventListenerManager.AddListener(p, b);
		EventListenerManager.Invoke(p, 1);
		EventListenerManager.Invoke((ProtocolEnum)9002, 1);
		Assert.Equal("a1b1", seen);
		EventListenerManager.RemoveListener(p, a);
		// Removing one of two listeners keeps the key; removing the last one is expected to drop
		// it.
		Assert.Single(table);
		EventListenerManager.Invoke(p, 2);
		Assert.Equal("a1b1b2", seen);
		EventListenerManager.RemoveListener(p, b);
		Assert.Empty(table);
		EventListenerManager.Invoke(p, 3);
		Assert.Equal("a1b1b2", seen);
		EventListenerManager.AddListener(p, bad);
		var log = new StringWriter(); var old = Console.Out;
		Console.SetOut(log);
		// A throwing listener is expected to be caught, with its message written to Console;
		// Console.Out is restored in finally.
		try { EventListenerManager.Invoke(p, 4); } finally { Console.SetOut(old); }
		Assert.Contains("boom", log.ToString());
		EventListenerManager.AddListener((ProtocolEnum)9003, a);
		// UnInit is expected to empty the table, so later invokes call nothing.
		EventListenerManager.UnInit();
		Assert.Empty(table);
		EventListenerManager.Invoke((ProtocolEnum)9003, 5);
		Assert.Equal("a1b1b2", seen);
	}
}
