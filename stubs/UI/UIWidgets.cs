// Stand-in for the UI plug-in (see stubs/README.md): root, camera, panel, widgets, atlas, font, sprite animation, NGUITools.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only the height setting in this stub; NGUI's UIRoot also rescales its transform so the UI
/// fits the screen height.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();
	public static OnScreenResize onScreenResize;
	int mWidth, mHeight;
	void Start() { mWidth = Screen.width; mHeight = Screen.height; }
	void Update()
	{
		if (mWidth == Screen.width && mHeight == Screen.height) return;
		mWidth = Screen.width; mHeight = Screen.height;
		if (onScreenResize != null) onScreenResize();
	}
}

/// <summary>
/// This stub only calls onGeometryUpdated when dirty; NGUI's panel also builds the draw calls for
/// its widgets.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public delegate void OnGeometryUpdated();
	OnGeometryUpdated mOnGeometry;
	bool mChanged = true;
	int mDepth, mSortingOrder;
	public event OnGeometryUpdated onGeometryUpdated { add { mOnGeometry += value; mChanged = true; } remove { mOnGeometry -= value; } }
	public int depth { get { return mDepth; } set { mDepth = value; mChanged = true; } }
	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; mChanged = true; } }
	public void SetDirty() { mChanged = true; }
	void OnEnable() { mChanged = true; }
	void LateUpdate()
	{
		if (!mChanged) return;
		mChanged = false;
		if (mOnGeometry != null) mOnGeometry();
	}
}

public class UIWidget : MonoBehaviour
{
	int mDepth, mWidth = 100, mHeight = 100;
	Color mColor = Color.white;
	public int depth { get { return mDepth; } set { mDepth = value; MarkAsChanged(); } }
	public int width { get { return mWidth; } set { mWidth = value; MarkAsChanged(); } }
	public int height { get { return mHeight; } set { mHeight = value; MarkAsChanged(); } }
	public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}
	public void MarkAsChanged()
	{
		UIPanel p = panel;
		if (p != null) p.SetDirty();
	}
	protected void OnEnable() { MarkAsChanged(); }
	protected void OnDisable() { MarkAsChanged(); }
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName;
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; MarkAsChanged(); } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; MarkAsChanged(); } }
	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }
}

public class UILabel : UIWidget
{
	string mText = "";
	int mFontSize = 16;
	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; MarkAsChanged(); } }
}

public class UITexture : UIWidget
{
	Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; MarkAsChanged(); } }
}

public class UISpriteData
{
	public string name;
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList)
			if (s.name == name) return s;
		return null;
	}
}

/// <summary>
/// Empty in this stub; NGUI's UIFont holds the glyph data and material that labels draw with.
/// </summary>
public class UIFont : MonoBehaviour
{
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	UISprite mSprite;
	UIAtlas mAtlas;
	string mPrefix;
	List<string> mNames = new List<string>();
	float mDelta;
	int mIndex;
	void Update()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite == null || mSprite.atlas == null || framesPerSecond <= 0) return;
		if (mPrefix != namePrefix || mAtlas != mSprite.atlas)
		{
			mPrefix = namePrefix; mAtlas = mSprite.atlas; mNames.Clear(); mIndex = 0; mDelta = 0f;
			foreach (UISpriteData s in mAtlas.spriteList)
				if (s.name.StartsWith(mPrefix)) mNames.Add(s.name);
			mNames.Sort(System.StringComparer.Ordinal);
			if (mNames.Count > 0) mSprite.spriteName = mNames[0];
		}
		if (mNames.Count == 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		while (mDelta >= rate) { mDelta -= rate; mIndex = (mIndex + 1) % mNames.Count; }
		mSprite.spriteName = mNames[mIndex];
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}
