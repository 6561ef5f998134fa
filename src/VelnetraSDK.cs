using System;
using System.IO;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using MyJson;
using CLRSharp;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Pdb;
using System.Reflection.Emit;
using System.Reflection;
using UnityEngine;


public class VelnetraSDK : MonoBehaviour
{
    private static VelnetraSDK self = null;
    public event Event_Common e_Return_click;
    public event Event_Common OnTimeTickCount;
    public event DataUpdate OnGamePause;
    private float listTickTime = 0f;

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PacketInfo.texit == "1")
            {
                PacketInfo.ExitAndorid("1");
                return;
            }


            if (e_Return_click != null)
            {
                e_Return_click();

            }
        }
        if (Time.time - listTickTime > 1.0f)
        {
            listTickTime = Time.time;
            //tick tick tock!!!!
            if (OnTimeTickCount != null)
            {
                OnTimeTickCount();
            }
        }
    }

    public void QuitApp()
    {
        if (PacketInfo.texit == "1")
        {
            PacketInfo.ExitAndorid();
            return;
        }
        Application.Quit();
    }
    void Awake()
    {
        Application.targetFrameRate = 30;
        self = this;

        UIRoot hallRoot = GameObject.Find("UIHall").GetComponent<UIRoot>();
        float width = Screen.width;
        float height = Screen.height;
        float radio = width / height;
        float lerp = Mathf.InverseLerp(16.0f / 9.0f, 4.0f / 3.0f, radio);
        hallRoot.manualHeight = (int)Mathf.Lerp(720, 960, lerp);
    }

    // Use this for initialization
    void Start()
    {

        PacketInfo.GetPacketInfo();

        try
        {
            TalkingDataGA.OnStart(PacketInfo.talkingdataID, PacketInfo.Channelid);
            TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        }
        catch
        {
        }
        VelnetraRes.Self.Update_Folder("config", HotVersionData.UseUpdate);

        Loading.Self.ShowLogin(0, 0.8f, 5f);

    }


    void OnApplicationFocus(bool focusStatus)
    {
        try
        {
            if (!focusStatus)
            {
                TalkingDataGA.OnEnd();
            }
            else
            {
                TalkingDataGA.OnStart(PacketInfo.talkingdataID, PacketInfo.Channelid);
                TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
            }
        }
        catch
        {
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (OnGamePause != null) OnGamePause(pauseStatus ? 0 : 1);
        try
        {
            if (pauseStatus)
            {
                TalkingDataGA.OnEnd();
            }
            else
            {
                TalkingDataGA.OnStart(PacketInfo.talkingdataID, PacketInfo.Channelid);
                TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
            }
        }
        catch
        {
        }

    }
    public void EnterGame(string gname)
    {
        VelnetraRes.Self.Update_Folder(gname, HotVersionData.UseUpdate);

    }
    public static VelnetraSDK Self
    {
        get
        {
            return self;
        }
    }

    /**
     * 加载大厅游戏脚本dll文件（个人中心）（热更新）
     **/

    public void LoadHallDll(string gname, byte[] dll)
    {
        if (dllEnv == null)
        {
            dllEnv = new CLRSharp_Environment(new Velnetra_Env());
        }

        bool load_dll = true;
        if (load_dll)
        {
            Assembly _assembly = Assembly.Load(dll);

            dllEnv.AddSerachAssembly(_assembly);
        }
        else
        {
            Stream dllStream = new MemoryStream(dll);
            Stream pbd = null;
            dllEnv.LoadModule(dllStream, pbd, new PdbReaderProvider());
        }
        if (dllContext == null)
        {
            dllContext = new ThreadContext(dllEnv);
        }
        dllWantType_hall = dllEnv.GetType(string.Format("{0}.GameSDK", gname));
        dllMethod_hall.Clear();
        // 第一次执行加载大厅功能(D3Game.cs)
        DoMethod_hall("LoadGame", null);

    }

    private CLRSharp_Environment dllEnv = null;
    private ThreadContext dllContext = null;

    private Dictionary<string, IMethod> dllMethod = new Dictionary<string, IMethod>();
    private ICLRType dllWantType = null;

    private Dictionary<string, bool> dicHaveLoadGame = new Dictionary<string, bool>();
    /// <summary>
    /// 动态加载对应游戏场景
    /// </summary>
    /// <param name="gname">游戏名称</param>
    /// <param name="dll">游戏dll</param>
    public void LoadGameDll(string gname, byte[] dll)
    {
        if (dllWantType != null)
        {
            DoMethod("UnLoadGame", null);
            Resources.UnloadUnusedAssets();
            dllWantType = null;
        }
        if (!dicHaveLoadGame.ContainsKey(gname))
        {
            if (dllEnv == null)
            {
                dllEnv = new CLRSharp_Environment(new Velnetra_Env());
            }
            Assembly _assembly = Assembly.Load(dll);

            dllEnv.AddSerachAssembly(_assembly);

            if (dllContext == null)
            {
                dllContext = new ThreadContext(dllEnv);
            }
            dicHaveLoadGame.Add(gname, true);
        }
        dllWantType = dllEnv.GetType(string.Format("{0}.GameSDK", gname));


        dllMethod.Clear();
        // 第一次执行加载游戏
        DoMethod("LoadGame", null);
    }

    /* 把逻辑部分抽出来
     */
    public void DoMethod(string mname, params object[] values)
    {
        IMethod mmethod = null;
        if (!dllMethod.ContainsKey(mname))
        {
            MethodParamList mlist = MethodParamList.constEmpty();
            if (values != null)
            {
                if (values.Length == 1)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)));
                else if (values.Length == 2)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)));
                else if (values.Length == 3)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)),
                        dllEnv.GetType(typeof(System.Object)));
                else if (values.Length == 4)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)),
                        dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)));

            }
            mmethod = dllWantType.GetMethod(mname, mlist);
            dllMethod.Add(mname, mmethod);
        }
        else
        {
            mmethod = dllMethod[mname];
        }

        if (mmethod != null)
        {
            try
            {
                mmethod.Invoke(dllContext, null, values);
            }
            catch (Exception)
            {
                Debug.LogError(dllContext.Dump());
            }
        }
    }

    /** 加载大厅游戏脚本func(D3Game.cs)*/
    private Dictionary<string, IMethod> dllMethod_hall = new Dictionary<string, IMethod>();
    private ICLRType dllWantType_hall = null;
    public void DoMethod_hall(string mname, params object[] values)
    {
        IMethod mmethod = null;
        if (!dllMethod_hall.ContainsKey(mname))
        {
            MethodParamList mlist = MethodParamList.constEmpty();
            if (values != null)
            {
                if (values.Length == 1)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.String)));
                else if (values.Length == 2)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)));
                else if (values.Length == 3)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)),
                        dllEnv.GetType(typeof(System.Object)));
                else if (values.Length == 4)
                    mlist = MethodParamList.Make(dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)),
                        dllEnv.GetType(typeof(System.Object)), dllEnv.GetType(typeof(System.Object)));

            }
            mmethod = dllWantType_hall.GetMethod(mname, mlist);
            dllMethod_hall.Add(mname, mmethod);
        }
        else
        {
            mmethod = dllMethod_hall[mname];
        }

        if (mmethod != null)
        {
            try
            {
                mmethod.Invoke(dllContext, null, values);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
    }

    /** 扩展方法：调用使用android platform sdk相关api*/
    public static string CallPlatform_API(string packageName, int type, string json)
    {
        string returnStr = string.Empty;
        //调用java
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass under = new AndroidJavaClass(packageName))
            {
                // 获取静态ptr
                IntPtr ptr = under.GetRawClass();
                if (ptr == IntPtr.Zero)
                {
                    return string.Empty;

                }

                try
                {

                    returnStr = under.CallStatic<string>("doAndroidMessage", type, json);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }

            }
        }
