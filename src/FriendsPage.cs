/*
 * Drives a friends screen built on NGUI widgets and SmartFoxServer (Sfs2X) requests. Enabling the
 * page requests the friend list. The reply fills FriendsList and a recycling wrap list, then
 * builds the friend log panel. From a row the player can send a steal request, whose reply opens
 * three cards that flip to reveal the gain, or delete the friend through a confirm box that
 * refetches the list. A search panel lists matched or searched players and sends invites. Fields
 * such as uid, friend_uid, numOfFriends and max_friends_count carry values from a click or panel
 * build to the later reply or panel that reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class FriendsPage : BaseUI
{
    public Transform friendsParent;
    public Transform fanpaiParent;
    public Transform friendsearchParent;
    public Transform friendsItemParent;
    public Transform findfriendsItemParent;
    /// <summary>
    /// Assigned here but read nowhere in this class; the friend rows are created by
    /// UIResetWrapContent instead.
    /// </summary>
    List<Transform> friendsItemList = new List<Transform>();
    /// <summary>
    /// Rebuilt from the server's "friends" array on each successful getfriend reply. Each row's
    /// buttons hold an entry from it as Data, and sFriendback changes entries in place.
    /// </summary>
    public List<UserFriends> FriendsList = new List<UserFriends>();
    /// <summary>
    /// Replaced with a new list on each successful matching or search reply. Index i in it matches
    /// the search row child named i.
    /// </summary>
    public List<FindFriends> FindFriendsList = new List<FindFriends>();

    public Transform target;

    public UIInput searchInput;

    /// <summary>
    /// Identifies which tab was picked last. Only Frieneds changes the panels; choosing Furu just
    /// records the value.
    /// </summary>
    public enum MsgTab:byte
	{
		None = 0,
		Frieneds,
		Furu
	}

    /// <summary>
    /// Set by OnSelectTabAction; it starts at None until a tab button is handled.
    /// </summary>
    MsgTab curTab;
    /// <summary>
    /// Copied from FriendsList.Count when the log page is built, and shown again on the search
    /// panel.
    /// </summary>
    int numOfFriends;
    public UIResetWrapContent mUIResetWrapContent;

    //必须实现的接口
    protected override void OnEnable()
    {
        // Initialize runs on every enable, so the friend list is fetched again each time the page
        // is shown.
        base.OnEnable();
        Initialize();
        // TipBox is the delete confirmation box; it is found by child name and shown or hidden by
        // the delete handlers.
        TipBox = transform.Find("TipBox");
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        // Both tab buttons share one handler, which tells them apart by comparing the sender with
        // buttons[1] and buttons[2].
        UIEventListener.Get(buttons[1]).onClick += OnSelectTabAction;
        UIEventListener.Get(buttons[2]).onClick += OnSelectTabAction;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    //加载主界面数据
    public override void Initialize()
    {
        base.Initialize();

        // The reply arrives later in HandleFriend; nothing on the page is filled until then.
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(),Comands.getfriend,true,HandleFriend);
    }

    void HandleFriend(ISFSObject dt)
    {
        // sync_error is the reply status: 0 fills the list, 2 means no friends and opens the
        // search panel, and any other value leaves the page unchanged.
        int err = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + err);
        if (err == 0)
        {
            // With no "friends" key the old FriendsList and rows are kept, but the log page below
            // is still rebuilt from them.
            if (dt.ContainsKey("friends"))
            {
                // Cleared before filling, so a refetch after a delete replaces the entries rather
                // than adding to them.
                FriendsList.Clear();
                ISFSArray friendsArray = dt.GetSFSArray("friends");
                for (int k = 0; k < friendsArray.Size();k++ )
                {
                    ISFSObject item = friendsArray.GetSFSObject(k);
                    UserFriends _userFriends = new UserFriends();
                    _userFriends.fuserinfo = item.GetSFSObject("fuserinfo");
                    _userFriends.cottagesList = item.GetSFSObject("cottagesList");
                    _userFriends.isSteal = item.GetBool("isSteal");
                    _userFriends.is_captured = item.GetInt("is_captured");
                    FriendsList.Add(_userFriends);
                }
                Debug.Log("FriendsList.Count:" + FriendsList.Count);
                // Rebuilds the wrap list from the friends_item prefab for FriendsList.Count
                // entries; each visible row is filled through UpdateReGenerateContents.
                UIResetWrapContent.ReGenerateContents<UserFriends>(mUIResetWrapContent.transform,Resources.Load("Prefabs/UI/item/friends_item") as GameObject,FriendsList,6,FriendsList.Count,UpdateReGenerateContents);
            }
            // Selecting the friend tab in code runs InitializeFriendLogPage, which sets the counts
            // used by the search panel too.
            OnSelectTabAction(buttons[1]);
        }
        else if (err == 2)//没有好友
        { 
            // Goes straight to the search panel. numOfFriends and max_friends_count keep their
            // last values, 0 if the log page has never been built.
            OnOpenFindFriendsAction(null);
        }
    }

    //更新页签--好友记录页
    void InitializeFriendLogPage()
    {
        // Only the friend log panel stays visible; the card panel and the search panel are hidden.
        friendsParent.gameObject.SetActive(true);
        fanpaiParent.gameObject.SetActive(false);
        friendsearchParent.gameObject.SetActive(false);

        Transform button_fankan = friendsParent.Find("Button_fankan");
        button_fankan.gameObject.SetActive(true);

        Transform Button_searchfriend = friendsParent.Find("Button_searchfriend");
        Button_searchfriend.gameObject.SetActive(true);
        // Assigned with = rather than +=, so rebuilding the page never stacks more than one
        // handler.
        UIEventListener.Get(Button_searchfriend.gameObject).onClick = OnOpenFindFriendsAction;
        UILabel label_renshunumber = Button_searchfriend.Find("Label_renshunumber").GetComponent<UILabel>();
        numOfFriends = FriendsList.Count;

        int vipLevel = GlobalData.userInfo.vip_lv;
        // The VIP table key is the player's VIP level plus "_1", for example level 3 gives "3_1";
        // the cast assumes that entry exists.
        VipLevel level = (VipLevel)GlobalData.viplevelList[vipLevel + "_1"];
        // Stored in a field because OnOpenFindFriendsAction shows the same limit later.
        max_friends_count = level.max_friends_count;
        // With 4 friends and a limit of 20 the label reads "4/20".
        label_renshunumber.text = numOfFriends + "/" + max_friends_count;

        // Publishes the friend count to GlobalData for other code that reads it.
        GlobalData.friendsCount = numOfFriends;

        friendsItemParent.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }


    void UpdateReGenerateContents(GameObject item, int wrapIndex, int realIndex)
    {
        int count = FriendsList.Count;
        // Maps the wrap list's realIndex to a list index as count minus realIndex. With 5 friends,
        // realIndex 2 gives index 3, so rows run from the end of FriendsList back toward the
        // start.
        int num = count - realIndex;
        UserFriends fl = FriendsList[num];
        UpdateList(item, num, fl);
    }

    /// <summary>
    /// Fills one recycled row object for friend fl: name, level, the steal/state button and three
    /// resource totals that could be taken from the friend's cottages. The parameter i is not read.
    /// </summary>
    void UpdateList(GameObject item,int i,UserFriends fl)
    {
        UILabel label_name = item.transform.Find("Label_name1").GetComponent<UILabel>();
        label_name.text = fl.fuserinfo.GetUtfString("user_name");

        UILabel label_lv = item.transform.Find("Label_number").GetComponent<UILabel>();
        label_lv.text = fl.fuserinfo.GetInt("level").ToString();

        UILabel l_num1 = item.transform.Find("Label_num1").GetComponent<UILabel>();
        UILabel l_num2 = item.transform.Find("Label_num2").GetComponent<UILabel>();
        UILabel l_num3 = item.transform.Find("Label_num3").GetComponent<UILabel>();

        Transform button_yingjiu = item.transform.Find("Button_yingjiu");
        UILabel label_qiequ = button_yingjiu.Find("Label_qiequ").GetComponent<UILabel>();
        UILabel label_yingjiu = button_yingjiu.Find("Label_yingjiu").GetComponent<UILabel>();
        // The same row object is refilled for different friends. The button colour and its click
        // handler are reset first, so one friend's state never shows on another row.
        ControlFight.mControlFight.SetColor(button_yingjiu.gameObject, true);// 设非灰色
        UIEventListener.Get(button_yingjiu.gameObject).onClick = null;

        Transform button_juejiao = item.transform.Find("Button_juejiao");//删除按钮!
        // The delete handler reads the friend back from this Data field when the button is
        // clicked.
        button_juejiao.GetComponent<UIButton>().Data = fl; //存数据
        button_juejiao.gameObject.SetActive(true);
        UIEventListener.Get(button_juejiao.gameObject).onClick = OnDeleteFriendsAction;

        if (fl.is_captured == 0)//自己在被俘虏状态不能偷取资源
        {
            label_qiequ.gameObject.SetActive(true);
            label_yingjiu.gameObject.SetActive(false);
            // isSteal true wires the button to the steal request. isSteal false shows the stolen
            // text, greys the button and leaves its click handler null from the reset above.
            if (fl.isSteal)
            {
                label_qiequ.text = Helper.GetLocalizationValue("friend_steal");
                button_yingjiu.GetComponent<UIButton>().Data = fl;
                button_yingjiu.gameObject.SetActive(true);
                UIEventListener.Get(button_yingjiu.gameObject).onClick = OnOpenStealFriendsAction;
            }
            else
            {
                label_qiequ.text = Helper.GetLocalizationValue("friend_stolen");
                ControlFight.mControlFight.SetColor(button_yingjiu.gameObject, false);
            }
        }
        else
        {
            // With is_captured not 0, the Label_yingjiu label is shown and the button keeps no
            // click handler.
            label_qiequ.gameObject.SetActive(false);
            label_yingjiu.gameObject.SetActive(true);
        }

        //更新框农庄数据
        List<UserCottage> userCottagesList = new List<UserCottage>();
        ISFSObject cottagesList = SFSObject.NewInstance();
        // Helper.UpdateList reads the list from a container by key, so the friend's cottage object
        // is wrapped under "cottagesList" in a new SFSObject first.
        cottagesList.PutSFSObject("cottagesList", fl.cottagesList);
        Helper.UpdateList(cottagesList, "cottagesList", userCottagesList);

        //更新框可洗数字和类型
        int l_num2_count = 0;
        int l_num1_count = 0;
        int l_num3_count = 0;
        if (userCottagesList.Count > 0)
        {
            foreach (UserCottage cl in userCottagesList)
            {
                // Building data is looked up by cottage type and level joined with "_", for
                // example type 2 level 5 gives "2_5".
                Building buildingDate = (Building)GlobalData.BuildingList[cl.type + "_" + cl.level];
                int[] cottage_skill = new int[] { cl.cottage_skill_1, cl.cottage_skill_2, cl.cottage_skill_3, cl.cottage_skill_4, cl.cottage_skill_5 };

                // Each cottage makes two resources, and each is added to a total by its name:
                // Wheat to l_num2, Silver to l_num1 and Morale to l_num3. Any other name adds
                // nothing.
                if (buildingDate.produce_resource_1.Equals("Wheat"))
                {
                    // Only the amount above the protected share counts. With res_1_num 500 and
                    // protect 200, 300 is added; with protect at or above the amount, nothing is
                    // added.
                    int protect = Helper.GetCottageprotect(cottage_skill, 1, buildingDate);
                    if (protect < cl.res_1_num)
                    {
                        l_num2_count += cl.res_1_num - protect;
                    }
                }
                else if (buildingDate.produce_resource_1.Equals("Silver"))
                {
                    int protect = Helper.GetCottageprotect(cottage_skill, 1, buildingDate);
                    if (protect < cl.res_1_num)
                    {
                        l_num1_count += cl.res_1_num - protect;
                    }
                }
                else if (buildingDate.produce_resource_1.Equals("Morale"))
                {
                    int protect = Helper.GetCottageprotect(cottage_skill, 1, buildingDate);
                    if (protect < cl.res_1_num)
                    {
                        l_num3_count += cl.res_1_num - protect;
                    }
                }
                // Same rule for the second resource slot, with slot index 2 passed to
                // GetCottageprotect.
                if (buildingDate.produce_resource_2.Equals("Wheat"))
                {
                    int protect = Helper.GetCottageprotect(cottage_skill, 2, buildingDate);
                    if (protect < cl.res_2_num)
                    {
                        l_num2_count += cl.res_2_num - protect;
                    }
                }
                else if (buildingDate.produce_resource_2.Equals("Silver"))
                {
                    int protect = Helper.GetCottageprotect(cottage_skill, 2, buildingDate);
                    if (protect < cl.res_2_num)
                    {
                        l_num1_count += cl.res_2_num - protect;
                    }
                }
                else if (buildingDate.produce_resource_2.Equals("Morale"))
                {
                    int protect = Helper.GetCottageprotect(cottage_skill, 2, buildingDate);
                    if (protect < cl.res_2_num)
                    {
                        l_num3_count += cl.res_2_num - protect;
                    }
                }
            }
        }
        else
        {
            // A friend with no cottages who can still be stolen from gets the empty-steal text
            // instead of the steal text.
            if (fl.is_captured == 0 && fl.isSteal)
            {
                label_qiequ.text = Helper.GetLocalizationValue("friend_steal_empty");
            }
        }

        l_num1.text = l_num1_count.ToString();
        l_num2.text = l_num2_count.ToString();
        l_num3.text = l_num3_count.ToString();

        // Turning the row off and on again runs the OnDisable and OnEnable handlers of its
        // components after the labels change.
        item.gameObject.SetActive(false);
        item.gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the row as stolen and greys it at once, before the server answers. The friend id is
    /// kept in uid so StealFriendback can update FriendsList.
    /// </summary>
    void OnOpenStealFriendsAction(GameObject sender)
    {
        // Label_qiequ is looked up as a direct child of the clicked button.
        sender.transform.Find("Label_qiequ").GetComponent<UILabel>().text = Helper.GetLocalizationValue("friend_stolen");
        ControlFight.mControlFight.SetColor(sender, false);
        UIButton btn = sender.GetComponent<UIButton>();
        UserFriends fl = (UserFriends)btn.Data;
        ISFSObject obj = new SFSObject();
        uid = fl.fuserinfo.GetInt("id");
        obj.PutInt("uid", fl.fuserinfo.GetInt("id"));
        // Sends the player's attack value from Helper.getfinalAp with the friend's id.
        obj.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(obj, Comands.stealfriend,true,StealFriendback);
    }
    public void StealFriendback(ISFSObject dt)
    {
        int err = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + err);
        if(err == 0)
        {
            // Only the cached entry changes; the row itself was already changed by the click
            // handler.
            sFriendback(uid, false);
            // Opens the card panel with its result parts hidden; they appear only after a card is
            // picked in OnClickStealAction.
            fanpaiParent.gameObject.SetActive(true);
            Transform fanpai = fanpaiParent.Find("fanpai").GetComponent<Transform>();
            Transform btn_sharelvquSuccess = fanpai.Find("Button_shouqu").GetComponent<Transform>();
            btn_sharelvquSuccess.gameObject.SetActive(false);
            Transform huode = fanpaiParent.Find("huode").GetComponent<Transform>();
            huode.gameObject.SetActive(false);
            Transform Label_huode = fanpaiParent.Find("Label_huode").GetComponent<Transform>();
            Label_huode.gameObject.SetActive(false);
            Transform Label_number = fanpaiParent.Find("Label_number").GetComponent<Transform>();
            Label_number.gameObject.SetActive(false);
            Transform Label_tixing = fanpaiParent.Find("Label_tixing").GetComponent<Transform>();
            Label_tixing.gameObject.SetActive(false);

            int rndType = dt.GetInt("rndType");
            int percentIndex = dt.GetInt("percentIndex");
            int result = dt.GetInt("result");

            // rndType selects which resource total is replaced by the server's new value: 0 wheat,
            // 1 silver, 2 morale. Other values change none.
            if (rndType == 0)
            {
                GlobalData.userInfo.wheat_count = dt.GetInt("player_Wheat");
            }
            else if (rndType == 1)
            {
                GlobalData.userInfo.silver_count = dt.GetInt("player_Silver");
            }
            else if (rndType == 2)
            {
                GlobalData.userInfo.shiqi_count = dt.GetInt("player_Morale");
            }

            Transform btn_you = fanpai.Find("you").GetComponent<Transform>();
            // Each of the three cards holds the same reply as Data, so whichever card is clicked
            // shows the same result.
            btn_you.GetComponent<UIButton>().Data = dt;
            btn_you.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            btn_you.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);
            Transform btn_zhong = fanpai.Find("zhong").GetComponent<Transform>();
            btn_zhong.GetComponent<UIButton>().Data = dt;
            btn_zhong.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            btn_zhong.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);
            Transform btn_zuo = fanpai.Find("zuo").GetComponent<Transform>();
            btn_zuo.GetComponent<UIButton>().Data = dt;
            btn_zuo.Find("beimian").GetComponent<Transform>().gameObject.SetActive(true);
            btn_zuo.Find("zhengmian").GetComponent<Transform>().gameObject.SetActive(false);
            ControlFight.mControlFight.SetColor(btn_you.gameObject, true);// 设非灰色
            ControlFight.mControlFight.SetColor(btn_zhong.gameObject, true);// 设非灰色
            ControlFight.mControlFight.SetColor(btn_zuo.gameObject, true);// 设非灰色
            // Rotation is reset to zero so RotaCard starts each flip from 0 degrees.
            btn_you.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            btn_zhong.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            btn_zuo.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // The three cards share one click handler, and it reads everything from the sender's
            // Data.
            UIEventListener.Get(btn_you.gameObject).onClick = OnClickStealAction;
            UIEventListener.Get(btn_zhong.gameObject).onClick = OnClickStealAction;
            UIEventListener.Get(btn_zuo.gameObject).onClick = OnClickStealAction;
        }
        else if (err == 2)
        {
            // Error codes 2 to 5 each show their own toast; any other non-zero code shows nothing.
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }
        else if (err == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_6"));
        }
        else if(err == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_7"));
        }
        else if(err == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_8"));
        }
    }

    /// <summary>
    /// Flips the clicked card and fills both the card front and the result panel from the steal
    /// reply stored on it. The other two cards are greyed out at the end.
    /// </summary>
    void OnClickStealAction(GameObject sender)
    {
        UIButton btn = sender.GetComponent<UIButton>();
        ISFSObject cl = (ISFSObject)btn.Data;
        Debug.Log("ssss");
        Transform zhengmian = sender.transform.Find("zhengmian").GetComponent<Transform>();
        StartCoroutine(RotaCard(sender, zhengmian.gameObject));

        Transform fanpai = fanpaiParent.Find("fanpai").GetComponent<Transform>();
        Transform btn_sharelvquSuccess = fanpai.Find("Button_shouqu").GetComponent<Transform>();
        btn_sharelvquSuccess.gameObject.SetActive(true);
        Transform huode = fanpaiParent.Find("huode").GetComponent<Transform>();
        huode.gameObject.SetActive(true);
        // All three icons on the panel and on the card front are hidden first; only the one
        // matching rndType is turned on below.
        Transform huode0 = huode.Find("0_liangcao").GetComponent<Transform>();
        huode0.gameObject.SetActive(false);
        Transform huode1 = huode.Find("1_shiqi").GetComponent<Transform>();
        huode1.gameObject.SetActive(false);
        Transform huode2 = huode.Find("2_yinding").GetComponent<Transform>();
        huode2.gameObject.SetActive(false);
        zhengmian.Find("0_liangcao").GetComponent<Transform>().gameObject.SetActive(false);
        zhengmian.Find("1_shiqi").GetComponent<Transform>().gameObject.SetActive(false);
        zhengmian.Find("2_yinding").GetComponent<Transform>().gameObject.SetActive(false);

        Transform Label_huode = fanpaiParent.Find("Label_huode").GetComponent<Transform>();
        Label_huode.gameObject.SetActive(true);
        UILabel Label_number = fanpaiParent.Find("Label_number").GetComponent<UILabel>();
        Label_number.gameObject.SetActive(true);
        // result from the reply is shown as the gained amount.
        Label_number.text = cl.GetInt("result").ToString();

        int percentIndex = cl.GetInt("percentIndex");
        int str = 0;
        // percentIndex 0 shows 5%, 1 shows 10%, and any other value, negative ones included, shows
        // 20%.
        if (percentIndex == 0)
        {
            str = 5;
        }
        else if (percentIndex == 1)
        {
            str = 10;
        }
        else
        {
            str = 20;
        }
        UILabel Label_tixing = (UILabel)sender.transform.Find("zhengmian/Label_number").GetComponent<UILabel>();
        Label_tixing.text = str + "%";

        // Child name prefixes do not follow rndType: rndType 1 shows the "2_yinding" children and
        // rndType 2 the "1_shiqi" children.
        int i = cl.GetInt("rndType");
        if (i == 0)
        {
            huode0.gameObject.SetActive(true);
            zhengmian.Find("0_liangcao").GetComponent<Transform>().gameObject.SetActive(true);
        }
        else if (i == 1)
        {
            huode2.gameObject.SetActive(true);
            zhengmian.Find("2_yinding").GetComponent<Transform>().gameObject.SetActive(true);
        }
        else if (i == 2)
        {
            huode1.gameObject.SetActive(true);
            zhengmian.Find("1_shiqi").GetComponent<Transform>().gameObject.SetActive(true);
        }
        // The collect button only closes the card panel; the friend list underneath is not
        // rebuilt.
        UIEventListener.Get(btn_sharelvquSuccess.gameObject).onClick = OnReturnToFriendsPageAction;

        Transform btn_you = fanpai.Find("you").GetComponent<Transform>();
        Transform btn_zhong = fanpai.Find("zhong").GetComponent<Transform>();
        Transform btn_zuo = fanpai.Find("zuo").GetComponent<Transform>();
        ControlFight.mControlFight.SetColor(btn_you.gameObject, false);
        ControlFight.mControlFight.SetColor(btn_zhong.gameObject, false);
        ControlFight.mControlFight.SetColor(btn_zuo.gameObject, false);
    }

    /// <summary>
    /// Turns card d about its y axis 10 degrees per fixed update until it reaches 180. From 0 that
    /// takes 18 steps, setting 10 through 180 degrees.
    /// </summary>
    IEnumerator RotaCard(GameObject d,GameObject obj)
    {
        int rota = 10;
        // The starting angle is read from the card; StealFriendback resets it to 0 before the
        // cards can be clicked.
        int y = Mathf.FloorToInt(d.transform.localEulerAngles.y);
        ControlFight.Log(y);
        int y1 = y;
        while (true)
        {
            // When the angle reaches 80, the front obj is shown and its sibling "beimian" is
            // hidden, so the face changes about halfway through the turn.
            if (y >= 80)
            {
                obj.gameObject.SetActive(true);
                obj.transform.parent.Find("beimian").gameObject.SetActive(false);
            }
            // The check comes before the step, so the last rotation set is 180 and the loop ends
            // on the next pass.
            if (y >= 180)
            {
                break;
            }

            y1 -= rota;
            y += rota;
            d.transform.localRotation = Quaternion.Euler(new Vector3 (0,y,0));

            yield return CommAnimation.WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Swaps the friend log panel for the search panel, wires its two buttons and at once asks for
    /// a matched list, so the panel is never shown empty waiting for a click. sender may be null.
    /// </summary>
    void OnOpenFindFriendsAction(GameObject sender)//按钮上的部分
    {
        friendsParent.gameObject.SetActive(false);
        friendsearchParent.gameObject.SetActive(true);

        Transform button_search = friendsearchParent.Find("Button_search").GetComponent<Transform>();
        Transform button_shuaxin = friendsearchParent.Find("Button_shuaxin").GetComponent<Transform>();

        button_search.gameObject.SetActive(true);
        button_shuaxin.gameObject.SetActive(true);

        UILabel label_renshunumber = friendsearchParent.Find("Button_shuaxin/Label_renshunumber").GetComponent<UILabel>();
        // Shows the count and limit saved when the log page was last built.
        label_renshunumber.text = numOfFriends + "/" + max_friends_count;

        UIEventListener.Get(button_search.gameObject).onClick = OnFindFriendAction;
        UIEventListener.Get(button_shuaxin.gameObject).onClick = OnMatchingFriendsAction;
        OnMatchingFriendsAction(null);
        Debug.Log("OnOpenFindFriendsAction!!!!!!");
    }
    void OnFindFriendAction(GameObject sender)
    {
        // Input that is empty after trimming spaces shows a toast and sends nothing.
        if (searchInput.text.Trim().Equals(string.Empty))
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_9"));//输入不能为空
        }
        else
        {
            ISFSObject obj = new SFSObject();
            obj.PutUtfString("suid", searchInput.text.Trim());
            // Search by the trimmed text and the matching request share MatchingFriendback, so
            // both fill the same list.
            NetworkManager.Instance.SendRequest(obj, Comands.findfriend, true, MatchingFriendback);
            Debug.Log("OnFindFriendAction!!!!!!");
        }
    }
    void OnMatchingFriendsAction(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.matchingfriend, true, MatchingFriendback);
        Debug.Log("OnMatchingFriendsAction!!!!!!");
    }

    /// <summary>
    /// Handles both the matching and the search reply. The input is cleared whatever the status.
    /// </summary>
    public void MatchingFriendback(ISFSObject dt)
    {
        int err = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + err);
        searchInput.text = string.Empty;
        if (err == 0)
        {
            ISFSArray findfriends = dt.GetSFSArray("findfriend_sfs");
            findfriendsItemParent.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

            // Existing rows are hidden rather than destroyed; UpdateFindFriendsList reuses them by
            // name.
            foreach (Transform item in findfriendsItemParent)
            {
                item.gameObject.SetActive(false);
            } 
            FindFriendsList = new List<FindFriends>();
            // With three results, rows "0", "1" and "2" are shown at y 0, -60 and -120. Rows left
            // over from a longer earlier result stay hidden.
            for (int k = 0; k < findfriends.Size(); k++)
            {
                ISFSObject fuserinfo = findfriends.GetSFSObject(k);
                FindFriends _findFriends = new FindFriends();
                _findFriends.fuserinfo = fuserinfo;
                FindFriendsList.Add(_findFriends);
            }
            if (FindFriendsList.Count > 0)
            {
                Debug.Log("FindFriendsList.Count=" + FindFriendsList.Count);
                findfriendsItemParent.parent.gameObject.SetActive(true);
                findfriendsItemParent.gameObject.SetActive(true);
                for (int i = 0, imax = FindFriendsList.Count; i < imax; i++)
                {
                    UpdateFindFriendsList(i, FindFriendsList[i]);
                }
            }
            else
            {
                // An empty list with status 0 shows the same toast as status 2.
                UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_10"));
            }
        }

        else if (err == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_10"));
        }
        else if (err == 3)//没有搜到
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_11"));
        }
    }
    void UpdateFindFriendsList(int i, FindFriends ff)
    {
        // Rows are named by their index, so the row for index i is reused if it exists and made
        // from the prefab only when missing.
        Transform item = findfriendsItemParent.Find(i + string.Empty);
        GameObject go = null;
        string path = "Prefabs/UI/item/friendsearch_item";

        if (item == null)
        {
            go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        }
        else
        {
            go = item.gameObject;
        }
        go.name = i + string.Empty;
        // Setting the parent through transform.parent keeps the world position, so scale and local
        // position are set right after.
        go.transform.parent = findfriendsItemParent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, -60 * i, 0); ;
        go.SetActive(true);

        UILabel label_name = go.transform.Find("Label_name").GetComponent<UILabel>();
        label_name.text = ff.fuserinfo.GetUtfString("user_name");

        UILabel label_lv = go.transform.Find("Label_number").GetComponent<UILabel>();
        label_lv.text = ff.fuserinfo.GetInt("level").ToString();

        UILabel label_zhuangtai_1 = go.transform.Find("zhuangtai/Label_furu").GetComponent<UILabel>();
        UILabel label_zhuangtai_2 = go.transform.Find("zhuangtai/Label_zhengchang").GetComponent<UILabel>();
        // is_captured 0 shows Label_zhengchang; any other value shows Label_furu.
        if (ff.fuserinfo.GetInt("is_captured") == 0)
        {
            label_zhuangtai_1.gameObject.SetActive(false);
            label_zhuangtai_2.gameObject.SetActive(true);
        }
        else
        {
            label_zhuangtai_1.gameObject.SetActive(true);
            label_zhuangtai_2.gameObject.SetActive(false);
        }

        Transform button_yaoqing = go.transform.Find("yaoqing/Button_yaoqing").GetComponent<Transform>();
        button_yaoqing.GetComponent<UIButton>().Data = ff;
        // Reused rows may still show the invited label from an earlier invite, so the button is
        // shown and the label hidden again.
        button_yaoqing.gameObject.SetActive(true);
        Transform label_yiyaoqing = go.transform.Find("yaoqing/Label_yiyaoqing").GetComponent<Transform>();
        label_yiyaoqing.gameObject.SetActive(false);
        UIEventListener.Get(button_yaoqing.gameObject).onClick = OnAddFriendsAction;

    }

    void OnAddFriendsAction(GameObject sender)
    {
        // The button is hidden and the invited label shown before the server answers;
        // AddFriendsback only shows a toast and does not undo this on error.
        sender.gameObject.SetActive(false);
        UILabel label_yiyaoqing = sender.transform.parent.Find("Label_yiyaoqing").GetComponent<UILabel>();
        label_yiyaoqing.gameObject.SetActive(true);
        UIButton btn = sender.GetComponent<UIButton>();
        FindFriends fl = (FindFriends)btn.Data;
        ISFSObject obj = new SFSObject();
        obj.PutInt("uid",fl.fuserinfo.GetInt("id"));
        obj.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(obj,Comands.addfriend,true,AddFriendsback);
    }
    /// <summary>
    /// Status 0, 2 and 3 each show a toast; any other status shows nothing.
    /// </summary>
    public void AddFriendsback(ISFSObject dt)
    {
        int err = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + err);
        if(err == 0)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_12"));

        }else if(err == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }else if(err == 3) //好友数量已达上限
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
        }
    }

    /// <summary>
    /// Saves the friend's id in friend_uid and opens the confirm box. OnDeleteAction reads that id
    /// if the player confirms.
    /// </summary>
    void OnDeleteFriendsAction(GameObject sender) {
        TipBox.gameObject.SetActive(true);
        UIButton btn = sender.GetComponent<UIButton>();
        UserFriends fl = (UserFriends)btn.Data;
        friend_uid = fl.fuserinfo.GetInt("id");
        UIEventListener.Get(TipBox.transform.Find("Close").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
        UIEventListener.Get(TipBox.transform.Find("3/CancelButton").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
        // Handlers are assigned with =, so opening the box many times still sends only one request
        // per confirm.
        UIEventListener.Get(TipBox.transform.Find("3/SureButton").GetComponent<Transform>().gameObject).onClick = OnDeleteAction;
    }
    public void deleteFriendback(ISFSObject dt)
    {
        int err = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + err);
        if(err == 0)
        {
            // After a delete, the whole friend list is fetched again and rebuilt through
            // HandleFriend.
            Initialize();

        }
        else if (err == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_5"));
        }
    }
    /// <summary>
    /// Holds the id of the friend last chosen for deletion, from OnDeleteFriendsAction until
    /// OnDeleteAction.
    /// </summary>
    private int friend_uid;
    void OnDeleteAction(GameObject sender)
    {
        ISFSObject obj = new SFSObject();
        obj.PutInt("uid",friend_uid);
        obj.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(obj, Comands.deletefriend, true, deleteFriendback);
        //删除好友
        TipBox.gameObject.SetActive(false);
    }
    void OnCloseAction(GameObject sender)
    {
        TipBox.gameObject.SetActive(false);
    }

    void OnReturnToFriendsPageAction(GameObject sender)
    {
        fanpaiParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only buttons[1] rebuilds a panel. For buttons[2], curTab is set to Furu and nothing else
    /// changes; any other sender is ignored.
    /// </summary>
    void OnSelectTabAction(GameObject sender)
    {
        if (sender == buttons[1])//好友记录
        {
            curTab = MsgTab.Frieneds;
            InitializeFriendLogPage();
        }
        else if (sender == buttons[2])//复仇
        {
            if (curTab != MsgTab.Furu)
            {
                curTab = MsgTab.Furu;
            }
        }
    }

    void OnReturnAction(GameObject sender)
    {
        //关闭自己
        CloseCurrentPage(false, Config.IsDestroy);
        //开启主城Page
        MainPageUI pageUi = (MainPageUI)OpenFunctionPage(Tags.mainPage);
        pageUi.Initialize();
    }

    /// <summary>
    /// Friend id from the last steal click, read by StealFriendback to update that friend's entry.
    /// </summary>
    int uid;
    Transform TipBox;
    /// <summary>
    /// Set from the VIP table in InitializeFriendLogPage and shown on both the log and search
    /// panels.
    /// </summary>
    public int max_friends_count;

    //更新好友列表里抄夺取后是否还能再夺取
    public void sFriendback(int uid,bool isSteal)
    {
        // Linear search by id; only the first match is changed, and an unknown id changes nothing.
        for (int i = 0; i < FriendsList.Count; i++)
        {
            if(FriendsList[i].fuserinfo.GetInt("id") == uid)
            {
                FriendsList[i].isSteal = isSteal;
                break;
            }
        }
        
    }
}
