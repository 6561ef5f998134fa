/*
 * Drives one playing card, built on PokerMini's sprites and data. startInit caches the collider
 * and the extra sprites (small suit, cover, landlord flag) and hooks press input. Show fills the
 * sprites from suit and value, or resets the card when realval is 0. setDepth orders the sprites
 * within a per-card depth block. Marking and selection show the cover or shift the card root, and
 * the collider's centre follows the root. Input is reported through onPokerClick with a code per
 * action.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 扑克实例化
/// </summary>
public class Poker : PokerMini
{
    #region component
    //小花
    private UISprite img_xhua;
    //变棕
    private UISprite img_cover;
    //地主标志
    private UISprite img_flgdz;
    #endregion

    /// <summary>
    /// Starts disabled in startInit; Event_enabled turns it on together with the flag.
    /// </summary>
    protected BoxCollider collSelf;

    private bool event_enabled = false;

    /// <summary>
    /// 标记麻将
    /// </summary>
    private bool isMarked;
    /// <summary>
    /// 选择麻将
    /// </summary>
    private bool isSelected;

    public event PokerClick onPokerClick;

    public Poker()
    {

    }

    public bool Event_enabled
    {
        get { return event_enabled; }
        set { event_enabled = value; collSelf.enabled = value; }
    }

    protected override void startInit()
    {
        base.startInit();
        // objSelf and transRoot come from PokerMini, so base.startInit has to run first.
        collSelf = objSelf.GetComponent<BoxCollider>();
        collSelf.enabled = false;
        //componet init
        img_xhua = transRoot.FindChild("xiaohua").GetComponent<UISprite>();
        img_cover = transRoot.FindChild("cover").GetComponent<UISprite>();
        img_flgdz = transRoot.FindChild("flgdz").GetComponent<UISprite>();

        // Press input comes through this listener rather than a message method; the codes are 1 on
        // press down and 3 on release.
        UIEventListener.Get(objSelf).onPress = pk_OnPress;
    }

    void OnClick()
    {
        // Click reports 0 and drag-over reports 2, next to the 1 and 3 from press.
        if (onPokerClick != null) onPokerClick(this, 0);
    }

    void pk_OnPress(GameObject o, bool val)
    {
        if (val)
        {
            if (onPokerClick != null) onPokerClick(this, 1);
        }
        else
        {
            if (onPokerClick != null) onPokerClick(this, 3);
        }
    }

    void OnDragOver(GameObject val)
    {
        if (onPokerClick != null) onPokerClick(this, 2);
    }

    /// <summary>
    /// 显示(参数2-牌面花色 参数3-牌面值 )
    /// </summary>
    public void Show(byte realval, PK_Hua hua, PK_Val val)
    {
        // A realval of 0 resets the card through Init instead, but the object is still activated
        // below.
        if (realval != 0)
        {
            realVal = realval;
            //设置数据
            paival = val;
            huase = hua;
            //设置花色
            string huaname = huaNameArr[(int)hua];
            //设置点数
            string valname = valNameArr[(int)val];
            //刷新界面
            img_back.spriteName = "face1";
            img_dhua.spriteName = huaname;
            img_xhua.spriteName = huaname;
            // Only the two suits named on the next branch get the -red sprite variant; every other
            // suit uses the plain value sprite.
            if (hua == PK_Hua.h_Hei || hua == PK_Hua.h_Cao || hua == PK_Hua.h_Xiaow || hua == PK_Hua.h_Daw)
            {
                img_paival.spriteName = valname;
            }
            else if (hua == PK_Hua.h_Hong || hua == PK_Hua.h_Fang)
            {
                img_paival.spriteName = valname + "-red";
            }
            else
            {
                img_paival.spriteName = valname;
            }
            // Jokers hide the small suit and use a tall 40x160 value sprite; other cards use
            // 50x50.
            if (val == PK_Val.v_joker || val == PK_Val.v_JOKER)
            {
                img_xhua.enabled = false;
                img_paival.width = 40;
                img_paival.height = 160;
            }
            else
            {
                img_xhua.enabled = true;
                img_paival.width = 50;
                img_paival.height = 50;
            }
            img_back.enabled = true;
            img_paival.enabled = true;
            img_dhua.enabled = true;
        }
        else
        {
            Init();
        }
        objSelf.SetActive(true);
    }

    public override void Show(byte realval, PK_Hua hua, PK_Val val, int index)
    {
        Show(realval, hua, val);
        setDepth(index);
    }

    public override void setDepth(int index)
    {
        // Each card gets a block of 8 depths: index 3 gives 24 to 29 for back, value, big suit,
        // small suit, landlord flag and cover, so later cards draw over earlier ones and the cover
        // tops its own card.
        int depth = index << 3;
        img_back.depth = depth++;
        img_paival.depth = depth++;
        img_dhua.depth = depth++;
        img_xhua.depth = depth++;
        img_flgdz.depth = depth++;
        img_cover.depth = depth++;
    }

    /// <summary>
    /// 将牌初始化为背面朝上（用作初始化牌桌）
    /// </summary>
    public override void Init()
    {
        base.Init();
        img_xhua.enabled = false;
        // Going through the setters also hides the cover and moves the root and collider back to
        // the unselected offset.
        IsMarked = false;
        IsSelected = false;
        SetDizhu(false);
    }

    /// <summary>
    /// 设置牌已被标记
    /// </summary>
    public bool IsMarked
    {
        set
        {
            isMarked = value;
            img_cover.enabled = value;
        }
        get
        {
            return isMarked;
        }
    }

    public void SetDizhu(bool val)
    {
        img_flgdz.enabled = val;
    }

    /// <summary>
    /// 设置牌是否被选中
    /// </summary>
    public bool IsSelected
    {
        set
        {
            isSelected = value;
            // selectOffset[0] is the resting offset and selectOffset[1] the raised one; the
            // collider centre moves too, so the hit area follows the card.
            Vector3 pos = selectOffset[0];
            if (value)
            {
                pos = selectOffset[1];
            }
            transRoot.localPosition = pos;
            collSelf.center = pos;
        }
        get
        {
            return isSelected;
        }
    }

    /// <summary>
    /// Below 0.01 s it snaps through the setter; otherwise it clears the flag directly, tweens the
    /// root back over time, and moves the collider centre at once, ahead of the card.
    /// </summary>
    public void SelectBack(float time)
    {
        if (time < 0.01f)
        {
            IsSelected = false;
        }
        else
        {
            isSelected = false;
            Sequence seq = DOTween.Sequence();
            seq.Append(transRoot.DOLocalMove(selectOffset[0], time));
            collSelf.center = selectOffset[0];
        }

    }

}
