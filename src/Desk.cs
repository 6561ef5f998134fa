/*
 * GameConfig describes one room server (packed IPv4 address, port, capacity, key), and Desk is a
 * static singleton model of the table the local player sits at. LoadGame replaces any current Desk
 * with a new one sized to the player count, and UnloadGame tears it down. Both remove the old
 * instance's handler and release its _PlayerArr, which drops that array's Global_Variable
 * subscriptions. Seats live in _PlayerArr, whose indexer stamps playerIndex and reports InDesk or
 * OutDesk through SetPlayerChanged. That method raises OnPlayerChanged only while the system
 * status is INDESK. PlayerDic separately caches players by uid. The _PlayerArr handlers call
 * Desk.self, so they need a loaded Desk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 房间类 每个房间的属性

public class GameConfig
{
    public int gid;
    /// <summary>
    /// IPv4 address packed into an int; Convert2IP unpacks it byte by byte.
    /// </summary>
    public int ip;
    public int port;
    public int serverID;
    public int currNum;
    public string gameName    = string.Empty;
    public int maxPlayerNum   = 4;
    public string gameKey     = string.Empty;
    public string picName     = string.Empty;

    public GameConfig(string gameName, int ip, int port, int maxPlayerNum, string gameKey, int gid, int serverID, string picName, int currNum)
    {
        this.gameName      = gameName;
        this.ip            = ip;
        this.port          = port;
        this.maxPlayerNum  = maxPlayerNum;
        this.gameKey       = gameKey;
        this.gid           = gid;
        this.serverID      = serverID;
        this.picName       = picName;
        this.currNum = currNum;
    }

    public string[] Convert2IP()
    {
        byte[] bytes = BitConverter.GetBytes(ip);
        string ipstr = string.Format("{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3]);
        List<string> ips = new List<string>();
        ips.Add(ipstr);
        return ips.ToArray();
    }

    /// <summary>
    /// Writes only six fields as a JSON string; gid, picName and currNum are left out.
    /// </summary>
    public override string ToString()
    {
        MyJson.JsonNode_Object jsonObj = new MyJson.JsonNode_Object();
        jsonObj["gameName"]         = new MyJson.JsonNode_ValueString(gameName);
        jsonObj["ip"]               = new MyJson.JsonNode_ValueNumber(ip);
        jsonObj["port"]             = new MyJson.JsonNode_ValueNumber(port);
        jsonObj["maxPlayerNum"]     = new MyJson.JsonNode_ValueNumber(maxPlayerNum);
        jsonObj["gameKey"]          = new MyJson.JsonNode_ValueString(gameKey);
        jsonObj["serverID"]         = new MyJson.JsonNode_ValueNumber(serverID);
        return jsonObj.ToString();
    }
}

public class Desk
{
    /// <summary>
    /// Static events are shared across Desk instances, so handlers added here persist through
    /// LoadGame and UnloadGame unless removed explicitly.
    /// </summary>
    public static event Event_DeskPlayerChanged OnPlayerChanged;
    public static event Event_DeskChanged OnDeskChanged;
    public static event DataUpdate OnPlayerOper;
    public static event Event_EnterDeskCompleted OnEnterDesk;

    /// <summary>
    /// Null until LoadGame runs and again after UnloadGame; Self returns it without creating one.
    /// </summary>
    private static Desk self = null;

    //不同类型游戏 最大人数 人数不一样
    public int DeskPlayerNum = 4;

    /// <summary>
    /// Server seat of the local player, which GetPlayerIndex uses as the origin for UI indexes.
    /// </summary>
    public sbyte MySite;

    //用于数据的访问
    public _PlayerArr PlayerArr;
    public Player playerSelf;
    /// <summary>
    /// Players keyed by uid, kept apart from the seat array; entries remain until ClearPlayerDic
    /// rebuilds the dictionary.
    /// </summary>
    public Dictionary<int, Player> PlayerDic = new Dictionary<int, Player>();

    private int _deskState;

    /// <summary>
    /// Subscribes this instance to the static OnPlayerChanged; LoadGame and UnloadGame remove it
    /// again so a discarded Desk stops receiving events.
    /// </summary>
    private Desk(int pnum)
    {
        DeskPlayerNum = pnum;
        PlayerArr = new _PlayerArr(pnum);
        playerSelf = new Player();
        Desk.OnPlayerChanged += new Event_DeskPlayerChanged(Desk_OnPlayerChanged);
    }

    public static void SetPlayerOper(int pindex)
    {
        if (OnPlayerOper != null)
        {
            OnPlayerOper(pindex);
        }
    }

    /// <summary>
    /// The setter stores the value, then always reports INDESK to CheckMatchState, whatever state
    /// was assigned.
    /// </summary>
    public int DeskState
    {
        get
        {
            return _deskState;
        }

        set
        {
            _deskState = value;
            Global_Variable.CurrMatchInfo.CheckMatchState((int)SYSTEMSTATUS.INDESK);
        }
    }

    /// <summary>
    /// For InDesk and UpdateJiFen, copies jifen into the PlayerDic entry with the same uid, if one
    /// exists. Other change types are ignored.
    /// </summary>
    void Desk_OnPlayerChanged(Player p, PlayerChangedType type)
    {
        switch (type)
        {
            case PlayerChangedType.InDesk:
            case PlayerChangedType.UpdateJiFen:
                Player player = GetCellFromPlayerDic(p.Baseinfo.uid);
                if (player != null)
                {
                    player.jifen = p.jifen;
                }
                break;
        }
    }

    //可访问的对象
    public static Desk Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// Unhooks and releases any existing Desk first, so its seat array stops handling
    /// Global_Variable events, and then creates a new one with playerNum seats.
    /// </summary>
    public static void LoadGame(int playerNum)
    {
        if (self != null)
        {
            OnPlayerChanged -= self.Desk_OnPlayerChanged;
            self.PlayerArr.Release();
            self.DeskPlayerNum = playerNum;
            self.PlayerArr = null;
            self.playerSelf = null;
            self = null;
        }

        self = new Desk(playerNum);
    }
    //卸载
    public static void UnloadGame()
    {
        if (self != null)
        {
            OnPlayerChanged -= self.Desk_OnPlayerChanged;
            self.DeskPlayerNum = 4;
            self.PlayerArr.Release();
            self.PlayerArr = null;
            self.playerSelf = null;
            self = null;
        }
    }

    /// <summary>
    /// Get-or-create: an existing entry is returned as is, otherwise a blank Player is stored under
    /// key.
    /// </summary>
    public Player AddCellToPlayerDic(int key)
    {
        //如果存在 则返回  不存在创建
        if (PlayerDic.ContainsKey(key))
        {
            return PlayerDic[key];
        }
        Player newplayerinfo = new Player();
        PlayerDic.Add(key, newplayerinfo);

        return newplayerinfo;
    }

    public Player GetCellFromPlayerDic(int key)
    {
        if (PlayerDic.ContainsKey(key))
        {
            return PlayerDic[key];
        }
        return null;
    }

    /**
     * 清空列表 保留 key为 index的数据
     * 
     * */
    public void ClearPlayerDic(List<int> uids)
    {
        // Builds a new dictionary instead of removing keys, so a uid listed twice is added once
        // and a listed uid with no entry is skipped. Code still holding the old dictionary keeps
        // the old contents.
        Dictionary<int, Player> newdic = new Dictionary<int, Player>();
        foreach (int uid in uids)
        {
            if (PlayerDic.ContainsKey(uid) && !newdic.ContainsKey(uid))
            {
                newdic.Add(uid, PlayerDic[uid]);
            }
        }
        PlayerDic = newdic;
    }

    /// <summary>
    /// Maps a server seat to a UI index with the local seat at 0, i.e. (site - MySite) mod
    /// DeskPlayerNum. Example with 4 seats, MySite 1 and site 3: tmpmp is 7, and i = 2 gives 5 % 4
    /// = 1, so it returns 2. When character is 2, site is returned unchanged. It returns -1 if no i
    /// matches, e.g. when MySite lies outside 0..DeskPlayerNum-1.
    /// </summary>
    public sbyte GetPlayerIndex(sbyte site)
    {
        if (Global_Variable.CurrMatchInfo.character == 2)
        {
            return site;
        }
        int tmpmp = site + DeskPlayerNum;
        for (sbyte i = 0; i < DeskPlayerNum; i++)
        {
            if ((tmpmp - i) % DeskPlayerNum == MySite)
            {
                return i;
            }
        }
        // 获取玩家的UI索引
        return -1; //出现错误
    }

    /// <summary>
    /// True only when every seat up to DeskPlayerNum is filled; it reads the singleton's array
    /// through Self rather than this instance's.
    /// </summary>
    public bool AllPlayerInDesk
    {
        get
        {
            for (int i = 0; i < DeskPlayerNum; i++)
            {
                if (Self.PlayerArr[i] == null)
                {
                    return false;
                }
            }
            return true;
        }
    }

    // 通过UID 获取 player的UI索引
    public sbyte GetPlayerIndexByUid(int uid)
    {
        // Keeps scanning after a match, so if the uid sits in two seats the later seat's index
        // wins; -1 when the uid is not seated.
        sbyte index = -1;
        for (int i = 0; i < DeskPlayerNum; i++)
        {
            if (PlayerArr[i] != null && PlayerArr[i].Baseinfo.uid == uid)
            {
                index = PlayerArr[i].playerIndex;
            }
        }
        return index;
    }

    // 通过UID 获取 player的昵称
    public string GetPlayerNickByUid(int uid)
    {
        // Same scan as GetPlayerIndexByUid, returning the later seat's nick, or an empty string
        // when the uid is not seated.
        string nick = string.Empty;
        for (int i = 0; i < DeskPlayerNum; i++)
        {
            if (PlayerArr[i] != null && PlayerArr[i].Baseinfo.uid == uid)
            {
                nick = PlayerArr[i].Baseinfo.nick;
            }
        }
        return nick;
    }

    // 设置玩家的 状态信息
    public void SetPlayerChanged(Player p, PlayerChangedType type)
    {
        // Changes that arrive outside the INDESK status are dropped, not queued, so listeners
        // never see them.
        if (Global_Variable.sys_status == SYSTEMSTATUS.INDESK && OnPlayerChanged != null)
        {
            OnPlayerChanged(p, type);
        }
    }

    public void EnterDesk(int ret)
    {
        if (OnEnterDesk != null)
        {
            OnEnterDesk(ret);
        }
    }

    /// <summary>
    /// Clears seats through the indexer, so each occupied seat raises OutDesk (when in INDESK)
    /// before it is emptied.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < DeskPlayerNum; i++)
        {
            PlayerArr[i] = null;
        }
    }

    /// <summary>
    /// Fixed-size seat array that mirrors Global_Variable player updates onto the seated Player
    /// objects with the same uid.
    /// </summary>
    public class _PlayerArr
    {
        private Player[] parr;

        public _PlayerArr(int num)
        {
            parr = new Player[num];
            Global_Variable.event_HttpGetUserNick += new Event_HttpGetUserNick(Onevent_HttpGetUserNick);
            Global_Variable.event_PlayerInfoReady += new Event_UpdatePlayerInfo(Onevent_PlayerInfoReady);
            Global_Variable.event_UpdatePlayerInfo += new Event_UpdatePlayerInfo(Onevent_UpdatePlayerInfo);
            Global_Variable.event_UpdatePlayerRank += new Event_UpdatePlayerInfo(Onevent_UpdatePlayerRank);
            Global_Variable.event_UpdatePlayerCrit += new Event_UpdatePlayerInfo(Onevent_UpdatePlayerCrit);
            Global_Variable.event_PlayerInfoReconnect += Onevent_PlayerInfoReconnect;
        }

        /// <summary>
        /// Must be called before the array is dropped; otherwise the static Global_Variable events
        /// keep this array alive and keep calling Desk.self.
        /// </summary>
        public void Release()
        {
            Global_Variable.event_HttpGetUserNick -= Onevent_HttpGetUserNick;
            Global_Variable.event_PlayerInfoReady -= Onevent_PlayerInfoReady;
            Global_Variable.event_UpdatePlayerInfo -= Onevent_UpdatePlayerInfo;
            Global_Variable.event_UpdatePlayerRank -= Onevent_UpdatePlayerRank;
            Global_Variable.event_UpdatePlayerCrit -= Onevent_UpdatePlayerCrit;
            Global_Variable.event_PlayerInfoReconnect -= Onevent_PlayerInfoReconnect;
        }

        /// <summary>
        /// Reacts only to type 2: it fills the nick of each seated player whose nick is still empty
        /// and raises GetName for that player.
        /// </summary>
        private void Onevent_HttpGetUserNick(Dictionary<string, string> dic, int type)
        {
            if (type == 2)
            {
                foreach (Player p in parr)
                {
                    if (p != null && p.Baseinfo.nick.Length == 0)
                    {
                        p.Baseinfo.nick = Global_Variable.GetNickName(p.Baseinfo.uid.ToString());
                        Desk.self.SetPlayerChanged(p, PlayerChangedType.GetName);
                    }
                }
            }
        }

        private void Onevent_PlayerInfoReady(Player p)
        {
            foreach (Player player in parr)
            {
                if (player != null && player.Baseinfo.uid == p.Baseinfo.uid)
                {
                    // Replaces the reference, so the seated Player and the incoming one then share
                    // the same Baseinfo object.
                    player.Baseinfo = p.Baseinfo;
                    Desk.self.SetPlayerChanged(player, PlayerChangedType.Ready);
                }
            }
        }

        private void Onevent_UpdatePlayerInfo(Player p)
        {
            foreach (Player player in parr)
            {
                if (player != null && player.Baseinfo.uid == p.Baseinfo.uid)
                {
                    player.Baseinfo = p.Baseinfo;
                    Desk.self.SetPlayerChanged(player, PlayerChangedType.UpdateInfo);
                }
            }
        }

        private void Onevent_UpdatePlayerRank(Player p)
        {
            foreach (Player player in parr)
            {
                if (player != null && player.Baseinfo.uid == p.Baseinfo.uid)
                {
                    // Copies only jifen, rank and state; the seated player's Baseinfo is left as
                    // it was.
                    player.jifen = p.jifen;
                    player.rank = p.rank;
                    player.state = p.state;
                    Desk.self.SetPlayerChanged(player, PlayerChangedType.UpdateRank);
                }
            }
        }

        private void Onevent_UpdatePlayerCrit(Player p)
        {
            foreach (Player player in parr)
            {
                if (player != null && player.Baseinfo.uid == p.Baseinfo.uid)
                {
                    player.currCritVal = p.currCritVal;
                    Desk.self.SetPlayerChanged(player, PlayerChangedType.UpdateCrit);
                }
            }
        }

        // 重连包
        private void Onevent_PlayerInfoReconnect(Player p)
        {
            foreach (Player player in parr)
            {
                if (player != null && player.Baseinfo.uid == p.Baseinfo.uid)
                {
                    player.Baseinfo = p.Baseinfo;
                    Desk.self.SetPlayerChanged(player, PlayerChangedType.Reconnet);
                }
            }
        }

        /// <summary>
        /// Setting a non-null value stores it, stamps its playerIndex with the seat and raises
        /// InDesk, even when the same player already sat there. Setting null on an empty seat does
        /// nothing.
        /// </summary>
        public Player this[int index]
        {
            get
            {
                return parr[index];
            }

            set
            {
                if (value != null)
                {
                    parr[index] = value;
                    parr[index].playerIndex = (sbyte)index;
                    Desk.self.SetPlayerChanged(value, PlayerChangedType.InDesk);
                }

                else if (value == null && parr[index] != null)
                {
                    // OutDesk is raised before the seat is cleared, so listeners can still find
                    // the leaving player in its seat.
                    Desk.self.SetPlayerChanged(parr[index], PlayerChangedType.OutDesk);
                    parr[index] = value;
                }
            }
        }
    }
}
