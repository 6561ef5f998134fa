/*
 * Represents one tile on a pooled object. The tile value picks the mesh and a suit code. Two lists
 * passed to SetLaizi can override that code and show a marker child. Face, selection, layer and
 * material are set through properties, and hiding the tile resets it to a blank state ready for
 * reuse. Input messages on its collider are forwarded through eventPai with a code for each kind.
 * Moves either tween or snap, depending on the time given and on whether the tile is visible.
 */
using UnityEngine;

/// <summary>
/// 麻将实例
/// </summary>

public class Majiang : MonoBehaviour
{
    #region private_var
    //表面的meshRenderer
    private Renderer rendSelf;
    private MeshFilter meshSelf;
    //meshRenderer的节点
    private Transform rendTrans;
    //碰撞体
    private BoxCollider collSelf;
    //该gameobject的transform
    private Transform tranSelf;
    //GameObject
    private GameObject objSelf;
    //Animation
    private Animation aniSelf;

    /// <summary>
    /// -1 means not looked up yet; the statLayer properties fill these on first use.
    /// </summary>
    private static int _statLayer2d = -1;
    private static int _statLayer3d = -1;

    /// <summary>
    /// -1 means no owner; Init restores it.
    /// </summary>
    private sbyte owner = -1;
    /// <summary>
    /// Suit code cache, -1 meaning stale; the Huase getter recomputes it.
    /// </summary>
    private sbyte huase = -1;
    /// <summary>
    /// Home position: set once through LocalPos or at any time through SetLocalPos, and used by
    /// Init and MoveBack.
    /// </summary>
    private Vector3 initPos = Vector3.zero;
    private sbyte paiVal;
    private bool isBack;
    private bool isSelect;
    /// <summary>
    /// Set on the first LocalPos assignment and never cleared, not even by Init, so later LocalPos
    /// assignments are ignored.
    /// </summary>
    private bool bInit;

    //标记
    private GameObject objPiziFlg;
    private GameObject objLaiziFlg;
    #endregion

    #region public_var
    #endregion

    private static int statLayer2d
    {
        get
        {
            if (_statLayer2d == -1) _statLayer2d = LayerMask.NameToLayer("2d");
            return _statLayer2d;
        }
    }

    private static int statLayer3d
    {
        get
        {
            if (_statLayer3d == -1) _statLayer3d = LayerMask.NameToLayer("3d");
            return _statLayer3d;
        }
    }

    public event MjClick eventPai;

    void Awake()
    {
        objSelf = this.gameObject;
        tranSelf = this.transform;
        aniSelf = this.GetComponent<Animation>();

        //碰撞器在 自己身上
        collSelf = objSelf.GetComponent<BoxCollider>();
        //取一级节点
        rendTrans = tranSelf.GetChild(0);
        // The renderer, mesh and marker flags live on the first child, so turning, selecting and
        // flag placement move that child and leave the root alone.
        rendSelf = rendTrans.GetComponent<Renderer>();
        meshSelf = rendTrans.GetComponent<MeshFilter>();
    }

    /// <summary>
    /// 所有者
    /// </summary>
    public sbyte Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// 是否开启触发器
    /// </summary>
    public bool EventsEnable
    {
        // Backed directly by the BoxCollider, which is the object that receives the input messages
        // below; Init turns it off.
        get { return collSelf.enabled; }
        set { collSelf.enabled = value; }
    }

    /// <summary>
    /// 获取花色(5财神点数转的牌 6为膘子)
    /// </summary>
    public sbyte Huase
    {
        get
        {
            // Huase is -1 after Init, so the first read after a reset recomputes it from paiVal.
            if (huase < 0)
            {
                updateHuase();
            }
            return huase;
        }
    }

    /// <summary>
    /// 牌值(0-7风牌 8-18条牌 19-29筒牌 30-40万牌)
    /// </summary>
    public sbyte PaiVal
    {
        get { return paiVal; }
        set
        {
            paiVal = value;
            // Recomputing the suit here discards any 5 or 6 set by SetLaizi, so SetLaizi has to
            // run after the value is set.
            updateHuase();
            meshSelf.sharedMesh = ResHelper.Self.GetMjMesh(paiVal);
        }
    }

