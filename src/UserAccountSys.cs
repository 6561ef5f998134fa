/// <summary>
/// Sends account requests over HTTP and turns each reply into one event_useraccount call. Each
/// public request method builds a oneForm with 10000 and an AccountType task, adds its fields and
/// hands it to HttpManager. The reply comes back through HttpManager's callback event to
/// HttpCallback, which routes it by task to the matching CallBack_ method. Each callback reports
/// HTTPERROR when Return is null; otherwise it parses an HttpData envelope and, on SUCCESS, parses
/// its data into a nested record class and passes chosen fields to listeners as a string array.
/// </summary>
public class UserAccountSys
{
    //CALLBACK EVENT
    public static event Event_UserAccount event_useraccount;
    /// <summary>
    /// The static constructor runs before any static member of this class is first used. The reply
    /// handler is therefore subscribed, once, before the first request method can send anything.
    /// </summary>
    static UserAccountSys()
    {
        HttpManager.event_HttpCallback += HttpCallback;
    }
    static void HttpCallback(oneForm msg)
    {
        // Replies whose Com is not 10000 are ignored, and so are tasks not listed in the switch.
        // Every request built here passes 10000.
        if (msg.Com != 10000) return;
        switch (msg.Task)
        {
            case AccountType.InitAccount: CallBack_InitAccountSys(msg); break;
            case AccountType.ModifyNick: CallBack_ModifyNick(msg); break;
            case AccountType.BindPhoneNum: CallBack_BindingPhoneNumber(msg); break;
            case AccountType.RealNameAuth: CallBack_RealNameAuthentication(msg); break;
            case AccountType.ChangePassword: CallBack_ChangePassword(msg); break;
            case AccountType.UnBindPhoneNum: CallBack_UnBindingPhoneNumber(msg); break;
        }
    }
    //msg_code :: 11
    public static void InitAccountSys()
    {
        // No fields are added; a successful reply carries the tel and card values read by
        // accountinit.
        oneForm mm = new oneForm(10000, AccountType.InitAccount, null, Global_Variable.links_list.HttpUrl);
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_InitAccountSys(oneForm msg)
    {
        HttpData data = new HttpData();
        accountinit init = new accountinit();
        // A null Return is reported as HTTPERROR without parsing anything, and the same event call
        // below still runs.
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                init.Unserialized(data.data);
                // The globals change only on success. A tel or card of 1 sets true, and any other
                // number sets false, including the default 0 when the key is missing. On failure
                // the globals keep their old values.
                Global_Variable.curr_account_isTel = init.tel == 1 ? true : false;
                Global_Variable.curr_account_isCard = init.card == 1 ? true : false;
            }
        }
        if (event_useraccount != null)
        {
            // Raised for success and failure alike, with no strings and no bonus.
            event_useraccount(data.status, AccountType.InitAccount, null, null);
        }
    }
    //修改昵称
    //msg_code :: 5
    public static void ModifyNick(string unick)
    {
        oneForm mm = new oneForm(10000, AccountType.ModifyNick, null, Global_Variable.links_list.HttpUrl);
        // The new nickname is sent under "unick".
        mm.ADDField("unick", unick);
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_ModifyNick(oneForm msg)
    {
        string[] val = null;
        HttpData data = new HttpData();
        modifynick modify = new modifynick();
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                modify.Unserialized(data.data);
                val = new string[] { modify.unick };
                // The success path raises the event itself with the reply's bonus array and
                // returns, so listeners get exactly one call. The shared call below covers
                // failures and passes a null bonus.
                if (event_useraccount != null)
                {
                    event_useraccount(data.status, AccountType.ModifyNick, val, modify.bonus);
                }
                return;
            }
        }
        if (event_useraccount != null)
        {
            event_useraccount(data.status, AccountType.ModifyNick, val, null);
        }
    }
    //绑定手机
    //msg_code :: 7
    public static void BindingPhoneNumber(string utel)
    {
        oneForm mm = new oneForm(10000, AccountType.BindPhoneNum, null, Global_Variable.links_list.HttpUrl);
        // The number is sent under "utel", the same key the reply is read from.
        mm.ADDField("utel", utel);
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_BindingPhoneNumber(oneForm msg)
    {
        string[] val = null;
        HttpData data = new HttpData();
        bindingphone bind = new bindingphone();
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                bind.Unserialized(data.data);
                // Listeners get a one-item array holding the utel value from the reply, or null on
                // failure.
                val = new string[] { bind.utel };
            }
        }
        if (event_useraccount != null)
        {
            event_useraccount(data.status, AccountType.BindPhoneNum, val, null);
        }
    }
    //实名认证
    //msg_code :: 8
    public static void RealNameAuthentication(string name, string card)//名字 与 身份证号
    {
        oneForm mm = new oneForm(10000, AccountType.RealNameAuth, null, Global_Variable.links_list.HttpUrl);
        mm.ADDField("utname", name);
        // The name goes under "utname" and the card number under "ucard".
        mm.ADDField("ucard", card);
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_RealNameAuthentication(oneForm msg)
    {
        string[] val = null;
        HttpData data = new HttpData();
        realnameauthentication rna = new realnameauthentication();
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                rna.Unserialized(data.data);
                // The order is name then card number, so index 0 is utname and index 1 is ucard,
                // the reverse of the field order in realnameauthentication.
                val = new string[] { rna.utname, rna.ucard };
            }
        }
        if (event_useraccount != null)
        {
            event_useraccount(data.status, AccountType.RealNameAuth, val, null);
        }
    }
    //修改密码
    //msg_code :: 9
    public static void ChangePassword(string new1, string new2, string old)
    {
        oneForm mm = new oneForm(10000, AccountType.ChangePassword, null, Global_Variable.links_list.HttpUrl);
        // All three values pass through MessageDate.JalrevexPwdMd5 before being added, so the form
        // carries its outputs, not the typed text. Their order is new, repeated new, then old.
        mm.ADDField("upwd", MessageDate.JalrevexPwdMd5(new1));
        mm.ADDField("urepwd", MessageDate.JalrevexPwdMd5(new2));
        mm.ADDField("uold", MessageDate.JalrevexPwdMd5(old));
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_ChangePassword(oneForm msg)
    {
        string[] val = null;
        HttpData data = new HttpData();
        changepwd pwd = new changepwd();
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                pwd.Unserialized(data.data);
                // The array always has two slots with the second null, so listeners reading index
                // 1 get null even on success.
                val = new string[] { pwd.upwd, null };
            }
        }
        if (event_useraccount != null)
        {
            event_useraccount(data.status, AccountType.ChangePassword, val, null);
        }
    }
    //解绑手机
    //msg_code :: 10
    public static void UnBindingPhoneNumber(string utel)
    {
        oneForm mm = new oneForm(10000, AccountType.UnBindPhoneNum, null, Global_Variable.links_list.HttpUrl);
        mm.ADDField("utel", utel);
        HttpManager.SendHttpMessage(mm);
    }
    public static void CallBack_UnBindingPhoneNumber(oneForm msg)
    {
        string[] val = null;
        HttpData data = new HttpData();
        // Unbinding reuses the bindingphone record because its reply is read the same way, from a
        // single "utel" key.
        bindingphone bind = new bindingphone();
        if (msg.Return == null)
        {
            data.status = RESULT_STATUS.HTTPERROR;
        }
        else
        {
            data.Unserialized(msg.Return.text);
            if (data.status == RESULT_STATUS.SUCCESS)
            {
                bind.Unserialized(data.data);
                val = new string[] { bind.utel };
            }
        }
        if (event_useraccount != null)
        {
            event_useraccount(data.status, AccountType.UnBindPhoneNum, val, null);
        }
    }
    //绑定账户初始化
    public class accountinit : VoBase
    {
        public int tel;
        public int card;
        public accountinit()
        {
            // Both start at 0, so a reply missing tel or card counts as false in
            // CallBack_InitAccountSys.
            tel = 0;
            card = 0;
        }
        public override MyJson.IJsonNode Serialized()
        {
            MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
            jsonNode_Object.Add("tel", new MyJson.JsonNode_ValueNumber(tel));
            jsonNode_Object.Add("card", new MyJson.JsonNode_ValueNumber(card));
            return jsonNode_Object;
        }
        public override void Unserialized(MyJson.IJsonNode json)
        {
            MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
            if (jsonNode_Object.ContainsKey("tel") && !jsonNode_Object["tel"].IsNull())
            {
                tel = (int)((jsonNode_Object["tel"] as MyJson.JsonNode_ValueNumber));
            }
            if (jsonNode_Object.ContainsKey("card") && !jsonNode_Object["card"].IsNull())
            {
                card = (int)((jsonNode_Object["card"] as MyJson.JsonNode_ValueNumber));
            }
        }
    }
    //修改昵称
    public class modifynick : VoBase
    {
        public string unick;
        public Bonus[] bonus;
        public modifynick()
        {
        }
        public override MyJson.IJsonNode Serialized()
        {
            MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
            jsonNode_Object.Add("unick", new MyJson.JsonNode_ValueString(unick));
            if (bonus == null)
            {
                jsonNode_Object.Add("bonus", jsonNull());
            }
            else
            {
                MyJson.JsonNode_Array jsonNode_Array = new MyJson.JsonNode_Array();
                foreach (Bonus vo in bonus)
                {
                    jsonNode_Array.Add((vo != null) ? vo.Serialized() : jsonNull());
                }
                jsonNode_Object.Add("bonus", jsonNode_Array);
            }
            return jsonNode_Object;
        }
        public override void Unserialized(MyJson.IJsonNode json)
        {
            MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
            if (jsonNode_Object.ContainsKey("unick") && !jsonNode_Object["unick"].IsNull())
            {
                unick = (string)((jsonNode_Object["unick"] as MyJson.JsonNode_ValueString));
            }
            if (jsonNode_Object.ContainsKey("bonus") && !jsonNode_Object["bonus"].IsNull())
            {
                MyJson.JsonNode_Array jsonNode_Array = jsonNode_Object["bonus"] as MyJson.JsonNode_Array;
                // The array keeps the JSON length and leaves null slots in place. [b, null, b]
                // yields three entries with bonus[1] null, unlike MatchTabInfo, which drops null
                // elements.
                bonus = new Bonus[jsonNode_Array.Count];
                for (int i = 0; i < bonus.Length; i++)
                {
                    if (!jsonNode_Array[i].IsNull())
                    {
                        Bonus vo = new Bonus();
                        vo.Unserialized(jsonNode_Array[i] as MyJson.JsonNode_Object);
                        bonus[i] = vo;
                    }
                }
            }
        }
    }
    //绑定手机
    public class bindingphone : VoBase
    {
        public string utel;
        public bindingphone()
        {
        }
        public override MyJson.IJsonNode Serialized()
        {
            MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
            jsonNode_Object.Add("utel", new MyJson.JsonNode_ValueString(utel));
            return jsonNode_Object;
        }
        public override void Unserialized(MyJson.IJsonNode json)
        {
            MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
            if (jsonNode_Object.ContainsKey("utel") && !jsonNode_Object["utel"].IsNull())
            {
                utel = (string)((jsonNode_Object["utel"] as MyJson.JsonNode_ValueString));
            }
        }
    }
    //实名认证
    public class realnameauthentication : VoBase
    {
        public string ucard;
        public string utname;
        public realnameauthentication()
        {
        }
        public override MyJson.IJsonNode Serialized()
        {
            MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
            jsonNode_Object.Add("ucard", new MyJson.JsonNode_ValueString(ucard));
            jsonNode_Object.Add("utname", new MyJson.JsonNode_ValueString(utname));
            return jsonNode_Object;
        }
        public override void Unserialized(MyJson.IJsonNode json)
        {
            MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
            if (jsonNode_Object.ContainsKey("ucard") && !jsonNode_Object["ucard"].IsNull())
            {
                ucard = (string)((jsonNode_Object["ucard"] as MyJson.JsonNode_ValueString));
            }
            if (jsonNode_Object.ContainsKey("utname") && !jsonNode_Object["utname"].IsNull())
            {
                utname = (string)((jsonNode_Object["utname"] as MyJson.JsonNode_ValueString));
            }
        }
    }
    //修改密码
    public class changepwd : VoBase
    {
        public string upwd;
        public changepwd()
        {
        }
        public override MyJson.IJsonNode Serialized()
        {
            MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
            jsonNode_Object.Add("upwd", new MyJson.JsonNode_ValueString(upwd));
            return jsonNode_Object;
        }
        public override void Unserialized(MyJson.IJsonNode json)
        {
            MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
            // Only upwd is read; a reply without it leaves the field null, and the callback passes
            // that null on.
            if (jsonNode_Object.ContainsKey("upwd") && !jsonNode_Object["upwd"].IsNull())
            {
                upwd = (string)((jsonNode_Object["upwd"] as MyJson.JsonNode_ValueString));
            }
        }
    }
}
