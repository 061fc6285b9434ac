/*
 * Runs the VIP screen. Initialize reads the player's level and spending from GlobalData, fills the
 * progress bar toward the next level, sets the free special bag button, and builds or reuses one
 * row for each level from 1 to 9 with its perks, gift contents and buy state. Button handlers send
 * SmartFox requests through NetworkManager. The matching Handle callbacks read sync_error, update
 * GlobalData and show a result box or a toast. Initialize must run before any handler, because it
 * caches the close button, the tip boxes, the special bag button and the row table.
 */
using System;
using UnityEngine;
using Sfs2X.Entities.Data;

public class VipPage : BaseUI {

    private Transform mClickBack;
    private Transform mGetFreeSpecialBagClick;
    /// <summary>
    /// Table holding the per-level rows; it is set in Initialize and read by the claim and buy
    /// handlers to mark a row as taken.
    /// </summary>
    private Transform mVipPrivilege;
    /// <summary>
    /// Result box for VIP bag claims and purchases; TipBox1 plays the same role for the free
    /// special bag.
    /// </summary>
    private Transform TipBox;
    private Transform TipBox1;

    /// <summary>
    /// Player VIP level copied in Initialize; it decides which rows start expanded and which buy
    /// buttons are greyed.
    /// </summary>
    private int mViplevel;


    private GameObject payBtn;

    protected override void Awake()
    {
        base.Awake();
        payBtn = thisTrans.Find("Centre/PayButton").gameObject;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(payBtn).onClick += OnGotoRechargeAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Assigning null clears every click handler on the pay button, not only the one added in
        // OnEnable.
        UIEventListener.Get(payBtn).onClick = null;
    }

