/*
 * Holds one player's seat-level game state (Player) and profile data (PlayerBaseInfo), and turns
 * each into a JSON string through MyJson nodes. Player's BF_state is recomputed on every read by
 * scanning the desk's player array for a player with the same uid as this Baseinfo, so it reflects
 * the desk at the moment of the call. Assigning Baseinfo marks the player as initialised, while
 * the default PlayerBaseInfo created with the object leaves that flag false. PlayerBaseInfo.nick
 * returns a fixed placeholder instead of the stored name whenever the current match info turns
 * nick display off, and its JSON output goes through that getter too.
 */
using UnityEngine;

public class Player
{

    /// <summary>
    /// Both default to -1 and are sbyte, so assigned values must fit in -128..127.
    /// </summary>
    public sbyte siteid = -1;       //db_id
    public sbyte playerIndex = -1;
    public string info = string.Empty;

    public short u_Bs_index;        //第几手 进到这里时的上一手
    private int _jifen;
    public int jifen
    {
        get
        {
            return _jifen;
        }
        // Writes only when the value changes, so assigning an equal value is a no-op.
        set
        {
            if (_jifen != value)
            {
                _jifen = value;
            }
        }
    }

    public int jifenType;          //得分类型
    public int u_Qj_index;         //第几轮 进到这里时的轮
    public int hold2;
    public int rank;
    public int currCritVal;         //关键分

    public byte state;
    public int ready;

    /// <summary>
    /// Cache of the last BF_state result; ToString serialises this field, so it stays 0 until
    /// BF_state has been read at least once.
    /// </summary>
    private int _bf_state;          //0否 1是

