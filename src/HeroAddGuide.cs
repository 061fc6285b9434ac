/*
 * Builds guide number 2, a three-entry list pointing at the line-up plus button, the first hero in
 * the hero bag, and that bag's add button. Init then resets Complete_Step to 0, opens the main
 * page and calls MainEvent. GuiDe overrides the base to reopen and initialize the main page before
 * calling NewGuideMain.Instance.ControlEvents.
 */
using System.Collections.Generic;

/// <summary>
///等级2,英雄添加引导
/// </summary>
public class HeroAddGuide : NewGuide
{
    public HeroAddGuide()
    {
    }
    public override int GetGuideComplete_tutorial()
    {
        return 2;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        NewGuideMain.Instance.GuideDataList = new List<GuideData>();
        GuideData data = new GuideData();

        // The first entry is LeftDepth with both content and a path, so the dialog text and the
        // plus-button highlight share one step.
        data.type = GuideData.Type.LeftDepth;
        data.direction = GuideData.Direction.Down;
        data.gender = GuideData.Gender.Boy;
        data.IsHiddenBtnDepth = true;
		data.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_2/plus_button";
        data.content = Helper.GetLocalizationValue("new_guide_2_1");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.Depth;
        data.direction = GuideData.Direction.Up;
        data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/1/1";
        data.IsHiddenBtnDepth = true;
        NewGuideMain.Instance.GuideDataList.Add(data);

		data = new GuideData();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
		data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/addHeroBottomRegion/Button_add"; 
		data.IsNext=true;
		// Setp 2 equals this entry's index, the last in the list.
		data.Setp=2;
		NewGuideMain.Instance.GuideDataList.Add(data);

		NewGuideMain.Instance.Complete_Step= 0;
		MainPageUI mpui=(MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		mpui.Initialize();
		//控制NGUI
		MainEvent ();
    }
    public override void  GuiDe()
    {
        UnityEngine.Debug.Log("HeroAdd");
        // The main page is reopened and initialized before ControlEvents runs.
        MainPageUI mpui = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
        mpui.Initialize();
        NewGuideMain.Instance.ControlEvents();
    }


}