#endif
        return returnStr;
    }

    public void PlatCallUnity3d_API(string json)
    {
        Self.DoMethod_hall("PlatCallU3d", new object[] { json });
    }
    public class Velnetra_Env : ICLRSharp_Logger
    {
        public void Log(string str)
        {
        }

        public void Log_Error(string str)
        {
        }

        public void Log_Warning(string str)
        {

        }
    }
}

//遣返信息
public class MessageHelper : MonoBehaviour
{
    void Start()
    {
        HttpManager.Init(this);
    }
    void Update()
    {
        //连接状态改变通知
        MessageManage.OnConnected();
        //关闭通知
        MessageManage.OnClosed();
        MessageManage.pre_Decode();
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    void OnApplicationQuit()
    {

        if (MessageManage.Socket_Game != null)
        {
            MessageManage.Socket_Game.Close();
            MessageManage.Socket_Game.ExitAPP();
        }

        if (MessageManage.Socket_Role != null)
        {
            MessageManage.Socket_Role.Close();
            MessageManage.Socket_Role.ExitAPP();
        }

        if (MessageManage.Socket_SmallGame != null)
        {
            MessageManage.Socket_SmallGame.Close();
            MessageManage.Socket_SmallGame.ExitAPP();
        }
    }
}

//socket连接关闭 通知
public delegate void Event_SocketClose_SmallGame();
//推送消息通知
public delegate void Event_MessageArrivaled_SmallGame(MessageDate msg);
//socket连接通过 通知
public delegate void Event_Connected_SmallGame(int cd);
//心跳通知
public delegate void Event_Heart_Game();
public delegate void Event_Heart_SmallGame();


public static class MessageManage
{