    /// <summary>
    /// Returns 1 when any of the first maxPlayerNum desk slots holds a player whose Baseinfo.uid
    /// equals this player's uid, otherwise 0; for example, uid 42 seated in slot 3 yields 1. Every
    /// read also refreshes _bf_state.
    /// </summary>
    public int BF_state
    {
        get
        {
            // The loop is bounded by the configured maximum rather than the array length, so
            // PlayerArr must hold at least maxPlayerNum entries.
            for (int i = 0; i < Config.currGameConfig.maxPlayerNum; ++i)
            {
                // A null array or an empty slot is skipped, and with a null array every pass falls
                // through to 0. Matching is by uid alone, so any object carrying the same uid
                // counts as seated.
                if (Desk.Self.PlayerArr != null && Desk.Self.PlayerArr[i] != null && Desk.Self.PlayerArr[i].Baseinfo.uid == Baseinfo.uid)
                {
                    _bf_state = 1;
                    return _bf_state;
                }
            }
            _bf_state = 0;
            return _bf_state;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private PlayerBaseInfo mBaseInfo = new PlayerBaseInfo();

    public PlayerBaseInfo Baseinfo
    {
        // Any assignment sets HaveInitBaseInfo to true, and nothing here resets it.
        set
        {
            mBaseInfo = value;
            haveInitBaseInfo = true;
        }
        get
        {
            return mBaseInfo;
        }
    }

    public long resource;

    private bool haveInitBaseInfo;
    public bool HaveInitBaseInfo
    {
        get
        {
            return haveInitBaseInfo;
        }
    }

    //////////////////////////////////////////////////////////////////////////



    #region Func

    //override info
    public override string ToString()
    {
        // Builds a flat JSON object of the numeric fields, with jifen read through its property;
        // BF_state is not recomputed here, and jifenType, info and Baseinfo are not included.
        MyJson.JsonNode_Object json = new MyJson.JsonNode_Object();
        json["siteid"] = new MyJson.JsonNode_ValueNumber(siteid);
        json["playerIndex"] = new MyJson.JsonNode_ValueNumber(playerIndex);
        // The keys U_Bs_index and CritVal differ from the field names u_Bs_index and currCritVal,
        // so anything reading this JSON must use the key names.
        json["U_Bs_index"] = new MyJson.JsonNode_ValueNumber(u_Bs_index);
        json["jifen"] = new MyJson.JsonNode_ValueNumber(jifen);
        json["u_Qj_index"] = new MyJson.JsonNode_ValueNumber(u_Qj_index);
        json["hold2"] = new MyJson.JsonNode_ValueNumber(hold2);
        json["rank"] = new MyJson.JsonNode_ValueNumber(rank);
        json["CritVal"] = new MyJson.JsonNode_ValueNumber(currCritVal);
        json["state"] = new MyJson.JsonNode_ValueNumber(state);
        json["ready"] = new MyJson.JsonNode_ValueNumber(ready);
        json["resource"] = new MyJson.JsonNode_ValueNumber(resource);
        json["_bf_state"] = new MyJson.JsonNode_ValueNumber(_bf_state);
        return json.ToString();
    }
    #endregion
}


/// <summary>
/// Profile record for one user; Player.BF_state matches seated players by this uid.
/// </summary>
public class PlayerBaseInfo
{

    /// <summary>
    /// Stored nickname, read only through nick, which may substitute a placeholder.
    /// </summary>
    private string _nick = string.Empty;        //玩家昵称        

    public int uid;
    public string nick
    {
        get
        {
            // Checked on every read, so changing showNick on the current match changes what nick
            // returns without touching _nick; Global_Variable.CurrMatchInfo must be non-null
            // whenever nick is read.
            if (Global_Variable.CurrMatchInfo.showNick)
                return _nick;
            else
                return "参赛选手";
        }
        set
        {
            _nick = value;
        }
    }
    public int exp;
    public int expVip;
    public long coin1;
    public int coin2;
    public long coin3;
    public int charm0;
    public int charm1;
    public int gmScore0;    
    public int gmScore1;
    public int gmScore2;

    public int numWin;
    public int numLose;
    public int numDraw;
    public int winStreak;
    public int uIP;
    public int uIndex;
    public int uNetState;
    public int uGameState;
    public int uHead;             //玩家头像
    public int uSex;             //玩家性别
    /// <summary>
    /// Created with six slots per instance; it is not part of ToString's output.
    /// </summary>
    public int[] achieve = new int[6];             //成就勋章

    //形象值
    public int uRole1;
    public int uRole2;
    public int uRole3;
    public int uRole4;
    public int uRole5;
    public int uRole6;
    public int uRole7;
    public int uRole8;
    public int uRole9;
    public int uRole10;
    public int uRole11;

    /// <summary>
    /// Four slots per instance, left null until filled; also left out of ToString.
    /// </summary>
    public string[] roleImageArr = new string[4];

    public string info = string.Empty;

    #region Func

    //override info
    public override string ToString()
    {
        // The nick value comes from its getter, so the JSON shows the placeholder when showNick is
        // off; gmScore2, achieve, roleImageArr and info are not serialised.
        MyJson.JsonNode_Object json = new MyJson.JsonNode_Object();
        json["uid"] = new MyJson.JsonNode_ValueNumber(uid);
        json["nick"] = new MyJson.JsonNode_ValueString(nick);
        json["exp"] = new MyJson.JsonNode_ValueNumber(exp);
        json["expVip"] = new MyJson.JsonNode_ValueNumber(expVip);
        json["coin1"] = new MyJson.JsonNode_ValueNumber(coin1);
        json["coin2"] = new MyJson.JsonNode_ValueNumber(coin2);
        json["coin3"] = new MyJson.JsonNode_ValueNumber(coin3);
        json["charm0"] = new MyJson.JsonNode_ValueNumber(charm0);
        json["charm1"] = new MyJson.JsonNode_ValueNumber(charm1);
        json["gmScore0"] = new MyJson.JsonNode_ValueNumber(gmScore0);
        json["gmScore1"] = new MyJson.JsonNode_ValueNumber(gmScore1);
        json["numWin"] = new MyJson.JsonNode_ValueNumber(numWin);
        json["numLose"] = new MyJson.JsonNode_ValueNumber(numLose);
        json["numDraw"] = new MyJson.JsonNode_ValueNumber(numDraw);
        json["winStreak"] = new MyJson.JsonNode_ValueNumber(winStreak);
        json["uIP"] = new MyJson.JsonNode_ValueNumber(uIP);
        json["uIndex"] = new MyJson.JsonNode_ValueNumber(uIndex);
        json["uNetState"] = new MyJson.JsonNode_ValueNumber(uNetState);
        json["uGameState"] = new MyJson.JsonNode_ValueNumber(uGameState);
        json["uHead"] = new MyJson.JsonNode_ValueNumber(uHead);
        json["uSex"] = new MyJson.JsonNode_ValueNumber(uSex);
        json["uRole1"] = new MyJson.JsonNode_ValueNumber(uRole1);
        json["uRole2"] = new MyJson.JsonNode_ValueNumber(uRole2);
        json["uRole3"] = new MyJson.JsonNode_ValueNumber(uRole3);
        json["uRole4"] = new MyJson.JsonNode_ValueNumber(uRole4);
        json["uRole5"] = new MyJson.JsonNode_ValueNumber(uRole5);
        json["uRole6"] = new MyJson.JsonNode_ValueNumber(uRole6);
        json["uRole7"] = new MyJson.JsonNode_ValueNumber(uRole7);
        json["uRole8"] = new MyJson.JsonNode_ValueNumber(uRole8);
        json["uRole9"] = new MyJson.JsonNode_ValueNumber(uRole9);
        json["uRole10"] = new MyJson.JsonNode_ValueNumber(uRole10);
        json["uRole11"] = new MyJson.JsonNode_ValueNumber(uRole11);
        return json.ToString();
    }
    #endregion
}
