/*
 * Loads and caches game resources, and manages the files a hot update writes under
 * HotVersionData.GameDataPath. GetLayout, GetAtlas, GetTexture and GetConfig first check a
 * per-name dictionary. On a miss they read the file from the data folder if it exists, or fall
 * back to Resources, so a downloaded file overrides the built-in asset. The update helpers read
 * and write the per-game version JSON, queue downloads through HttpHelper, save or delete files,
 * and compute the SHA1 codes used to verify downloads. A single lazily created instance owns all
 * caches, and entries are never evicted.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using MyJson;
using LitJson;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 资源读取管理
/// </summary>
public class ResManage {

    private static ResManage self = null;
    public static ResManage Self {
        get {
            // Created on first access. The private constructor keeps this lazy getter as the place
            // the instance comes from.
            if (self == null) {
                self = new ResManage();
            }
            return self;
        }
    }

    private ResManage() {
    }

    //sha1加密
    private SHA1Managed Sha1 = new SHA1Managed();

    /// <summary>
    /// json对象
    /// </summary>
    private Dictionary<string, JsonNode_Object> dicLayout = new Dictionary<string, JsonNode_Object>();

    /// <summary>
    /// atlas对象
    /// </summary>
    private Dictionary<string, UIAtlas> dicAtlas = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// texture对象
    /// </summary>
    private Dictionary<string, Texture2D> dicTexture = new Dictionary<string, Texture2D>();

    /// <summary>
    /// config对象
    /// </summary>
    private Dictionary<string, JsonNode_Object> dicConfig = new Dictionary<string, JsonNode_Object>();

    #region 热更新相关
    /// <summary>
    /// 读取DLL文件
    /// </summary>
    /// <param name="gname"></param>
    /// <returns></returns>
    public byte[] GetDll(string gname) {
        // Goes through LoadFile, so a downloaded dll/<gname>.dll in the data folder takes
        // precedence over the Resources copy. The DLL must exist in one of the two places.
        string path = String.Format("dll/{0}.dll", gname);
        return LoadFile(path);
    }

    /// <summary>
    /// 获取本地版本文件
    /// </summary>
    /// <returns></returns>
    public VersionInfo GetLocalVersion(string gname) {
        // When the file is missing, this returns an empty VersionInfo with v 0 and no entries in
        // r. Every server resource then counts as new in initDownload.
        VersionInfo ver = new VersionInfo();
        string path = Path.Combine(HotVersionData.GameDataPath, gname + "_ver.json");
        if (File.Exists(path)) {
            using (StreamReader sr = File.OpenText(path)) {
                string text = sr.ReadToEnd();
                ver = JsonMapper.ToObject<VersionInfo>(text);
            }
        }
        return ver;
    }

    /// <summary>
    /// 保存版本文件
    /// </summary>
    /// <param name="gname"></param>
    /// <param name="locVer"></param>
    public void SaveVerJson(string gname, VersionInfo locVer) {
        string json = JsonMapper.ToJson(locVer);
        byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
        string path = Path.Combine(HotVersionData.GameDataPath, gname + "_ver.json");
        // FileMode.Create truncates an existing file, so the whole version record is replaced
        // rather than appended.
        using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write)) {
            fs.Write(jsonBytes, 0, jsonBytes.Length);
        }
    }

    /// <summary>
    /// 删除所有
    /// </summary>
    public void DeleteCache() {
        string path = Path.Combine(HotVersionData.GameDataPath, "download/");
        // Recursively removes the download folder, which holds the textures from SaveTexture_dl
        // and the configs from SaveMatchConfig. The per-game version JSON files sit outside it and
        // are kept.
        DirectoryInfo dir = new DirectoryInfo(path);
        if (dir.Exists) {
            dir.Delete(true);
        }
    }

    public void ClearVersion(string gname, VersionInfo locVer) {
        string path = String.Empty;
        string jsonPath = Path.Combine(HotVersionData.GameDataPath, gname + "_ver.json");

        // Deletes every file listed in the record, skipping paths that resolve outside the data
        // folder and files that are already gone. The version JSON is deleted last.
        foreach (string item in locVer.r.Keys) {
            path = Path.Combine(HotVersionData.GameDataPath, item);
            if (IsUnderDataPath(path) && File.Exists(path)) {
                FileInfo file = new FileInfo(path);
                file.Delete();
            }
        }
        if (File.Exists(jsonPath)) {
            FileInfo file = new FileInfo(jsonPath);
            file.Delete();
        }
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="dlist"></param>
    public void DelectFile(string gname, List<string> dlist) {
        string path = HotVersionData.GameDataPath;
        string fullpath = String.Empty;
        // Entries are relative to the data folder root. Each one is checked with IsUnderDataPath,
        // and missing files are skipped silently.
        foreach (string item in dlist) {
            fullpath = Path.Combine(path, item);
            if (IsUnderDataPath(fullpath) && File.Exists(fullpath)) {
                FileInfo file = new FileInfo(fullpath);
                file.Delete();
            }
        }
    }

    /// <summary>
    /// 批量下载文件
    /// </summary>
    /// <param name="gname"></param>
    /// <param name="hover"></param>
    /// <param name="dlist"></param>
    /// <param name="onload"></param>
    public void DownloadFile(string gname, hotver hover, List<string> dlist, onHttpDownload onload) {
        // hover.url is a format pattern: {0} receives the literal "cartoon" and {1} the game name.
        // For example, a pattern "{0}/{1}" with gname "g" and ver "3" makes file "x" download from
        // cartoon/g/g_3/x.
        string path = String.Format(hover.url, "cartoon", gname) + "/" + gname + "_" + hover.ver;
        string url = String.Empty;
        foreach (string filename in dlist) {
            url = path + "/" + filename;
            // Each file is queued separately with its relative name as the tag, so the shared
            // callback can tell which file finished. HttpHelper limits how many run at once.
            HttpHelper.Self.GetHttpRes(url, filename, onload);
        }
    }

    /// <summary>
    /// 把AB保存到文件夹
    /// </summary>
    /// <param name="www"></param>
    public void SaveFile(string gname,WWW www,string tag) {
        // tag is the relative name the file was listed under, so the download is stored at that
        // same relative path inside the data folder.
        string path = Path.Combine(HotVersionData.GameDataPath, tag);

        if (!IsUnderDataPath(path)) {
            throw new ArgumentException("Resource path is outside the data folder: " + tag);
        }

        FileInfo data_fi = new FileInfo(path);

        // Creates any nested folders the relative name implies; for example, tag "ui/atlas/a.ab"
        // needs <data>/ui/atlas to exist before the write.
        if (!Directory.Exists(data_fi.Directory.FullName)) {
            Directory.CreateDirectory(data_fi.Directory.FullName);
        }

        using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write)) {
            fs.Write(www.bytes, 0, www.bytes.Length);
        }
    }

    /// <summary>
    /// 判断路径是否位于数据目录内
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private bool IsUnderDataPath(string path) {
        // An empty data path falls back to the current directory. The trailing separator stops a
        // sibling folder from matching: with base /a/data, the path /a/data/x passes, while
        // /a/data2/x and /a/data/../b fail once GetFullPath has normalized them. The comparison is
        // ordinal, so it is case-sensitive.
        string basePath = string.IsNullOrEmpty(HotVersionData.GameDataPath)
            ? Directory.GetCurrentDirectory()
            : Path.GetFullPath(HotVersionData.GameDataPath);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
            basePath += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal);
    }

    #endregion

    #region 大厅使用资源

    /// <summary>
    /// 读取本地贴图
    /// </summary>
    /// <param name="tname"></param>
    /// <returns></returns>
    private Texture2D GetTexture_dl(string tname)
    {
        // Reads download/<tname>.0 from the data folder. When that file is missing it returns null
        // without caching, so a later call checks the disk again.
        if (!dicTexture.ContainsKey(tname))
        {
            Texture2D tex = null;
            string path = Path.Combine(HotVersionData.GameDataPath, "download/" + tname + ".0");
            if (File.Exists(path))
            {
                byte[] bytes = LoadLocalFile(path);
                // The starting format depends on name markers: names containing .a. use Alpha8,
                // names containing .r. use RGB565, and all others use RGBA32. LoadImage then
                // resizes the 1x1 placeholder to the image.
                if (path.Contains(".a."))
                {
                    tex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                }
                else if (path.Contains(".r."))
                {
                    tex = new Texture2D(1, 1, TextureFormat.RGB565, false);
                }
                else
                {
                    tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                }
                tex.LoadImage(bytes);
                tex.Apply();
                dicTexture.Add(tname, tex);
            }
            else
            {
                return null;
            }
        }
        return dicTexture[tname];
    }

    /// <summary>
    /// 保存下载的贴图
    /// </summary>
    /// <param name="www"></param>
    public void SaveTexture_dl(WWW www, string fname)
    {
        // The .0 suffix matches the path GetTexture_dl reads back.
        string path = Path.Combine(HotVersionData.GameDataPath, "download/" + fname + ".0");

        FileInfo data_fi = new FileInfo(path);

        if (!Directory.Exists(data_fi.Directory.FullName))
        {
            Directory.CreateDirectory(data_fi.Directory.FullName);
        }

        using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write))
        {
            fs.Write(www.bytes, 0, www.bytes.Length);
        }
    }

    #endregion

    /// <summary>
    /// 计算版本Sha1码
    /// </summary>
    /// <param name="locVer"></param>
    /// <returns></returns>
    public string GetSha1Code(VersionInfo locVer) {
        List<string> keyList = new List<string>();
        string temp = string.Empty;

        // Builds a fingerprint that does not depend on dictionary order. Each entry becomes its
        // key followed by its h, and the strings are sorted before being joined. For example,
        // entries b→"Y" and a→"X" give "aX" and "bY", joined to "aXbY", then SHA1-hashed and
        // Base64-encoded. The s values are not included.
        foreach (KeyValuePair<string, ResInfo> item in locVer.r) {
            keyList.Add(item.Key + item.Value.h);
        }

        keyList.Sort();

        foreach (string key in keyList) {
            temp += key;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(temp);
        return GetSha1Code(bytes);
    }

    /// <summary>
    /// 计算bytes的Sha1
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public string GetSha1Code(byte[] bytes) {
        // The 20-byte SHA1 digest becomes a 28-character Base64 string, the same form that the
        // server's h values are compared against.
        return Convert.ToBase64String(Sha1.ComputeHash(bytes));
    }

    /// <summary>
    /// 获取layout对象
    /// </summary>
    /// <param name="lname">布局名称</param>
    /// <returns></returns>
    public JsonNode_Object GetLayout(string lname) {
        // Layouts are binary MyJson files read through LoadFile. The first parse is cached per
        // name, and later calls return that same object.
        if (!dicLayout.ContainsKey(lname)) {
            string path = String.Format("layout/{0}.layout.txt", lname);
            byte[] bytes = LoadFile(path);
            JsonNode_Object json_obj = bytesToJson(bytes);
            dicLayout.Add(lname, json_obj);
        }
        return this.dicLayout[lname];
    }

    /// <summary>
    /// 从预制件获取图集
    /// </summary>
    /// <param name="path"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public UIAtlas GetAtlasFromPrefb(string path, string key) {
        // Cached under key rather than path, in the same dictionary GetAtlas uses, so an atlas
        // name and a prefab key with the same text share one entry.
        if (!dicAtlas.ContainsKey(key)) {
            GameObject go = Resources.Load(path) as GameObject;
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            dicAtlas.Add(key, atlas);
        }
        return dicAtlas[key];
    }

    /// <summary>
    /// 获取atlas对象
    /// </summary>
    /// <param name="aname">图集名称</param>
    /// <returns></returns>
    public UIAtlas GetAtlas(string aname) {
        if (!dicAtlas.ContainsKey(aname)) {
            // Builds the atlas from its binary JSON description, then gives its material two
            // textures: <aname>.r.png as _MainTex and <aname>.a.png as _alpha. When read from the
            // data folder, the .r. and .a. markers make LoadTexture create them as RGB565 and
            // Alpha8.
            string path = String.Format("nguiatlas/{0}.atlas.txt", aname);
            byte[] bytes = LoadFile(path);
            JsonNode_Object json_obj = bytesToJson(bytes);
            UIAtlas atlas = AtlasMgr.UIAtlasFromJson(json_obj, aname);
            atlas.spriteMaterial.SetTexture("_MainTex", GetTexture(aname + ".r.png"));
            atlas.spriteMaterial.SetTexture("_alpha", GetTexture(aname + ".a.png"));
            dicAtlas.Add(aname, atlas);
        }
        return dicAtlas[aname];
    }

    /// <summary>
    /// 获取贴图
    /// </summary>
    /// <param name="tname">贴图名称</param>
    /// <returns></returns>
    public Texture2D GetTexture(string tname) {
        // A texture missing from both disk and Resources is cached as null. Later calls keep
        // returning that null without retrying. This dictionary is shared with GetTexture_dl and
        // AddTexture.
        if (!dicTexture.ContainsKey(tname)) {
            string path = String.Format("nguitex/{0}", tname);
            Texture2D texture = LoadTexture(path);
            dicTexture.Add(tname, texture);
        }
        return dicTexture[tname];
    }
    public void AddTexture(string tname, Texture2D tex)
    {
        // An existing entry wins: adding under a name already in use leaves the cached texture
        // unchanged.
        if (!dicTexture.ContainsKey(tname))
        {
            dicTexture.Add(tname, tex);
        }
    }
    /// <summary>
    /// 获取config配置对象
    /// </summary>
    /// <param name="cname">配置文件名</param>
    /// <returns></returns>
    public JsonNode_Object GetConfig(string cname) {
        // Config files follow the same load order and caching as layouts: data folder first, then
        // Resources, parsed once per name.
        if (!dicConfig.ContainsKey(cname)) {
            string path = String.Format("config/{0}.json", cname);
            byte[] bytes = LoadFile(path);
            JsonNode_Object json_obj = bytesToJson(bytes);
            dicConfig.Add(cname, json_obj);
        }
        return dicConfig[cname];
    }

    #region 内部读取资源方法
    /// <summary>
    /// 二进制数据转换为JsonNode对象
    /// </summary>
    /// <param name="bs"></param>
    /// <returns></returns>
    private JsonNode_Object bytesToJson(byte[] bs) {
        JsonNode_Object tmp_json_node = null;
        using (MemoryStream ms = new MemoryStream(bs)) {
            // The as cast gives null when the root node is not an object, and the callers then
            // cache that null.
            tmp_json_node = MyJsonBinary.Read(ms) as JsonNode_Object;
        }
        return tmp_json_node;
    }
    /// <summary>
    /// 读texture
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    private Texture2D LoadTexture(string file) {
        Texture2D tex = null;

        // On disk the file carries an extra .0 suffix. For example, nguitex/btn.png is read from
        // <data>/nguitex/btn.png.0 but requested from Resources as nguitex/btn.png.
        string path = Path.Combine(HotVersionData.GameDataPath, file + ".0");

        if (File.Exists(path)) {
            byte[] byte_file = LoadLocalFile(path);
            if (path.Contains(".a."))
            {
                tex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
            }
            else if (path.Contains(".r."))
            {
                tex = new Texture2D(1, 1, TextureFormat.RGB565, false);
            }
            else
            {
                tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            }
            tex.LoadImage(byte_file);
            tex.Apply();

        } else {
            tex = Resources.Load<Texture2D>(file);
        }

        return tex;
    }

    /// <summary>
    /// 读二进制文件(优先读取本地)
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    private byte[] LoadFile(string file) {

        // The same relative path is tried in the data folder first; only when no file exists there
        // is it requested from Resources as a TextAsset.
        string path = Path.Combine(HotVersionData.GameDataPath, file);

        if (File.Exists(path)) {

            return LoadLocalFile(path);

        } else {
            TextAsset asset = Resources.Load(file) as UnityEngine.TextAsset;
            return asset.bytes;
        }
    }

    /// <summary>
    /// 以流的形式读取本地（文件流）
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    byte[] LoadLocalFile(string path) {

        byte[] file = null;

        // Reads the whole file into a buffer sized from the stream length, which is cast to int.
        using (Stream sr = File.OpenRead(path)) {
            file = new byte[sr.Length];
            sr.Read(file, 0, (int)sr.Length);
        }
        return file;
    }
    #endregion
    #region 匹配房间之类公共图片资源

    /// <summary>
    /// 获取匹配房间配置
    /// </summary>
    /// <param name="gameid"></param>
    /// <returns></returns>
    public matchVersion GetMatchConfig(int gameid)
    {
        // When no file exists, this returns a new matchVersion whose ver is null.
        matchVersion ver = new matchVersion();
        string path = Path.Combine(HotVersionData.GameDataPath, string.Format("download/matchConfig_{0}.json", gameid));
        if (File.Exists(path))
        {
            using (StreamReader sr = File.OpenText(path))
            {
                string text = sr.ReadToEnd();
                ver = JsonMapper.ToObject<matchVersion>(text);
            }
        }
        return ver;
    }
    /// <summary>
    /// 保存本地匹配房间配置
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="jsObj"></param>
    public void SaveMatchConfig(string tag, JsonNode_Object jsObj)
    {
        string json = jsObj.ToString();
        byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
        // tag names the file: tag "matchConfig_7" writes download/matchConfig_7.json, which
        // GetMatchConfig(7) reads back.
        string path = Path.Combine(HotVersionData.GameDataPath, string.Format("download/{0}.json", tag));
        FileInfo file = new FileInfo(path);
        if (!Directory.Exists(file.Directory.FullName))
        {
            Directory.CreateDirectory(file.Directory.FullName);
        }
        using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write))
        {
            fs.Write(jsonBytes, 0, jsonBytes.Length);
        }
    }
    /// <summary>
    /// 下载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="act"></param>
    /// <param name="onload"></param>
    public void GetHttpTexture(string url, ActionActive act, onTextureDownload onload)
    {
        // An empty URL is answered at once with a null texture and an empty name, and nothing is
        // queued.
        if (string.IsNullOrEmpty(url))
        {
            onload(null, string.Empty);
            return;
        }
        // The MD5 of the URL is both the cache key and the file name. A repeated URL is served
        // from memory, then from the saved file, and is downloaded only when neither exists.
        string tmpTexName = GameMath.getMd5Hash(url);
        Texture2D tmpTex = GetTexture_dl(tmpTexName);
        if (tmpTex != null)
        {
            onload(tmpTex, tmpTexName);
        }
        else
        {
            if (act != null)
            {
                // act runs only when a download is actually needed, just before it is queued.
                act();
            }
            HttpHelper.Self.GetHttpRes(url, tmpTexName, (www, tname) => {
                if (string.IsNullOrEmpty(www.error))
                {
                    // Responses shorter than 20 bytes are reported as failures and are neither
                    // saved nor cached.
                    if (www.bytes.Length < 20)
                    {
                        onload(null, string.Empty);
                        return;
                    }
                    // Saving first and then reloading through GetTexture_dl puts the decoded
                    // texture into the cache under the hash, so later requests for this URL skip
                    // the download.
                    Self.SaveTexture_dl(www, tmpTexName);
                    tmpTex = GetTexture_dl(tmpTexName);                    
                    onload(tmpTex, tmpTexName);
                }
                else
                {
                    onload(null, string.Empty);
                }
            });
        }
    }
    #endregion

}

/// <summary>
/// Per-game version record stored as &lt;gname&gt;_ver.json. r maps relative file paths to ResInfo,
/// h holds the fingerprint from GetSha1Code(VersionInfo), and v is compared as a string with
/// hotver.ver.
/// </summary>
public class VersionInfo {

    public string d;
    public int v;
    public string h;

    /// <summary>
    /// Resources
    /// </summary>
    public Dictionary<string, ResInfo> r = new Dictionary<string, ResInfo>();
}

/// <summary>
/// 资源信息
/// </summary>
public class ResInfo {
    /// <summary>
    /// After a verified download, h holds the Base64 SHA1 of the file bytes and s holds their
    /// length.
    /// </summary>
    public string h;
    public int s;
}

/// <summary>
/// Parsed from the update-check reply. ver selects the server version folder, and url is a format
/// pattern that receives "cartoon" and the game name.
/// </summary>
public class hotver
{
    public string packetid;
    public string hottype;
    public string ver;
    public string url;
}

/// <summary>
/// 热更版本信息
/// </summary>
public class matchVersion
{
    public string ver;
}

/// <summary>
/// 匹配房间配置地址
/// </summary>
public class matchConfigList
{
    public string matchConfig_url;
    public string[] matchTex_url;
}
