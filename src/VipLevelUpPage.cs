/*
 * Shows a popup for a VIP level change. Initialize writes the old and new level numbers into two
 * labels. It then fills numbered rows under boxs/uigrid with the new level's localized perks,
 * split on '-'. Awake must run first so that the labels are cached. OnEnable wires the dark
 * background and the button to the close handler and restarts the animator, and OnDisable removes
 * both handlers so repeated show and hide cycles don't stack subscriptions. PlayEnd, called from
 * the animation, stops the animator and rebuilds the NGUI draw calls.
 */
using System;
using UnityEngine;

public class VipLevelUpPage:BaseUI
{
     private UILabel vip_ago;
     private UILabel vip_later;
     private UILabel label_1;
     private UILabel label_2;
     private UILabel label_4;
     private UILabel label_5;
     public delegate void VoidDeleage();
     /// <summary>
     /// Invoked on each close, before the page hides itself; null means nobody is listening.
     /// </summary>
     public VoidDeleage OnPageClose;
     public Animator mAnimator;

     protected override void Awake()
     {    
         base.Awake();
         Transform mOpenTrans = thisTrans.Find("boxs");

         vip_ago = thisTrans.Find("vip_ago").GetComponent<UILabel>();
         vip_later = thisTrans.Find("vip_later").GetComponent<UILabel>();
     }

     protected override void OnEnable()
     {
         base.OnEnable();

         UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick += OnClosePageAction;
         UIEventListener.Get(thisTrans.Find("Button").gameObject).onClick += OnClosePageAction;
  
         // Re-enabled each time the page shows, so the animation plays again; PlayEnd turns it
         // off.
         mAnimator.enabled = true;
    }

     protected override void OnDisable()
     {
         base.OnDisable();
         UIEventListener.Get(thisTrans.Find("Background_black").gameObject).onClick -= OnClosePageAction;
         UIEventListener.Get(thisTrans.Find("Button").gameObject).onClick -= OnClosePageAction;
     }

    //初始化
    public void Initialize(int  preLv,int curLv)
    {

        Debug.Log("NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool + "NewGuideMain.Instance.IsGuideIng" + NewGuideMain.Instance.IsGuideIng);
        if (NewGuideMain.Instance.IsGuideIng)
            NewGuideMain.Instance.Isbool = false;

        vip_ago.text =  "VIP" + preLv;
        vip_later.text = "VIP" + curLv;

        VipLevel vipLvpre = (VipLevel)GlobalData.viplevelList[preLv + "_1"];
        VipLevel vipLv1 = (VipLevel)GlobalData.viplevelList[curLv + "_1"];
        // Level rows are keyed as the level plus "_1", so curLv 3 looks up "3_1".
        VipLevel vipLv = (VipLevel)GlobalData.viplevelList[curLv + "_1"];

        // A localized string such as "a-b-c" gives three perks, shown in the child rows named "1",
        // "2" and "3". The grid needs at least that many numbered children, or Find returns null
        // and the next access throws.
        string[] vipLv1contin = Helper.GetLocalizationValue(vipLv.content_key).Split('-');
        Transform Content = base.transform.Find("boxs/uigrid").GetComponent<Transform>();
        // Every row is hidden first, so rows left over from a longer perk list don't stay visible.
        foreach (Transform chl in Content)
        {
            chl.gameObject.SetActive(false);
        }
        for (int j = 0; j < vipLv1contin.Length; j++)
        {


            Transform contentchl = Content.Find((j + 1) + "").GetComponent<Transform>();
            contentchl.gameObject.SetActive(true);

            contentchl.Find("1").GetComponent<UILabel>().text = vipLv1contin[j];


        }
 
    }



    private void OnVIPDetailAction(GameObject sender)
    {
        BaseUI.OpenFunctionPage(Tags.vipPage);
        this.gameObject.SetActive(false);
    }

   
    public void OnClosePageAction(GameObject sender)
    {
        if(OnPageClose!=null)
            OnPageClose();
        this.gameObject.SetActive(false);
    }
    public void PlayEnd()
    {
        //方法为 动画最后一帧的方法或者 方法的一帧执行的方法
        mAnimator.enabled = false;
        // Makes NGUI create the page's draw calls now, once the animator has stopped moving the
        // widgets.
        NGUITools.ImmediatelyCreateDrawCalls(thisTrans.gameObject);
 
    }
}