    //小游戏Socket入口
    public static event Event_SocketClose_Role event_SocketClose_Role;     //通讯中心
    public static event Event_SocketClose_Game event_SocketClose_Game;     //大厅
    public static event Event_SocketClose_Game event_SocketClose_SmallGame;     //小游戏

    public static event Event_MessageArrivaled_Role event_MessageArrivaled_Role;    //通讯中心
    public static event Event_MessageArrivaled_Game event_MessageArrivaled_Game;    //大厅
    public static event Event_MessageArrivaled_Game event_MessageArrivaled_SmallGame;    //小游戏

    public static event Event_Connected_Role event_Connected_Role;    //通讯中心
    public static event Event_Connected_Game event_Connected_Game;    //大厅
    public static event Event_Connected_Game event_Connected_SmallGame;    //小游戏
    public static event Event_MessageArrivaled_Game event_Heart_Game;    //大厅
    public static event Event_MessageArrivaled_Game event_Heart_SmallGame;    //小游戏


    //暂停接受message解析
    private static bool IsInGameReConnect = false;
    public static void LockDecode()
    {
        IsInGameReConnect = true;
        //在大厅游戏重连时不响应大厅的消息，以防止除situation外的数据干扰玩家
    }
    public static void UnLockDecode()
    {
        //在重进游戏时重新解锁
        IsInGameReConnect = false;
    }


    /** socket参数、消息协议 **/

    //角色服务器(通讯)
    private static int flgConnectRole = 0;     //通讯中心的Flag
    public static clientSocket Socket_Role;    //Role=通讯中心
    //游戏服务器(联赛)
    private static int flgConnectGame = 0;//大厅
    public static clientSocket Socket_Game;
    private static bool flgCloseRole = false;
    private static bool flgCloseGame = false;
    //小游戏服务器
    private static int flgConnectSmallGame = 0;//小游戏
    public static clientSocket Socket_SmallGame;
    private static bool flgCloseSmallGame = false;
    //心跳标志
    private static int flgOnHeartGame = -1;
    private static int flgOnHeartSmallGame = -1;

