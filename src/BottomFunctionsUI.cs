/*
 * Runs a bottom navigation bar of six buttons and a scrolling notice banner. Awake finds the
 * buttons and the notice label under the page transform. OnEnable attaches click handlers that
 * open pages through BaseUI, and UnRegisterEvent clears them. Update and OnNoticeScrollFinish
 * share count and startScroll. Together they scroll the first message in GlobalData.noticeMsgList
 * across the banner three times, then drop it and move on to the next.
 */
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class BottomFunctionsUI : BaseUI
{
    protected GameObject button_1;
    protected GameObject button_2;
    protected GameObject button_3;
    protected GameObject button_4;
	protected GameObject button_5;
	protected GameObject button_6;

	private UILabel noticeLabel;
	/// <summary>
	/// Number of finished passes of the message at the head of the queue. It goes back to 0 when
	/// that message is removed after its third pass.
	/// </summary>
	private int count = 0;
	private Vector3 startPos;
	private Vector3 endPos;
	/// <summary>
	/// True while no scroll is running. Update clears it when it starts a tween and the finish
	/// callback sets it again, so only one pass runs at a time.
	/// </summary>
	private bool startScroll = true;
	/// <summary>
	/// Length in seconds of one pass of the notice tween.
	/// </summary>
	private float scrollTime = 10f;
	public TweenPosition mTweenPosition = null;
    protected override void Awake()
    {
        base.Awake();

        Transform functions = thisTrans.Find("Functions/ScrollView/UIGrid");
        button_1 = functions.Find("button_1").gameObject;
        button_2 = functions.Find("button_2").gameObject;
        button_3 = functions.Find("button_3").gameObject;
        button_4 = functions.Find("button_4").gameObject;
        button_5 = functions.Find("button_5").gameObject;
        button_6 = functions.Find("button_6").gameObject;

		noticeLabel = thisTrans.Find ("Notice/panel_label/Label").GetComponent<UILabel> ();

        // A tween set in the inspector is kept; otherwise the one on this object is used.
        if (mTweenPosition == null)
        {
            mTweenPosition = gameObject.GetComponent<TweenPosition>();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        UIEventListener.Get(button_1).onClick += OnMainPageAction;
        UIEventListener.Get(button_2).onClick += OnHeroAction;
        UIEventListener.Get(button_3).onClick += OnHighLadderAction;
        UIEventListener.Get(button_4).onClick += OnBloodyFightingAction;
        UIEventListener.Get(button_5).onClick += OnFriendsAction;
        UIEventListener.Get(button_6).onClick += OnShopAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnFriendsAction(GameObject sender)
    {
        // Opens the social page only when it is not already the last opened page, so tapping the
        // current tab does nothing.
        if (BaseUI.GetLastPageTag() != Tags.SocialPage)
        {
            BaseUI ui = BaseUI.OpenFunctionPage(Tags.SocialPage);
            ui.Initialize();
        }
    }

	private void OnShopAction(GameObject sender)
	{
		// The shop path first closes the current page, then opens the shop page and initializes it
		// with (true, 0).
		BaseUI.CloseCurrentPage(false, Config.IsDestroy);
		ShopScene ss = (ShopScene)BaseUI.OpenPage(Tags.shop,true);
		ss.Initialize(true,0);
	}

	void Update()
	{
		// A pass starts only when a message is queued, fewer than three passes are done, and no
		// tween is running.
		if(GlobalData.noticeMsgList.Count > 0 && count < 3 && startScroll)
		{
			startScroll = false;
			string noticeStr = GlobalData.noticeMsgList[0];
			noticeLabel.text = noticeStr;
			float currentStrWidth = noticeLabel.width;
			float panelWidth = Screen.width;
			// The start x is half the screen width, plus half the label width, plus 100. For
			// example, a 1280 screen and a 400 wide label give 640 + 200 + 100 = 940, and the pass
			// runs from 940 to -940.
			float startXPos = panelWidth * 0.5f + noticeLabel.width * 0.5f + 100;
			startPos = new Vector3(startXPos,0,0);
			endPos  = -startPos;
			noticeLabel.transform.localPosition = startPos;

			var tp = TweenPosition.Begin(noticeLabel.gameObject, scrollTime, endPos);
			tp.style = UITweener.Style.Once;
			// The finish callback is added as one-shot, so it fires once per pass and is removed,
			// and each new pass registers it again.
			EventDelegate.Add(noticeLabel.transform.GetComponent<TweenPosition>().onFinished,OnNoticeScrollFinish,true);
		}
	}

	void OnNoticeScrollFinish()
	{
		// After the third finished pass (count reaches 3), the head message is removed, count is
		// reset and the label is emptied. The next Update then picks up the following message.
		count ++;
		startScroll = true;
		if(count >= 3 && GlobalData.noticeMsgList.Count > 0)
		{
			GlobalData.noticeMsgList.RemoveAt(0);
			count = 0;
			noticeLabel.text = string.Empty;
		}
	}

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();

        // Assigning null drops every delegate on these listeners, not only the ones OnEnable
        // added.
        UIEventListener.Get(button_1).onClick = null;
        UIEventListener.Get(button_2).onClick = null;
        UIEventListener.Get(button_3).onClick = null;
        UIEventListener.Get(button_4).onClick = null;
        UIEventListener.Get(button_5).onClick = null;
        UIEventListener.Get(button_6).onClick = null;

    }

    protected virtual void OnMainPageAction(GameObject sender)
    {
        // The main page is searched before opening. If none existed yet, it is searched again
        // after OpenFunctionPage has brought it up.
        MainPageUI mp = GameObject.FindObjectOfType<MainPageUI>();
        if(BaseUI.GetLastPageTag()!=Tags.mainPage)
        {          
            BaseUI.OpenFunctionPage(Tags.mainPage);
            if (mp == null) mp = GameObject.FindObjectOfType<MainPageUI>();
            mp.Initialize();
        }
    }

    protected virtual void OnHeroAction(GameObject sender)
    {
        // Reopens the hero bag unless it is already the last page in DefaultBag mode. A bag open
        // in any other mode is switched back to DefaultBag.
        if (BaseUI.GetLastPageTag()!=Tags.heroBagPage || 
            (BaseUI.GetLastPageTag()==Tags.heroBagPage && HeroBagUI.pageType != HeroBagUI.PageType.DefaultBag))
        {
            HeroBagUI hbui = (HeroBagUI)BaseUI.OpenFunctionPage(Tags.heroBagPage);
            hbui.Initialize(HeroBagUI.PageType.DefaultBag);
        }
    }

    protected virtual void OnHighLadderAction(GameObject sender)
    {
        if(BaseUI.GetLastPageTag()!=Tags.pvpUI)
        {
            BaseUI ui = BaseUI.OpenFunctionPage(Tags.pvpUI);
            ui.Initialize();
        }
    }

    protected virtual void OnBloodyFightingAction(GameObject sender)
    {
        if(BaseUI.GetLastPageTag()!=Tags.pveUI)
        {
            BaseUI ui=BaseUI.OpenFunctionPage(Tags.pveUI);
            ui.Initialize();
        }
    }

    private void OnFactionAction(GameObject sender)
    {
        // The social page opens only at user level 25 or above. Below that, a toast shows the
        // localized "Sz_open_level" text formatted with 25.
        if (GlobalData.userInfo.level >= 25)
        {
            BaseUI ui = BaseUI.OpenFunctionPage(Tags.SocialPage);
            ui.Initialize();
        }
        else
        {
            UIToast.Create(string.Format(Helper.GetLocalizationValue("Sz_open_level"), 25));
        }
    }
}
