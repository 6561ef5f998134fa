/*
 * Holds static client settings and a table of GameConfig entries, and turns experience totals into
 * levels and progress values using level tables read from the "user" config. The pro_User_Exp_List
 * property parses that config once and caches it. GetLevel, GetExp, GetPer and their Vip versions
 * scan their table in order for the first row whose expe exceeds the given total, so the rows must
 * be sorted by ascending expe. publicConfig instead parses the "publish" config again on every
 * read. The nested VoBase subclasses map these records to and from MyJson nodes.
 */
using System.Collections.Generic;
using MyJson;

public class Config
{
    public static string Ver_Local = "1123";
    static public readonly bool IsPhoneGame = true;
    /// <summary>
    /// Format template with four positional placeholders, {0} through {3}, which string.Format
    /// fills in argument order.
    /// </summary>
    static public string Version_Url = "http://hotupdate.example/pophp/hotver/hot_ver.php?packetid={0}&hottype={1}&version={2}&math={3}";
    
    /// <summary>
    /// 代充地区
    /// 0为关闭
    /// 1为开启
    /// </summary>
    static public sbyte ChongziFlg    = 0;
    static public short GameChannel   = 1;
    static public short SP            = 1;
    static public int  HallID         = 1;
    static public int  VersionId      = 259;
    /// <summary>
    /// Room configs keyed by strings of the form "gameid_machid", the same key GetGameConfigById
    /// builds.
    /// </summary>
    static public Dictionary<string, GameConfig> gameDic = new Dictionary<string, GameConfig>();
    static public GameConfig currGameConfig = null;

    /// <summary>
    /// Builds the key from both ids, e.g. gameid 3 and machid 7 give "3_7". The dictionary indexer
    /// throws KeyNotFoundException when no entry has that key.
    /// </summary>
    static public GameConfig GetGameConfigById(int gameid, int machid)
    {
        string gameKey = string.Format("{0}_{1}", gameid, machid);
        return gameDic[gameKey];
    }

    /// <summary>
    /// Takes an already built key; like GetGameConfigById it uses the indexer, so an absent key
    /// throws rather than returning null.
    /// </summary>
    static public GameConfig GetGameConfigByKey(string key)
    {
        return gameDic[key];

    }


    /// <summary>
    /// Cache for the parsed "user" table; it stays null until pro_User_Exp_List is first read.
    /// </summary>
    static Pro_UserExpList _proUserExpList = null;   
    /// <summary>
    /// Parses the "user" config on first access and returns the same instance afterwards, so later
    /// reads never see a reloaded config.
    /// </summary>
    static public Pro_UserExpList pro_User_Exp_List
    {
        get
        {
            if (_proUserExpList == null)
            {
                JsonNode_Object json = ResManage.Self.GetConfig("user");
                _proUserExpList = new Pro_UserExpList();
                _proUserExpList.Unserialized(json);
            }
            return _proUserExpList;
        }
    }


