/*
 * Defines tutorial 6 as eight guide steps: five Depth steps on scene paths from the main page
 * through the build screens to the skill-change button, then three localized dialogs. Init
 * replaces the shared GuideDataList and starts it with MainEvent. GuiDe reopens the main page and
 * calls ControlEvents.
 */
using UnityEngine;

public class PlunderGuide : NewGuide
{

    /// <summary>
    /// The key under which NewGuideMain.Instance registers this guide in ListGuide.
    /// </summary>
    public override int GetGuideComplete_tutorial()
    {
        return 6;
    }
    public override void Init()
    {
        // A fresh list replaces whatever the previous guide left.
        NewGuideMain.Instance.GuideDataList = new System.Collections.Generic.List<GuideData>();
        GuideData mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Up;
        // No x or y is set here, so this step keeps GuideData's default values.
        mGuideData.path = "Panel_contents/MainPage/buttons/button/5";
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.direction = GuideData.Direction.Down;
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.path = "Panel_contents/HireBuild/Centre/head/buttons/scrollview/UIGrid/build";
        mGuideData.x = 126;
        mGuideData.y = 140;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Down;
        mGuideData.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/Bulid/uitable/build_qinglong/1";
        mGuideData.x = 1;
        mGuideData.y = 1;
        mGuideData.IsSuspended = true;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        
        mGuideData.direction = GuideData.Direction.Down;
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/content/scrollview/uitable/build_juyi/natureInfo/buttons/buttom_skill";
        mGuideData.x = 200;
        mGuideData.y = 100;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Up;
        mGuideData.path = "Panel_contents/SzSkillUI/Centre/requirement/Button_skillchange";
        // Setp 4 matches this entry's zero-based index in the list.
        mGuideData.Setp = 4;
        mGuideData.IsNext = true;
        mGuideData.IsSuspended = true;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // The last three steps are dialogs alternating Gift on the right and Boy on the left,
        // using texts new_guide_6_4 to new_guide_6_6.
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.RightDialog;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_6_4");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDialog;
        mGuideData.gender = GuideData.Gender.Boy;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_6_5");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.RightDialog;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_6_6");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // Starts the sequence only after all eight entries are added.
        MainEvent();


    }
    /// <summary>
    /// Opens and initializes the main page before ControlEvents, so the next tutorial or page
    /// begins on it.
    /// </summary>
    public override void GuiDe()
    {
        Debug.Log("PlunderGuide");
        MainPageUI mMainPageUI = ((MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage));
        mMainPageUI.Initialize();
        NewGuideMain.Instance.ControlEvents();
    }
}