    //界面显示的时候刷新UI界面信息
    public override void Initialize()
    {
        base.Initialize();

        mClickBack = base.transform.Find("Centre/Button_close");

        TipBox = base.transform.Find("VipTipBox");
        TipBox1 = base.transform.Find("VipTipBox1");

        // Assigned with = rather than +=, so calling Initialize again replaces the handler instead
        // of adding a second one.
        UIEventListener.Get(mClickBack.gameObject).onClick = OnReturnAction;

        mViplevel = GlobalData.userInfo.vip_lv;

        thisTrans.Find("Centre/boxs/vip/vip").gameObject.GetComponent<UILabel>().text = "VIP"+mViplevel;

        VipLevel uservLv = (VipLevel)GlobalData.viplevelList[mViplevel + "_1"];
        VipLevel vipLv = (VipLevel)GlobalData.viplevelList[mViplevel + "_1"];
        // Below level 9 the target is the next level's row, so level 4 uses "5_1". At level 9 the
        // target stays on the current row, and the bar compares spending with level 9's own gold.
        if (mViplevel < 9)
        {
            vipLv =(VipLevel)GlobalData.viplevelList[(mViplevel +1)+ "_1"];
        }
        int mTotalTopPowerScore = vipLv.gold;
        int mCurTopPowerScore = GlobalData.userInfo.expendamount;
        UISlider proGress = thisTrans.Find("Centre/boxs/vip/Progress Bar").GetComponent<UISlider>();
        UILabel turnLabel = proGress.transform.Find("Label").GetComponent<UILabel>();
        turnLabel.text = mCurTopPowerScore + "/" + mTotalTopPowerScore;
        // Both values are ints, so multiplying by 1.0f makes the division a float one; 300 spent
        // of 500 gives 0.6.
        proGress.sliderValue = (mCurTopPowerScore * 1.0f / mTotalTopPowerScore * 1.0f);
        if (mViplevel < 9)
        {

            // Shows the amount still needed, such as 500 - 300 = 200, followed by the target level
            // number.
            thisTrans.Find("Centre/boxs/vip/explain").gameObject.GetComponent<UILabel>().text = (mTotalTopPowerScore - mCurTopPowerScore) + "，你将成为VIP" + vipLv.level;
        }
        else
        {
            // At level 9 there is no next level, so the remaining-amount text and the gold node
            // are hidden and a localized message shows instead.
            thisTrans.Find("Centre/boxs/vip/explain").GetComponent<Transform>().gameObject.SetActive(false);
            thisTrans.Find("Centre/boxs/vip/gold").GetComponent<Transform>().gameObject.SetActive(false);
            thisTrans.Find("Centre/boxs/vip/explain0").gameObject.GetComponent<UILabel>().text = Helper.GetLocalizationValue("vip_1");
        }
        mGetFreeSpecialBagClick = thisTrans.Find("Centre/button_vip");
        Transform mGetFreeSpecialBagClick_dis = thisTrans.Find("Centre/button_vip_dis");

        #region 初始化免费领取特惠资源礼包
        // The live claim button shows only when the bag is unclaimed and the VIP level is above 0;
        // otherwise its disabled copy shows.
        if (GlobalData.userInfo.free_special_bag_is_get==0&&GlobalData.userInfo.vip_lv>0)
        {
            mGetFreeSpecialBagClick.gameObject.SetActive(true);
            mGetFreeSpecialBagClick_dis.gameObject.SetActive(false);

        }
        else
        {
            mGetFreeSpecialBagClick.gameObject.SetActive(false);
            mGetFreeSpecialBagClick_dis.gameObject.SetActive(true);
        }
        // The handler is attached even while the live button is hidden, so it can only fire once
        // that button is shown.
        UIEventListener.Get(mGetFreeSpecialBagClick.gameObject).onClick = OnGetFreeSpecialBagAction;
        mVipPrivilege = thisTrans.Find("Centre/tequan/scrollview/Table");
        Debug.Log("mVipPrivilege" + mVipPrivilege);
        // Bought flags indexed by level number, where 0 means not bought; the loop below uses them
        // to choose between draw and alreadydraw.
        int[] mVipPrivileges = new int[] {GlobalData.userInfo.vipbag_0_is_get,
            GlobalData.userInfo.vipbag_1_is_get, 
            GlobalData.userInfo.vipbag_2_is_get, 
            GlobalData.userInfo.vipbag_3_is_get, 
            GlobalData.userInfo.vipbag_4_is_get, 
            GlobalData.userInfo.vipbag_5_is_get, 
            GlobalData.userInfo.vipbag_6_is_get, 
            GlobalData.userInfo.vipbag_7_is_get, 
            GlobalData.userInfo.vipbag_8_is_get,
            GlobalData.userInfo.vipbag_9_is_get};
        // Scrolls the list back to its start before the rows are refreshed.
        mVipPrivilege.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        for (int i = 1; i < 10; i++)
        {
            // Rows are named by level number, so an existing row is reused and only a missing one
            // is created from the vip_item prefab. This keeps repeated Initialize calls from
            // adding duplicate rows.
            Transform vipbagTransf = mVipPrivilege.transform.Find(i+"");
            GameObject vipbag = null;
            if (vipbagTransf == null)
            {
                vipbag = Instantiate(Resources.Load("Prefabs/UI/item/vip_item")) as GameObject;
            }
            else
            {
                vipbag = vipbagTransf.gameObject;
            }
            vipbag.name = i+"";
            // Parented under the table with unit scale, so a newly created prefab matches the
            // table's scale.
            vipbag.transform.parent = mVipPrivilege;
            vipbag.transform.localScale = Vector3.one;
            vipbag.SetActive(true);
            vipbag.transform.Find("label").GetComponent<UILabel>().text = i + "";

            VipLevel tmpIp = (VipLevel)GlobalData.viplevelList[i + "_1"];

            // The table is repositioned on each pass, so it lays out each row as the row is added
            // or refreshed.
            vipbag.transform.parent.GetComponent<UITable>().Reposition();
            // The current level and the next one start expanded; at level 3, rows 3 and 4 open and
            // the rest collapse. OnVipPrivilegeAction later reads print_3's active state as the
            // expanded flag.
            if (i == mViplevel || i == mViplevel + 1)
            {
                vipbag.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(true);
                vipbag.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(true);
            }
            else
            {
                vipbag.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(false);
                vipbag.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(false);
            }
            // Clicking print_2 toggles this row's details open or closed.
            UIEventListener.Get(vipbag.transform.Find("print_2").GetComponent<Transform>().gameObject).onClick = OnVipPrivilegeAction;
            vipbag.transform.Find("draw/Label").GetComponent<UILabel>().text = tmpIp.vipbag_gold.ToString();
            if (mVipPrivileges[i] == 0)
            {
                vipbag.transform.Find("draw").GetComponent<Transform>().gameObject.SetActive(true);
                vipbag.transform.Find("alreadydraw").GetComponent<Transform>().gameObject.SetActive(false);
                // The buy handler takes the level from this button's parent name, which is the row
                // name set above.
                UIEventListener.Get(vipbag.transform.Find("draw").GetComponent<Transform>().gameObject).onClick = OnBuyVipBagAction;
                // Levels above the player's get SetColor false and the other_26 sprite, but they
                // still keep the click handler. Levels up to the player's get SetColor true and
                // the other_2 sprite.
                if (i > mViplevel)
                {
                    ControlFight.mControlFight.SetColor(vipbag.transform.Find("draw").GetComponent<Transform>().gameObject, false);
                    vipbag.transform.Find("draw/Background").GetComponent<UISprite>().spriteName = "other_26";
                }
                else
                {
                    ControlFight.mControlFight.SetColor(vipbag.transform.Find("draw").GetComponent<Transform>().gameObject, true);
                    vipbag.transform.Find("draw/Background").GetComponent<UISprite>().spriteName = "other_2";
                }
                    
            }
            else
            {
                vipbag.transform.Find("draw").GetComponent<Transform>().gameObject.SetActive(false);
                vipbag.transform.Find("alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);
            }
            // Same split as the perk text: each '-' separated piece goes into the Content child
            // named j+1.
            string[] vip1contin =Helper.GetLocalizationValue(tmpIp.content_key).Split('-');
            Transform Content = vipbag.transform.Find("Content").GetComponent<Transform>();
            foreach(Transform chl in Content)
            {
                chl.gameObject.SetActive(false);
            }
            for (int j = 0; j < vip1contin.Length; j++)
            {
                

                Transform contentchl = Content.Find((j + 1) + "").GetComponent<Transform>();
                contentchl.gameObject.SetActive(true);

                contentchl.Find("1").GetComponent<UILabel>().text = vip1contin[j];


            }

            // The gift is looked up by the level's vipbag_id as a string. Up to three items fill
            // reward slots 0 to 2, and each slot shows only if its id is above 0.
            Gift giftInfo = (Gift)GlobalData.giftList[tmpIp.vipbag_id.ToString()];
            Transform vipbaguigrid = vipbag.transform.Find("reward/uigrid");
            // All slots are hidden first, so a slot from an earlier fill doesn't linger when this
            // gift has fewer items.
            foreach (Transform chl in vipbaguigrid)
            {
                chl.gameObject.SetActive(false);
            }
            if (giftInfo.thing_1_id > 0)
            {
                UpdateGiftThingItem(vipbaguigrid.Find("0").GetComponent<Transform>(), giftInfo.thing_1_id, giftInfo.thing_1_type, giftInfo.thing_1_num);
                vipbaguigrid.Find("0").GetComponent<Transform>().gameObject.SetActive(true);
            }
            if (giftInfo.thing_2_id > 0)
            {
                UpdateGiftThingItem(vipbaguigrid.Find("1").GetComponent<Transform>(), giftInfo.thing_2_id, giftInfo.thing_2_type, giftInfo.thing_2_num);
                vipbaguigrid.Find("1").GetComponent<Transform>().gameObject.SetActive(true);
            }
            if (giftInfo.thing_3_id > 0)
            {
                UpdateGiftThingItem(vipbaguigrid.Find("2").GetComponent<Transform>(), giftInfo.thing_3_id, giftInfo.thing_3_type, giftInfo.thing_3_num);
                vipbaguigrid.Find("2").GetComponent<Transform>().gameObject.SetActive(true);
            }
           
        }
        #endregion

    }

    /// <summary>
    /// Fills one reward slot by type, keyed by id as a string: 0 is an ItemList entry, 1 is a
    /// csvTable hero row and 2 is an equipment entry. Any other type leaves the slot untouched.
    /// </summary>
    private void UpdateGiftThingItem(Transform giftItem, int id, int type, int num)
    {
        if (type == 0)
        {
            Item item = (Item)GlobalData.ItemList[id.ToString()];
            if (item == null)
            {
                Debug.Log(id);
            }
            UpdateBagItem(giftItem, item, num, false);
        }
        else if (type == 1)
        {
            CsvData hero = (CsvData)GlobalData.csvTable[id.ToString()];
            UpdateHeroItems(giftItem, hero, false);

        }
        else if (type == 2)
        {
            Equipment equipment = (Equipment)GlobalData.equipmentList[id.ToString()];
           
            UpdateEquipItems(giftItem, equipment, false);
        }
    }

    /// <summary>
    /// Reply to the free special bag request. On code 0 it marks the bag claimed, shows TipBox1
    /// with each returned item and how many were gained, and swaps the claim button for its
    /// disabled copy. Codes 2 and 3 show toasts only.
    /// </summary>
    void HandleGetFreeSpecialBag(ISFSObject dt)
    {
        int code = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + code);
        if (code == 0)
        {
            //更新免费领取特惠资源礼包的状态以及更新玩家背包信息
            GlobalData.userInfo.free_special_bag_is_get = 1;
            TipBox1.gameObject.SetActive(true);
            TipBox1.transform.Find("tequan/label").gameObject.SetActive(false);
            TipBox1.transform.Find("tequan/label_1").gameObject.SetActive(false);
            UIEventListener.Get(TipBox1.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            Transform temGiftSpendItemContents = TipBox1.transform.Find("tequan/item").GetComponent<Transform>();
            
            UserInfo userInfo1 = GlobalData.userInfo;

            // The trial note shows only while the trial level is above the real level and the
            // trial end time is still later than the current time.
            if (userInfo1.experience_vip_lv > userInfo1.vip_lv && userInfo1.experience_vip_time > Helper.GetCurrentTime())
            {
                Transform viptestTrans = TipBox1.transform.Find("info").GetComponent<Transform>();
                viptestTrans.Find("Child").GetComponent<UILabel>().text = "您当前处于VIP" + userInfo1.experience_vip_lv + "试用状态";
                viptestTrans.gameObject.SetActive(true);
            }
            else
            {
                TipBox1.transform.Find("info").GetComponent<Transform>().gameObject.SetActive(false);
            }
            foreach (Transform chl in temGiftSpendItemContents)
            {
                chl.gameObject.SetActive(false);
            }
            ISFSArray itemList = dt.GetSFSArray("items");
            // Each returned entry carries the item's new total. A bag entry with the same id is
            // overwritten and the shown gain is new minus old, so 12 now against 10 held shows 2.
            // A new entry is appended and shows its full count.
            for (int i = 0; i < itemList.Size(); i++)
            {
                ISFSObject item = itemList.GetSFSObject(i);
                UserBag bagItem = new UserBag(item);

                UserBag oldItem = null;
                int changeNum = 0;
                foreach (UserBag userBag in GlobalData.userBagList)
                {
                    if (userBag.id == bagItem.id)
                    {
                        changeNum = bagItem.num - userBag.num;
                        oldItem = userBag;
                        userBag.CopyFrom(bagItem);
                        break;
                    }
                }
                if (oldItem == null)
                {
                    GlobalData.userBagList.Add(bagItem);
                    changeNum = bagItem.num;
                }

                // Returned items go into slots named 0, 1, 2 and so on, so TipBox1 needs at least
                // as many slots as the server sends.
                UpdateBagItem(temGiftSpendItemContents.Find(i + "").GetComponent<Transform>(), bagItem.item, changeNum, false);

            }
            Transform mGetFreeSpecialBagClick_dis = thisTrans.Find("Centre/button_vip_dis");
            mGetFreeSpecialBagClick.gameObject.SetActive(false);
            mGetFreeSpecialBagClick_dis.gameObject.SetActive(true);

        }
        else if (code == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_4"));
        }
        else if (code == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
            // Reassigns the claim handler, replacing any earlier one, so the player can try again.
            UIEventListener.Get(mGetFreeSpecialBagClick.gameObject).onClick = OnGetFreeSpecialBagAction;
        }
    }

    /// <summary>
    /// Reply to the free fragment request; only codes 2 and 3 lead to a toast.
    /// </summary>
    void HandleGetFreeFragment(ISFSObject dt)
    {
        int code = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + code);
        if (code == 0)
        {

        }
        else if (code == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_4"));
        }
        else if (code == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_5"));
        }
    }

