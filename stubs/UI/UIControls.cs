// Stand-in for the UI plug-in (see stubs/README.md): interactive and layout components, input messages.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public VoidDelegate onClick;
	public BoolDelegate onPress, onHover;
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
}

public class UIEventTrigger : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	static readonly int[] sx = { -1, -1, -1, 0, 1, 1, 1, 0, 0 }, sy = { -1, 0, 1, 1, 1, 0, -1, -1, 0 };
	public Side side = Side.Center;
	public Vector2 pixelOffset;
	void Update()
	{
		UIRoot root = null;
		for (Transform t = transform.parent; t != null && root == null; t = t.parent) root = t.GetComponent<UIRoot>();
		float h = root != null ? root.manualHeight : Screen.height, w = h * Screen.width / Screen.height;
		Vector3 p = new Vector3(sx[(int)side] * w / 2f + pixelOffset.x, sy[(int)side] * h / 2f + pixelOffset.y, 0f);
		if (root == null) { p.z = transform.localPosition.z; transform.localPosition = p; return; }
		p = root.transform.TransformPoint(p);
		p.z = transform.position.z;
		transform.position = p;
	}
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.9f, 0.9f, 0.9f, 1f), pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	UIWidget mWidget;
	Color mDefault;
	bool mHover;
	void Start()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefault = mWidget.color;
	}
	void OnHover(bool isOver) { mHover = isOver; SetColor(isOver ? hover : mDefault); }
	void OnPress(bool isPressed) { SetColor(isPressed ? pressed : mHover ? hover : mDefault); }
	void SetColor(Color c) { if (enabled && mWidget != null) mWidget.color = c; }
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f), pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	bool mHover;
	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}
	void OnHover(bool isOver) { mHover = isOver; Scale(isOver ? hover : Vector3.one); }
	void OnPress(bool isPressed) { Scale(isPressed ? pressed : mHover ? hover : Vector3.one); }
	void Scale(Vector3 f)
	{
		if (enabled && tweenTarget != null)
			TweenScale.Begin(tweenTarget.gameObject, duration, new Vector3(mScale.x * f.x, mScale.y * f.y, mScale.z * f.z));
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }
	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	void OnClick() { Play(Trigger.OnClick); }
	void OnPress(bool isPressed) { Play(isPressed ? Trigger.OnPress : Trigger.OnRelease); }
	void Play(Trigger t) { if (enabled && trigger == t) NGUITools.PlaySound(audioClip, volume); }
}

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();
	public int group;
	public bool startsActive;
	public UIWidget activeSprite;
	bool mValue;
	public bool value
	{
		get { return mValue; }
		set
		{
			mValue = value;
			if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f;
			if (!value || group == 0) return;
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group && t.mValue) t.value = false;
		}
	}
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void Start() { value = startsActive; }
	void OnClick() { if (enabled && (group == 0 || !mValue)) value = !mValue; }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit;
	string mValue = "";
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
			if (label != null) label.text = mValue;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
	float mSize = 1f;
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public Movement movement = Movement.Horizontal;
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f, nextPageThreshold;
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool cullContent = true;
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	void Start() { Reposition(); }
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;
	void Start() { Reposition(); }
	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(x, -y, t.localPosition.z);
			x += (w != null ? w.width : 0) + padding.x;
			rowHeight = Mathf.Max(rowHeight, w != null ? w.height : 0);
			if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y += rowHeight + padding.y; rowHeight = 0f; }
		}
	}
}
