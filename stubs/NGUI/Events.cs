// Replaces NGUI's event parts: EventDelegate, UIEventListener, UIButton (with the game's Data and Create), UIButtonScale, UIButtonMessage.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	public bool oneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCallback == callback) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	// Runs every delegate; a delegate may change the list while it runs; one-shot ones are removed.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate d = list[i];
			if (d != null)
			{
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null && UIButton.Reachable(gameObject)) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIButton : MonoBehaviour, IScreenText
{
	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public List<EventDelegate> onClick = new List<EventDelegate>();
	// The game's own addition: any value a screen keeps on the button for its click handler.
	public object Data;

	Color mDefaultColor;
	bool mPressed;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	public string ScreenText { get { return isEnabled ? null : "disabled"; } }

	// The game's own addition: a new object carrying a button that runs the callback on click.
	public static UIButton Create(string name, EventDelegate.Callback callback)
	{
		GameObject go = new GameObject(name);
		UIButton btn = go.AddComponent<UIButton>();
		EventDelegate.Add(btn.onClick, callback);
		return btn;
	}

	// Whether the UI camera would deliver a touch to this object: not to a disabled collider or button.
	internal static bool Reachable(GameObject go)
	{
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UIButton btn = go.GetComponent<UIButton>();
		return btn == null || btn.isEnabled;
	}

	void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	void OnPress(bool isPressed)
	{
		if (!isEnabled || tweenTarget == null || isPressed == mPressed) return;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w == null) return;
		if (isPressed) mDefaultColor = w.color;
		w.color = isPressed ? pressed : mDefaultColor;
		mPressed = isPressed;
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted;

	void OnPress(bool isPressed)
	{
		if (!enabled || !UIButton.Reachable(gameObject)) return;
		if (tweenTarget == null) tweenTarget = transform;
		if (!mStarted)
		{
			mStarted = true;
			mScale = tweenTarget.localScale;
		}
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale);
	}
}

// NGUI's button message: a click sends functionName to target (this object if none) with this object as the argument; scenes hook their buttons to the scripts' handlers with it.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && UIButton.Reachable(gameObject)) (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
