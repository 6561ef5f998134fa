// Stand-in for the UI plug-in (see stubs/README.md): interactive and layout components, the press message.
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);
	public BoolDelegate onPress;
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}

/// <summary>
/// Empty in this stub, while NGUI's UIEventTrigger holds callback lists for hover, press, click and
/// similar events.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { TopLeft = 2, Center = 8 }
	public Side side = Side.Center;
	public Vector2 pixelOffset;
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.9f, 0.9f, 0.9f, 1f), pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f), pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress }
	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
}

public class UIToggle : MonoBehaviour
{
	public int group;
	public bool startsActive;
	public UIWidget activeSprite;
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
	/// <summary>
	/// The setter here only clamps to 0..1 and stores the value; NGUI's progress bar also updates
	/// its foreground and runs its onChange callbacks.
	/// </summary>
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
	public enum Movement { Horizontal, Vertical }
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
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;
}
