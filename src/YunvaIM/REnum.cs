/// <summary>
/// Shared enums for match and system state, game mode, tile colours and animations, player-change
/// kinds, particle names, card suits and values, plus chat and voice settings and two callback
/// types in YunvaIM. Nothing here holds state or logic. Enums without explicit values number their
/// members from zero in declaration order, so their first member is the default value. Several IM
/// enums pin explicit values instead, and where none of them is zero, the default value matches no
/// member.
/// </summary>
public enum MatchState
{
	NULL,
	READY,
	MATCHING,
	OVER
}

public enum GameMode
{
	Match,
	BF
}

public enum MjColor
{
	normal,
	select,
	active,
	unclick
}

public enum MjAni
{
	mjDaopai,
	mjMoveBeg,
	mjMoveEnd,
	mjNextAni,
	mjStandAni,
	mjStandAni1,
	mjStandBigAni,
	mjTurnOverAni,
	mjPupai,
}

public enum PlayerChangedType
{
	InDesk,
	OutDesk,
	GetName,
	Ready,
	UpdateInfo,
	UpdateRank,
	UpdateCrit,
	UpdateJiFen,
	Reconnet
}


public enum SYSTEMSTATUS
{
	NOLOGINROLE ,
	LOGINROLE   ,
	INROLE      ,
	ROLETOGAME  ,
	INGAME      ,
	INDESK ,
	GAMETOROLE   ,
	INSMALLGAME
}

public enum ParticleName
{
	_ps_Lihgt0,//星星爆炸		x
	_ps_UpSnow,//下					 x
	_ps_SpreadSnow,//扩散		x	
	_ps_halo0,//粒子光环1	x
	bo_1,	
	bo_2,	
	bo_3,
	donghuaguang,
	shanguang,
	xingxing,
	zi,
	jdt_beng,
	Bt_eff,
	coinExplode
}

public enum PK_Hua
{
	h_None, h_Hei, h_Hong, h_Cao, h_Fang, h_Xiaow, h_Daw, h_Laizi, 
}
/// <summary>
/// v_Back is 0, so v_1 to v_10 equal their face numbers; v_J is 11, v_A is 14 and v_JOKER is 17.
/// </summary>
public enum PK_Val
{
	v_Back,
	v_1, v_2, v_3, v_4, v_5,
	v_6, v_7, v_8, v_9, v_10,
	v_J, v_Q, v_K, v_A, v_Z, 
	v_joker, v_JOKER,
}

	/// <summary>
	/// Only Invalid is pinned, so SYSTEM is 1, GROUP is 4 and Max is 5.
	/// </summary>
	public enum CloudMessageType
	{
		Invalid = 0,
		SYSTEM,  //系统消息
		PUSH,    //直接服务器push到客户端的消息
		P2P,     //P2P的消息
		GROUP,   //群聊消息
		Max,
	}
public enum Gender
{
    UNKNOW = 0,
    MALE = 1,
    FEMALE = 2,
}

public enum e_chat_msgtype
{
	chat_msgtype_image,
	chat_msgtype_audio,
	chat_msgtype_text,
};

namespace YunvaIM
{
	/// <summary>
	/// When connect change ,will Callback with type
	/// </summary>
	public enum YvNet
	{
		YvNetDisconnect = 0,	//the connection is disconnect
		YvNetConnect = 1,		//the connect was connected
	};
	
	public enum YvlogLevel
	{
		LOG_LEVEL_OFF = 0,    /**<  Log不输出 */
		LOG_LEVEL_DEBUG = 1,  /**<  只输出Debug级别Log */
		LOG_LEVEL_INFO = 2,	  /**<  输出包含Debug,Info级别Log */
		LOG_LEVEL_ERROR = 3,	  /**<  输出Info,Debug,Error级别Log */
	};
	
	public enum e_oper_friend_act
	{
		/// <summary>
		/// Values start at 3, so the default value 0 matches no member.
		/// </summary>
		oper_add_blacklist = 3,       // 添加到黑名单
		oper_del_blacklist = 4,       // 从黑名单移除
	};

	
	public enum e_addfriend_affirm
	{
		af_refuse = 0, 	     // 拒绝对方的好友申请
		af_agree = 1,        // 同意对方的好友申请,不加对方为好友
		af_agree_add = 2,    // 同意并添加对方为好友（单向好友）

	};

	public enum e_delfriend
	{
		df_exit_in_list = 0,       // 设置状态，不在好友列表中显示,无法进行聊天
		df_remove_from_list = 1,   // 从好友列表中移除

	};
	
	public enum yvimspeech_outlanguage
	{
		im_speechout_simplified = 0,//输出简体
		im_speechout_traditional = 1,//输出中文繁体
	};
	public enum Yvimspeech_language
	{
		/// <summary>
		/// Starts at 1, so a zero value is not a named language.
		/// </summary>
		im_speech_zn = 1,	//中文
		im_speech_ct = 2,	//中文繁体
		im_speech_en = 3,	//英文
		
	};

	public delegate void YvCallBack(CmdChannel type, uint cmdid, uint parser, uint context);
	/// <summary>
	/// Only speech_file is pinned; the rest count up, making speech_url 2 and speech_live 3.
	/// </summary>
	public enum yvspeech:int
	{
		speech_file      = 0,    //发送保存在本地的语音文件 
		speech_file_and_url,     //发送保存在本地的语音文件与URL
    	speech_url,              //发送URL语音
    	speech_live,             //发送实时语音,sdk不支持
	};
	
	public delegate void Callback<T>(T arg1);

}
