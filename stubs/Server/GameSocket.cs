// Stand-in for the game's socket servers (role, game, small game): answers heartbeats and sends back every other frame.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameSocketServer
{
    //frame as in src/MessageDate.cs: int total length, ushort cmd, ushort scmd, int uid, int token, body
    const int HeadSize = 16;
    const ushort HeartCmd = 0xFFFF;

    public static void Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                Socket s = listener.AcceptSocket();
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    static void Serve(Socket s)
    {
        byte[] buf = new byte[8192];
        int count = 0;
        try
        {
            while (true)
            {
                if (count == buf.Length)
                    Array.Resize(ref buf, buf.Length * 2);
                int n = s.Receive(buf, count, buf.Length - count, SocketFlags.None);
                if (n <= 0) break;
                count += n;
                int pos = 0;
                while (count - pos >= HeadSize)
                {
                    int len = BinaryPrimitives.ReadInt32LittleEndian(buf.AsSpan(pos));
                    if (len < HeadSize) throw new InvalidOperationException("bad frame length " + len);
                    if (count - pos < len) break;
                    if (BinaryPrimitives.ReadUInt16LittleEndian(buf.AsSpan(pos + 4)) == HeartCmd)
                        BinaryPrimitives.WriteUInt16LittleEndian(buf.AsSpan(pos + 6), 1);   //heartbeat answer: scmd 1
                    s.Send(buf, pos, len, SocketFlags.None);
                    pos += len;
                }
                Buffer.BlockCopy(buf, pos, buf, 0, count - pos);
                count -= pos;
            }
        }
        catch (Exception) { }
        s.Close();
    }
}
