/*
 * Builds an event's description list: Initialize removes the grid's old rows, gathers every
 * GlobalData.activeinfo row whose Key equals the given key, sorts them by id and adds one
 * activity_item prefab per row, filling its title and content labels. It then lines up the grid
 * and resets the scroll. Instance points at the live page and is cleared on destroy only while it
 * still points here. The back button closes this page and reopens the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event's description: one row per ActivityInfo row whose Key matches, in id order, each with
/// its title and content. buttons[0] goes back.
/// </summary>
public class ActivityPage : BaseUI
{
    public static ActivityPage Instance;

    public UIGrid mUIGrid;
    public UIScrollView mScrollView;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
    }

    public void Initialize(string key)
    {
        base.Initialize();
        // DestroyImmediate is what makes this loop end; a deferred Destroy would leave childCount
        // unchanged and loop forever.
        while (mUIGrid.transform.childCount > 0)
        {
            DestroyImmediate(mUIGrid.transform.GetChild(0).gameObject);
        }
        List<ActivityInfo> infos = new List<ActivityInfo>();
        foreach (DictionaryEntry de in GlobalData.activeinfo)
        {
            ActivityInfo info = (ActivityInfo)de.Value;
            if (info.Key == key)
            {
                infos.Add(info);
            }
        }
        // The Hashtable gives no set order, so the sort restores id order.
        infos.Sort((x, y) => x.id.CompareTo(y.id));
        for (int i = 0; i < infos.Count; i++)
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/UI/item/activity_item")) as GameObject;
            // Rows are named by index: 0, 1, 2 and so on.
            item.name = i.ToString();
            item.transform.parent = mUIGrid.transform;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            item.transform.Find("title").GetComponent<UILabel>().text = infos[i].title;
            item.transform.Find("content").GetComponent<UILabel>().text = infos[i].content;
        }
        mUIGrid.Reposition();
        mScrollView.ResetPosition();
    }

    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage(true);
    }
}