    /// <summary>
    /// 判断是否赖子 1-赖子 0-皮子（lz-101财神 pz-膘子列表）
    /// </summary>
    public void SetLaizi(System.Collections.Generic.List<sbyte> lz, System.Collections.Generic.List<sbyte> pz)
    {
        // Hidden tiles are skipped entirely, keeping their current flags and suit. A value in both
        // lists counts as the first kind (huase 5), because the lz check comes first.
        if (Visible)
        {
            if (lz != null && lz.Contains(paiVal))
            {
                //设置皮子为否
                if (objPiziFlg != null) objPiziFlg.SetActive(false);
                //创建赖子实例
                if (objLaiziFlg == null)
                {
                    // The marker is created only once per tile, then just reactivated; it is
                    // parented under the render child and given the tile's layer so it renders
                    // with it.
                    objLaiziFlg = ResHelper.Self.GetMjFlg(1);
                    if (objLaiziFlg != null)
                    {
                        Transform sanbao = objLaiziFlg.transform;
                        sanbao.parent = rendTrans;
                        sanbao.localPosition = Vector3.zero;
                        sanbao.localScale = new Vector3(1, 1, 1);
                        sanbao.localRotation = Quaternion.identity;
                        SetLayer(sanbao, objSelf.layer);
                    }
                }
                else
                {
                    objLaiziFlg.SetActive(true);
                }

                huase = 5;
            }
            else if (pz != null && pz.Contains(paiVal))
            {
                //设置赖子为否
                if (objLaiziFlg != null) objLaiziFlg.SetActive(false);
                //创建皮子实例
                if (objPiziFlg == null)
                {
                    objPiziFlg = ResHelper.Self.GetMjFlg(0);
                    if (objPiziFlg != null)
                    {
                        Transform pizi = objPiziFlg.transform;
                        pizi.parent = rendTrans;
                        pizi.localPosition = Vector3.zero;
                        pizi.localScale = new Vector3(1, 1, 1);
                        pizi.localRotation = Quaternion.identity;
                        SetLayer(pizi, objSelf.layer);
                    }
                }
                else
                {
                    objPiziFlg.SetActive(true);
                }
                huase = 6;
            }
            else
            {
                if (objPiziFlg != null) objPiziFlg.SetActive(false);
                if (objLaiziFlg != null) objLaiziFlg.SetActive(false);
                // Neither list matched, so both markers are hidden and the range-based suit comes
                // back.
                updateHuase();
            }
        }
    }

    /// <summary>
    /// Maps the value to a suit by range: below 8 gives 1, 8 to 18 gives 2, 19 to 29 gives 3, 30 to
    /// 40 gives 4, and anything else gives 0. For example, 25 gives 3, and a negative value also
    /// gives 1.
    /// </summary>
    private void updateHuase()
    {
        if (paiVal < 8)
        {
            huase = 1;
        }
        else if (paiVal < 19)
        {
            huase = 2;
        }
        else if (paiVal < 30)
        {
            huase = 3;
        }
        else if (paiVal < 41)
        {
            huase = 4;
        }
        else
        {
            huase = 0;
        }
    }

    /// <summary>
    /// 是否是背面
    /// </summary>
    public bool TurnRound
    {
        set
        {
            // Acts only on a change, so Init first sets the face-up rotation directly and then
            // clears the flag.
            if (isBack != value)
            {
                isBack = value;
                if (isBack)
                    rendTrans.localRotation = Quaternion.Euler(0, 0, -90);
                else
                    rendTrans.localRotation = Quaternion.Euler(0, -180, 90);
            }
        }
        get { return isBack; }
    }

