/*
 * Keeps a group of tabs in which one is pressed and its matching panel in TaSceneList is shown.
 * Each UIButton's Data stores an index into TaSceneList. Awake sets these indices for buttons
 * already in the list, and AddBtn sets them for buttons added at runtime; both register
 * OnUITabBtnControl_End as the click handler. Init picks the starting tab, and each later click
 * hides the old tab and shows the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITabBtnControl : MonoBehaviour
{
	
	/// <summary>
	/// Currently selected tab. It is null until Init finds its index, and in that case the first
	/// click hides nothing.
	/// </summary>
	UITabBtn mBtn;
	
	public List<UITabBtn> TabBtnList = new List<UITabBtn>();
	public List<Transform> TaSceneList = new List<Transform>();

	int GetIndex(UITabBtn Btn)
	{
		return (int)Btn.mBtn.Data;
	}

	void Awake()
	{
        for (int i = 0; i < TabBtnList.Count; i++)
        {
            if (TabBtnList[i].mBtn != null)
            {
                // The index is the list position, so TabBtnList and TaSceneList must line up entry
                // by entry.
                TabBtnList[i].mBtn.Data = i;
                EventDelegate.Add(TabBtnList[i].mBtn.onClick, OnUITabBtnControl_End);
            }
        }
    }
	
	public void AddBtn(Transform BoxItems, UITabBtn item, int index)
	{
		// The panel is chosen by this stored index, not by the position where the button lands in
		// the list.
		item.mBtn.Data = index;
		TabBtnList.Add(item);
		TaSceneList.Add(BoxItems);

		EventDelegate.Add(item.mBtn.onClick, OnUITabBtnControl_End);
	}

	public void Init(int index = 0)
	{
		for(int i = 0; i < TabBtnList.Count; i++)
		{
			if(i == index)
			{
				OnShowObj(TabBtnList[i]);
				mBtn = TabBtnList[i];
			}
			else
			{
				OnHiddenObj(TabBtnList[i]);
			}
		}
	}
	
	public void OnUITabBtnControl_End()
	{
		UITabBtn uiTabBtn = null;
		
		if (UIButton.current != null)
		{
			uiTabBtn = UIButton.current.GetComponent<UITabBtn>();
		}
		else
		{	
			Debug.Log("OnTab;null");
		}
		
		// Clicks from objects without a UITabBtn, and clicks on the tab already selected, change
		// nothing.
		if (uiTabBtn == null || mBtn == uiTabBtn)
		{
			return;
		}
		OnHiddenObj(mBtn);
		mBtn = uiTabBtn;
		OnShowObj(mBtn);
	}
	
	void OnShowObj(UITabBtn obj)
	{
		if (obj == null)
		{
			return;
		}
		obj.TabState(UITabBtn.State.Press);
		// Data is unboxed as int, so it must hold a boxed int. An index past the end of
		// TaSceneList only updates the button's look.
		int index = (int)obj.mBtn.Data;
		if (index < TaSceneList.Count && TaSceneList[index] != null)
		{
			TaSceneList[index].gameObject.SetActive(true);
		}
	}
	
	void OnHiddenObj(UITabBtn obj)
	{
		if (obj == null)
		{
			return;
		}
		int index = (int)obj.mBtn.Data;
		obj.TabState(UITabBtn.State.Nor);
		
		if (index < TaSceneList.Count && TaSceneList[index] != null)
		{
			TaSceneList[index].gameObject.SetActive(false);
		}
	}
}
