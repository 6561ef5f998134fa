/*
 * Holds the process-wide session state as static fields and lazily loaded configuration, and
 * relays player and nickname updates to whoever subscribed to its events. Server time is kept as
 * an offset from local UTC seconds. The saved account list is read from a file under
 * persistentDataPath and read again when the path changes or no last login is found. Link,
 * language and loading-tip data are read once from ResManage.Self's configs and cached. Each raise
 * method checks for subscribers before invoking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Global_Variable
{
    public static SYSTEMSTATUS sys_status = SYSTEMSTATUS.NOLOGINROLE;
    public static MatchInfo CurrMatchInfo = new MatchInfo();
    public static Account Curr_Account = null;

    public static int Mach = 0;
    public static int GameArea = 0;
    /// <summary>
    /// These three are computed from Config once, when the class is first initialized, and do not
    /// follow later changes to Config.
    /// </summary>
    public static string Gameid = Config.HallID.ToString();
    public static string GameSP = Config.SP.ToString();
    public static string Gameqd = Config.GameChannel.ToString();
    public static string Apkid = "1";
    public static string Token = string.Empty;
    public static int bfversion = 0;
    public static bool curr_account_isTel = false;
    public static bool curr_account_isCard = false;

    public static event Event_HttpGetUserNick event_HttpGetUserNick;
    public static event Event_UpdatePlayerInfo event_PlayerInfoReady;
    public static event Event_UpdatePlayerInfo event_UpdatePlayerInfo;
    public static event Event_UpdatePlayerInfo event_UpdatePlayerRank;
    public static event Event_UpdatePlayerInfo event_UpdatePlayerCrit;
    public static event Event_UpdatePlayerInfo event_PlayerInfoReconnect;

    static int timeOffset = 0;
    /// <summary>
    /// Setting stores the difference from local UTC Unix seconds, and reading adds it back. For
    /// example, setting 1000 while local time reads 990 makes the offset 10, and a read five
    /// seconds later gives 1005.
    /// </summary>
    public static int Time_Server
    {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + timeOffset; }
        set { timeOffset = value - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    public static string AccountPath
    {
        // For a persistentDataPath of "/data" this is "/data/account.json"; it is recomputed on
        // every read, so it follows a changed persistentDataPath.
        get { return Application.persistentDataPath + "/account.json"; }
    }

    public static string DLTexturePath
    {
        // Ends with a slash so a file name can be appended directly.
        get { return Application.persistentDataPath + "/texture/"; }
    }

    static AccountList _account = null;
    /// <summary>
    /// Holds the AccountPath the cache was read from; each get compares it with the current path to
    /// notice a changed data path.
    /// </summary>
    static string accountFrom = null;
    public static AccountList account
    {
        get
        {
            // A reload happens when nothing is cached, when the cached list has no last login, or
            // when the path has changed. A list without a last login is therefore read again from
            // the file on every get.
            if (_account == null || _account.GetLastLogin() == null || accountFrom != AccountPath)
            {
                accountFrom = AccountPath;
                // Cleared before reading, so an empty read or a failed parse leaves the getter
                // returning null rather than the old list.
                _account = null;
                string str = Operate_Text.GetFile(AccountPath);
                if (str != string.Empty)
                {
                    try
                    {
                        _account = new AccountList();
                        _account.Unserialized(str);
                    }
                    catch (Exception)
                    {
                        _account = null;
                    }
                }
            }
            return _account;
        }
        set
        {
            // Setting does not write the file or update accountFrom; the value survives the next
            // get only while its GetLastLogin is non-null and AccountPath is unchanged.
            _account = value;
        }
    }

    static Links_List _links_list = null;
    public static Links_List links_list
    {
        get
        {
            // Built once and then kept. The field is set before Unserialized runs, so later gets
            // return this instance without reading the config again.
            if (_links_list == null)
            {
                _links_list = new Links_List();
                _links_list.Unserialized(ResManage.Self.GetConfig("links"));
            }
            return _links_list;
        }
    }

    static LangPack _langPack = null;
    public static LangPack langPack
    {
        get
        {
            // Uses the same once-only caching as links_list, from the lang config.
            if (_langPack == null)
            {
                _langPack = new LangPack();
                _langPack.Unserialized(ResManage.Self.GetConfig("lang"));
            }
            return _langPack;
        }
    }

    static LoadingTips _loadingTips = null;
    public static LoadingTips loadingTips
    {
        get
        {
            if (_loadingTips == null)
            {
                _loadingTips = new LoadingTips();
                _loadingTips.Unserialized(ResManage.Self.GetConfig("loadingTips"));
            }
            return _loadingTips;
        }
    }

    static Dictionary<string, string> nickDic = new Dictionary<string, string>();
    public static string GetNickName(string uid)
    {
        string nick;
        // An unknown uid gives an empty string, not null.
        return nickDic.TryGetValue(uid, out nick) ? nick : string.Empty;
    }

    public static void HttpGetUserNick(Dictionary<string, string> dic, int type)
    {
        // Entries are merged, so a uid already present has its nick overwritten: {"7":"b"} over
        // {"7":"a"} leaves "b". A null dic adds nothing, but the event is still raised.
        if (dic != null)
        {
            foreach (KeyValuePair<string, string> item in dic)
            {
                nickDic[item.Key] = item.Value;
            }
        }
        if (event_HttpGetUserNick != null)
        {
            event_HttpGetUserNick(dic, type);
        }
    }

    public static void PlayerInfoReady(Player p)
    {
        if (event_PlayerInfoReady != null)
        {
            event_PlayerInfoReady(p);
        }
    }

    public static void UpdatePlayerInfo(Player p)
    {
        if (event_UpdatePlayerInfo != null)
        {
            event_UpdatePlayerInfo(p);
        }
    }

    public static void UpdatePlayerRank(Player p)
    {
        if (event_UpdatePlayerRank != null)
        {
            event_UpdatePlayerRank(p);
        }
    }

    public static void UpdatePlayerCrit(Player p)
    {
        if (event_UpdatePlayerCrit != null)
        {
            event_UpdatePlayerCrit(p);
        }
    }

    public static void PlayerInfoReconnect(Player p)
    {
        if (event_PlayerInfoReconnect != null)
        {
            event_PlayerInfoReconnect(p);
        }
    }
}