    //IP地址多次测试连接
    //类框架中使用方式：MessageManage.AsyncConnectServer();
    public static void AsyncConnectServer(tcpLinks[] tcplick, int socketindex)
    {
        if (socketindex == 1)
        {
            flgConnectRole = 0;
        }
        else if (socketindex == 2)
        {
            flgConnectGame = 0;
        }
        else if (socketindex == 3)
        {
            flgConnectSmallGame = 0;
        }
        int count = tcplick.Length;
        List<tcpLinks> adds = new List<tcpLinks>();
        int[] num = new int[count];
        for (int i = 0; i < count; i++)
            num[i] = i;
        int rd0, rd1;
        int temp;
        //交换数据，取得一个随机不重复的序列
        for (int i = 0; i < count; i++)
        {
            rd0 = UnityEngine.Random.Range(0, count);
            rd1 = UnityEngine.Random.Range(0, count);
            temp = num[rd0];
            num[rd0] = num[rd1];
            num[rd1] = temp;

        }
        //加入地址
        for (int i = 0; i < count; i++)
        {
            adds.Add(tcplick[num[i]]);
        }
        clientSocket.ConnectTimeOut = 5000;
        ConnectServerAsync(adds, socketindex, Socket_ConnectFinish, Socket_ConnectResult);
    }

    private static void ConnectServerAsync(List<tcpLinks> adds, int index, dgt_ConnectResult connectResult, dgt_ConnectResult callBack)
    {
        SocketAdds tmp = new SocketAdds();
        tmp.ConnectSecketAdds(adds, index, connectResult, callBack);
    }
    public class SocketAdds
    {
        private dgt_ConnectResult ConnectResult;
        private dgt_ConnectResult ConnectCallBack;
        private List<tcpLinks> mAdds;
        private int socketIndex;

        public SocketAdds()
        {

        }
        public void ConnectSecketAdds(List<tcpLinks> adds, int socketindex, dgt_ConnectResult callResult, dgt_ConnectResult CallBack)
        {
            mAdds = adds;
            ConnectResult = callResult;
            ConnectCallBack = CallBack;
            socketIndex = socketindex;
            Connect(mAdds[0].url, mAdds[0].port, socketIndex, 0);
        }
        private void Connect(string adds, int port, int socketindex, int count)
        {
            clientSocket socket = new clientSocket(adds, port, socketindex);
            socket.Count = count;
            socket.ConnectFinish += new clientSocket.ConnectedHandle(socket_ConnectFinish);
            try
            {
                socket.SockAsyncConnect();
            }catch(Exception e)
            {
                Debug.Log(e.Message);
            }
            socket.SocketClose += new clientSocket.CloseHandle(MessageManage.Socket_SocketClose);

        }
        void socket_ConnectFinish(clientSocket socket, bool Connected)
        {
            if (Connected)
            {
                if (ConnectResult != null)
                    ConnectResult(socket, 1);
                if (ConnectCallBack != null)
                    ConnectCallBack(socket, 1);
            }
            else
            {
                if (socket.Count < mAdds.Count - 1)
                {
                    Connect(mAdds[socket.Count + 1].url, mAdds[socket.Count + 1].port, socketIndex, socket.Count + 1);
                }
                else
                {
                    if (ConnectResult != null)
                        ConnectResult(socket, 0);
                    if (ConnectCallBack != null)
                        ConnectCallBack(socket, 0);
                }
            }
        }
    }

    public static int MessageUid
    {
        set { messageUid = value; }
    }
    public static int MessageToken
    {
        set { messageToken = value; }
    }
    private static int messageUid = 0;
    private static int messageToken = 0;


    public delegate void dgt_ConnectResult(clientSocket socket, sbyte isconnect);
    /// <summary>
    /// 游戏服务器连接状态是否为已连接状态
    /// </summary>
    public static bool IsGameConnected
    {
        get
        {
            if (Socket_Game == null) return false;
            if (Socket_Game.Client == null) return false;
            return Socket_Game.Connected;
        }
    }


    //小游戏Socket
    /// <summary>
    /// 小游戏服务器连接状态是否为已连接状态
    /// </summary>
    public static bool IsSmallGameConnected
    {
        get
        {
            if (Socket_SmallGame == null) return false;
            if (Socket_SmallGame.Client == null) return false;
            return Socket_SmallGame.Connected;
        }
    }
    public static bool IsRoleConnected
    {
        get
        {
            if (Socket_Role == null) return false;
            if (Socket_Role.Client == null) return false;
            return Socket_Role.Connected;
        }
    }