    /// <summary>
    /// Type 0 searches User_Exp_List and any other type searches Vip_Exp_List, matching on lv
    /// rather than on experience. The first matching row wins, and null is returned when no row has
    /// that level.
    /// </summary>
    static public Pro_UserExp GetPro_UserExp(int lv, int type)
    {
        if (type == 0)
        {
            for (int i = 0; i < pro_User_Exp_List.User_Exp_List.Length; i++)
            {
                if (pro_User_Exp_List.User_Exp_List[i].lv == lv)
                {
                    return pro_User_Exp_List.User_Exp_List[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < pro_User_Exp_List.Vip_Exp_List.Length; i++)
            {
                if (pro_User_Exp_List.Vip_Exp_List[i].lv == lv)
                {
                    return pro_User_Exp_List.Vip_Exp_List[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the level of the row before the first threshold above exp. Example with rows (lv 1,
    /// expe 0), (lv 2, expe 100), (lv 3, expe 250): exp 150 first fails at index 2 and returns lv
    /// 2. The first row's expe must not exceed any exp passed in, because a match at index i reads
    /// row i-1. A null list gives 0.
    /// </summary>
    static public int GetLevel(int exp)
    {
        int lv = 0;
        if (pro_User_Exp_List.User_Exp_List != null)
        {
            int len = pro_User_Exp_List.User_Exp_List.Length;
            for (int i = 0; i < len; i++)
            {
                if (pro_User_Exp_List.User_Exp_List[i].expe > exp)
                {
                    lv = pro_User_Exp_List.User_Exp_List[i - 1].lv;
                    return lv;
                }
            }
            // Reached when exp meets or exceeds every threshold, so the player is at the last
            // row's level (lv 3 for exp 300 in the example above).
            lv = pro_User_Exp_List.User_Exp_List[len -1].lv;
        }
        return lv;
    }

    /// <summary>
    /// Same scan as GetLevel over Vip_Exp_List; e.g. thresholds 0, 10 and 50 with vipExp 50 give
    /// the third row's lv.
    /// </summary>
    static public int GetVipLevel(int vipExp)
    {
        int vip = 0;
        if (pro_User_Exp_List.Vip_Exp_List != null)
        {
            int len = pro_User_Exp_List.Vip_Exp_List.Length;
            for (int i = 0; i < len; i++){
                if (pro_User_Exp_List.Vip_Exp_List [i].expe > vipExp) {
                    vip = pro_User_Exp_List.Vip_Exp_List [i - 1].lv;
                    return vip;
                }
            }
            vip = pro_User_Exp_List.Vip_Exp_List [len - 1].lv;
        }
        return vip;
    }

    /// <summary>
    /// Returns [progress into the current level, size of that level] as threshold differences. With
    /// the GetLevel example rows, exp 150 gives [150-100, 250-100] = [50, 150]. A null list leaves
    /// both values at 0.
    /// </summary>
    static public int[] GetExp(int exp)
    {
        int[] exparr = new int[2];
        if (pro_User_Exp_List.User_Exp_List != null)
        {
            int len = pro_User_Exp_List.User_Exp_List.Length;
            for (int i = 0; i < len; i++)
            {
                if (pro_User_Exp_List.User_Exp_List[i].expe > exp)
                { 
                     exparr[0] = exp - pro_User_Exp_List.User_Exp_List[i-1].expe;
                     exparr[1] = pro_User_Exp_List.User_Exp_List[i].expe - pro_User_Exp_List.User_Exp_List[i-1].expe;
                     return exparr;
                }
            } 
            // Past the last threshold, the span of the final level is reused and the first value
            // is not capped: exp 300 gives [200, 150]. This needs at least two rows.
            exparr[0] = exp - pro_User_Exp_List.User_Exp_List[len - 2].expe;
            exparr[1] = pro_User_Exp_List.User_Exp_List[len-1].expe - pro_User_Exp_List.User_Exp_List[len - 2].expe;
        }
        return exparr;
    }

    /// <summary>
    /// Same as GetExp over Vip_Exp_List, except for how totals past the top threshold are handled.
    /// </summary>
    static public int[] GetVipExp(int vipexp)
    {
        int[] vipexparr = new int[2];
        if (pro_User_Exp_List.Vip_Exp_List != null)
        {
            int len = pro_User_Exp_List.Vip_Exp_List.Length;
            for (int i = 0; i < len; i++)
            {
                if (pro_User_Exp_List.Vip_Exp_List[i].expe > vipexp)
                {
                    vipexparr[0] = vipexp - pro_User_Exp_List.Vip_Exp_List[i - 1].expe;
                    vipexparr[1] = pro_User_Exp_List.Vip_Exp_List[i].expe - pro_User_Exp_List.Vip_Exp_List[i - 1].expe;
                    return vipexparr;
                }
            }
            int centerExp = pro_User_Exp_List.Vip_Exp_List[len - 2].expe;
            vipexparr[1] = pro_User_Exp_List.Vip_Exp_List[len - 1].expe - centerExp;
            // Caps progress at the full span, so vipexp 300 with last thresholds 100 and 250 gives
            // [150, 150], unlike GetExp's [200, 150].
            vipexparr[0] = vipexp - centerExp > vipexparr[1]  ? vipexparr[1] : vipexp - centerExp;
        }
        return vipexparr;
    }


    /// <summary>
    /// Fraction of the way through the current level, e.g. exp 150 between thresholds 100 and 250
    /// gives 50/150 ≈ 0.33. It returns 1 when exp is at or past the top threshold and 0 when the
    /// list is null.
    /// </summary>
    static public float GetPer(int exp)
    {
        float per = 0;
        if (pro_User_Exp_List.User_Exp_List != null)
        {

            for (int i = 0; i < pro_User_Exp_List.User_Exp_List.Length; i++)
            {
                if (pro_User_Exp_List.User_Exp_List[i].expe > exp)
                {
                    float mydexp = exp - pro_User_Exp_List.User_Exp_List[i - 1].expe;
                    float maxsexp = pro_User_Exp_List.User_Exp_List[i].expe - pro_User_Exp_List.User_Exp_List[i - 1].expe;
                    per = mydexp / maxsexp;
                    return per;
                }
            }
            per = 1;
        }
        return per;
    }

    /// <summary>
    /// Same calculation as GetPer over Vip_Exp_List, with the same 0 and 1 results for a null list
    /// and for totals past the top threshold.
    /// </summary>
    static public float GetVipPer(int vipexp)
    {
        float per = 0;
        if (pro_User_Exp_List.Vip_Exp_List != null)
        {
            for (int i = 0; i < pro_User_Exp_List.Vip_Exp_List.Length; i++)
            {
                if (pro_User_Exp_List.Vip_Exp_List[i].expe > vipexp)
                {
                    float mydexp = vipexp - pro_User_Exp_List.Vip_Exp_List[i - 1].expe;
                    float maxsexp = pro_User_Exp_List.Vip_Exp_List[i].expe - pro_User_Exp_List.Vip_Exp_List[i - 1].expe;
                    per = mydexp / maxsexp;
                    return per;
                }
            }
            per = 1;
        }
        return per;
    }


    /// <summary>
    /// Builds and parses a new PublishConfig on every read; keep the result in a local variable
    /// when it is used more than once, as Loading.loadGame does.
    /// </summary>
    static public PublishConfig publicConfig
    {
        get
        {
            JsonNode_Object json = ResManage.Self.GetConfig("publish");

            PublishConfig cfg = new PublishConfig();
            cfg.Unserialized(json);
            return cfg;
        }
    }

    /// <summary>
    /// The two level tables scanned by the helpers above, each expected to be sorted by ascending
    /// expe.
    /// </summary>
    public class  Pro_UserExpList : VoBase{
        public Pro_UserExp[] User_Exp_List;
        public  Pro_UserExp[] Vip_Exp_List;
        public Pro_UserExpList()
        {
        }

        /// <summary>
        /// A null array is written as JSON null, and a null row inside an array is written as a
        /// null element, so Unserialized can restore the same shape.
        /// </summary>
        public override IJsonNode Serialized()
        {
            JsonNode_Object json = new JsonNode_Object();

            if (User_Exp_List != null)
            {
                JsonNode_Array User_Exp_ListArr = new JsonNode_Array();
                foreach (Pro_UserExp n in User_Exp_List)
                {
                    User_Exp_ListArr.Add(n != null ? n.Serialized() : jsonNull());
                   
                }
                json["User_Exp_List"] = User_Exp_ListArr;
            }
            else
            {
                json["User_Exp_List"] = jsonNull();
            }

            if (Vip_Exp_List != null)
            {
                JsonNode_Array Vip_Exp_ListArr = new JsonNode_Array();
                foreach (Pro_UserExp n in Vip_Exp_List)
                {
                    Vip_Exp_ListArr.Add(n != null ? n.Serialized() : jsonNull());

                }
                json["Vip_Exp_List"] = Vip_Exp_ListArr;
            }
            else
            {
                json["Vip_Exp_List"] = jsonNull();
            }
            return json;
        }


        /// <summary>
        /// Expects an object node. A missing or null key leaves that list unchanged, and a null
        /// element leaves a null slot in the rebuilt array.
        /// </summary>
        public override void Unserialized(IJsonNode json)
        {
            JsonNode_Object jsonObj = json as JsonNode_Object;
            if (jsonObj.ContainsKey("User_Exp_List") && ! jsonObj["User_Exp_List"].IsNull())
            {
                JsonNode_Array jsonArr = jsonObj["User_Exp_List"] as JsonNode_Array;
                User_Exp_List = new Pro_UserExp[jsonArr.Count];
                for (int i = 0; i < User_Exp_List.Length; i++)
                {
                    if (!jsonArr[i].IsNull())
                    {
                        Pro_UserExp value = new Pro_UserExp();
                        value.Unserialized(jsonArr[i] as JsonNode_Object);
                        User_Exp_List[i] = value;
                    }
                }
            }        
            if (jsonObj.ContainsKey("Vip_Exp_List") && !jsonObj["Vip_Exp_List"].IsNull())
            {
                JsonNode_Array jsonArr = jsonObj["Vip_Exp_List"] as JsonNode_Array;
                Vip_Exp_List = new Pro_UserExp[jsonArr.Count];
                for (int i = 0; i < Vip_Exp_List.Length; i++)
                {
                    if (!jsonArr[i].IsNull())
                    {
                        Pro_UserExp value = new Pro_UserExp();
                        value.Unserialized(jsonArr[i] as JsonNode_Object);
                        Vip_Exp_List[i] = value;
                    }
                }
            }
        }
    }

	/// <summary>
	/// One table row: lv is the level and expe the total at which it starts, as GetLevel compares
	/// them. The two gift_cost fields are not read by Config's helpers.
	/// </summary>
	public class Pro_UserExp : VoBase
	{
		public int lv;
		public int expe;
		public int gift_cost_old;
		public int gift_cost;
		public Pro_UserExp()
		{
			
		}
		
		public override IJsonNode Serialized()
		{
			JsonNode_Object json = new JsonNode_Object();
			json["lv"] = new JsonNode_ValueNumber (lv);
			json["expe"] = new JsonNode_ValueNumber (expe);
			json["gift_cost_old"] = new JsonNode_ValueNumber (gift_cost_old);
			json["gift_cost"] = new JsonNode_ValueNumber (gift_cost);

			return json;
		}
		
		/// <summary>
		/// Each key is optional; a missing or null key leaves its field at the current value, which
		/// is 0 on a fresh object.
		/// </summary>
		public override void Unserialized(IJsonNode json)
		{
			JsonNode_Object jsonObj = json as JsonNode_Object;
			if (jsonObj.ContainsKey("lv") && ! jsonObj["lv"].IsNull())
			{
				lv = (int)(jsonObj["lv"] as JsonNode_ValueNumber);
			}
			if (jsonObj.ContainsKey("expe") && ! jsonObj["expe"].IsNull())
			{
				expe = (int)(jsonObj["expe"] as JsonNode_ValueNumber);
			}
			if (jsonObj.ContainsKey("gift_cost_old") && ! jsonObj["gift_cost_old"].IsNull())
			{
				gift_cost_old = (int)(jsonObj["gift_cost_old"] as JsonNode_ValueNumber);
			}
			if (jsonObj.ContainsKey("gift_cost") && ! jsonObj["gift_cost"].IsNull())
			{
				gift_cost = (int)(jsonObj["gift_cost"] as JsonNode_ValueNumber);
			}
		}
	}


    /// <summary>
    /// Loading screen text. Loading.loadGame reads healthTip and publishContentArr entries 0 to 3,
    /// so the config must supply at least four entries.
    /// </summary>
    public class PublishConfig : VoBase
    {
        public string healthTip;
        public string[] publishContentArr;

        public PublishConfig()
        {

        }

        public override IJsonNode Serialized()
        {
            JsonNode_Object json = new JsonNode_Object();
            json["healthTip"] = new JsonNode_ValueString(healthTip);
            if (publishContentArr != null)
            {
               
                JsonNode_Array publishContentNodes = new JsonNode_Array();
                foreach (string n in publishContentArr)
                {
                    publishContentNodes.Add(new JsonNode_ValueString(n));

                }
                json["publishContentArr"] = publishContentNodes;
            }
            else
            {
                json["publishContentArr"] = jsonNull();
            }

            return json;
        }

        /// <summary>
        /// Array length follows the JSON array, and each element is cast to a string in order; a
        /// missing or null key leaves the previous value.
        /// </summary>
        public override void Unserialized(IJsonNode json)
        {
            JsonNode_Object jsonObj = json as JsonNode_Object;

            if (jsonObj.ContainsKey("healthTip") && !jsonObj["healthTip"].IsNull())
            {
                healthTip = (string)(jsonObj["healthTip"] as JsonNode_ValueString);
            }

            if (jsonObj.ContainsKey("publishContentArr") && !jsonObj["publishContentArr"].IsNull())
            {
                JsonNode_Array jsonPublishContent = jsonObj["publishContentArr"] as JsonNode_Array;
                publishContentArr = new string[jsonPublishContent.Count];
                for (int i = 0; i < publishContentArr.Length; i++)
                {

                    publishContentArr[i] = (string)(jsonPublishContent[i] as JsonNode_ValueString);
                }
            }
        }
    }

}
