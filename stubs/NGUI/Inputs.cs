// Replaces NGUI's input widgets: UIInput, UIToggle, UISlider, UIScrollBar, UIPopupList.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIInput : MonoBehaviour, IScreenText
{
	public enum InputType { Standard, AutoCorrect, Password }

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText;
	bool mSelected;
	bool mSelectAll;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	// The label's text when the input was first used, shown while the input is empty.
	public string defaultText
	{
		get
		{
			if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
			return mDefaultText;
		}
		set { mDefaultText = value; }
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { OnSelect(value); }
	}

	public string ScreenText { get { return "input " + UIWidget.Quote(Shown(mValue)); } }

	string Shown(string s) { return inputType == InputType.Password ? new string('*', s.Length) : s; }

	// Selecting selects the whole text, so typing replaces it.
	public void OnSelect(bool isSelected)
	{
		if (isSelected && !UIButton.Reachable(gameObject)) return;
		mDefaultText = defaultText;
		mSelected = isSelected;
		mSelectAll = isSelected;
		UpdateLabel();
	}

	public void UpdateLabel()
	{
		mDefaultText = defaultText;
		if (label != null) label.text = mValue.Length == 0 && !mSelected ? mDefaultText : Shown(mValue);
	}

	void Update()
	{
		if (!mSelected) return;
		string typed = Input.inputString;
		if (string.IsNullOrEmpty(typed)) return;
		string v = mValue;
		foreach (char c in typed)
		{
			if (c == '\n' || c == '\r')
			{
				value = v;
				Submit();
				return;
			}
			if (mSelectAll) v = "";
			mSelectAll = false;
			if (c == '\b')
			{
				if (v.Length > 0) v = v.Substring(0, v.Length - 1);
			}
			else if (c >= ' ') v += c;
		}
		value = v;
	}

	// Runs onSubmit, then lets go of the selection, as the return key does.
	void Submit()
	{
		EventDelegate.Execute(onSubmit);
		isSelected = false;
	}
}

public class UIToggle : MonoBehaviour, IScreenText
{
	public bool value;

	public string ScreenText { get { return value ? "toggle on" : "toggle off"; } }

	void OnClick()
	{
		if (enabled && UIButton.Reachable(gameObject)) value = !value;
	}
}

public class UISlider : MonoBehaviour, IScreenText
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}

	public string ScreenText { get { return "slider " + mValue.ToString("0.##", CultureInfo.InvariantCulture); } }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UIPopupList : MonoBehaviour, IScreenText
{
	public List<string> items = new List<string>();
	public string value;
	// Who hears of a choice: the receiver's functionName gets the chosen item.
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	public string ScreenText { get { return "popup " + UIWidget.Quote(value ?? ""); } }

	// Stands for opening the list and picking the entry after the current one.
	void OnClick()
	{
		if (items.Count == 0 || !UIButton.Reachable(gameObject)) return;
		value = items[(items.IndexOf(value) + 1) % items.Count];
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
	}
}
