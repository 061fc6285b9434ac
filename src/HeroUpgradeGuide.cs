/*
 * Builds guide number 4, sixteen entries covering the hero upgrade flow. The flow runs from
 * dialogs through the hero info and upgrade buttons, a box button, three hero cards in the hero
 * bag and a details button. Two dialogs, the Functions button_4 and a PveUI hero close it. The
 * three hero-card paths depend on the page field, which StepInit replaces at step 8 with the name
 * of the grid's first child. Upgrade calls DeleteObj and ControlEvents only when guide 4 is at
 * step 12. Both methods rely on the exact order of the entries added in Init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///等级2,英雄强化引导
/// </summary>
public class HeroUpgradeGuide : NewGuide
{
    public HeroUpgradeGuide()
    {

    }
	/// <summary>
	/// Grid segment used in the paths of entries 8 to 10. Init reads it when building them and
	/// StepInit overwrites it, so a later Init builds with the last value found.
	/// </summary>
	public string page="1";
    public override int GetGuideComplete_tutorial()
    {
        return 4;
    }
    public override void Init()
    {
        // Entries are indexed from 0 in Add order: 0 to 4 are dialogs, 5 is the info button, 6 the
        // upgrade button, 7 Button_2, 8 to 10 the hero cards, 11 details, 12 and 13 dialogs, 14
        // and 15 Functions and PveUI.
        NewGuideMain.Instance.GuideDataList = new List<GuideData>();

        GuideData data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_4_1");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Boy;
        data.content = Helper.GetLocalizationValue("new_guide_4_2");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_4_3");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_4_4");
        NewGuideMain.Instance.GuideDataList.Add(data);

        data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_4_5");
        NewGuideMain.Instance.GuideDataList.Add(data);
		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Down;
		data.x = 120;
		data.y = 120;
		data.IsHiddenBtnDepth=true;
		data.IsSuspended=true;
		data.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHeros/UIGrid/hero_2/info_button";
		NewGuideMain.Instance.GuideDataList.Add(data);
		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
		data.path = "Panel_contents/HeroLineUpUI/Contents/Centre/Child/Skill-equ/Button_upgrade";
		data.v3=new Vector3(204f,-3f,-2f);
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Down;
		data.path = "Panel_contents/IntensifyByItem/box/Button_2";
		data.x=188;
		data.y=76;
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
		data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/1";
		data.IsDelete=true;
		// Entry 8 is the only one marked IsInit, matching the step 8 check in StepInit.
		data.IsInit=true;
		data.x=120;
		data.y=120;
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
		data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/2";
		data.IsDelete=true;
		data.x=120;
		data.y=120;
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Up;
		data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/3";
		data.IsDelete=true;
		data.x=120;
		data.y=120;
		NewGuideMain.Instance.GuideDataList.Add (data);
		data = new GuideData ();
		data.type = GuideData.Type.Depth;
		data.direction = GuideData.Direction.Down;
		data.path = "Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/intensifybottomRegion/Button_details";
		data.IsSuspended=true;
		data.IsHiddenSuspendedDepth=true;
		NewGuideMain.Instance.GuideDataList.Add (data);




		data = new GuideData();
		data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
		data.content = Helper.GetLocalizationValue("new_guide_4_6");
		NewGuideMain.Instance.GuideDataList.Add(data);
		
		data = new GuideData();
		data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Boy;
		data.content = Helper.GetLocalizationValue("new_guide_4_7");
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



		// Reset to 0 so the guide starts at the first dialog.
		NewGuideMain.Instance.Complete_Step=0;   
		MainPageUI mpui=(MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		mpui.Initialize();
		//控制NGUI
        MainEvent();
    }
    public void Upgrade()
    {
		Debug.Log("Complete_Step"+NewGuideMain.Instance.Complete_Step);
		// Guide 4 at step 12 is the first dialog after the details button; in any other state the
		// call does nothing.
		if(NewGuideMain.Instance.Complete_tutorial==4&& NewGuideMain.Instance.Complete_Step==12)
		{
			DeleteObj();
			NewGuideMain.Instance.ControlEvents();
		}
    }
	public override void StepInit ()
	{
		Debug.Log("【】【NewGuideMain.Instance.Complete_Step】【】"+NewGuideMain.Instance.Complete_Step);
		// Work happens only at step 8, the first hero-card entry.
		if(NewGuideMain.Instance.Complete_Step==8)
		{
			Transform mTran =NewGuideMain.Instance.mMain.transform.Find("Panel_contents/HeroBagPage/Centre/box/heros");
			HeroBagHeroTabPage herotemp=mTran.GetComponent<HeroBagHeroTabPage>();
			// SelectStarGrade is called with buttons[1], 1 and true before the grid's first child
			// is read.
			herotemp.SelectStarGrade(herotemp.buttons[1], 1, true);
			Transform Temp=mTran.transform.Find("herobagpage/drag/scrollview/uigrid");
			// The first child's name becomes page. For example, a child named 20 turns entry 8's
			// path into .../uigrid/20/1, and entries 9 and 10 into .../20/2 and .../20/3.
			page=Temp.GetChild(0).name;
			Debug.Log("【】【page】【】："+page);
			// Indexes 8 to 10 are fixed, so adding or removing an entry before them in Init would
			// make these lines rewrite the wrong entries.
			NewGuideMain.Instance.GuideDataList[8].path ="Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/1";
			NewGuideMain.Instance.GuideDataList[9].path ="Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/2";
			NewGuideMain.Instance.GuideDataList[10].path ="Panel_contents/HeroBagPage/Centre/box/heros/herobagpage/drag/scrollview/uigrid/"+page+"/3";
			// NewGuideActionCall follows the rewrite, so the three entries already hold the new
			// paths when it runs.
			NewGuideActionCall();
		}
	}
}
