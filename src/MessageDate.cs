using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// One socket message. Frame on the wire (little-endian): int total length (head + body),
/// ushort cmd, ushort scmd, int uid, int token, then the body bytes.
/// </summary>
public class MessageDate
{
    public const int HeadSize = 16;
    private const int MaxFrame = 1 << 24;

    public ushort cmd;
    public ushort scmd;
    public int uid;
    public int token;
    private MemoryStream body = new MemoryStream();

    /// <summary>
    /// size: room kept for the body (it grows when more is written)
    /// </summary>
    public void InitMessageHead(ushort cmd, ushort scmd, int size, int uid, int token)
    {
        this.cmd = cmd;
        this.scmd = scmd;
        this.uid = uid;
        this.token = token;
        body = new MemoryStream(size);
    }

    public void WriteBody(byte[] data)
    {
        body.Write(data, 0, data.Length);
    }

    public byte[] Body
    {
        get { return body.ToArray(); }
    }

    public byte[] GetHead()
    {
        byte[] head = new byte[HeadSize];
        BinaryPrimitives.WriteInt32LittleEndian(head.AsSpan(0), HeadSize + (int)body.Length);
        BinaryPrimitives.WriteUInt16LittleEndian(head.AsSpan(4), cmd);
        BinaryPrimitives.WriteUInt16LittleEndian(head.AsSpan(6), scmd);
        BinaryPrimitives.WriteInt32LittleEndian(head.AsSpan(8), uid);
        BinaryPrimitives.WriteInt32LittleEndian(head.AsSpan(12), token);
        return head;
    }

    /// <summary>
    /// head and body, as sent
    /// </summary>
    public byte[] GetBytes()
    {
        byte[] frame = new byte[HeadSize + body.Length];
        GetHead().CopyTo(frame, 0);
        body.ToArray().CopyTo(frame, HeadSize);
        return frame;
    }

    /// <summary>
    /// Reads one frame from buf[pos..pos+count); null while the frame is not whole yet.
    /// </summary>
    public static MessageDate Decode(byte[] buf, int pos, int count, out int used)
    {
        used = 0;
        if (count < HeadSize) return null;
        int len = BinaryPrimitives.ReadInt32LittleEndian(buf.AsSpan(pos));
        if (len < HeadSize || len > MaxFrame) throw new InvalidDataException("bad frame length " + len);
        if (count < len) return null;
        MessageDate msg = new MessageDate();
        msg.InitMessageHead(BinaryPrimitives.ReadUInt16LittleEndian(buf.AsSpan(pos + 4)), BinaryPrimitives.ReadUInt16LittleEndian(buf.AsSpan(pos + 6)),
            len - HeadSize, BinaryPrimitives.ReadInt32LittleEndian(buf.AsSpan(pos + 8)), BinaryPrimitives.ReadInt32LittleEndian(buf.AsSpan(pos + 12)));
        msg.body.Write(buf, pos + HeadSize, len - HeadSize);
        used = len;
        return msg;
    }

    /// <summary>
    /// lowercase hex MD5 of the UTF-8 text
    /// </summary>
    public static string JalrevexPwdMd5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
