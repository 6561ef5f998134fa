/*
 * Converts Unity vectors, bounds and colours to fixed-size byte arrays and reads them back from
 * any offset in a buffer. Every float takes 4 bytes, so Vector2, Vector3 and Vector4 use 8, 12 and
 * 16 bytes. Each getBytes overload has a To... reader that expects exactly the same layout.
 */
using UnityEngine;

class BitHelper
{
	public static byte[] getBytes(Vector2 pos)
	{
		byte[] b = new byte[8];
		// BitConverter uses the machine's byte order, so these bytes read back correctly only on a
		// platform with the same endianness. x fills bytes 0-3 and y fills bytes 4-7.
		System.BitConverter.GetBytes(pos.x).CopyTo(b,0);
		System.BitConverter.GetBytes(pos.y).CopyTo(b,4);
		return b;
	}

	/// <summary>
	/// Reads two floats starting at pos, so buf must hold at least pos+8 bytes or BitConverter
	/// throws.
	/// </summary>
	public static Vector2 ToVector2(byte[] buf,int pos)
	{
		Vector2 pint = new Vector2();
		pint.x = System.BitConverter.ToSingle(buf, pos);
		pint.y = System.BitConverter.ToSingle(buf, pos + 4);
		return pint;
	}
	public static byte[] getBytes(Vector3 pos)
	{
		byte[] b = new byte[12];
		System.BitConverter.GetBytes(pos.x).CopyTo(b,0);
		System.BitConverter.GetBytes(pos.y).CopyTo(b,4);
		System.BitConverter.GetBytes(pos.z).CopyTo(b,8);
		return b;
	}
	public static Vector3 ToVector3(byte[] buf,int pos)
	{
		Vector3 pint = new Vector3();
		pint.x = System.BitConverter.ToSingle(buf, pos);
		pint.y = System.BitConverter.ToSingle(buf, pos + 4);
		pint.z = System.BitConverter.ToSingle(buf, pos + 8);
		return pint;
	}
	public static byte[] getBytes(Vector4 pos)
	{
		byte[] b = new byte[16];
		System.BitConverter.GetBytes(pos.x).CopyTo(b,0);
		System.BitConverter.GetBytes(pos.y).CopyTo(b,4);
		System.BitConverter.GetBytes(pos.z).CopyTo(b,8);
		System.BitConverter.GetBytes(pos.w).CopyTo(b,12);
		return b;
	}
	public static Vector4 ToVector4(byte[] buf,int pos)
	{
		Vector4 pint = new Vector4();
		pint.x = System.BitConverter.ToSingle(buf, pos);
		pint.y = System.BitConverter.ToSingle(buf, pos + 4);
		pint.z = System.BitConverter.ToSingle(buf, pos + 8);
		pint.w = System.BitConverter.ToSingle(buf, pos + 12);
		return pint;
	}

	public static byte[] getBytes(Bounds bound)
	{
		// Center x,y,z goes in bytes 0-11 and size x,y,z in bytes 12-23. ToBounds reads them back
		// with two Vector3 reads at pos and pos+12.
		byte[] bs = new byte[24];
		getBytes(bound.center).CopyTo(bs,0);
		getBytes(bound.size).CopyTo(bs,12);
		return bs;
	}
	public static Bounds ToBounds(byte[] bytes,int pos)
	{
		return new Bounds(ToVector3(bytes,pos),ToVector3(bytes,pos+12));
	}
	public static byte[] getBytes(Color32 color)
	{
		// Alpha comes first, so Color32(10,20,30,255) becomes {255,10,20,30}, and ToColor32 reads
		// that same order back.
		byte[] bs = new byte[4];
		bs[0] = color.a;
		bs[1] = color.r;
		bs[2] = color.g;
		bs[3] = color.b;
		return bs;
	}
	public static Color32 ToColor32(byte[] buf,int pos)
	{
		Color32 cor = new Color32();
		cor.a = buf[pos];
		cor.r = buf[pos+1];
		cor.g = buf[pos+2];
		cor.b = buf[pos+3];
		return cor;
	}
}
