/*
 * Lazily built singleton loading screen. On first access, Self loads the hall "loading" UI and
 * fills the health tip and four publish lines from Config.publicConfig. It also attaches a role
 * animation and a sprite animation, subscribes to VelnetraRes update callbacks and the VelnetraSDK
 * tick, and then hides the screen. While visible, each tick cycles the trailing dots and rotates
 * tips, and update callbacks rewrite the status text. ShowLogin, ShowLoading and Hide only toggle
 * and retext the same object.
 */
using System;
using System.Linq;
using UnityEngine;

public class Loading
{
    private static Loading self = null;
    /// <summary>
    /// Reports false without building the screen when it has never been created.
    /// </summary>
    public static bool Visible{
        get
        {
            if (self != null)
            {
                return self.objSelf.activeSelf;
            }
            return false;
        }
    }
    public static Loading Self
    {
        get
        {
            if (self == null)
            {
                self = new Loading();
                self.loadGame();
            }
            return self;
        }
    }

    private UILabel healthTipLb;
    private UILabel[] publishContentLbArr;

    private roleAni _roleAni;
    private Transform tfSelf;
    private GameObject objSelf;
    private UILabel lbText;
    private UILabel lbTips;
    private UITexture txBack;
    /// <summary>
    /// Counts ticks that find a tip already shown; tips change when the count is a multiple of 3.
    /// </summary>
    private int tickCount = 0;
    private string txtShow = string.Empty;
    private string txtWait = "...";
    private string txtProg = string.Empty;
    private bool haveLoading = false;


    /// <summary>
    /// Must run once before any other member touches objSelf; Self guarantees this by calling it
    /// right after construction.
    /// </summary>
    private void loadGame()
    {
        objSelf = VelnetraRes.Self.LoadUI("hall", "loading");
        tfSelf = objSelf.transform;
        lbText = tfSelf.FindChild("root/info/text").GetComponent<UILabel>();
        lbTips = tfSelf.FindChild("root/info/tips").GetComponent<UILabel>();
        Config.PublishConfig publicConfig = Config.publicConfig;
        healthTipLb = tfSelf.Find("root/info/publishContent/healthTipLb").GetComponent<UILabel>();
        healthTipLb.text = publicConfig.healthTip;
        publishContentLbArr = new UILabel[4];
        for (int i = 0; i < publishContentLbArr.Length; i++) {
            publishContentLbArr[i] = tfSelf.Find(string.Format("root/info/publishContent/publishContentLb{0}", i)).GetComponent<UILabel>();
            // Labels publishContentLb0 to publishContentLb3 take publishContentArr entries 0 to 3,
            // so fewer than four entries makes this indexing fail.
            publishContentLbArr[i].text = publicConfig.publishContentArr[i];
        }
        Transform girlTf = tfSelf.FindChild("root/girls");
        _roleAni = RoleAniHelper.Self.LoadRole("10004", girlTf, 22f, new Vector3(0f, 50f, 0f), false);
        UIPanel pl = objSelf.GetComponent<UIPanel>();
        // Both values are set high so this NGUI panel and the role drawn with it sort above other
        // panels.
        pl.depth = 9999;
        pl.sortingOrder = 9999;
        RoleAniHelper.Self.SetRoleDepth(_roleAni, pl);

        VelnetraRes.Self.updateCheck += Self_updateCheck;
        VelnetraRes.Self.updateProgress += Self_updateProgress;

        txBack = tfSelf.FindChild("root/Texture").GetComponent<UITexture>();
        txBack.mainTexture = ResManage.Self.GetTexture("eq_image_denglu3.png");

        UISpriteAnimation spriteAnim = tfSelf.FindChild("root/info/eff").gameObject.AddComponent<UISpriteAnimation>();
        spriteAnim.namePrefix = "shaizi_";
        spriteAnim.framesPerSecond = 8;

        VelnetraSDK.Self.OnTimeTickCount += new Event_Common(Self_OnTimeTickCount);

        // The screen starts hidden; ShowLogin or ShowLoading makes it visible.
        objSelf.SetActive(false);
    }

