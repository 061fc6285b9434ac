/*
 * Runs tutorial 7, the inherit walkthrough. Init fills GuideDataList with ten steps, binds the
 * base delegates and shows the current step through MainEvent. Several highlight steps are
 * suspended, so the guide hides after them until game code calls MainEvent or Inherite. The Card_2
 * step is IsNext and advances only through Next.
 */
using UnityEngine;
using System.Collections.Generic;
using UnConnected;
public class InheriteGuide : NewGuide
{
    public InheriteGuide()
    {
    }
    /// <summary>
    /// 获取 教程完成信息
    /// </summary>
    public override int GetGuideComplete_tutorial()
    {
        return 7;
    }
    public override void Init()
    {
        mMainControlDel = MainEvent;
        mExitGuideDel = ExitGuideDel;
        mEndDel = GuiDe;
        NewGuideMain.Instance.GuideDataList = new List<GuideData>();
        GuideData mData = new GuideData();

        mData.type = GuideData.Type.RightDialog;
        mData.gender = GuideData.Gender.Gift;
        mData.content = Helper.GetLocalizationValue("new_guide_7_1");
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.direction = GuideData.Direction.Up;
        mData.type = GuideData.Type.Depth;
        mData.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Down;
        mData.x = 120;
        mData.y = 120;
        // IsHiddenBtnDepth makes Depth hide the overlay frame for this step. IsSuspended pauses
        // the guide after the tap.
        mData.IsHiddenBtnDepth = true;
        mData.IsSuspended = true;
        mData.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_1/info_button";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Up;
        mData.IsSuspended = true;
        mData.path = "Panel_contents/HeroLineUpUI/Contents/Centre/Child/down/buttons/Button_chuancheng";
        // This is a fixed position in the guide layer's local space. Depth moves the copy here,
        // and moves the overlay here plus the collider center.
        mData.v3 = new Vector3(135.74f, -292.3f, 0);
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Up;
        mData.path = "Panel_contents/InheritPage/Centre/Card_2";

        // IsNext: this step advances only through Next.
        mData.IsNext = true;
        mData.x = 290;
        mData.y = 500;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Up;
        mData.path = "Panel_contents/HeroBagPage/Centre/box/skills/heroregion/box/uigrid/1/1";
        mData.x = 120;
        mData.y = 120;
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Down;
        mData.x = 192;
        mData.y = 74;
        // Steps 6 and 7 both suspend. After step 7, Inherite resumes with Complete_Step at 8.
        mData.IsSuspended = true;
        mData.path = "Panel_contents/HeroBagPage/Centre/box/skills/addInheritHeroHead/Button_add";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.Depth;
        mData.direction = GuideData.Direction.Down;
        mData.x = 190;
        mData.y = 80;
        mData.IsSuspended = true;
        mData.path = "Panel_contents/InheritPage/Centre/Button_chuancheng";
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.RightDialog;
        mData.gender = GuideData.Gender.Gift;
        mData.content = Helper.GetLocalizationValue("new_guide_7_2");
        NewGuideMain.Instance.GuideDataList.Add(mData);

        mData = new GuideData();
        mData.type = GuideData.Type.LeftDialog;
        mData.gender = GuideData.Gender.Boy;
        mData.content = Helper.GetLocalizationValue("new_guide_7_3");
        NewGuideMain.Instance.GuideDataList.Add(mData);
        MainEvent();
    }
    /// <summary>
    /// 点击下一步
    /// </summary>
    public void Next()
    {
        // Hands the highlighted copy to NewStep, which destroys it and advances. It does nothing
        // when no highlight is active.
        if (NewGuideMain.Instance.mBtnNext != null)
        {
            NewStep(NewGuideMain.Instance.mBtnNext.gameObject);
        }
    }
    public void MainEvent()
    {
        Debug.Log("InheriteGuide");
        // If the main page is already the last page, step 1 (the function button) is skipped and
        // step 2 (the hero info button) is shown.
        if ((NewGuideMain.Instance.Complete_Step == 1) && (BaseUI.GetLastPageTag() == Tags.mainPage))
        {
            NewGuideMain.Instance.Complete_Step++;
        }
        else if (NewGuideMain.Instance.Complete_Step == 7)
        {
            DeleteObj();
        }
        MainControl();
    }

    void ExitGuideDel()
    {
        // HideAll hid mBtn when the guide suspended; this shows it again.
        NewGuideMain.Instance.mBtn.gameObject.SetActive(true);
    }

    public override void GuiDe()
    {
        Debug.Log("InheriteGuideEnd");
        MainPageUI mpu = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
        mpu.Initialize();
        NewGuideMain.Instance.ControlEvents();
    }

    /// <summary>
    /// 点击传承
    /// </summary>
    public void Inherite()
    {
        // After the suspended inherit-button step, Complete_Step is 8, so the copies are cleared
        // and the dialog at index 8 is shown. In every case IsGuideIng then ends false and
        // NewGuideMain runs its events.
        if ((NewGuideMain.Instance.Complete_tutorial == 7) && (NewGuideMain.Instance.Complete_Step == 8))
        {
            DeleteObj();
            MainControl();
        }
        NewGuideMain.Instance.IsGuideIng = false;
        NewGuideMain.Instance.ControlEvents();
    }
}
