// Replaces NGUI's tweens and animation helpers: UITweener, TweenPosition, TweenScale, TweenAlpha, UIPlayAnimation, UISpriteAnimation.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mAmountPerDelta = 1f;

	// How far the tween has gone, 0 at from and 1 at to.
	public float tweenFactor
	{
		get { return mFactor; }
		set
		{
			mFactor = Mathf.Clamp01(value);
			OnUpdate(mFactor);
		}
	}

	protected abstract void OnUpdate(float factor);

	// Advances on the player loop's frames; a Once tween stops at the end and runs onFinished.
	void Update()
	{
		mFactor += (duration > 0f ? 1f / duration : 1000f) * mAmountPerDelta * Time.deltaTime;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			UITweener before = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = before; }
		}
		else OnUpdate(mFactor);
	}

	// Adds the tween to the object if needed and starts it over from the beginning.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = 1f;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// Fades the panel on the same object.
	protected override void OnUpdate(float factor)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.alpha = from * (1f - factor) + to * factor;
	}
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animator animator;
	public string clipName;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mPlaying;

	// Plays on a click, as its trigger does by default.
	void OnClick()
	{
		if (enabled && UIButton.Reachable(gameObject)) Play(true);
	}

	// Plays the clip from its start (forward) or shows its end (reverse).
	public void Play(bool forward)
	{
		if (animator == null) return;
		animator.enabled = true;
		animator.Play(clipName, 0, forward ? 0f : 1f);
		mPlaying = true;
	}

	// Runs onFinished once the clip has played to its end.
	void Update()
	{
		if (!mPlaying || animator == null || animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) return;
		mPlaying = false;
		EventDelegate.Execute(onFinished);
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	// The game's own addition: the object goes away once the animation has played through.
	public bool isDestroy;

	List<string> mNames;
	float mDelta;
	int mIndex;
	bool mActive = true;

	// Shows the sprites of the atlas whose names start with the prefix, one after another.
	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		UISprite sprite = GetComponent<UISprite>();
		if (mNames == null)
		{
			mNames = new List<string>();
			if (sprite != null && sprite.atlas != null)
				foreach (string n in sprite.atlas.spriteNames)
					if (n.StartsWith(namePrefix)) mNames.Add(n);
			mNames.Sort(string.CompareOrdinal);
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (mIndex + 1 < mNames.Count) ++mIndex;
			else if (loop && !isDestroy) mIndex = 0;
			else mActive = false;
		}
		if (mNames.Count > 0 && sprite != null) sprite.spriteName = mNames[mIndex];
		if (!mActive && isDestroy) Destroy(gameObject);
	}

	// Starts again from the first frame.
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		mNames = null;
	}
}
