/*
 * Keeps one TCP connection. A connect task starts a receive thread that cuts the byte stream into
 * MessageDate frames. It queues ordinary messages for pre_Decode and counts heartbeat replies,
 * while a 50 ms timer sends heartbeats and closes the link on timeouts. All threads share the
 * state field, which changes only in fixed steps, so the socket is shut once and each close is
 * reported once. Heartbeats need OnHeart or SetHeartTimeOver after ConnectFinish reports true.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// One TCP link to a game server. Connecting, receiving and heartbeats run on background threads;
/// SocketClose and HeartEvent are raised on the caller of CheckSockState (the main loop) or DisConnect.
/// </summary>
public class clientSocket
{
    public delegate void ConnectedHandle(clientSocket socket, bool connected);
    public delegate void CloseHandle(clientSocket socket);
    public delegate void HeartMsgEvent();

    public event ConnectedHandle ConnectFinish;
    public event CloseHandle SocketClose;
    public event HeartMsgEvent HeartEvent;

    /// <summary>
    /// 连接超时(毫秒)
    /// </summary>
    public static int ConnectTimeOut = 5000;
    /// <summary>
    /// 心跳的cmd，scmd 0 = 心跳，1 = 服务器应答
    /// </summary>
    public const ushort HeartCmd = 0xFFFF;

    public int MyIndex;
    public int Count;
    private string address;
    private int port;
    private Socket client;
    /// <summary>
    /// After connecting it moves only by CompareExchange: from 1 to 2 or 4 in Close, from 4 to 2
    /// once the queue is empty, and from 2 to 3 when SocketClose is raised.
    /// </summary>
    private int state = 0;      //0 未连接，1 已连接，2 已断开(未通知)，3 已通知，4 被对方断开(还有未取的消息)
    private int heartAnswers = 0;
    private ConcurrentQueue<MessageDate> received = new ConcurrentQueue<MessageDate>();
    private object sendLock = new object();
    private object heartLock = new object();
    private Timer heartTimer;
    private int heartInterval, timeOverShort, timeOverLong;
    private long lastRecv, lastHeart, heartWait;

    public clientSocket(string address, int port, int index)
    {
        this.address = address;
        this.port = port;
        MyIndex = index;
    }

    public Socket Client
    {
        get { return client; }
    }

    public bool Connected
    {
        // Queued messages after a remote close still count as connected, so the caller keeps
        // draining them with pre_Decode.
        get { return state == 1 || (state == 4 && !received.IsEmpty); }
    }

    /// <summary>
    /// 异步连接，结果在后台线程上由ConnectFinish通知(超时或拒绝为false)
    /// </summary>
    public void SockAsyncConnect()
    {
        client = new Socket(SocketType.Stream, ProtocolType.Tcp);
        Task.Run(() =>
        {
            bool ok = false;
            try
            {
                // Wait gives false on timeout, and a refused or failed connect throws and is
                // caught, so both report false and close the socket.
                ok = client.ConnectAsync(address, port).Wait(ConnectTimeOut);
            }
            catch (Exception) { }
            if (ok)
            {
                lastRecv = Environment.TickCount64;
                state = 1;
                new Thread(ReceiveLoop) { IsBackground = true }.Start();
            }
            else
                client.Close();
            if (ConnectFinish != null)
                ConnectFinish(this, ok);
        });
    }

    private void ReceiveLoop()
    {
        byte[] buf = new byte[8192];
        int count = 0;
        try
        {
            while (true)
            {
                // The buffer doubles only when full, so frames over 8192 bytes still fit; a length
                // that Decode rejects throws and ends the loop through Close(4).
                if (count == buf.Length)
                    Array.Resize(ref buf, buf.Length * 2);
                int n = client.Receive(buf, count, buf.Length - count, SocketFlags.None);
                if (n <= 0) break;
                lastRecv = Environment.TickCount64;
                count += n;
                int pos = 0, used;
                MessageDate msg;
                // One read may hold several frames. For example, 40 bytes holding a 16-byte
                // heartbeat and the start of a 30-byte frame give one heartbeat with pos 16.
                // Decode then returns null for the 24 bytes left, and those are moved to the
                // front.
                while ((msg = MessageDate.Decode(buf, pos, count - pos, out used)) != null)
                {
                    pos += used;
                    if (msg.cmd == HeartCmd)
                    {
                        // Any reply clears the wait time that HeartTick checks; HeartEvent itself
                        // is raised later on the main loop, once per counted reply.
                        heartWait = 0;
                        Interlocked.Increment(ref heartAnswers);
                    }
                    else
                        received.Enqueue(msg);
                }
                Buffer.BlockCopy(buf, pos, buf, 0, count - pos);
                count -= pos;
            }
        }
        catch (Exception) { }
        Close(4);
    }

    public void SendMessage(MessageDate msg)
    {
        byte[] frame = msg.GetBytes();
        try
        {
            // The lock keeps timer heartbeats and caller frames from interleaving on the stream.
            lock (sendLock)
                client.Send(frame);
        }
        catch (Exception)
        {
            Close();
        }
    }

    /// <summary>
    /// 取出一条完整消息，没有时为null
    /// </summary>
    public MessageDate pre_Decode()
    {
        MessageDate msg;
        return received.TryDequeue(out msg) ? msg : null;
    }

    /// <summary>
    /// 主循环调用：通知已断开的连接和收到的心跳应答
    /// </summary>
    public void CheckSockState()
    {
        // Exchange takes and zeroes the count in one step, so replies counted meanwhile wait for
        // the next call.
        for (int n = Interlocked.Exchange(ref heartAnswers, 0); n > 0; n--)
            if (HeartEvent != null)
                HeartEvent();
        RaiseClose();
    }

    private void RaiseClose()
    {
        // A remote close is reported only once the queue is empty, and the step from 2 to 3 makes
        // the report happen once.
        if (received.IsEmpty)
            Interlocked.CompareExchange(ref state, 2, 4);
        if (Interlocked.CompareExchange(ref state, 3, 2) == 2 && SocketClose != null)
            SocketClose(this);
    }

    /// <summary>
    /// 每interval毫秒发一次心跳
    /// </summary>
    public void OnHeart(int interval)
    {
        heartInterval = interval;
        StartHeartTimer();
    }

    /// <summary>
    /// 毫秒，0为不检查：shortTime 心跳等应答的最长时间，longTime 收不到任何数据的最长时间，超过则断开
    /// </summary>
    public void SetHeartTimeOver(int shortTime, int longTime)
    {
        timeOverShort = shortTime;
        timeOverLong = longTime;
        StartHeartTimer();
    }

    private void StartHeartTimer()
    {
        // The lock stops the two setters from creating two timers. Before connecting nothing
        // starts, and the connect path does not start it later.
        lock (heartLock)
            if (heartTimer == null && state == 1)
                heartTimer = new Timer(HeartTick, null, 0, 50);
    }

    private void HeartTick(object o)
    {
        long now = Environment.TickCount64;
        // lastHeart starts at zero, so the first tick sends at once. heartWait keeps the send time
        // of the oldest unanswered heartbeat. With interval 1000 and shortTime 3000, unanswered
        // heartbeats at t, t+1000 and t+2000 keep it at t, and the first tick after t+3000 closes.
        if (heartInterval > 0 && now - lastHeart >= heartInterval)
        {
            lastHeart = now;
            if (heartWait == 0)
                heartWait = now;
            MessageDate msg = new MessageDate();
            msg.InitMessageHead(HeartCmd, 0, 0, 0, 0);
            SendMessage(msg);
        }
        if ((timeOverShort > 0 && heartWait != 0 && now - heartWait > timeOverShort) || (timeOverLong > 0 && now - lastRecv > timeOverLong))
            Close();
    }

    /// <summary>
    /// 关闭连接，SocketClose在下次CheckSockState时通知
    /// </summary>
    public void Close()
    {
        Close(2);
    }

    private void Close(int closed)
    {
        // Only the caller that moves state out of 1 shuts the socket; later calls, or calls before
        // connecting, return at once.
        if (Interlocked.CompareExchange(ref state, closed, 1) != 1) return;
        lock (heartLock)
            if (heartTimer != null)
            {
                heartTimer.Dispose();
                heartTimer = null;
            }
        try
        {
            client.Shutdown(SocketShutdown.Both);
        }
        catch (Exception) { }
        client.Close();
    }

    /// <summary>
    /// 关闭连接并立即通知SocketClose
    /// </summary>
    public void DisConnect()
    {
        // Turning a pending remote close into 2 lets RaiseClose report it now, even with messages
        // still queued.
        Interlocked.CompareExchange(ref state, 2, 4);
        Close();
        RaiseClose();
    }

    /// <summary>
    /// 退出程序：关闭连接，之后不再通知任何事件
    /// </summary>
    public void ExitAPP()
    {
        // Handlers are dropped first, so neither this Close nor the receive thread's later
        // Close(4) raises an event.
        ConnectFinish = null;
        SocketClose = null;
        HeartEvent = null;
        Close();
    }
}
