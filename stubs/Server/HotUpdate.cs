// Stand-in for the hot-update server (see stubs/README.md): hot_ver.php, each gname's version list and its files, from a served folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// gname "config" serves config/*.json; any other gname g serves dll/g.dll and everything under g/.
    /// Paths are relative to the client's data folder, '/' separated. The version is computed on every request.
    /// </summary>
    public class HotUpdate
    {
        public readonly string Folder, Root;

        public HotUpdate(string folder, string root)
        {
            Folder = folder;
            Root = root;
        }

        public List<string> Files(string gname)
        {
            List<string> list = new List<string>();
            if (!Regex.IsMatch(gname ?? "", "^[A-Za-z0-9_]+$"))
                return list;
            string dir = Path.Combine(Folder, gname);
            if (gname == "config")
            {
                if (Directory.Exists(dir))
                    foreach (string f in Directory.GetFiles(dir, "*.json"))
                        list.Add("config/" + Path.GetFileName(f));
                return list;
            }
            if (File.Exists(Path.Combine(Folder, "dll", gname + ".dll")))
                list.Add("dll/" + gname + ".dll");
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    list.Add(Path.GetRelativePath(Folder, f).Replace('\\', '/'));
            return list;
        }

        /// <summary>
        /// VersionInfo: r = path -> {h: SHA-1 base64 of the bytes, s: size}; h as ResManage.GetSha1Code(VersionInfo);
        /// v = a positive number from h ("0" when nothing is served).
        /// </summary>
        public Dictionary<string, object> VersionInfo(string gname)
        {
            Dictionary<string, object> r = new Dictionary<string, object>();
            List<string> keyList = new List<string>();
            DateTime d = DateTime.MinValue;
            foreach (string p in Files(gname))
            {
                string full = Path.Combine(Folder, p);
                byte[] bytes = File.ReadAllBytes(full);
                string h = Convert.ToBase64String(SHA1.HashData(bytes));
                r[p] = new Dictionary<string, object> { { "h", h }, { "s", bytes.Length } };
                keyList.Add(p + h);
                if (File.GetLastWriteTimeUtc(full) > d) d = File.GetLastWriteTimeUtc(full);
            }
            keyList.Sort();
            byte[] all = SHA1.HashData(Encoding.UTF8.GetBytes(string.Concat(keyList)));
            int v = r.Count == 0 ? 0 : (int)(BitConverter.ToUInt32(all, 0) % int.MaxValue) + 1;
            return new Dictionary<string, object> { { "d", d.ToString("yyyy-MM-dd HH:mm:ss") }, { "v", v }, { "h", Convert.ToBase64String(all) }, { "r", r } };
        }

        public string HotVer(string gname, string packetid)
        {
            return HttpServer.Json(new Dictionary<string, object> {
                { "packetid", packetid ?? "" }, { "hottype", gname ?? "" }, { "ver", VersionInfo(gname)["v"].ToString() }, { "url", Root + "{0}/{1}" } });
        }

        /// <summary>
        /// GET /{any}/{gname}/{gname}_{ver}.json -> the list; /{any}/{gname}/{gname}_{ver}/{path} -> that file; null when unknown or ver is not current.
        /// </summary>
        public byte[] Get(string path, out string type)
        {
            type = "application/json";
            string[] seg = path.Trim('/').Split('/');
            if (seg.Length < 3)
                return null;
            Dictionary<string, object> info = VersionInfo(seg[1]);
            string name = seg[1] + "_" + info["v"];
            if (seg.Length == 3 && seg[2] == name + ".json" && (int)info["v"] != 0)
                return Encoding.UTF8.GetBytes(HttpServer.Json(info));
            string file = string.Join("/", seg, 3, seg.Length - 3);
            if (seg[2] != name || !((Dictionary<string, object>)info["r"]).ContainsKey(file))
                return null;
            if (!file.EndsWith(".json"))
                type = "application/octet-stream";
            return File.ReadAllBytes(Path.Combine(Folder, file));
        }
    }
}
