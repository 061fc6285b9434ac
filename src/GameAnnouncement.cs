/*
 * Builds the announcement page. It sorts GlobalData.AnnouncementList by sort, then makes one tab
 * button and one content box per announcement. Existing children named 0, 1 and so on are reused
 * under the button grid and box container, and leftover ones are hidden. Each button is registered
 * with mUITabBtnControl together with its box. The first tab's content is filled at once, and the
 * others are filled when their tab is clicked. The activity button may prompt for the sign-in gift
 * page, then closes the page.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;
using System;

public class GameAnnouncement : BaseUI
{

    Transform mBox;

    UIScrollView mScrollViewBtn;
    Transform mIndexButton;
    UIButton mButton_activity;
    public UITabBtnControl mUITabBtnControl;
    List<GongGao_scrollview> mGongGao_scrollview = new List<GongGao_scrollview>();
    void Awake()
    {
        mButton_activity = transform.Find("button_activity").GetComponent<UIButton>();
        mBox = transform.Find("box");
        mScrollViewBtn = transform.Find("IndexButton/scrollview").GetComponent<UIScrollView>();
        mIndexButton = mScrollViewBtn.transform.Find("uigrid");

        // Assignment with = replaces any earlier click handler on this button.
        UIEventListener.Get(mButton_activity.gameObject).onClick = OnClickBack;
    }

    // Use this for initialization

    public void Initialize()
    {
        // Clears the registrations so that calling Initialize again does not register tabs twice.
        mUITabBtnControl.TabBtnList.Clear();
        mUITabBtnControl.TaSceneList.Clear();

        // Sorts in place in ascending order of sort; List.Sort is unstable, so items with equal
        // keys can come out in any order.
        GlobalData.AnnouncementList.Sort((Announcement x, Announcement y) =>
        {
            return x.sort.CompareTo(y.sort);
        });

        // Loops to the largest of the announcement, button and box counts so extra objects get
        // hidden. With 3 announcements, 5 buttons and 4 boxes, it runs 5 times and hides indexes 3
        // and 4.
        int count = GlobalData.AnnouncementList.Count > mIndexButton.transform.childCount
            ? GlobalData.AnnouncementList.Count : mIndexButton.transform.childCount;
        count = count > mBox.transform.childCount
            ? count : mBox.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform IndexButton = mIndexButton.transform.Find(i + string.Empty);
            Transform Box = mBox.transform.Find(i + string.Empty);

            if (i < GlobalData.AnnouncementList.Count)
            {
				// The box is created or reset as inactive; its content is filled only by
				// UpdateBoxItem.
				Box = UpdateInitBoxItem(Box,i);

                UpdateTabBtn(Box, IndexButton, GlobalData.AnnouncementList[i], i);
            }
            else
            {

                if (IndexButton != null)
                {
                    IndexButton.gameObject.SetActive(false);

                }
                if (Box != null)
                {
                    Box.gameObject.SetActive(false);

                }
            }

        }
		Transform indexbtn = mIndexButton.transform.Find("0");
		// Skipped when there are no announcements; otherwise tab 0 is selected and its box is
		// filled from the data stored on the button.
		if (indexbtn != null && GlobalData.AnnouncementList.Count > 0)
		{
			mUITabBtnControl.Init(0);
			Transform boxitem = mBox.transform.Find("0");
			UITabBtn mean = indexbtn.GetComponent<UITabBtn>();

            UpdateBoxItem(boxitem, (Announcement)mean.Data, 0);
		}

    }

    public Transform UpdateInitBoxItem(Transform items,int i, bool isbool = false)
    {
        GameObject boxitems = null;
        if (items == null)
        {
            boxitems = new GameObject();
        }
        else
        {
            boxitems = items.gameObject;

        }
        boxitems.name = i + string.Empty;
        // Setting transform.parent keeps the world position, so the local position and scale are
        // reset afterwards.
        boxitems.transform.parent = mBox.transform;
        boxitems.transform.localPosition = Vector3.zero;
        boxitems.transform.localScale = Vector3.one;
        boxitems.gameObject.SetActive(isbool);

        return boxitems.transform;
    }

    public void UpdateTabBtn(Transform BoxItems, Transform items, Announcement data, int i)
    {
        GameObject indexButton = null;

        if (items == null)
        {
            // With no existing child, a new button is cloned from a Resources prefab.
            indexButton = Instantiate(Resources.Load("Prefabs/UI/item/Announcement/IndexButton")) as GameObject;
        }
        else
        {
            indexButton = items.gameObject;

        }

        indexButton.name = i + string.Empty;
        indexButton.transform.parent = mIndexButton.transform;
        // Buttons are spaced 66 units apart on x, so index 2 sits at x 132.
        indexButton.transform.localPosition = new Vector3(i * 66, 0, 0);
        indexButton.transform.localScale = Vector3.one;
        indexButton.gameObject.SetActive(true);

        UIDragScrollView drag = indexButton.GetComponent<UIDragScrollView>();
        drag.scrollView = mScrollViewBtn;
        UITabBtn tabbtn = indexButton.GetComponent<UITabBtn>();
        tabbtn.Data = data;

        UIEventListener.Get(tabbtn.mBtn.gameObject).onClick = OnClickBackTab;

        mUITabBtnControl.AddBtn(BoxItems, tabbtn, i);

        Transform big = indexButton.transform.Find("big");

        UILabel big_lb = big.transform.Find("lb")
            .GetComponent<UILabel>();

        UISprite big_icon = big.transform.Find("icon")
          .GetComponent<UISprite>();

        big_lb.text = data.title;

        Transform small = indexButton.transform.Find("small");

        UILabel small_lb = small.transform.Find("lb")
            .GetComponent<UILabel>();

        UISprite small_icon = small.transform.Find("icon")
          .GetComponent<UISprite>();

        small_lb.text = data.title;

        // title_type 1 and 2 each select an icon sprite for both title sizes; any other value
        // hides both icons.
        if (data.title_type == 1)
        {
            big_icon.gameObject.SetActive(true);
            small_icon.gameObject.SetActive(true);

            big_icon.spriteName = "login_g";
            small_icon.spriteName = "login_g";

        }
        else if (data.title_type == 2)
        {
            big_icon.gameObject.SetActive(true);
            small_icon.gameObject.SetActive(true);

            big_icon.spriteName = "login_h";
            small_icon.spriteName = "login_h";

        }
        else
        {
            big_icon.gameObject.SetActive(false);
            small_icon.gameObject.SetActive(false);

        }
    }

    public void UpdateBoxItem(Transform BoxItems, Announcement data, int i)
    {
        // Reuses the box's Announcement_Item child or clones one from Resources, then lets its
        // GongGao_scrollview fill the text.
        Transform items = BoxItems.transform.Find("Announcement_Item");

        GameObject item = null;
        if (items == null)
        {
            item = Instantiate(Resources.Load("Prefabs/New Folder/Announcement_Item")) as GameObject;
        }
        else
        {
            item = items.gameObject;

        }

        item.name = "Announcement_Item";
        item.transform.parent = BoxItems.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.gameObject.SetActive(true);

        GongGao_scrollview gongggao = item.GetComponent<GongGao_scrollview>();
        gongggao.UpdateListItem(data);
    }

    public void OnClickBackTab(GameObject obj)
    {
        UITabBtn mean = obj.GetComponent<UITabBtn>();

        // The box index comes from mBtn.Data cast to int, and selects the box with that number as
        // its name.
        int mean2 = (int)mean.mBtn.Data;

        Announcement data = (Announcement)mean.Data;


        Debug.Log( mean2);

        Transform boxitem = mBox.transform.Find(mean2 + string.Empty);


        UpdateBoxItem(boxitem, data, mean2);
    }

    public virtual void OnClickBack(GameObject sender)
    {
        Debug.Log("OnClickBack");
        GoToSignInAction();
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);


    }

    public void GoToSignInAction()
    {
        Debug.Log("NewGuideMain.Instance.IsGuideEnd" + NewGuideMain.Instance.IsGuideEnd);
        // The prompt is considered only after the guide has ended.
        if (NewGuideMain.Instance.IsGuideEnd)
        {
			int last = GlobalData.userInfo.last_sign_in_time;
			int now = Helper.GetNowadayZeroDate() - last;

			// canSign is false only when a last time exists and the difference is zero or
			// negative. A last value equal to today's zero-date value gives 0, so there is no
			// prompt; any positive difference prompts.
			bool canSign = false;
			//没有最后时间
			if (last <= 0 || now > 86400)
			{
				canSign = true;
			}
			else if (last > 0 && now > 0 && now <= 86400)
			{
				canSign = true;
			}

			Debug.Log("canSign" + canSign);
			if (canSign)
			{
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_58", null, OnGoToSignInAction);
			}
        }
    }
    /// <summary>
    /// Dialog callback that opens the gift page and starts it on its sign-in action.
    /// </summary>
    void OnGoToSignInAction(ISFSObject dt)
    {
        GiftPage giftPage = (GiftPage)BaseUI.OpenFunctionPage(Tags.giftPage);
        giftPage.Initialize(giftPage.OnSignGiftAction,4);
    }
}
