/*
 * Builds guide number 3, which adds equipment. It runs two dialogs, then the hero info button, an
 * empty equipment slot, an item in the equipment bag and its add button. Two more dialogs follow,
 * then the Functions button_4 and the first PveUI hero. Init wires MainEvent and GuiDe into the
 * base delegates, replaces the shared GuideDataList, resets Complete_Step to 0, opens and
 * initializes the main page, and calls MainEvent to start. The class holds no state of its own;
 * all progress lives on NewGuideMain.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///等级2,装备添加引导
/// </summary>
public class EquipAddGuide : NewGuide
{
    public EquipAddGuide()
    {

    }
    public override int GetGuideComplete_tutorial()
    {
        return 3;
    }
    public override void Init()
    {
		Debug.Log ("EquipAddGuide");
		mMainControlDel =MainEvent;
		mExitGuideDel =null;
		mEndDel=GuiDe;

		// Replacing the list drops any previous guide's entries, and indexes follow the order of
		// the Add calls.
		NewGuideMain.Instance.GuideDataList = new List<GuideData> () ;

        GuideData data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_3_1");
        NewGuideMain.Instance.GuideDataList.Add(data);        
        
        data = new GuideData();
        data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Boy;
        data.content = Helper.GetLocalizationValue("new_guide_3_2");
        NewGuideMain.Instance.GuideDataList.Add(data);
		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction=GuideData.Direction.Down;
		data.x=120;
		data.y=120;
		data.IsHiddenBtnDepth=true;
		data.IsSuspended=true;
		data.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_2/info_button";
		NewGuideMain.Instance.GuideDataList.Add (data);



		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction=GuideData.Direction.Down;
		data.x=120;
		data.y=120;
		data.path = "Panel_contents/HeroLineUpUI/Contents/Centre/Child/Skill-equ/equ/equ_1/empty";
		data.v3=new Vector3(49f,167f,-2f);
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction=GuideData.Direction.Down;
		data.x=120;
		data.y=120;
		// Entry 4, the bag item, is the only entry here marked IsDelete.
		data.IsDelete=true;
		data.path = "Panel_contents/HeroBagPage/Centre/box/equips/equipbagpage/drag/scrollview/uigrid/1/1";
		NewGuideMain.Instance.GuideDataList.Add (data);
		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction=GuideData.Direction.Down;
		data.x=192;
		data.y=74;
		data.path = "Panel_contents/HeroBagPage/Centre/box/equips/equipbagpage/addEquipBottomRegion/Button_add";
		data.IsNext=true;
		// Setp 5 equals this entry's index. The setter also sets IsNext, which is already true
		// here.
		data.Setp=5;
		NewGuideMain.Instance.GuideDataList.Add (data);


        data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_3_3");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Boy;
        data.content = Helper.GetLocalizationValue("new_guide_3_4");
        NewGuideMain.Instance.GuideDataList.Add(data);


        data = new GuideData();
        data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
        data.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4";
        data.x = 95;
		data.y = 95;
        NewGuideMain.Instance.GuideDataList.Add(data);
		data = new GuideData();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Down;
		data.path = "Panel_contents/PveUI/Heros/heros/scrollview/uigrid/1";
		data.x = 110;
		data.y = 110;
		NewGuideMain.Instance.GuideDataList.Add(data);


		// Resetting to 0 makes the guide start at its first dialog, whatever step a previous guide
		// left behind.
		NewGuideMain.Instance.Complete_Step = 0;
		MainPageUI mpui=(MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		mpui.Initialize();
		//控制NGUI
		MainEvent ();
    }
}
