/*
 * Drives the per-game hot update and then loads the game. Update_Folder either finishes at once or
 * asks the update server for a hotver. checkVersion compares that with the local version file and
 * fetches the server VersionInfo. initDownload deletes stale files, downloads changed ones,
 * verifies their SHA1 and rewrites the version file. Every branch ends in OnUpdateOver, which
 * records or clears the update time, raises updateOver and hands off: config chains into the hall
 * update, hall loads the hall DLL, and any other name loads a game DLL. updateCheck reports stages
 * 1 to 3, and updateProgress reports download counts.
 */
using MyJson;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

public class VelnetraRes : MonoBehaviour {

    private static VelnetraRes self = null;
    public static VelnetraRes Self {
        get { return self; }
    }

    public event onUpdateProgress updateProgress;
    public event onUpdateOver updateOver;
    public event onUpdateCheck updateCheck;

    [HideInInspector]
    public Transform uiRoot;
    private int layerUI;

    /// <summary>
    /// Server time of the last non-error update per game name, read by Update_Folder to skip
    /// repeated checks.
    /// </summary>
    private Dictionary<string, int> LastUpdateDic = new Dictionary<string, int>();

    void Awake()
    {
        self = this;
        // A UIHall/Camera object must exist in the scene; LoadUI parents every built layout under
        // it.
        uiRoot = GameObject.Find("UIHall/Camera").transform;
        layerUI = LayerMask.NameToLayer("GameUI");
    }
    public void Update_Folder(string gname, bool flgupdate)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("游戏", gname);
        dic.Add("类型", "开始热更");
        TalkingDataGA.OnEvent("启动", dic);
        if (updateCheck != null)
        {
            updateCheck(gname, 1);
        }
        // Without flgupdate no request is made and the flow continues as verNone, so the game
        // loads from whatever is already in the data folder or in Resources.
        if (!flgupdate)
        {
            OnUpdateOver(gname, loadoverType.verNone);
        }
        else
        {
            bool updatedRecently = false;
            if (LastUpdateDic.ContainsKey(gname)) 
            {
                int LastUpdateTime = LastUpdateDic[gname];
                // A game updated less than 3600 server-time units ago skips the check. For
                // example, last update 1000 and now 4000 gives 3000 < 3600, so the result is
                // verHaveUpdate.
                if (Global_Variable.Time_Server - LastUpdateTime < 3600)
                {
                    updatedRecently = true;
                }
            }
            if (updatedRecently)
            {
                OnUpdateOver(gname, loadoverType.verHaveUpdate);
            }
            else
            {
                // UpdateUrl is a format string filled with the apk id, the game name, the update
                // version and the numeric platform value.
                string url = string.Format(HotVersionData.UpdateUrl, Global_Variable.Apkid, gname, HotVersionData.UpdateVer, (int)Application.platform);
                HttpHelper.Self.GetHttpRes(url, string.Empty, (www, tag) =>
                {
                    if (updateCheck != null)
                    {
                        updateCheck(gname, 2);
                    }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        hotver hover = null;
                        try
                        {
                            // Parse failures are swallowed and then treated the same as a reply
                            // missing ver or url; both cases end as verHotErr.
                            hover = JsonMapper.ToObject<hotver>(www.text);
                        }
                        catch
                        {
                        }
                        if (hover != null && hover.ver != null && hover.url != null)
                        {
                            checkVersion(gname, hover);
                        }
                        else
                        {
                            OnUpdateOver(gname, loadoverType.verHotErr);
                        }
                    }
                    else
                    {
                        OnUpdateOver(gname, loadoverType.verHotErr);
                    }
                });
            }
        }
    }

    /// <summary>
    /// 检查版本
    /// </summary>
    /// <param name="gname"></param>
    /// <param name="hover"></param>
    private void checkVersion(string gname, hotver hover) {
        VersionInfo locVer = ResManage.Self.GetLocalVersion(gname);
        // A server version of "0" removes this game's downloaded files and version record. A
        // version equal to the local v needs no work. Anything else fetches
        // <url>/<gname>_<ver>.json for the full file list.
        if (hover.ver.Equals("0")) {
            ResManage.Self.ClearVersion(gname, locVer);
            OnUpdateOver(gname, loadoverType.verZero);
        } else if (hover.ver.Equals(locVer.v.ToString())) {
            OnUpdateOver(gname, loadoverType.verSame);
        } else {
            string url = string.Format(hover.url, "cartoon", gname);
            url += "/" + gname + "_" + hover.ver + ".json";
            HttpHelper.Self.GetHttpRes(url, string.Empty, (www, tag) =>
            {
                try
                {
                    if (updateCheck != null)
                    {
                        updateCheck(gname, 3);
                    }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        VersionInfo serVer = JsonMapper.ToObject<VersionInfo>(www.text);
                        initDownload(gname, locVer, serVer, hover);
                    }
                    else
                    {
                        Debug.LogError("url = " + url + " err = " + www.error);
                        OnUpdateOver(gname, loadoverType.verErr);
                    }
                }
                catch
                {
                    // Exceptions from parsing the list, or from the synchronous part of
                    // initDownload, end the update as verErr.
                    OnUpdateOver(gname, loadoverType.verErr);
                }
            });
        }
    }

    /// <summary>
    /// 下载更新列表
    /// </summary>
    /// <param name="locVer"></param>
    /// <param name="serVer"></param>
    private void initDownload(string gname, VersionInfo locVer, VersionInfo serVer, hotver hover) {
        List<string> down_list = new List<string>();
        List<string> del_list = new List<string>();

        //比对需要更新的资源
        foreach (KeyValuePair<string, ResInfo> item in serVer.r) {
            // A file is queued when it is new on the server or when its h or s differs. For
            // example, local a.ab {h:X, s:10} against server {h:X, s:12} queues a.ab.
            if (!locVer.r.ContainsKey(item.Key)) {
                down_list.Add(item.Key);
            } else if (item.Value.h != locVer.r[item.Key].h || item.Value.s != locVer.r[item.Key].s) {
                down_list.Add(item.Key);
            }
        }

        //比对需要删除的资源
        foreach (KeyValuePair<string, ResInfo> item in locVer.r) {
            if (!serVer.r.ContainsKey(item.Key)) {
                del_list.Add(item.Key);
            }
        }

        //删除文件
        ResManage.Self.DelectFile(gname, del_list);

        // Files present only locally are deleted on disk and removed from locVer before any
        // download starts, so every saved record already omits them.
        foreach (string item in del_list) {
            locVer.r.Remove(item);
        }

        int needDownCount = down_list.Count;

        if (needDownCount > 0) {

            // 已经下载的个数
            int haveDownCount = 0;
            // 是否有文件下载失败
            bool haveErr = false;
            // The callbacks share haveDownCount and haveErr. They run one after another from
            // HttpHelper.Update, in completion order rather than list order.
            ResManage.Self.DownloadFile(gname, hover, down_list, (www, tag) => {
                try {
                    if (string.IsNullOrEmpty(www.error)) {

                        ResInfo temp_res = new ResInfo();
                        temp_res.h = ResManage.Self.GetSha1Code(www.bytes);
                        temp_res.s = www.bytes.Length;

                        // The download's hash must equal the server's h. On a mismatch the throw
                        // skips saving and recording, and the file counts as failed.
                        if (!temp_res.h.Equals(serVer.r[tag].h)) {
                            throw new System.Exception("sha1 mismatch: " + tag);
                        }

                        ResManage.Self.SaveFile(gname, www, tag);

                        // Only verified and saved files enter locVer. A failed file keeps its old
                        // entry or stays absent, so it differs again at the next check.
                        if (locVer.r.ContainsKey(tag)) {
                            locVer.r[tag] = temp_res;
                        } else {
                            locVer.r.Add(tag, temp_res);
                        }
                    } else {
                        haveErr = true;
                    }

                } catch (System.Exception ex) {
                    haveErr = true;
                    Debug.LogError(ex.Message);
                }

                // Failures also count, so the final branch runs exactly once, when every queued
                // file has answered.
                haveDownCount++;
                if (haveDownCount == needDownCount) {
                    //保存json文件
                    locVer.h = ResManage.Self.GetSha1Code(locVer);

                    // If the rebuilt fingerprint matches the server's h, the server record is
                    // stored whole, which advances v to the server version. Otherwise v stays old
                    // and the next check retries.
                    if (locVer.h.Equals(serVer.h)) {
                        locVer = serVer;
                    }

                    ResManage.Self.SaveVerJson(gname, locVer);
                    OnUpdateOver(gname, haveErr ? loadoverType.verErr : loadoverType.verUpdate);
                } else {
                    // Saving after each file keeps partial progress on disk if the process stops
                    // mid-update.
                    ResManage.Self.SaveVerJson(gname, locVer);
                }

                if (updateProgress != null) {
                    updateProgress(gname, haveDownCount, needDownCount);
                }
            });

        } else {
            // Only deletions were needed. The same fingerprint check decides whether v advances
            // before the result is reported as verDel.
            locVer.h = ResManage.Self.GetSha1Code(locVer);

            if (locVer.h.Equals(serVer.h)) {
                locVer = serVer;
            }
            ResManage.Self.SaveVerJson(gname, locVer);
            OnUpdateOver(gname, loadoverType.verDel);
        }
    }

    /// <summary>
    /// 更新完毕处理
    /// </summary>
    /// <param name="gname"></param>
    private void OnUpdateOver(string gname, loadoverType type)
    {
        // Errors clear the timestamp so the next Update_Folder checks again. Every other result
        // stores the current server time for the 3600 window in Update_Folder.
        if (type == loadoverType.verHotErr || type == loadoverType.verErr)
        {
            LastUpdateDic.Remove(gname);
        }
        else if (!LastUpdateDic.ContainsKey(gname))
        {
            LastUpdateDic.Add(gname, Global_Variable.Time_Server);
        }
        else
        {
            LastUpdateDic[gname] = Global_Variable.Time_Server;
        }
        if (updateOver != null)
        {
            updateOver(gname, type);
        }
        laterDeal(gname, type);
    }
    private void laterDeal(string gname, loadoverType type)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("游戏", gname);
        dic.Add("类型", "热更完成");
        TalkingDataGA.OnEvent("启动", dic);
        // Finishing config always starts the hall update, using HotVersionData.UseUpdate as its
        // flag. Finishing hall loads the hall DLL, and any other name loads its game DLL.
        if (gname.Equals("config"))
        {
            Update_Folder("hall", HotVersionData.UseUpdate);
        }
        else if (gname.Equals("hall"))
        {
            LoadHall(gname);
        }
        else
        {
            LoadGame(gname);
        }
    }

    private void LoadGame(string gname)
    {
        byte[] dllBytes = ResManage.Self.GetDll(gname);
        VelnetraSDK.Self.LoadGameDll(gname, dllBytes);
    }

    private void LoadHall(string gname)
    {
        byte[] dllBytes = ResManage.Self.GetDll(gname);
        VelnetraSDK.Self.LoadHallDll(gname, dllBytes);
    }
    public GameObject LoadUI(string gname, string val) 
    {
        // Builds a GameObject tree from the cached layout, parents it under uiRoot with unit scale
        // and zero local position, and moves the whole tree to the GameUI layer.
        JsonNode_Object json_obj = ResManage.Self.GetLayout(val);
        GameObject rootObj = GameObjParser.FromJson(json_obj, null);
        Transform parent = rootObj.transform;
        parent.parent = uiRoot;
        parent.localScale = Vector3.one;
        parent.localPosition = Vector3.zero;
        NGUITools.SetLayer(rootObj, layerUI);
        return rootObj;
    }
}
