/*
 * Sets up two tabs on top of TabSwitchPage, mapping friends and faction, with the first button as
 * the starting tab. Initialize opens the current tab and initializes its page.
 */
using UnityEngine;
using System.Collections.Generic;

//好友和佛朗聯盟页面
public class SocialPage : TabSwitchPage
{
    public BaseUI friendsPage;
    public BaseUI factionPage;


    //初始化方法
    protected override void Awake()
    {
        base.Awake();

        // The inherited buttons array is read at indices 0 and 1, so it needs at least two
        // entries.
        Dictionary<GameObject, BaseUI> dict = new Dictionary<GameObject, BaseUI>()
        { 
            {buttons[0], friendsPage},
            {buttons[1], factionPage}
        };
         
        Init(dict, buttons[0]);//将第一个按钮当做主按钮 
    } 

    //初始化方法
    //按照實現標籤頁切換效果
    public override void Initialize()
    {
        base.Initialize();
        BaseUI p = OpenTabPage();
        p.Initialize();
    }
}
