/*
 * Maps tab buttons to pages and keeps one tab selected. Init stores the map and the starting
 * button, and OpenTabPage attaches click handlers and selects a button. Each click closes the
 * other open pages before selecting the clicked tab. Selecting a tab toggles each button's
 * "normal" and "select" children and each page's active state.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabSwitchPage : BaseUI
{
    //標籤頁轉換按钮和頁面關聯数據結構
    private GameObject mStartPage;
    private GameObject mCurrentPage;
    private Dictionary<GameObject, BaseUI> mTabDict = new Dictionary<GameObject, BaseUI>();



    //初始化方法
    protected virtual void Init(Dictionary<GameObject, BaseUI> dict, GameObject initialTab)
    {
        mTabDict = dict;
        mStartPage = initialTab;
        mCurrentPage = mStartPage;
    }


    //注銷事件方法
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();

        // Setting onClick to null also removes any other handler attached to these buttons.
        foreach (GameObject tabBtn in mTabDict.Keys)
        {
            UIEventListener.Get(tabBtn).onClick = null;
        }
    }

    //实现标签页切换效果
    public virtual BaseUI OpenTabPage(GameObject p = null)
    {
        //注册事件
        foreach (GameObject key in mTabDict.Keys)
        {
            // The handler is added with +=, so each call to OpenTabPage attaches OnClickTabAction
            // once more to every button until UnRegisterEvent clears them.
            UIEventListener.Get(key).onClick += new UIEventListener.VoidDelegate(OnClickTabAction);
        }

        GameObject targetItem = null;
        // With no argument, the last selected button is reopened, which is the initial tab until a
        // switch happens.
        if (p == null)
        {
            targetItem = mCurrentPage;
        }
        else
        {
            targetItem = p;
        }

        return SwitchTabButton(targetItem);
    }





    //按照當前的标签页按钮进行标签页效果
    public virtual BaseUI SwitchTabButton(GameObject p)
    {
        BaseUI ui = null;
        if (p != null)
        {
            foreach (GameObject key in mTabDict.Keys)
            {
                // Every tab button needs children named "normal" and "select"; otherwise Find
                // returns null and reading .gameObject throws.
                GameObject normal = key.transform.Find("normal").gameObject;
                GameObject select = key.transform.Find("select").gameObject;
                if (key == p)
                {
                    select.SetActive(true);
                    normal.SetActive(false);
                    mTabDict[key].gameObject.SetActive(true);
                    //保存当前选项卡页面
                    mCurrentPage = key;
                    ui = mTabDict[key];
                }
                else
                {
                    select.SetActive(false);
                    normal.SetActive(true);
                    mTabDict[key].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Debug.LogError("p is null");
        }

        // Returns null when p is null or is not one of the map's keys.
        return ui;
    }


    //点击选项卡按钮方法
    public virtual void OnClickTabAction(GameObject sender)
    {
        //将指定的页面关闭
        List<string> pageList = new List<string>();
        // Tags are copied into a separate list before closing, and every open page tag except
        // Tags.SocialPage is closed.
        foreach (string tag in pageTagList)
        {
            if (tag != Tags.SocialPage)//不删除主页面
            {
                pageList.Add(tag);
            }
        }

        foreach (string tag in pageList)
        {
            ClosePage(tag, true, true);
        }


        //将点击的选项改变为选中的效果
        BaseUI ui = SwitchTabButton(sender);
        ui.Initialize();
    }
}