    /// <summary>
    /// 游戏服务器socket发送心跳
    /// </summary>
    public static void OpenGameHeart()
    {
        flgOnHeartGame = 0;
        Socket_Game.HeartEvent += new clientSocket.HeartMsgEvent(Socket_Game_HeartEvent);
        Socket_Game.OnHeart(Global_Variable.links_list.heartupdate);              //此处修改远程端的心跳
        Socket_Game.SetHeartTimeOver(Global_Variable.links_list.hearttimeovershort, Global_Variable.links_list.hearttimeoverlong);//处理心跳断线超时
    }



    //小游戏心跳
    /// <summary>
    /// 小游戏服务器socket发送心跳
    /// </summary>
    public static void OpenSmallGameHeart()
    {
        flgOnHeartSmallGame = 0;
        Socket_SmallGame.HeartEvent += new clientSocket.HeartMsgEvent(Socket_SmallGame_HeartEvent);
        Socket_SmallGame.OnHeart(Global_Variable.links_list.heartupdate);//此处修改远程端的心跳
        Socket_SmallGame.SetHeartTimeOver(Global_Variable.links_list.hearttimeovershort, Global_Variable.links_list.hearttimeoverlong);
    }
    static void Socket_Game_HeartEvent()
    {
        if (event_Heart_Game != null)
            event_Heart_Game(null);
    }


    static void Socket_SmallGame_HeartEvent()
    {
        if (event_Heart_SmallGame != null)
            event_Heart_SmallGame(null);
    }



    /// <summary>
    /// 完全清除role服务器socket连接及数据
    /// </summary>
    public static void ClearRoleSocket()
    {
        CloseRoleSocket();
        Socket_Role = null;
    }
    /// <summary>
    /// 完全清除game服务器socket连接及数据
    /// </summary>
    public static void ClearGameSocket()
    {
        CloseGameSocket();
        Socket_Game = null;
    }


    public static void ClearSmallGameSocket()
    {
        CloseSmallGameSocket();
        Socket_SmallGame = null;
    }
    /// <summary>
    /// 关闭game服务器socket连接
    /// </summary>
    public static void CloseGameSocket()
    {
        if (Socket_Game != null)
            Socket_Game.DisConnect();
    }


    public static void CloseSmallGameSocket()
    {
        if (Socket_SmallGame != null)
            Socket_SmallGame.DisConnect();
    }
    /// <summary>
    /// 关闭socket连接
    /// </summary>
    public static void CloseRoleSocket()
    {
        if (Socket_Role != null)
            Socket_Role.DisConnect();
    }
    public static void InitMessageHead(MessageDate Msg, ushort cmd, ushort scmd)
    {
        Msg.InitMessageHead(cmd, scmd, 1024, messageUid, messageToken);
    }
    public static int SendGameMessage(MessageDate msg)
    {
        if (!IsGameConnected) return -1;
        Socket_Game.SendMessage(msg);

        return 0;
    }


    //小游戏发送
    public static int SendSmallGameMessage(MessageDate msg)
    {
        if (!IsSmallGameConnected) return -1;
        Socket_SmallGame.SendMessage(msg);

        return 0;
    }
    public static int SendRoleMessage(MessageDate msg)
    {
        if (!IsRoleConnected) return -1;
        Socket_Role.SendMessage(msg);
        return 0;
    }

    //socket事件处理
    //连结结果
    static void Socket_ConnectResult(clientSocket socket, sbyte connected)
    {
        if (socket.MyIndex == 1)
        {
            if (connected == 1)
                flgConnectRole = 1;
            else
                flgConnectRole = 2;
        }
        else if (socket.MyIndex == 2)
        {
            if (connected == 1)
                flgConnectGame = 1;
            else
                flgConnectGame = 2;
        }
        else if (socket.MyIndex == 3)
        {
            if (connected == 1)
                flgConnectSmallGame = 1;
            else
                flgConnectSmallGame = 2;
        }
    }
    //链接结果2
    static void Socket_ConnectFinish(clientSocket socket, sbyte connected)
    {
        if (socket.MyIndex == 1)
        {
            MessageManage.Socket_Role = socket;
        }
        else if (socket.MyIndex == 2)
        {
            MessageManage.Socket_Game = socket;
        }
        else if (socket.MyIndex == 3)
        {
            MessageManage.Socket_SmallGame = socket;
        }

    }

