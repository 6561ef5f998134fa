/*
 * Displays one playing card made of three NGUI sprites found under a "root" child. Awake caches
 * the object and transform, looks up the sprites, then calls Init, which shows only the back
 * sprite. Show either fills in the face from name tables indexed by the suit and value enums, or
 * falls back to Init when the value is zero. Show then sets the draw depth and activates the card.
 * The Move overloads snap the card when the duration is under 0.01 s and tween it otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class PokerMini : MonoBehaviour {

	protected UISprite img_back;
	protected UISprite img_paival;
	protected UISprite img_dhua;
	/// <summary>
	/// Show sets this card state and Init resets it. A realVal of 0 means no face is shown.
	/// </summary>
	protected byte realVal;
	protected PK_Hua huase;
	protected PK_Val paival;

	protected GameObject objSelf;
	protected Transform tranSelf;

	protected Transform transRoot;

	protected static Color[] huaColorArr = new Color[]{
		new Color32(255,255,255,255),
		new Color32(0,0,0,255),
		new Color32(158,4,4,255),
		new Color32(0,0,0,255),
		new Color32(158,4,4,255),
		new Color32(0,34,30,255),
		new Color32(158,4,4,255),
		new Color32(209,86,0,255)
	};

	/// <summary>
	/// Show indexes this table with (int)PK_Hua, so an enum value past the last entry throws
	/// IndexOutOfRangeException.
	/// </summary>
	protected static string[] huaNameArr = new string[]{
		string.Empty,
		"hei","hong","cao","fang","xwang","dwang",
		"lai"
	};

	/// <summary>
	/// Show indexes this table with (int)PK_Val, so every PK_Val passed to Show must fall within
	/// these 18 entries.
	/// </summary>
	protected static string[] valNameArr = new string[]{
		string.Empty,
		"1","2","3","4","5","6","7","8","9","10","11","12","13",
		"1","2","14","15"
	};

	protected static Vector3[] selectOffset = new Vector3[]{
		new Vector3(0f, 0f, 0f),
		new Vector3(0f, 30f, 0f)
	};

	public byte RealVal{
		get{return realVal;}
	}
	public PK_Hua Huase{
		get{return huase;}
	}
	public PK_Val Paival{
		get{return paival;}
	}

	void Awake()
	{
		objSelf = this.gameObject;
		tranSelf = this.transform;
		// startInit must run before Init, because Init writes to the sprites that startInit looks
		// up.
		startInit ();
		Init();
	}
	
	protected virtual void startInit()
	{
		transRoot = tranSelf.FindChild ("root");
		img_back = transRoot.FindChild ("back").GetComponent<UISprite> ();
		img_paival = transRoot.FindChild ("paival").GetComponent<UISprite> ();
		img_dhua = transRoot.FindChild ("dahua").GetComponent<UISprite> ();
	}

	public virtual void Show(byte realval , PK_Hua hua, PK_Val val,int index)
	{
		// A realval of 0 shows the back through Init and ignores hua and val. Any other value
		// stores all three and switches the card to its face.
		if (realval != 0) {
			realVal = realval;
			paival = val;
			huase = hua;
			string huaname = huaNameArr [(int)hua];
			string valname = valNameArr [(int)val];
			img_back.spriteName = "face";
			img_dhua.spriteName = huaname;
			img_paival.spriteName = valname;
			// For h_Hong and h_Fang the value sprite gets a "-red" suffix, so "12" becomes
			// "12-red". Other suits keep the plain name set just above.
			if (hua == PK_Hua.h_Hei || hua == PK_Hua.h_Cao || hua == PK_Hua.h_Xiaow || hua == PK_Hua.h_Daw) {
				img_paival.spriteName = valname;
			}else if (hua == PK_Hua.h_Hong || hua == PK_Hua.h_Fang) {
				img_paival.spriteName = valname + "-red";
			}
			// The two joker values use a tall 18x52 value sprite, and every other value uses
			// 28x30.
			if (val == PK_Val.v_joker || val == PK_Val.v_JOKER) {
				img_paival.width  = 18;
				img_paival.height = 52;
			} else {
				img_paival.width  = 28;
				img_paival.height = 30;
			}
			img_back.enabled = true;
			img_paival.enabled = true;
			img_dhua.enabled = true;
		} else {
			Init();
		}

		// Depth and activation run for both branches, so a card shown as a back is still layered
		// and made visible.
		setDepth (index);
		objSelf.SetActive (true);
	}
	public virtual void setDepth(int index)
	{
		// Each index gets a block of 8 depths. Index 3 puts the back at 24, the value at 25 and
		// the suit sprite at 26, so a card with a higher index draws above those with lower
		// indexes.
		int Basedepth = index << 3;
		img_back.depth = Basedepth ++;
		img_paival.depth = Basedepth ++;
		img_dhua.depth = Basedepth ++;
	}
	public void Hide()
	{
		Init ();
		objSelf.SetActive (false);
	}

	public virtual void Init()
	{
		realVal = 0;
		paival = PK_Val.v_Back;
		huase  = PK_Hua.h_None;
		img_back.spriteName = "back";
		img_back.enabled = true;
		img_paival.enabled = false;
		img_dhua.enabled = false;
	}
	
	public bool Visible {
		get { return objSelf.activeSelf; }
	}
	
	public void SetParent(Transform trans)
	{
		tranSelf.parent = trans;
		tranSelf.localPosition = Vector3.zero;
		tranSelf.localScale = new Vector3 (1f, 1f,1f);
		tranSelf.localRotation = Quaternion.identity;
	}
	
	public void Move(Transform from,Transform to , float time)
	{
		// For durations under 0.01 s the card jumps to the target's world position and local scale
		// with no tween.
		if (time < 0.01f) {
			tranSelf.position = to.position;
			tranSelf.localScale = to.localScale;
		}else
		{
			TweenTransform.Begin(this.gameObject , time , from , to);
		}
	}
	
	public void FanLaizi(float time)
	{
	}
	
	public void Move(Vector3 toPosition , float time)
	{
		if (time < 0.01f) {
			tranSelf.localPosition = toPosition;
		} else {
			// The sequence is started and not kept, so nothing here can stop it or query it later.
			Sequence sequence = DOTween.Sequence ();
			sequence.Append (tranSelf.DOLocalMove (toPosition, time));
		}
	}
	
	public void Move(Vector3 fromPosition , Vector3 toPosition , float time)
	{
		tranSelf.localPosition = fromPosition;
		Move (toPosition , time);
	}
	
	public void Move(Vector3 fromPosition , Vector3 toPosition , Vector3 fromScale , Vector3 toScale , float time)
	{
		tranSelf.localPosition = fromPosition;
		tranSelf.localScale = fromScale;

		// Insert at time 0 runs the scale tween alongside the move, both lasting time. This
		// overload has no snap for very short durations.
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (tranSelf.DOLocalMove (toPosition, time));
		sequence.Insert (0 ,tranSelf.DOScale(toScale , time));
	}

	public void MoveScale(Vector3 fromScale , Vector3 toScale , float time)
	{
		tranSelf.localScale = fromScale;
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (tranSelf.DOScale(toScale , time));
	}
}
