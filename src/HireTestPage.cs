/*
 * Runs a test page for hire draws. It reads silver and gold counts and a stop condition chosen in
 * a popup, sends them as a hireTest request, and shows the server's reply. The reply handler
 * writes the returned counts back into the inputs, rebuilds hireResultList from the returned
 * heroes, and tallies them by grade 1 to 5 into labels[0] to labels[4]. labels[5] holds status
 * text. cur_condition is shared by the popup callback, Initialize and the request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class HireTestPage : BaseUI
{
    /// <summary>
    /// These values are sent as the "condition" int and also used as indexes into
    /// pec_popuplist.items, so the enum order must match the popup item order.
    /// </summary>
    public enum PlayExitCondition : byte
    {
        NoSilver=0, 
        NoGold=1,
        NoAll=2,
        GetFiveStar=3,
        GetFourStar=4
    }
    public UIInput silver_count_input;
    public UIInput gold_count_input;
    public UIPopupList pec_popuplist;
    private PlayExitCondition cur_condition;
    private List<UserHero> hireResultList=new List<UserHero>();
    /// <summary>
    /// Last popup item handled; OnExitConditionChange changes cur_condition only when a different
    /// item arrives.
    /// </summary>
    private string lastPec="银锭花光";
    /// <summary>
    /// buttons[0] returns, buttons[1] sends the test and buttons[2] resets the page.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[1]).onClick += OnPlayAction;
        UIEventListener.Get(buttons[2]).onClick += OnRefreshAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    public override void Initialize()
    {
        base.Initialize();
        silver_count_input.value = silver_count_input.defaultText;
        gold_count_input.value = gold_count_input.defaultText;
        // cur_condition is not reset here, so a refresh keeps the selected stop condition and just
        // reselects its popup item.
        pec_popuplist.value = pec_popuplist.items[(byte)cur_condition];
        // Zeroes the five per-grade counters shown in labels[0] to labels[4].
        for (int i = 0; i < 5; i++)
        {
            labels[i].text = "0";
        }
        hireResultList.Clear();
        labels[5].text = string.Empty;
    }

    void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage();
        // The previous page is re-initialized after opening so it shows fresh state.
        BaseUI page = OpenPreviousPage();
        page.Initialize();
    }

    void OnPlayAction(GameObject sender)
    {

        int sc=0;
        int gc=0;
        // If either input fails to parse as an int, nothing is sent; for example, "12a" only shows
        // the error text. Negative numbers parse and are sent unchanged.
        if (!int.TryParse(silver_count_input.value, out sc))
        {
            labels[5].text = "请输入数字！";
            return;
        }
        if (!int.TryParse(gold_count_input.value, out gc))
        {
            labels[5].text = "请输入数字！";
            return;
        }

        labels[5].text = "等待服务端返回结果。。。。";
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("silver_count", sc);
        dt.PutInt("gold_count", gc);

        dt.PutInt("condition", (byte)cur_condition);

        // HandleHireTest receives the server's reply to this request.
        NetworkManager.Instance.SendRequest(dt, Comands.hireTest, true, HandleHireTest);

    }

    public void OnExitConditionChange(string item)
    {
        if (item != lastPec)
        {
            lastPec = item;
            cur_condition = (PlayExitCondition)pec_popuplist.items.IndexOf(item);
        }
    }

    void OnRefreshAction(GameObject sender)
    {
        Initialize();
    }

    void HandleHireTest(ISFSObject dt)
    {
        // sync_error 2 or 3 only sets a status message and leaves the inputs, list and counters as
        // they were; any other value is treated as success.
        int syncError = dt.GetInt("sync_error");
        if (syncError == 2)
        {
            labels[5].text = "金锭和银锭不足，无法进行招募测试!";
            
            return;
        }
        if (syncError == 3)
        {
            labels[5].text = "你选的终止条件是花光银锭，但是你银锭不够！";
            return;
        }
        labels[5].text = "返回结果成功！";
        silver_count_input.value = dt.GetInt("silver_count").ToString();
        gold_count_input.value = dt.GetInt("gold_count").ToString();
        hireResultList.Clear();
        ISFSArray arr=dt.GetSFSArray("all_result");
        for (int i = 0; i < arr.Size(); i++)
        {
            ISFSObject udt = arr.GetSFSObject(i);
            UserHero uh = new UserHero(udt);
            hireResultList.Add(uh);
        }
        // Grades outside 1 to 5 are not counted. For example, returned grades 3, 3 and 5 give
        // labels[2]="2", labels[4]="1" and "0" elsewhere.
        int f1star = 0;
        int f2star = 0;
        int f3star = 0;
        int f4star = 0;
        int f5star = 0;
        foreach (UserHero uh in hireResultList)
        {
            if (uh.hero.grade == 1)
            {
                f1star++;
            }
            if (uh.hero.grade == 2)
            {
                f2star++;
            }

            if (uh.hero.grade == 3)
            {
                f3star++;
            }
            if (uh.hero.grade == 4)
            {
                f4star++;
            }
            if (uh.hero.grade == 5)
            {
                f5star++;
            }
        }
        labels[0].text = f1star.ToString();
        labels[1].text = f2star.ToString();
        labels[2].text = f3star.ToString();
        labels[3].text = f4star.ToString();
        labels[4].text = f5star.ToString();
    }
}
