/*
 * Builds a seven-entry guide, number 8, about attack and defence line-ups, mixing dialogs with
 * highlighted targets, and starts it by calling MainEvent. Init takes the path that the second
 * entry points at and returns this, so the caller can chain on the result. MainEvent overrides the
 * base and calls MainControl on every event. It then adjusts UI state by the shared Complete_Step:
 * at 0 it enables the next button's BoxCollider, and at 3 it may move the counter to 4.
 */
using UnityEngine;
using System.Collections.Generic;

public  class DbattleGuide : NewGuide
{
	public DbattleGuide ()
	{

	}
	public override int  GetGuideComplete_tutorial ()
	{
		return 8;
	}

	/// <summary>
	/// This is an overload taking a path, not the parameterless Init override the other guides use,
	/// and it sets none of the base delegates.
	/// </summary>
	public DbattleGuide Init (string path)
	{
		NewGuideMain.Instance.GuideDataList = new List<GuideData> () ;
		
		GuideData data = new GuideData();

		data = new GuideData();
		data.type = GuideData.Type.LeftDialog;
		data.gender =GuideData.Gender.Gift;
		data.content = "官人，进攻虽易，防守不易，且攻且防守。";
		NewGuideMain.Instance.GuideDataList.Add(data);  

		data = new GuideData();
		data.type =  GuideData.Type.LeftDepth;
		data.direction =GuideData.Direction.No;
		data.gender =GuideData.Gender.Gift;
		data.content = "官人，部分关卡需要以防守阵容来迎战，例：标示推荐攻击的关卡则是以攻击阵容迎战；推荐防御的关卡则是以防守阵容迎战。";
		// The caller's path is used only by this entry; x, y and v3 are fixed.
		data.path = path;
		data.x=200;
		data.y=30;
		data.v3=new Vector3(200f,-1f,0f);
		NewGuideMain.Instance.GuideDataList.Add(data);  

		data = new GuideData();
		data.type = GuideData.Type.LeftDialog;
		data.gender =GuideData.Gender.Gift;
		data.content = "官人，该次战斗失利，主要是因为我们的防守阵容偏弱，让我们一起去看看如何让防守阵容强大起来。";
		NewGuideMain.Instance.GuideDataList.Add(data);  
		data = new GuideData();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		data.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_1";
		NewGuideMain.Instance.GuideDataList.Add(data);  

		data = new GuideData();
		data.direction = GuideData.Direction.Up;
		data.type = GuideData.Type.Depth;
		// This is entry 4, the index MainEvent sets Complete_Step to when the switch button
		// already shows the sprite checked there.
		data.path = "Panel_contents/MainPage/Contents/LineUp/SwitchLineUpButton";
		NewGuideMain.Instance.GuideDataList.Add(data);  

		data = new GuideData();
		data.type =  GuideData.Type.RightDepth;
		data.direction =GuideData.Direction.No;
		data.gender =GuideData.Gender.Gift;
		data.content = "官人，攻击阵容主要用于我们进攻时使用，而防守阵容主要用于我们防守时使用，尤其别人来攻打我们时，可是防守阵容在迎战哦！";
		data.path = "Panel_contents/MainPage/Contents/LineUp/LineUpHerosBack";
		data.x=490;
		data.y=125;
		data.v3=new Vector3(54f,224f,-1f);
		NewGuideMain.Instance.GuideDataList.Add(data);  


		data = new GuideData();
		data.type = GuideData.Type.RightDialog;
		data.gender =GuideData.Gender.Gift;
		data.content = "官人，快快将我们的防守阵容培养起来哦！不然只能徒做他人嫁衣哦！";
		NewGuideMain.Instance.GuideDataList.Add(data);  

		//控制NGUI
		MainEvent ();

		return this;
	}
	public override void  MainEvent ()
	{
		Debug.Log ("End");
		MainControl ();
		// mBtnNext is null-checked before use, and its collider is enabled only at step 0.
		if (NewGuideMain.Instance.Complete_Step == 0  && NewGuideMain.Instance.mBtnNext!=null) {
			NewGuideMain.Instance.mBtnNext.gameObject.GetComponent<BoxCollider>().enabled=true;
		}
		Debug.Log("NewGuideMain.Instance.Complete_Step"+NewGuideMain.Instance.Complete_Step);
		// At step 3, the Functions button_1 entry, a background sprite named mainpage_26 on the
		// switch button moves the counter to 4, the switch-button entry itself.
		if (NewGuideMain.Instance.Complete_Step == 3) {
			Transform temp=NewGuideMain.Instance.mMain.transform.Find("Panel_contents/MainPage/Contents/LineUp/SwitchLineUpButton/Background");
			UISprite tempUISprite=temp.gameObject.GetComponent<UISprite>();
			if (tempUISprite.spriteName== "mainpage_26") {
				NewGuideMain.Instance.Complete_Step=4;
			}
		}
	}
	
	
}
