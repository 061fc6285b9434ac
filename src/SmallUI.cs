using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// The pop-up layer of a scene: the tip box, the busy indicator (activity) and the click blocker
/// (cannotClick). The tip box has the children title, message, icon, num (style 2), and the
/// buttons sure, cancel and close, each with a Label.
/// </summary>
public class SmallUI : MonoBehaviour
{
	public delegate void VoidDelegate(object obj);
	public delegate void OnSure(ISFSObject dt);

	public static SmallUI Instance;

	public GameObject tipBox;
	public GameObject activity;
	public GameObject cannotClick;
	/// <summary>
	/// Whether the busy indicator shows.
	/// </summary>
	public bool isShow;

	// What the open tip box's buttons call: sure, cancel, close.
	private System.Action[] actions = new System.Action[3];

	void Awake()
	{
		Instance = this;
		string[] buttons = new string[] { "sure", "cancel", "close" };
		for (int i = 0; i < buttons.Length; i++)
		{
			int n = i;
			UIEventListener.Get(tipBox.transform.Find(buttons[i]).gameObject).onClick = delegate(GameObject go) { OnButton(n); };
		}
		tipBox.SetActive(false);
		activity.SetActive(false);
		cannotClick.SetActive(false);
	}

	public void IsShowActivity(bool show)
	{
		isShow = show;
		activity.SetActive(show);
	}

	/// <summary>
	/// A tip box of title and message (localisation keys or text). style 1 and 3 have the sure
	/// button only, the others sure and cancel (labels: data's sure_btn_lbl_key and
	/// cancel_btn_lbl_key); style 3 cannot be closed otherwise. Each button closes the box and
	/// calls its callback with data; close calls close, else cancel.
	/// </summary>
	public void PopUpTipBox(string title, string message, ISFSObject data = null, OnSure sure = null, OnSure cancel = null, int style = 0, OnSure close = null)
	{
		OnSure onClose = close ?? cancel;
		Show(Text(title), Text(message), data, style,
			delegate { if (sure != null) sure(data); },
			delegate { if (cancel != null) cancel(data); },
			delegate { if (onClose != null) onClose(data); });
	}

	/// <summary>
	/// A tip box of data's title and message (text), with style 2 its icon and num; the buttons'
	/// callbacks get obj.
	/// </summary>
	public void PopUpTipBox(ISFSObject data, object obj, VoidDelegate sure, VoidDelegate cancel, int style)
	{
		Show(data.GetUtfString("title"), data.GetUtfString("message"), data, style,
			delegate { if (sure != null) sure(obj); },
			delegate { if (cancel != null) cancel(obj); },
			delegate { if (cancel != null) cancel(obj); });
	}

	static string Text(string s)
	{
		string text = Helper.GetLocalizationValue(s);
		return text == s ? Localization.Get(s) : text;
	}

	static string Value(ISFSObject data, string key, string def)
	{
		return data != null && data.ContainsKey(key) ? data.GetUtfString(key) : def;
	}

	void Show(string title, string message, ISFSObject data, int style, System.Action sure, System.Action cancel, System.Action close)
	{
		Transform box = tipBox.transform;
		box.Find("title").GetComponent<UILabel>().text = title;
		box.Find("message").GetComponent<UILabel>().text = message;
		box.Find("icon").gameObject.SetActive(style == 2);
		box.Find("num").gameObject.SetActive(style == 2);
		if (style == 2)
		{
			box.Find("icon").GetComponent<UISprite>().spriteName = Value(data, "icon", string.Empty);
			box.Find("num").GetComponent<UILabel>().text = Value(data, "num", string.Empty);
		}
		box.Find("sure/Label").GetComponent<UILabel>().text = Text(Value(data, "sure_btn_lbl_key", "Sure"));
		box.Find("cancel/Label").GetComponent<UILabel>().text = Text(Value(data, "cancel_btn_lbl_key", "Cancel"));
		box.Find("cancel").gameObject.SetActive(style != 1 && style != 3);
		box.Find("close").gameObject.SetActive(style != 3);
		actions = new System.Action[] { sure, cancel, close };
		tipBox.SetActive(true);
	}

	void OnButton(int i)
	{
		System.Action action = actions[i];
		tipBox.SetActive(false);
		action();
	}
}
