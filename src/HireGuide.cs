/*
 * Runs tutorial 1, the hire walkthrough. Init fills NewGuideMain.Instance.GuideDataList with ten
 * steps, points the base class delegates at this class's handlers, opens the page that matches the
 * saved Complete_Step and shows the current step. The four hire-card steps are IsNext, so they
 * advance only when HirePage or DhirePage call NewStep. The last card step suspends the guide, and
 * SuspendedGuideDel handles that before the closing dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnConnected;
public class HireGuide : NewGuide
{
    public HireGuide()
    {
    }

    /// <summary>
    /// 获取 教程完成信息
    /// </summary>
    public override int GetGuideComplete_tutorial()
    {
        // Tutorial number 1. HirePage and DhirePage act only while Complete_tutorial equals this
        // value.
        return 1;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        // A fresh list on every Init drops the steps of any earlier tutorial. Complete_Step
        // indexes into it, from 0 to 9 here.
        NewGuideMain.Instance.GuideDataList = new List<GuideData>();
        // NewStep and CleanData call these delegates, so this class's MainEvent, SuspendedGuideDel
        // and GuiDe are reached through them and not through the base virtuals.
        mMainControlDel = MainEvent;
        mExitGuideDel = SuspendedGuideDel;
        mEndDel = GuiDe;
        GuideData mData = new GuideData();


        mData.direction = GuideData.Direction.Up;
        mData.type = GuideData.Type.Depth;
        mData.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.direction = GuideData.Direction.Up;
        mData.type = GuideData.Type.Depth;
        mData.path = "Panel_contents/MainPage/buttons/button/5";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.LeftDialog;
        mData.gender = GuideData.Gender.Gift;
        mData.content = Helper.GetLocalizationValue("new_guide_1_0");
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.LeftDialog;
        mData.gender = GuideData.Gender.Gift;
        mData.content = Helper.GetLocalizationValue("new_guide_1_1");
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.RightDialog;
        mData.gender = GuideData.Gender.Boy;
        mData.content = Helper.GetLocalizationValue("new_guide_1_2");
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        // Steps 5 to 8 frame hire cards 1 to 4 with a fixed 140 by 320 frame. With Direction.Down
        // the arrow sits 320/2 + 41 = 201 units below the card's copy.
        mData.direction = GuideData.Direction.Down;
        mData.type = GuideData.Type.Depth;
        // IsNext keeps Depth from adding NewStep to the copy's click, so the step waits for
        // HirePage or DhirePage.
        mData.IsNext = true;
        mData.path = "Panel_contents/HireBuild/Centre/HirePage/cards/1/";
        mData.x = 140;
        mData.y = 320;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.direction = GuideData.Direction.Down;
        mData.type = GuideData.Type.Depth;
        mData.IsNext = true;
        mData.path = "Panel_contents/HireBuild/Centre/HirePage/cards/2/";
        mData.x = 140;
        mData.y = 320;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.direction = GuideData.Direction.Down;
        mData.type = GuideData.Type.Depth;
        mData.IsNext = true;
        mData.path = "Panel_contents/HireBuild/Centre/HirePage/cards/3/";
        mData.x = 140;
        mData.y = 320;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.direction = GuideData.Direction.Down;
        mData.type = GuideData.Type.Depth;
        mData.IsNext = true;
        // After this card, NewStep sees IsSuspended, hides the guide and calls SuspendedGuideDel
        // with Complete_Step already at 9.
        mData.IsSuspended = true;
        mData.path = "Panel_contents/HireBuild/Centre/HirePage/cards/4/";
        mData.x = 140;
        mData.y = 320;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.RightDialog;
        mData.gender = GuideData.Gender.Gift;
        mData.content = Helper.GetLocalizationValue("new_guide_1_3");
        NewGuideMain.Instance.GuideDataList.Add(mData);
        Debug.Log("HireStart");
        // Saved steps 2 to 8 belong to the hire page, so that page opens directly. Any other
        // value, including 9, restarts the list at 0 from the main page.
        if ((NewGuideMain.Instance.Complete_Step >= 2) && (NewGuideMain.Instance.Complete_Step <= 8))
        {
            HireBuild lHireBuild = (HireBuild)BaseUI.OpenFunctionPage(Tags.HireBuild);
            lHireBuild.Initialize();
        }
        else
        {
            NewGuideMain.Instance.Complete_Step = 0;
            MainPageUI mpu = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            mpu.Initialize();
        }
        MainEvent();
    }

    /// <summary>
    /// 主流程
    /// </summary>
    public void MainEvent()
    {
        Debug.Log("HireMain");
        MainControl();
    }
    /// <summary>
    /// 挂起的教程事件导向
    /// </summary>
    public void SuspendedGuideDel()
    {
        Debug.Log("SuspendedGuideDel_Step" + NewGuideMain.Instance.Complete_Step);
        // Step 9 is reached here only through the suspension after card 4. The back object is
        // shown even if HideAll has just hidden it.
        if (NewGuideMain.Instance.Complete_Step == 9)
        {
            NewGuideMain.Instance.mTran_back.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 往下翻动
    /// </summary>
    public void HirePage()
    {
        // Hands the highlighted copy to NewStep, which destroys it and moves on. Nothing happens
        // outside tutorial 1 or when no highlight is active.
        if ((NewGuideMain.Instance.Complete_tutorial == 1) && (NewGuideMain.Instance.mBtnNext != null))
        {
            NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
        }
    }
    /// <summary>
    /// 往上翻动
    /// </summary>
    public void DhirePage()
    {
        if ((NewGuideMain.Instance.Complete_tutorial == 1) && (NewGuideMain.Instance.mBtnNext != null))
        {
            NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
        }
    }
    /// <summary>
    /// 教程结束事件
    /// </summary>
    void GuiDe()
    {
        // Runs from CleanData after Complete_tutorial has been increased. It logs the open page
        // tags, hides the card effect, returns to the main page and lets NewGuideMain pick the
        // next event.
        Debug.Log("HireEnd");
        for (int i = 0; i < BaseUI.pageTagList.Count; i++)
        {
            Debug.Log(BaseUI.pageTagList[i]);
        }
        UIManager.Instance.highGradeCardEffect.gameObject.SetActive(false);
        MainPageUI mpu = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
        mpu.Initialize();
        NewGuideMain.Instance.ControlEvents();
    }
}
