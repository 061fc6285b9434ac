/*
 * Builds the step list for guide number 5, which leads the player through dialogs, the main-page
 * button, the build tab, a building entry, a chip slot, the plunder page and an upgrade button.
 * Init replaces NewGuideMain.Instance.GuideDataList and wires MainEvent and GuiDe into the base
 * delegates. It then opens and initializes the main page and calls MainEvent to start on the list.
 * Progress lives in NewGuideMain.Instance.Complete_Step, which Init reads but does not reset.
 * Plunder calls MainControl only at step 8.
 */
using UnityEngine;
using System.Collections.Generic;

public  class BuildingGuide : NewGuide
{
	public BuildingGuide ()
	{

	}
	/// <summary>
	/// Tutorial id 5 is the value Plunder compares with Complete_tutorial before it acts.
	/// </summary>
	public override int  GetGuideComplete_tutorial ()
	{
		return 5;
	}

	public override void Init ()
	{
		mMainControlDel = MainEvent;
		mExitGuideDel = null;
		mEndDel = GuiDe;
		// A fresh list drops the entries of any guide that ran before. Entries are indexed from 0
		// in the order they are added, and each Setp assigned below equals its own entry's index
		// (6, 7, 9 and 13).
		NewGuideMain.Instance.GuideDataList = new List<GuideData> () ;
		
		GuideData data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_5_1");
        NewGuideMain.Instance.GuideDataList.Add(data);  

		data = new GuideData();
        data.type = GuideData.Type.LeftDialog;
		data.gender = GuideData.Gender.Boy;
        data.content = Helper.GetLocalizationValue("new_guide_5_2");
        NewGuideMain.Instance.GuideDataList.Add(data);


		data = new GuideData();
        data.type = GuideData.Type.RightDialog;
		data.gender = GuideData.Gender.Gift;
        data.content = Helper.GetLocalizationValue("new_guide_5_3");
        NewGuideMain.Instance.GuideDataList.Add(data);

		data = new GuideData ();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/MainPage/buttons/button/5";
		NewGuideMain.Instance.GuideDataList.Add (data);


		data = new GuideData ();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/HireBuild/Centre/head/buttons/scrollview/UIGrid/build";
		data.x=126;
		data.y=140;
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/Bulid/uitable/build_qinglong/1";
		data.x=1;
		data.y=1;
		data.IsSuspended=true;
		NewGuideMain.Instance.GuideDataList.Add (data);
		
		data = new GuideData ();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;

		data.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/content/scrollview/uitable/build_juyi/basicInfo/chipInfo/uigrid/d4";
		data.x=120;
		data.y=120;
		// Assigning Setp also sets IsNext through the GuideData setter, so IsNext ends up true
		// either way.
		data.Setp=6;
		data.IsNext=true;
		NewGuideMain.Instance.GuideDataList.Add (data);



		data = new GuideData ();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		// Entry 7 is on the plunder page. Entry 8, Button_back, is the step at which Plunder calls
		// MainControl.
		data.path = "Panel_contents/RobFragsPage/Centre/boxs/scrollview/uigrid/0/Button";
		data.Setp=7;
		data.IsSuspended=true;
		data.IsHiddenSuspendedDepth =true;
		NewGuideMain.Instance.GuideDataList.Add (data);
		data = new GuideData ();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/RobFragsPage/Centre/Button_back";
		NewGuideMain.Instance.GuideDataList.Add (data);

		data = new GuideData ();
		data.direction = GuideData.Direction.Down;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/content/scrollview/uitable/build_juyi/natureInfo/buttons/buttom_upgrade";
		data.x=200;
		data.y=100;
		data.Setp=9;
		data.IsNext=true;
		data.IsSuspended=true;
		NewGuideMain.Instance.GuideDataList.Add (data);
		//直接调转
		if(NewGuideMain.Instance.Complete_Step>=8)
		{
			NewGuideMain.Instance.Complete_Step=10;
			data = new GuideData ();
			data.direction = GuideData.Direction.Up;
			data.type = GuideData.Type.Depth;
			data.path = "Panel_contents/MainPage/buttons/button/5";
			NewGuideMain.Instance.GuideDataList.Add (data);
			
			
			data = new GuideData ();
			data.direction = GuideData.Direction.Down;
			data.type = GuideData.Type.Depth;
			data.path = "Panel_contents/HireBuild/Centre/head/buttons/scrollview/UIGrid/build";
			data.x=126;
			data.y=140;
			NewGuideMain.Instance.GuideDataList.Add (data);
			
			data = new GuideData ();
			data.direction = GuideData.Direction.Down;
			data.type = GuideData.Type.Depth;
			data.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/Bulid/uitable/build_qinglong/1";
			data.x=1;
			data.y=1;
			data.IsSuspended=true;
			NewGuideMain.Instance.GuideDataList.Add (data);
			
			data = new GuideData ();
			data.direction = GuideData.Direction.Down;
			data.type = GuideData.Type.Depth;
			data.path = "Panel_contents/HireBuild/Centre/BuildPage/Centre/content/scrollview/uitable/build_juyi/natureInfo/buttons/buttom_upgrade";
			data.x=200;
			data.y=100;
			// Setp 13 equals this entry's index in the extended list.
			data.Setp=13;
			data.IsNext=true;
			data.IsSuspended=true;
			NewGuideMain.Instance.GuideDataList.Add (data);
		}

		// The main page is opened and initialized before MainEvent starts the first entry. Several
		// later entries target paths under Panel_contents/MainPage.
		MainPageUI mpui=(MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		mpui.Initialize();
		MainEvent();
	}
	//抢设置
	public void  Plunder()
	{
		// Acts only while guide 5 is active and the counter is 8, the Button_back entry. Any other
		// tutorial or step leaves the call without effect.
		if (NewGuideMain.Instance.Complete_tutorial == 5 &&NewGuideMain.Instance.Complete_Step == 8) {
			MainControl ();
		}
	}
	//建设
	public void  BuildSz()
	{
	}
	public void  BuildActivation()
	{
	}



}