    /// <summary>
    /// Runs only while visible. Dots cycle "." → ".." → "..." → ".". An empty tip is filled at once
    /// without advancing tickCount; otherwise the tip is replaced on the ticks where tickCount is
    /// 0, 3, 6 and so on, before it is incremented.
    /// </summary>
    void Self_OnTimeTickCount()
    {
        if (objSelf.activeSelf)
        {
            int txtLen = txtWait.Length;
            if (txtLen == 1)
            {
                txtWait = "..";
            }
            else if (txtLen == 2)
            {
                txtWait = "...";
            }
            else
            {
                txtWait = ".";
            }
            showText();
            if (lbTips.text.Equals(string.Empty))
            {
                lbTips.text = GetSingleTips();
            }
            else
            {
                if (tickCount % 3 == 0)
                {
                    lbTips.text = GetSingleTips();
                }
                tickCount++;
            }
        }
    }

    /// <summary>
    /// Without progress the label reads "status\ndots"; with progress the dots follow the status
    /// and the "(curr/count)" text moves to the second line.
    /// </summary>
    private void showText()
    {
        if (txtProg.Equals(string.Empty))
            lbText.text = string.Format("{0}{1}{2}", txtShow, "\n", txtWait);
        else
            lbText.text = string.Format("{0}{1}{2}", txtShow + txtWait, "\n", txtProg);
    }


    /// <summary>
    /// The first call only notifies, shows the login screen and resets the background to opaque
    /// white. haveLoading is set after ShowLogin, so that first ShowLogin does not apply the dark
    /// tint. Steps other than 1 to 3 keep the previous status text but still clear progress.
    /// </summary>
    private void Self_updateCheck(string gname, int step)
    {
        if (!haveLoading)
        {
            PacketInfo.NoticeGameLoadFinish();
            ShowLogin(0, 0.8f, 5f);
            haveLoading = true;
            txBack.color = new Color(1f, 1f, 1f, 1f);
        }

        if (step == 1)
        {
            txtShow = "正在检查资源更新";
        }
        else if (step == 2)
        {
            txtShow = "正在更新配置文件";
        }
        else if (step == 3)
        {
            txtShow = "正在更新资源列表";
        }
        txtProg = string.Empty;
        showText();
    }

    private void Self_updateProgress(string gname, int curr, int count)
    {
        txtShow = "正在更新资源文件";
        txtProg = string.Format("（{0}/{1}）", curr, count);
        showText();
    }

    /// <summary>
    /// Once the first update check has run, the background is tinted dark and translucent; before
    /// that its color is left unchanged. It also restarts the role's Idle animation.
    /// </summary>
    public void ShowLogin(float from = 0, float to = 0.8f, float time = 5f)
    {
        if (haveLoading)
        {
            txBack.color = new Color(0, 0, 0, 0.4f);
        }
        objSelf.SetActive(true);
        _roleAni.SetAnimation(0, RoleAniName.Idle, false);
    }

    /// <summary>
    /// Chooses the status text from the current system status and clears any progress text left
    /// from a resource update.
    /// </summary>
    public void ShowLoading(float from = 0, float to = 0.8f, float time = 5f)
    {
        if (haveLoading)
        {
            txBack.color = new Color(0, 0, 0, 0.4f);
        }
        
        if(Global_Variable.sys_status == SYSTEMSTATUS.ROLETOGAME){
            
            txtShow = "正在进入游戏";
        }else if(Global_Variable.sys_status == SYSTEMSTATUS.GAMETOROLE){
           
            txtShow = "正在返回游戏大厅";
        }else{
            txtShow = "正在加载资源";
        }
        
        txtProg = string.Empty;
        objSelf.SetActive(true);
        showText();
    }

    public void Hide(float time = 0.5f)
    {
        objSelf.SetActive(false);
    }

    private void HideSelf()
    {
        objSelf.SetActive(false);

    }

    /// <summary>
    /// Picks a random integer in [0, Count) with Unity's int Range (upper bound exclusive) and
    /// looks it up as a string key, so the dictionary must use keys "0" to "Count-1". A missing key
    /// returns an empty string, which makes the next tick try again.
    /// </summary>
    private string GetSingleTips()
    {
        string tip = string.Empty;
        if (Global_Variable.loadingTips != null && Global_Variable.loadingTips.dict != null)
        {
            string index = UnityEngine.Random.Range(0, Global_Variable.loadingTips.dict.Count).ToString();
            if (Global_Variable.loadingTips.dict.ContainsKey(index))
            {
                tip = Global_Variable.loadingTips.dict[index];
            }
        }
        return tip;

    }
}