    /// <summary>
    /// 是否被选择
    /// </summary>
    public bool ISelected
    {
        set
        {
            if (isSelect != value)
            {
                isSelect = value;
                // Selection moves only the render child, by -0.06 on local z; the collider and
                // root stay where they are.
                if (isSelect)
                    rendTrans.localPosition = new Vector3(0, 0, -0.06f);
                else
                    rendTrans.localPosition = Vector3.zero;
            }
        }
        get { return isSelect; }
    }

    /// <summary>
    /// 设置显隐(譬如在发牌动画中)
    /// </summary>
    public bool Visible
    {
        get { return objSelf.activeSelf; }
        set
        {
            // Hiding calls Init every time, even if the tile was already hidden, returning it to
            // position, blank value and no owner.
            if (objSelf.activeSelf != value) objSelf.SetActive(value);
            if (!value)
            {
                //回收牌时初始化
                Init();
            }
        }
    }

    /// <summary>
    /// Toggles activity without the reset that Visible false performs.
    /// </summary>
    public void SetVisible(bool val)
    {
        objSelf.SetActive(val);
    }

    /// <summary>
    /// 转为UI麻将
    /// </summary>
    public bool To2D
    {
        set
        {
            Visible = value;
            // Showing re-layers the whole hierarchy, flags included; false only hides and resets,
            // leaving the layer as it was.
            if (value) SetLayer(tranSelf, statLayer2d);
        }
    }

    /// <summary>
    /// 转为3D麻将
    /// </summary>
    public bool To3D
    {
        set
        {
            Visible = value;
            if (value) SetLayer(tranSelf, statLayer3d);
        }
    }

    private void OnPress(bool isPressed)
    {
        // Event codes: 1 for press, hover-in and drag-over; 2 for release, hover-out and drag-out;
        // 0 for click and drop.
        if (eventPai != null) eventPai(this, isPressed ? 1 : 2);
    }

    private void OnDragOut()
    {
        if (eventPai != null) eventPai(this, 2);
    }

    private void OnDragOver()
    {
        if (eventPai != null) eventPai(this, 1);
    }

    private void OnDrop()
    {
        if (eventPai != null) eventPai(this, 0);
    }

    private void OnClick()
    {
        if (eventPai != null) eventPai(this, 0);
    }

    private void OnHover(bool isOver)
    {
        if (eventPai != null) eventPai(this, isOver ? 1 : 2);
    }

    /// <summary>
    /// Recurses depth-first, so every descendant ends up on tolayer.
    /// </summary>
    private void SetLayer(Transform transform, int tolayer)
    {
        //设置层级(参数-transform,父动画的层级)
        transform.gameObject.layer = tolayer;
        //如果自己的持有同节点子对象数量大于0 那么就给所有子对象转换层级
        int childNum = transform.childCount;
        if (childNum > 0)
        {
            for (int i = 0; i < childNum; i++)
            {
                SetLayer(transform.GetChild(i), tolayer);
            }
        }
    }

    public Vector3 LocalPos
    {
        set
        {
            if (!bInit)
            {
                bInit = true;
                initPos = value;
            }
        }
        get { return initPos; }
    }

    public void SetLocalPos(Vector3 pos)
    {
        initPos = pos;
    }

    /// <summary>
    /// 设置父节点
    /// </summary>
    public void SetParent(Transform p) { tranSelf.parent = p; }

    /// <summary>
    /// Restores the pooled blank state: home position, unit scale, identity rotation, animation
    /// off, markers hidden, face-up render child, value 0 with stale suit, no owner, normal
    /// material and collider off.
    /// </summary>
    void Init()
    {
        tranSelf.localPosition = initPos;
        tranSelf.localScale = new Vector3(1, 1, 1);
        tranSelf.localRotation = Quaternion.identity;
        // Leaves a previously played clip from overriding the transforms after reuse.
        aniSelf.enabled = false;

        if (objPiziFlg != null) objPiziFlg.SetActive(false);
        if (objLaiziFlg != null) objLaiziFlg.SetActive(false);

        rendTrans.localPosition = Vector3.zero;
        rendTrans.localRotation = Quaternion.Euler(0, -180, 90);
        rendTrans.localScale = new Vector3(1, 1, 1);

        paiVal = 0;
        huase = -1;
        owner = -1;
        ISelected = false;
        TurnRound = false;
        ReColor();
        EventsEnable = false;
    }