    //socket关闭
    static void Socket_SocketClose(clientSocket socket)
    {
        if (socket.MyIndex == 1)
        {
            flgCloseRole = true;
        }
        else if (socket.MyIndex == 2)
        {
            flgCloseGame = true;
        }
        else if (socket.MyIndex == 3)
        {
            flgCloseSmallGame = true;
        }
    }

    //心跳
    public static void OnHeart()
    {

        if (flgOnHeartGame > 0)
        {
            if (event_Heart_Game != null)
                event_Heart_Game(null);
            flgOnHeartGame = 0;
        }

        //小游戏心跳
        if (flgOnHeartSmallGame > 0)
        {
            if (event_Heart_SmallGame != null)
                event_Heart_SmallGame(null);
            flgOnHeartSmallGame = 0;
        }

    }
    //连接状态改变
    public static void OnConnected()
    {
        if (flgConnectRole > 0)
        {
            if (event_Connected_Role != null)
                event_Connected_Role(flgConnectRole);
            flgConnectRole = 0;
        }
        if (flgConnectGame > 0)
        {
            if (event_Connected_Game != null)
                event_Connected_Game(flgConnectGame);
            flgConnectGame = 0;
        }
        //小游戏socket
        if (flgConnectSmallGame > 0)
        {
            if (event_Connected_SmallGame != null)
                event_Connected_SmallGame(flgConnectSmallGame);
            flgConnectSmallGame = 0;
        }

    }

    //socket关闭
    public static void OnClosed()
    {
        if (flgCloseGame)
        {
            if (event_SocketClose_Game != null)
                event_SocketClose_Game();
            flgCloseGame = false;
        }

        if (flgCloseSmallGame)
        {
            if (event_SocketClose_SmallGame != null)
                event_SocketClose_SmallGame();
            flgCloseSmallGame = false;
        }
        if (flgCloseRole)
        {
            if (event_SocketClose_Role != null)
                event_SocketClose_Role();
            flgCloseRole = false;
        }
    }
    //接收数据
    public static void pre_Decode()
    {
        if (Socket_Game != null)
            Socket_Game.CheckSockState();
        if (IsGameConnected && !IsInGameReConnect)
        {
            MessageDate ms = Socket_Game.pre_Decode();
            if (event_MessageArrivaled_Game != null && ms != null)
                event_MessageArrivaled_Game(ms);
        }

        if (Socket_SmallGame != null)
            Socket_SmallGame.CheckSockState();
        if (IsSmallGameConnected)
        {
            MessageDate ms = Socket_SmallGame.pre_Decode();
            if (event_MessageArrivaled_SmallGame != null && ms != null)
                event_MessageArrivaled_SmallGame(ms);
        }

        if (Socket_Role != null)
            Socket_Role.CheckSockState();
        if (IsRoleConnected)
        {
            MessageDate ms = Socket_Role.pre_Decode();
            if (event_MessageArrivaled_Role != null && ms != null)
                event_MessageArrivaled_Role(ms);
        }

    }
}

//网络传输
public static class HttpManager
{
    public static event HttpCallback event_HttpCallback;
    public static event DownLoadCallback event_DownLoadCallback;

    //这个是RPC专用（通讯模块功能）
    public static void Init(MonoBehaviour logic)
    {
        logic.StartCoroutine(Sender());
        logic.StartCoroutine(Reciver());
    }

    public class PostThread
    {
        public static List<PostMen> formQueue = new List<PostMen>();
        public static void AddQueue(PostMen tmp)
        {
            formQueue.Add(tmp);
        }
        public static void Remove(int idx)
        {
            formQueue.RemoveAt(idx);
        }
    }

