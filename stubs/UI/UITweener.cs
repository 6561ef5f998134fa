// Stand-in for the UI plug-in (see stubs/README.md): tweens that move values over frames of the engine loop.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Only four curves in this stub; NGUI's enum also has EaseIn and BounceOut.
	/// </summary>
	public enum Method { Linear, EaseOut, EaseInOut, BounceIn }
	public Method method = Method.Linear;
	public float duration = 1f;
	float mFactor;
	/// <summary>
	/// Here the tween plays once on Time.deltaTime and then disables itself; NGUI's tweener also
	/// offers Loop and PingPong styles, a start delay and onFinished callbacks.
	/// </summary>
	protected void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		float f = method == Method.EaseOut ? Mathf.Sin(mFactor * Mathf.PI / 2f) : method == Method.EaseInOut ? (1f - Mathf.Cos(mFactor * Mathf.PI)) / 2f
			: method == Method.BounceIn ? 1f - Bounce(1f - mFactor) : mFactor;
		OnUpdate(f);
		if (mFactor >= 1f) enabled = false;
	}
	protected abstract void OnUpdate(float factor);
	static float Bounce(float f)
	{
		if (f < 1f / 2.75f) return 7.5625f * f * f;
		if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
		if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
		f -= 2.625f / 2.75f;
		return 7.5625f * f * f + 0.984375f;
	}
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		t.mFactor = 0f;
		t.duration = duration; t.method = Method.Linear; t.enabled = true;
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void OnUpdate(float f) { value = from + (to - from) * f; }
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = t.value; t.to = pos;
		return t;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
	protected override void OnUpdate(float f) { value = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f); }
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation t = Begin<TweenRotation>(go, duration);
		t.from = t.value.eulerAngles; t.to = rot.eulerAngles;
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f) { value = from + (to - from) * f; }
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = t.value; t.to = scale;
		return t;
	}
}

public class TweenTransform : UITweener
{
	public Transform from, to;
	Vector3 mPos, mScale;
	Quaternion mRot;
	protected override void OnUpdate(float f)
	{
		if (to == null) return;
		transform.position = mPos + (to.position - mPos) * f;
		transform.rotation = Quaternion.Slerp(mRot, to.rotation, f);
		transform.localScale = mScale + (to.localScale - mScale) * f;
	}
	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform t = Begin<TweenTransform>(go, duration);
		t.from = from; t.to = to;
		Transform s = from != null ? from : t.transform;
		t.mPos = s.position; t.mRot = s.rotation; t.mScale = s.localScale;
		return t;
	}
}

public class TweenVolume : UITweener
{
	public float from, to = 1f;
	AudioSource mSource;
	AudioSource source { get { if (mSource == null) mSource = GetComponent<AudioSource>(); return mSource; } }
	public float value { get { return source != null ? source.volume : 0f; } set { if (source != null) source.volume = value; } }
	protected override void OnUpdate(float f) { value = from + (to - from) * f; }
	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume t = Begin<TweenVolume>(go, duration);
		t.from = t.value; t.to = targetVolume;
		return t;
	}
}
