/*
 * Runs tutorial 0, the first battle guide. Init wires the base delegates and fills GuideDataList
 * with eleven steps. It then restarts from step 0 with the StartGame intro animation, or, if
 * Complete_Step was already 6 or more, reopens the PVE item page and resumes at step 8.
 * StartGame's End1 and End2 call back into MainEvent, which holds at step 2 until the second
 * animation has ended, then runs MainControl and adjusts the Next button for steps 6 to 8.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗引导
/// </summary>
public class PveGuide : NewGuide
{

      /// <summary>
      /// The Start_Game child of NewGuideMain, found in Init; its Isbool tells MainEvent whether
      /// the second intro animation has ended.
      /// </summary>
      public StartGame mStartGame;
      /// <summary>
      /// 0 is the first tutorial number, so this is the guide ControlEvents starts for a new
      /// player.
      /// </summary>
      public override int GetGuideComplete_tutorial()
    {

        return 0;
    }
    public override void Init()
    {
        mStartGame = NewGuideMain.Instance.transform.Find("Start_Game").GetComponent<StartGame>();

        // Base-class callbacks: mEndDel points at GuiDe, mMainControlDel at MainEvent, and
        // mExitGuideDel is cleared.
        mEndDel = new VoidDel(GuiDe);
        mMainControlDel = new VoidDel(this.MainEvent);
        mExitGuideDel = null;
        NewGuideMain.Instance.GuideDataList = new System.Collections.Generic.List<GuideData>();

        GuideData mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.RightDialog;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_0");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDialog;
        mGuideData.gender = GuideData.Gender.Boy;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_1");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        // new_guide_0_2
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.RightDialog;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_2");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDialog;
        mGuideData.gender = GuideData.Gender.Boy;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_3");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // Index 4 is the first Depth step after the four opening dialogs and targets button_4 in
        // the function bar.
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Up;
        mGuideData.path = "Panel_UI/Functions/Functions/ScrollView/UIGrid/button_4";
        mGuideData.x = 95;
        mGuideData.y = 95;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Down;
         // Appending 0 yields a path ending in uigrid/0, the first hero entry.
         mGuideData.path = "Panel_contents/PveUI/Heros/heros/scrollview/uigrid/"+0;
        mGuideData.x = 110;
        mGuideData.y = 110;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // Index 6 pairs text with the first stage's fight button; IsNext and v3 are set only on
        // the two LeftDepth steps, indices 6 and 8.
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDepth;
        mGuideData.direction = GuideData.Direction.Down;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_4");
        mGuideData.path = "Panel_contents/PveItemUI/centre/1/uigrid1/0/Button_fight";
        mGuideData.x = 170;
        mGuideData.y = 70;
        mGuideData.IsNext = true;
        mGuideData.IsHiddenSuspendedDepth = true;
        mGuideData.v3 = new Vector3(179, -118, 0);
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // Index 7 targets the turn plate background.
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.Depth;
        mGuideData.direction = GuideData.Direction.Up;
        mGuideData.path = "Panel_contents/TurnPlateUI/bg";
        mGuideData.x = 620;
        mGuideData.y = 780;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        // Index 8 targets the second stage's fight button, in the same grid as index 6.
        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDepth;
        mGuideData.direction = GuideData.Direction.Up;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_5");
        mGuideData.path = "Panel_contents/PveItemUI/centre/1/uigrid1/1/Button_fight";
        mGuideData.x = 170;
        mGuideData.y = 75;
        mGuideData.v3 = new Vector3(170, -117, 0);
        mGuideData.IsNext = true;
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.RightDialog;
        mGuideData.gender = GuideData.Gender.Gift;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_6");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);


        mGuideData = new GuideData();
        mGuideData.type = GuideData.Type.LeftDialog;
        mGuideData.gender = GuideData.Gender.Boy;
        mGuideData.content = Helper.GetLocalizationValue("new_guide_0_7");
        NewGuideMain.Instance.GuideDataList.Add(mGuideData);

        // 如果不是第6步 开始设置选中副本对话框
        if (NewGuideMain.Instance.Complete_Step<6)
        {
            // Below step 6 the guide restarts from 0 with the first intro animation, so saved
            // progress within steps 0 to 5 is not kept.
            Debug.Log("PveStart");

                NewGuideMain.Instance.Complete_Step = 0;
                mStartGame.gameObject.SetActive(true);
                NewGuideMain.Instance.IsGuideIng = true;
                mStartGame.PlayAni1();
        }
        else
        {
           
            BaseUI.OpenFunctionPage(Tags.pveItemUI);   //打开副本系统

            // Builds the stage list from PveMainPage.GetPveList[0] and scrolls grid 0 to item 1
            // before resuming at step 8.
            PveItemUI pageUI = (PveItemUI)((BaseUI)BaseUI.tagToUITable[Tags.pveItemUI]);
            pageUI.Initialize(1, 0, PveMainPage.GetPveList[0].mPvePlot, false);

            NewGuideMain.Instance.Complete_Step = 8;
            pageUI.mDraggablePanel[0].ScrollToItem(pageUI.uigrid[0], 1, 0);
            MainEvent();
        }
    }
    /// <summary>
    /// Reached from StartGame.End1 and End2 and from NewGuideMain.UpPage.
    /// </summary>
    public void MainEvent()
    {
        // 当为2的时候 选中副本页面
        if (NewGuideMain.Instance.Complete_Step == 2 && this.mStartGame.Isbool == false)
        {
            // At step 2, before the second animation has ended, it plays that animation, hides the
            // guide UI and returns; End2 then sets Isbool and calls back here to continue.
            mStartGame.PlayAni2();
            HideAll();

            NewGuideMain.Instance.mTran_back.gameObject.SetActive(true);
            NewGuideMain.Instance.IsGuideIng = true;
            return;
        }
        // 当为troe让位置还原
        if (NewGuideMain.Instance.Complete_Step == 7)
        {
            // Step 7 scrolls grid 0 back to item 1 before MainControl acts.
            PveItemUI pageUI = (PveItemUI)((BaseUI)BaseUI.tagToUITable[Tags.pveItemUI]);
            pageUI.mDraggablePanel[0].ScrollToItem(pageUI.uigrid[0], 1, 0);
           
        }

        // The checks below read Complete_Step after MainControl, so they see the value it leaves.
        MainControl();

        //0:精英战斗开始战斗.
        if (NewGuideMain.Instance.Complete_Step == 6)
        {
            // Steps 6 and 8 hide the Next button's zhixing sprite; step 8 also unhooks its
            // drag-scroll view.
            UISprite mUISprite = NewGuideMain.Instance.mBtnNext.transform.Find("zhixing").GetComponent<UISprite>();
            mUISprite.gameObject.SetActive(false);
        }

        //当点击了小怪并且战斗了隐藏下一步按钮
        // 1:小怪开始战斗 
        else if (NewGuideMain.Instance.Complete_Step == 7)
        {
            if (NewGuideMain.Instance.mBtnNext != null)
            {
                // Step 7 makes the Next button's black background fully transparent and is skipped
                // when mBtnNext is null.
                UIWidget mUISprite = NewGuideMain.Instance.mBtnNext.transform.Find("Background_black").GetComponent<UIWidget>();
                mUISprite.alpha = 0;
            }
        }


        else if (NewGuideMain.Instance.Complete_Step == 8)
        {
            UISprite mUISprite = NewGuideMain.Instance.mBtnNext.transform.Find("zhixing").GetComponent<UISprite>();
            mUISprite.gameObject.SetActive(false);
            NewGuideMain.Instance.mBtnNext.GetComponent<UIDragScrollView>().scrollView = null;
        }
    }

   
    /// <summary>
    /// Bound to mEndDel in Init; ControlEvents then starts the next tutorial or advances the
    /// running one.
    /// </summary>
    private void GuiDe()
    {
        Debug.Log("PveGuide");
        NewGuideMain.Instance.ControlEvents();
    }
}