    /// <summary>
    /// 发送一个http请求（这个只用作RPC）
    /// </summary>
    /// <param name="tmp"></param>
    public static void SendHttpMessage(oneForm tmp)
    {
        PostMen p = new PostMen(tmp);
    }


    /// <summary>
    /// 这个httpManager专门设计用于发送http请求
    /// </summary>
    /// <returns></returns>
    static IEnumerator Sender()
    {
        while (true)
        {
            for (int i = 0; i < PostThread.formQueue.Count; i++)
            {
                if (PostThread.formQueue[i].formState == 0)
                {
                    PostMen tmp = PostThread.formQueue[i];
                    tmp.SendNow();
                    if (tmp.nform.Com != 0)
                    {
                        tmp.www.Add(new WWW(tmp.url, tmp.nform.form));
                    }
                    else
                    {
                        tmp.www.Add(new WWW(tmp.url));
                    }
                    tmp.formState = 1;
                }
                else if (PostThread.formQueue[i].formState == -1)
                {
                    PostThread.formQueue[i].WaiteSend();
                }
            }
            yield return 1;
        }
    }


    static IEnumerator Reciver()
    {
        while (true)
        {
            for (int i = 0; i < PostThread.formQueue.Count; i++)
            {
                PostMen tmp = PostThread.formQueue[i];
                if (tmp.formState == 1)
                {
                    if (tmp.www.Count >= tmp.nform.retry_c)
                    {
                        PostThread.Remove(i);
                        tmp.Send_State = 1;//超时消息

                        tmp.nform.Return = null;
                        ComDeal(tmp.nform);
                    }
                    else if (tmp.nform.DeltaSendTime > tmp.nform.over_t)
                    {
                        tmp.ReSend(true);
                    }
                    else
                    {
                        for (int j = 0; j < tmp.www.Count; j++)
                        {
                            if ((tmp.www != null) && tmp.www[j].isDone)
                            {
                                if (tmp.www[j].error != null)
                                {
                                    if (j == tmp.www.Count - 1) tmp.ReSend(false);
                                }
                                else
                                {
                                    tmp.formState = 2;

                                    tmp.nform.Return = tmp.www[j];

                                    ComDeal(tmp.nform);
                                    PostThread.Remove(i);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    static void ComDeal(oneForm msg)
    {

        try
        {
            int c = msg.Com;
            if (c == 0)
            {
                DownLoad_Callback(msg);
            }
            else
            {
                TaskDeal(msg);
            }
        }
        catch (Exception mex)
        {
            Debug.LogError(string.Format("{0} cmd = {1},scmd = {2},time={3},err={4}", "err comdeal", msg.Com, msg.Task, Time.time, mex.Message));
        }
    }

    static void DownLoad_Callback(oneForm msg)
    {
        if (event_DownLoadCallback != null)
        {
            event_DownLoadCallback(msg);
        }
    }
    static void TaskDeal(oneForm msg)
    {
        if (event_HttpCallback != null)
        {
            event_HttpCallback(msg);

        }
    }

    public static long GetCurrTime()
    {
        return Global_Variable.Time_Server;
    }

    public class PostMen
    {
        public List<WWW> www;
        public oneForm nform;
        public int formState;
        public string url;
        public int Send_State = 0;

        float nextSendTime;
        public PostMen(oneForm f)
        {
            www = new List<WWW>();
            formState = 0;
            nform = f;
            url = nform.url[0];
            HttpManager.PostThread.AddQueue(this);


        }
        public void WaiteSend()
        {
            if (Time.time > nextSendTime)
            {
                ReSend(true);
            }
        }
        public void ReSend(bool flgoutime)
        {
            if (flgoutime)
            {
                int cou = www.Count > nform.url.Length ? nform.url.Length : www.Count;
                url = nform.url[cou - 1];
                formState = 0;
            }
            else
            {
                nextSendTime = Time.time + Mathf.Pow(2, www.Count);
                formState = -1;
            }
        }


        public void SendNow()
        {
            nform.SendNow(www.Count > 0);
        }
    }
}

public class oneForm
{
    const int RETRY_NUM = 4;
    const int RETRY_OVERTIME = 8;

    public int Com, Task;
    float firstSendTime, lastSendTime;
    public int over_t, retry_c;
    public string[] url;

    public void oneForm_init(int com, int task, object o, string[] u, int retry, int over_time)
    {
        if (com != 0)
        {
            Request = new Dictionary<string, string>();
            ADDField("com", com.ToString());
            ADDField("task", task.ToString());
        }
        retry_c = retry;
        over_t = over_time;
        private_object = o;
        Com = com;
        Task = task;
        url = u;
        Return = null;

        Send_Time = HttpManager.GetCurrTime();
        firstSendTime = Time.time;
    }
    long Send_Time;
    public oneForm(int com, int task, object o, string[] u)
    {
        oneForm_init(com, task, o, u, RETRY_NUM, RETRY_OVERTIME);
    }

    public oneForm(int com, int task, object o, string[] u, int retry, int over_time)
    {
        oneForm_init(com, task, o, u, retry, over_time);
    }

    public oneForm()
    {

    }

    public Dictionary<string, string> Request;
    public WWWForm form;
    public void ADDField(string key, string val)
    {
        Request.Add(key, val);
    }

    public void SendNow(bool isresend)
    {
        lastSendTime = Time.time;
        if (Com != 0)
        {
            if (!isresend)
            {
                if (Com != 0)
                {
                    if (Global_Variable.Curr_Account != null)
                    {
                        ADDField("uid", Global_Variable.Curr_Account.uid.ToString());       //用户账号ID
                    }
                    ADDField("mach", Global_Variable.Mach.ToString());                      // 平台类型 0 自研 1 熊猫
                    ADDField("area", Global_Variable.GameArea.ToString());                  //游戏区
                    ADDField("gid", Global_Variable.Gameid);                                // 游戏ID
                    ADDField("sp", Global_Variable.GameSP);                                 //渠道ID
                    ADDField("qd", Global_Variable.Gameqd);                                 //渠道号
                    ADDField("apkid", Global_Variable.Apkid);
                    ADDField("tnow", Send_Time.ToString());                                 //时间戳
                    ADDField("VersionCode", PacketInfo.VersionCode);                        //版本号
                    string encstr = Com.ToString() + Task.ToString() + Global_Variable.Mach.ToString() + Global_Variable.GameArea.ToString() +
                        Global_Variable.Gameid + Global_Variable.GameSP + Global_Variable.Gameqd + Global_Variable.Apkid + Send_Time.ToString();
                    ADDField("chk", MessageDate.JalrevexPwdMd5(encstr));          //加密字符
                    ADDField("token", Global_Variable.Token.ToString());  //token
                    ADDField("bfversion", Global_Variable.bfversion.ToString());
                }
            }
            else
            {
                long no = (long)(Send_Time + (Time.time - firstSendTime));
                if (!Request.ContainsKey("tre"))
                {
                    ADDField("tre", no.ToString());
                }
                else
                {
                    Request["tre"] = no.ToString();
                }
            }

            form = new WWWForm();
            foreach (KeyValuePair<string, string> fi in Request)
            {
                form.AddField(fi.Key, fi.Value);
            }
        }
    }
    public float DeltaSendTime
    {
        get
        {
            return Time.time - lastSendTime;
        }
    }
    public object private_object;
    public WWW Return;
}

//网络请求传输完之后的反馈
public class HttpData : VoBase
{
    public int status; //状态
    public string data; //返回内容

    public HttpData()
    {
    }

    public override IJsonNode Serialized()
    {
        return null;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object jsonObj = json as JsonNode_Object;
        if (jsonObj.ContainsKey("status") && !jsonObj["status"].IsNull())
        {
            status = (int)(jsonObj["status"] as JsonNode_ValueNumber);
        }
        if (jsonObj.ContainsKey("data") && !jsonObj["data"].IsNull())
        {
            data = (jsonObj["data"] as JsonNode_Object).ToString();
        }
    }
}