    /// <summary>
    /// Reply to a free VIP bag claim. On success, baglevel from the reply picks which free flag
    /// UpdateVipbag sets and which row switches to its claimed state; this handler adds nothing to
    /// the bag.
    /// </summary>
    void HandleGetFreeVipBag(ISFSObject dt)
    {
        int code = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + code);
        if (code == 0)
        {
            TipBox.gameObject.SetActive(true);
            TipBox.transform.Find("tequan/label").gameObject.SetActive(false);
            TipBox.transform.Find("tequan/label_1").gameObject.SetActive(false);
            UIEventListener.Get(TipBox.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;
            int baglevel2 = dt.GetInt("baglevel");
            UpdateVipbag(baglevel2);
            mVipPrivilege.transform.Find("" + baglevel2 + "/draw").GetComponent<Transform>().gameObject.SetActive(false);
            mVipPrivilege.transform.Find("" + baglevel2 + "/alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);
        }
        else if (code == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (code == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_3"));
        }
    }

    /// <summary>
    /// Reply to a VIP bag purchase. On code 0 it shows the gift's items in TipBox, replaces the
    /// user info, merges bag items and appends heroes and equipment. It then marks the row bought
    /// and runs Initialize again, and other codes map to toasts.
    /// </summary>
    void HandleBuyVipBag(ISFSObject dt)
    {
        int code = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + code);
        if (code == 0)
        {
            int baglevel = dt.GetInt("baglevel");
            VipLevel tmpIp = (VipLevel)GlobalData.viplevelList[baglevel + "_1"];
            Gift giftGet = (Gift)GlobalData.giftList[tmpIp.vipbag_id.ToString()];

            Transform tempContents = TipBox.transform.Find("tequan/item").GetComponent<Transform>();
            foreach (Transform chl in tempContents)
            {
                chl.gameObject.SetActive(false);
            }

            // Up to four gift items fill slots 0 to 3; an id of 0 or less leaves that slot hidden.
            if (giftGet.thing_1_id > 0)
            {
                UpdateGiftThingItem(tempContents.Find("0").GetComponent<Transform>(), giftGet.thing_1_id, giftGet.thing_1_type, giftGet.thing_1_num);
                tempContents.Find("0").GetComponent<Transform>().gameObject.SetActive(true);
            }
            if (giftGet.thing_2_id > 0)
            {
                UpdateGiftThingItem(tempContents.Find("1").GetComponent<Transform>(), giftGet.thing_2_id, giftGet.thing_2_type, giftGet.thing_2_num);
                tempContents.Find("1").GetComponent<Transform>().gameObject.SetActive(true);
            }
            if (giftGet.thing_3_id > 0)
            {
                UpdateGiftThingItem(tempContents.Find("2").GetComponent<Transform>(), giftGet.thing_3_id, giftGet.thing_3_type, giftGet.thing_3_num);
                tempContents.Find("2").GetComponent<Transform>().gameObject.SetActive(true);
            }
            if (giftGet.thing_4_id > 0)
            {
                UpdateGiftThingItem(tempContents.Find("3").GetComponent<Transform>(), giftGet.thing_4_id, giftGet.thing_4_type, giftGet.thing_4_num);
                tempContents.Find("3").GetComponent<Transform>().gameObject.SetActive(true);
            }

            TipBox.gameObject.SetActive(true);
            TipBox.transform.Find("tequan/label").gameObject.SetActive(false);
            TipBox.transform.Find("tequan/label_1").gameObject.SetActive(false);
            UIEventListener.Get(TipBox.transform.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = OnCloseAction;

            //记录原始的物品信息
            int wheat_count_old = GlobalData.userInfo.wheat_count;
            int shiqi_count_old = GlobalData.userInfo.shiqi_count;

            //更新玩家信息
            ISFSObject isUserInfo = dt.GetSFSObject("userinfo");
            // UserInfo is rebuilt from the reply, and wheat_count and shiqi_count are then
            // restored from before. Those two counts keep their client values whatever the reply
            // holds.
            GlobalData.userInfo = new UserInfo(isUserInfo);
           

            GlobalData.userInfo.wheat_count = wheat_count_old;
            GlobalData.userInfo.shiqi_count = shiqi_count_old;
            //更新玩家背包信息
            ISFSArray itemList = dt.GetSFSArray("items");
            for (int i = 0; i < itemList.Size(); i++)
            {
                ISFSObject item = itemList.GetSFSObject(i);
                UserBag bagItem = new UserBag(item);

                UserBag oldItem = null;

                // The bag merge matches on id: a match is overwritten in place, otherwise the item
                // is appended.
                foreach (UserBag userBag in GlobalData.userBagList)
                {
                    if (userBag.id == bagItem.id)
                    {
                        oldItem = userBag;
                        userBag.CopyFrom(bagItem);
                        break;
                    }
                }
                if (oldItem == null)
                {
                    GlobalData.userBagList.Add(bagItem);
                }
            }

            //更新玩家武将信息
            ISFSArray heroList = dt.GetSFSArray("heros");
            // Heroes and equipment are appended with no id check, so each returned entry adds a
            // new record.
            for (int i = 0; i < heroList.Size(); i++)
            {
                ISFSObject heroItem = heroList.GetSFSObject(i);
                UserHero userHero = new UserHero(heroItem);
                GlobalData.UserHeroList.Add(userHero);

            }

            //更新玩家装备信息
            ISFSArray equipList = dt.GetSFSArray("equips");
            for (int i = 0; i < equipList.Size(); i++)
            {
                ISFSObject equitment = equipList.GetSFSObject(i);
                UserEquipment userEquipment = new UserEquipment(equitment);
                GlobalData.userEquipmentList.Add(userEquipment);
            }

            mVipPrivilege.transform.Find("" + baglevel + "/draw").GetComponent<Transform>().gameObject.SetActive(false);
            mVipPrivilege.transform.Find("" + baglevel + "/alreadydraw").GetComponent<Transform>().gameObject.SetActive(true);
            // Redraws the progress bar, the rows and the claim buttons from the replaced user
            // info, including each row's bought state from the vipbag flags.
            Initialize();
        }
        else if (code == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (code == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("已购买"));
        }
        else if (code == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (code == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_6"));
        }
        else if (code == 6)
        {
             UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
        }
        else if (code == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
    }

    //领取免费碎片
    private void OnGetFreeFragAction(GameObject sender)
    {
        // Sends an empty request; the reply goes to HandleGetFreeFragment.
        NetworkManager.Instance.SendRequest(new SFSObject(),Comands.getfreefrag,true,HandleGetFreeFragment);
    }

    //领取免费特殊的礼包
    private void OnGetFreeSpecialBagAction(GameObject sender)
    {
        // Checked on the client first, so an already claimed bag only shows a toast and sends no
        // request.
        if (GlobalData.userInfo.free_special_bag_is_get == 0)
        {
            NetworkManager.Instance.SendRequest(new SFSObject(), Comands.getfreeitem, true, HandleGetFreeSpecialBag);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));
        }
      
    }

    //领取免费vip礼包

    private void OnGetFreeVipBagAction(GameObject sender)
    {
        ISFSObject getVipBagData = new SFSObject();
        // The level comes from the parent's name, which is the row name; a name that isn't a
        // number makes int.Parse throw.
        getVipBagData.PutInt("baglevel", int.Parse(sender.transform.parent.name));
        NetworkManager.Instance.SendRequest(getVipBagData, Comands.getfreevipbag, true, HandleGetFreeVipBag);
    }

    private void OnBuyVipBagAction(GameObject sender)
    {
        if (Helper.isfull())
        {
            return;
        }
        ISFSObject buyVipBagData = new SFSObject();
        buyVipBagData.PutInt("baglevel", int.Parse(sender.transform.parent.name));
        NetworkManager.Instance.SendRequest(buyVipBagData, Comands.buyvipbag, true, HandleBuyVipBag);
    }

    /// <summary>
    /// Toggles a row: print_3's active state is the expanded flag and Content follows it. The table
    /// is then repositioned so the rows below move to fit.
    /// </summary>
    private void OnVipPrivilegeAction(GameObject sender)
    {
        if (sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.activeSelf)
        {
            sender.transform.parent.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(false);
            sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(false);
        }
        else
        {
            sender.transform.parent.transform.Find("Content").GetComponent<Transform>().gameObject.SetActive(true);
            sender.transform.parent.transform.Find("print_3").GetComponent<Transform>().gameObject.SetActive(true);
        }
        sender.transform.parent.parent.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// Hides both result boxes, whichever one is open.
    /// </summary>
    private void OnCloseAction(GameObject sender)
    {
        TipBox.gameObject.SetActive(false);
        TipBox1.gameObject.SetActive(false);
    }

    private void OnReturnAction(GameObject sender)
    {
        MainPageUI mainPage =(MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
        mainPage.Initialize();
    }

    /// <summary>
    /// Sets the free bag flag for level n from 0 to 9; any other n changes nothing.
    /// </summary>
    private void UpdateVipbag(int n)
    {
        if (n == 0)
        {
            GlobalData.userInfo.free_vipbag_0_is_get = 1;
        }
        else if (n == 1)
        {
            GlobalData.userInfo.free_vipbag_1_is_get = 1;
        }
        else if (n == 2)
        {
            GlobalData.userInfo.free_vipbag_2_is_get = 1;
        }
        else if (n == 3)
        {
            GlobalData.userInfo.free_vipbag_3_is_get = 1;
        }
        else if (n == 4)
        {
            GlobalData.userInfo.free_vipbag_4_is_get = 1;
        }
        else if (n == 5)
        {
            GlobalData.userInfo.free_vipbag_5_is_get = 1;
        }
        else if (n == 6)
        {
            GlobalData.userInfo.free_vipbag_6_is_get = 1;
        }
        else if (n == 7)
        {
            GlobalData.userInfo.free_vipbag_7_is_get = 1;
        }
        else if (n == 8)
        {
            GlobalData.userInfo.free_vipbag_8_is_get = 1;
        }
        else if (n == 9)
        {
            GlobalData.userInfo.free_vipbag_9_is_get = 1;
        }
    }

    void OnGotoRechargeAction(GameObject sender)
    {

        // Opens the pay page and runs its Initialize so it shows current data.
        PayScene temPayPage = (PayScene)BaseUI.OpenFunctionPage(Tags.pay);
        temPayPage.Initialize();
    }
}