    //==============================对象池调用方法
    #region public_func
    public void WakeUp() { }

    public void SetColor(MjColor col)
    {
        rendSelf.sharedMaterial = ResHelper.Self.GetMjMaterial(col);
    }

    public void ReColor()
    {
        rendSelf.sharedMaterial = ResHelper.Self.GetMjMaterial(MjColor.normal);
    }

    /// <summary>
    /// 麻将动作(参数2-播放动作是否计入动画时间)
    /// </summary>
    public void PlayAni(MjAni ani, bool benable)
    {
        // Hidden tiles play nothing; the clip is added under its own name each time before it is
        // played.
        if (Visible)
        {
            AnimationClip clip = ResHelper.Self.GetMjAni(ani);
            aniSelf.enabled = true;
            aniSelf.AddClip(clip, clip.name);
            aniSelf.Play(clip.name);
            if (benable)
            {
                // Only then is the component switched back off after the clip ends.
                StartCoroutine(aniEnable(aniSelf[clip.name], clip.length));
            }
        }
    }

    System.Collections.IEnumerator aniEnable(AnimationState ani, float time)
    {
        yield return new WaitForSeconds(time);
        if (ani != null)
        {
            // Samples the clip at its end time before disabling the component, so the final pose
            // stays applied.
            ani.time = time;
            aniSelf.Sample();
            aniSelf.enabled = false;
        }
    }

    /// <summary>
    /// 直接移动到某个地方(参数2-移动时间)
    /// </summary>
    public void MoveTo(Vector3 pos, float time)
    {
        // A hidden object would not run a tween, so hidden tiles and a zero or negative time snap
        // instead.
        if (time > 0 && Visible)
        {
            TweenPosition.Begin(objSelf, time, pos);
        }
        else
        {
            tranSelf.localPosition = pos;
        }
    }

    /// <summary>
    /// 移动到某个地方(参数2-移动到的节点 参数3-移动时间)
    /// </summary>
    public void MoveTo(Transform fromTrans, Transform toTrans, float time)
    {
        if (time > 0 && Visible)
        {
            TweenTransform.Begin(objSelf, time, fromTrans, toTrans);
        }
        else
        {
            // The snap copies world position and rotation, but copies the target's local scale as
            // local scale.
            tranSelf.position = toTrans.position;
            tranSelf.rotation = toTrans.rotation;
            transform.localScale = toTrans.localScale;
        }
    }

    /// <summary>
    /// 使用是持有的本地坐标
    /// </summary>
    public void MoveBack(float time)
    {
        // Returns to the stored home position with an ease-out and resets scale and rotation over
        // the same time.
        if (time > 0 && Visible)
        {
            //移动到自己的本地坐标
            TweenPosition tp = TweenPosition.Begin(objSelf, time, LocalPos);
            tp.method = UITweener.Method.EaseOut;
            TweenScale.Begin(objSelf, time, new Vector3(1, 1, 1));
            TweenRotation.Begin(objSelf, time, Quaternion.identity);
        }
        else
        {
            tranSelf.localPosition = LocalPos;
            tranSelf.localRotation = Quaternion.identity;
            tranSelf.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// 自定义本地坐标
    /// </summary>
    public void MoveBack(Vector3 pos, float time)
    {
        // Same as the other MoveBack, but toward a given position and with the tween's default
        // easing.
        if (time > 0 && Visible)
        {
            //移动到自己的本地坐标
            TweenPosition.Begin(objSelf, time, pos);
            TweenScale.Begin(objSelf, time, new Vector3(1, 1, 1));
            TweenRotation.Begin(objSelf, time, Quaternion.identity);
        }
        else
        {
            tranSelf.localPosition = pos;
            tranSelf.localRotation = Quaternion.identity;
            tranSelf.localScale = new Vector3(1, 1, 1);
        }
    }
    #endregion
}
