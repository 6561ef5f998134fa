// Stand-in for the account HTTP API (see stubs/README.md): com 10000, tasks 11, 5, 7, 8, 9, 10, answered from the posted fields.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;

namespace Server
{
    /// <summary>
    /// Answers {"status":..,"data":{..}}; keeps each uid's phone, real name and password while it runs.
    /// </summary>
    public class AccountApi
    {
        public const int SUCCESS = 1, FAIL = 0;  // as RESULT_STATUS.SUCCESS in src

        class User
        {
            public string tel, name, card, pwd;
            public int nickChanges;
        }

        Dictionary<string, User> users = new Dictionary<string, User>();

        public static Dictionary<string, string> ParseForm(string contentType, string body)
        {
            Dictionary<string, string> f = new Dictionary<string, string>();
            NameValueCollection q = HttpUtility.ParseQueryString(body);
            foreach (string k in q.AllKeys)
                if (k != null) f[k] = q[k];
            return f;
        }

        public string Answer(Dictionary<string, string> f)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            string Field(string k) { string v; return f.TryGetValue(k, out v) ? v : ""; }
            bool ok = false;
            lock (users)
            {
                User u;
                if (!users.TryGetValue(Field("uid"), out u))
                    users[Field("uid")] = u = new User();
                switch (Field("com") == "10000" ? Field("task") : "")
                {
                    case "11":
                        data["tel"] = u.tel != null ? 1 : 0;
                        data["card"] = u.card != null ? 1 : 0;
                        ok = true;
                        break;
                    case "5":
                        ok = Field("unick").Trim().Length > 0;
                        if (!ok) break;
                        data["unick"] = Field("unick");
                        // the first change of a nick is rewarded
                        data["bonus"] = u.nickChanges++ == 0 ? new object[] { new Dictionary<string, int> { { "etype", 1 }, { "id", 1 }, { "val", 100 }, { "ele", 0 } } } : new object[0];
                        break;
                    case "7":
                        ok = Regex.IsMatch(Field("utel"), "^[0-9]{5,20}$");
                        if (ok) data["utel"] = u.tel = Field("utel");
                        break;
                    case "8":
                        ok = Field("utname").Trim().Length > 0 && Regex.IsMatch(Field("ucard"), "^[0-9]{6,17}[0-9Xx]$");
                        if (!ok) break;
                        data["utname"] = u.name = Field("utname");
                        data["ucard"] = u.card = Field("ucard");
                        break;
                    case "9":
                        ok = Field("upwd").Length > 0 && Field("upwd") == Field("urepwd") && (u.pwd == null || u.pwd == Field("uold"));
                        if (ok) data["upwd"] = u.pwd = Field("upwd");
                        break;
                    case "10":
                        ok = u.tel != null && u.tel == Field("utel");
                        if (!ok) break;
                        data["utel"] = u.tel;
                        u.tel = null;
                        break;
                }
            }
            return HttpServer.Json(new Dictionary<string, object> { { "status", ok ? SUCCESS : FAIL }, { "data", data } });
        }
    }
}
