/*
 * Drives a tabbed gift screen. Each tab handler sets pageType and loads the user's gifts of one
 * type from Helper, then fills pooled reward cells from the item, hero and equipment prefabs; the
 * VIP and cdkey tabs hand off to their own sub-pages instead. Sign-in and level gifts share one
 * row builder. It picks a claimable, locked or claimed look from the user's level or last sign-in
 * time and wires the claim button. A claim click reads the gift id from a transform name and sends
 * getGiftAward. The reply handler merges the granted items, heroes, equipment and currency totals
 * into GlobalData, then rebuilds the tab that pageType names and recomputes the tab badges.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities.Data;
public class GiftPage : BaseUI
{
  
    public GameObject gift_lv_item_prefab;
    public GameObject gift_hero_prefab;
    public GameObject gift_equip_prefab;
    public GameObject gift_item_prefab;
    public Transform giftTrans;

    public Transform signInItemParent;
    public Transform lvGiftItemParent;
    public Transform firstRechargeItemParent;

    /// <summary>
    /// Passed to every Helper.GetNewItem call, together with a pool, a prefab and a parent.
    /// </summary>
    public Transform normalizeTrans;

    /// <summary>
    /// Pools handed to Helper.GetNewItem so rows and reward cells are reused between refreshes.
    /// giftBigItemList is shared by the sign-in and level tabs; the other three hold reward cells
    /// by award type.
    /// </summary>
    private List<Transform> giftBigItemList;
    private List<Transform> giftHeroList;
    private List<Transform> giftEquipList;
    private List<Transform> giftItemList;

    /// <summary>
    /// Current tab: 0 VIP, 1 level gifts, 2 first top-up, 3 cdkey, 4 sign-in. It decides how
    /// OnGetGiftAction finds the gift id, whether UpdateAward attaches info popups, and which tab
    /// HandleGetGiftAward rebuilds.
    /// </summary>
    private int pageType;

    private UIGrid signInGrid;
    private UIGrid lvGrid;

    public Cdkey mCdkey;
    public VipPage mVipPage;

    protected override void Awake()
    {
        base.Awake();
        giftBigItemList = new List<Transform>();
        giftHeroList = new List<Transform>();
        giftEquipList = new List<Transform>();
        giftItemList = new List<Transform>();
        // The grids are cached here because OnEnable, OnDisable and the tab handlers use them, so
        // both parents must carry a UIGrid.
        signInGrid = signInItemParent.GetComponent<UIGrid>();
        lvGrid = lvGiftItemParent.GetComponent<UIGrid>();
    }
    protected override void OnEnable()
    {
        // Rows are sorted with NumComPareFunc only while the page is enabled; OnDisable removes
        // the sort again.
        signInGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
        
        lvGrid.onCustomSort = GridSortFunctions.NumComPareFunc;
    }
    protected override void OnDisable()
    {
        signInGrid.onCustomSort = null;
        lvGrid.onCustomSort = null;
    }
    /// <summary>
    /// Wires the five tabs and the two first top-up buttons, then shows the page given by
    /// openWhichPage (first top-up when null), refreshes the badges and selects tab index. The
    /// content shown comes from openWhichPage and the highlighted tab from index, so the two are
    /// set independently.
    /// </summary>
    public void Initialize(UIEventListener.VoidDelegate openWhichPage = null, int index = 0)
    {
        base.Initialize();
        UITabBtnControl tabScript = transform.GetComponent<UITabBtnControl>();
       
            Debug.Log("InitGift");
            UIEventListener.Get(tabScript.TabBtnList[0].gameObject).onClick = OnFirstRechargeAction;//首充
            UIEventListener.Get(tabScript.TabBtnList[1].gameObject).onClick = OnLevelGiftAction;
            UIEventListener.Get(tabScript.TabBtnList[2].gameObject).onClick = OnNovice_CardAction;
            UIEventListener.Get(tabScript.TabBtnList[3].gameObject).onClick = OnVipGiftAction;
            UIEventListener.Get(tabScript.TabBtnList[4].gameObject).onClick = OnSignGiftAction;
        
        // buttons[3] leaves for the recharge page and buttons[4] claims; OnFirstRechargeAction
        // decides which of the two is visible.
        UIEventListener.Get(buttons[3]).onClick = OnOpenRechargePageAction;//充值去领
        UIEventListener.Get(buttons[4]).onClick = OnGetGiftAction;

        if (openWhichPage == null)
        {
            openWhichPage = OnFirstRechargeAction;
        }
        // The tab handlers in this class do not read their sender, so null is enough.
        openWhichPage(null);
        IniteffectAni();
        tabScript.Init(index);
    }
    /// <summary>
    /// Opens on the VIP tab. As in the overload above, buttons[4] claims the first top-up gift.
    /// </summary>
    public void Initialize(int n)
    {
        base.Initialize();
        UITabBtnControl tabScript = transform.GetComponent<UITabBtnControl>();

        Debug.Log("InitGift");
        UIEventListener.Get(tabScript.TabBtnList[0].gameObject).onClick = OnFirstRechargeAction;//首充
        UIEventListener.Get(tabScript.TabBtnList[1].gameObject).onClick = OnLevelGiftAction;
        UIEventListener.Get(tabScript.TabBtnList[2].gameObject).onClick = OnNovice_CardAction;
        UIEventListener.Get(tabScript.TabBtnList[3].gameObject).onClick = OnVipGiftAction;
        UIEventListener.Get(tabScript.TabBtnList[4].gameObject).onClick = OnSignGiftAction;

        UIEventListener.Get(buttons[3]).onClick = OnOpenRechargePageAction;//充值去领
        UIEventListener.Get(buttons[4]).onClick = OnGetGiftAction;
        // Unlike the other overload, this one sets pageType itself and skips IniteffectAni, so the
        // badges keep whatever state they had.
        pageType = 0;
        mVipPage.Initialize();
        tabScript.Init(0);
    }
    /// <summary>
    /// 动画特效
    /// </summary>
    private void IniteffectAni()
    {
        // Helper.IsLevelGif returns a count; above zero it is shown on the Ani badge of
        // buttons[1], so 2 shows "2". The sign-in badge on buttons[0] is shown when IsSignInGif
        // returns false, and the VIP badge on tab 3 when IsVipGif returns true.
        int levelGift = Helper.IsLevelGif();
      
        Transform LvGifttranslvGift = buttons[1].transform.Find("Ani");
        if (levelGift>0)
        {
            UILabel labLvGift = LvGifttranslvGift.Find("Label").GetComponent<UILabel>();
            labLvGift.text = levelGift + "";
            LvGifttranslvGift.gameObject.SetActive(true);
        }
        else 
        {
            LvGifttranslvGift.gameObject.SetActive(false);
        }
        bool SignIn = Helper.IsSignInGif();
        Transform Signtrans = buttons[0].transform.Find("Ani");
        if (!SignIn)
        {
            Signtrans.gameObject.SetActive(true);
        }
        else
        {
            Signtrans.gameObject.SetActive(false);
        }
        
        Transform Viptrans = transform.GetComponent<UITabBtnControl>().TabBtnList[3].transform.Find("Ani");
        if (Helper.IsVipGif())
        {
            Viptrans.gameObject.SetActive(true);
        }
        else
        {
            Viptrans.gameObject.SetActive(false);
        }
    }
   
    private void OnFirstRechargeAction(GameObject sender)
    {
        // Only the first type-3 user gift is shown, so the list must hold at least one entry.
        pageType = 2;
        Debug.Log("OnFirstRechargeAction");
        List<UserGift> ugList = Helper.GetUserGiftListByType(3);

        UserGift ug = ugList[0];

        // With pageType 2, OnGetGiftAction parses the name of the claim button's grandparent as
        // the gift id, so the name set here is what gets sent.
        giftTrans.name = ug.gift_id.ToString();

        // Earlier reward cells are hidden before up to three rewards are placed 142 units apart;
        // slots with an id of 0 or below add nothing.
        foreach (Transform child in firstRechargeItemParent)
        {
            child.gameObject.SetActive(false);
        }
        Gift gig = ug.gift;
        UpdateAward(firstRechargeItemParent, gig.thing_1_id, gig.thing_1_type, gig.thing_1_num, Vector3.zero, false);
        UpdateAward(firstRechargeItemParent, gig.thing_2_id, gig.thing_2_type, gig.thing_2_num, new Vector3(142, 0, 0), false);
        UpdateAward(firstRechargeItemParent, gig.thing_3_id, gig.thing_3_type, gig.thing_3_num, new Vector3(284, 0, 0), false);
       
        // is_get -1 shows the recharge button instead of the claim button. 0 shows an active claim
        // button. 1 keeps the claim button visible but turns off its collider and swaps to the
        // disable look. Any other value leaves both buttons as they were.
        if (ug.is_get == -1)
        {
            buttons[3].SetActive(true);
            buttons[4].SetActive(false);
            
        }
        else if (ug.is_get == 0)
        {
            buttons[3].SetActive(false);
            buttons[4].SetActive(true);
            buttons[4].GetComponent<BoxCollider>().enabled = true;
            GameObject dapUpdateButton = buttons[4].transform.Find("normal").gameObject;
            GameObject dapUpdateButton1 = buttons[4].transform.Find("disable").gameObject;
            dapUpdateButton.SetActive(true);
            dapUpdateButton1.SetActive(false);
        }
        else if (ug.is_get == 1)//已领取
        {
            buttons[3].SetActive(false);
            buttons[4].SetActive(true);
            buttons[4].GetComponent<BoxCollider>().enabled = false;
            GameObject dapUpdateButton = buttons[4].transform.Find("normal").gameObject;
            GameObject dapUpdateButton1 = buttons[4].transform.Find("disable").gameObject;
            dapUpdateButton.SetActive(false);
            dapUpdateButton1.SetActive(true);
        }
    }

    public void OnVipGiftAction(GameObject sender)
    {
        Debug.Log("OnVipGiftAction");
        // pageType 0 makes HandleGetGiftAward call back here after a claim, which re-initializes
        // mVipPage.
        pageType = 0;
      
        mVipPage.Initialize();
    }

    public void OnSignGiftAction(GameObject sender)
    {
        // The last sign-in time and last claimed gift id are re-read on every call, so a refresh
        // after HandleGetGiftAward sees the values the server just returned.
        pageType = 4;
        int lastSignInTime = GlobalData.userInfo.last_sign_in_time;
        int lastSignId = GlobalData.userInfo.last_get_sigin_in_gift_id;
        List<UserGift> ugList = Helper.GetUserGiftListByType(2);
        foreach (Transform child in signInItemParent)
        {
            child.gameObject.SetActive(false);
        }
        foreach (UserGift ug in ugList)
        {
            Transform newItem = Helper.GetNewItem(giftBigItemList, gift_lv_item_prefab, signInItemParent, normalizeTrans, ug.gift_id.ToString());
            UpdateGiftItem(newItem, ug, lastSignInTime, lastSignId);
        }
        // Reposition applies the NumComPareFunc sort set in OnEnable to the rows filled above.
        signInGrid.Reposition();
    }

    /// <summary>
    /// Builds one sign-in (type 2) or level (type 1) row. Each branch picks normalTrans or
    /// disableTrans as itemTrans and lets SetSignInGetState set its button, then fills the display
    /// and up to three rewards. isDisable greys the rewards only for claimed gifts, not for locked
    /// ones.
    /// </summary>
    private void UpdateGiftItem(Transform item, UserGift ug, int lastSignInTime = 0,int lastSignId=0)
    {
        Gift gift = ug.gift;
        item.gameObject.SetActive(true);
       
        Transform awardTrans = item.Find("award");
        Transform normalTrans = item.Find("others/normal");
        Transform disableTrans = item.Find("others/disable");
        Transform itemTrans = null;

        Transform lvDisTrans = null;
        Transform SDisTrans = null;
        // Both looks start hidden; SetSignInGetState re-activates the one chosen.
        normalTrans.gameObject.SetActive(false);
        disableTrans.gameObject.SetActive(false);
        if (ug.type == 2)
        {
            bool isDisable = false;
            //最后的签到时间间隔(比昨天还前的天数)
            int AfterDays=Helper.GetNowadayZeroDate() - lastSignInTime;
       
            // AfterDays is in seconds: today's midnight from Helper minus the last sign-in time.
            // Above 86400, the last sign-in was before yesterday, so the cycle restarts. Only the
            // day-1 gift (condition 1) is then claimable and the list scrolls to it; every other
            // day is locked.
            if (lastSignInTime <= 0 || AfterDays > 86400)//一次都没有签到，或上次签到大于24小时
            {
                if (gift.condition == 1)
                {//第一天可领取
                    isDisable = false;
                    itemTrans = normalTrans;
                    SetSignInGetState(0, itemTrans);
                    UIScrollView scrollView = signInItemParent.parent.GetComponent<UIScrollView>();
                    // condition - 1 turns the day number into the row index passed to
                    // ScrollToItem, so day 1 gives 0.
                    scrollView.ScrollToItem(signInGrid, gift.condition - 1, 12f);
                }
                else
                {
                    isDisable = false;
                    itemTrans = disableTrans;
                    SetSignInGetState(1, itemTrans);
                }
            }
            else if(lastSignInTime > 0 && AfterDays > 0 && AfterDays <= 86400)
            {
                //昨天开始签到过了，今天按钮点亮
                Gift lastGift = GlobalData.giftList[lastSignId.ToString()] as Gift;
                // The last sign-in fell within yesterday (0 < AfterDays <= 86400). lastDay is the
                // day number of the last claimed gift, and every day up to it shows as claimed.
                int lastDay = lastGift.condition;
                if (gift.condition < (lastDay + 1))
                {
                    isDisable = true;
                    itemTrans = disableTrans;
                    SetSignInGetState(2, itemTrans);
                }

                // The gift offered today has the id one above the last claimed one, except after
                // day 7, when the day-7 gift itself is offered again. Example: last claimed day 3
                // with id N gives N + 1 as claimable, days 1 to 3 claimed and days 5 to 7 locked.
                int ActionGiftId = lastDay < 7 ? (lastSignId + 1) : lastSignId;//最后一天得值为7
                //今天可签到
                if (gift.id == ActionGiftId)
                {
                    isDisable = false;
                    itemTrans = normalTrans;
                    // In the day-7 case this row was just marked claimed above, which activated
                    // disableTrans, so that look is hidden again before switching to normal.
                    disableTrans.gameObject.SetActive(false);
                    SetSignInGetState(0, itemTrans);
                    UIScrollView scrollView = signInItemParent.parent.GetComponent<UIScrollView>();
                    scrollView.ScrollToItem(signInGrid, gift.condition - 1, 12f);

                }
                //昨天的奖励已经领取，而且不是第七天，显示 未领取
                if (lastDay <= 5 && gift.condition >= lastDay + 2)
                {
                    // Days two or more past the last claim stay locked. The rule is skipped when
                    // lastDay is 6 or 7, where no such day exists in a seven-day cycle.
                    isDisable = false;
                    itemTrans = disableTrans;
                    SetSignInGetState(1, itemTrans);
                }
                

            }
            else if(lastSignInTime > 0 && AfterDays <= 0)
            {
             
                // AfterDays <= 0 means the last sign-in is at or after today's midnight, so today
                // is already claimed. Days up to lastDay show as claimed, every later day as
                // locked, and no row is claimable.
                Gift lastGift = GlobalData.giftList[lastSignId.ToString()] as Gift;
                int lastDay = lastGift.condition;
                if (gift.condition < (lastDay + 1))
                {
                    isDisable = true;
                    itemTrans = disableTrans;
                    SetSignInGetState(2, itemTrans);
                }


                if (gift.condition> (lastDay))
                {
                   
                    isDisable = false;
                    itemTrans = disableTrans;
                    SetSignInGetState(1, itemTrans);
                }
            }

            // Sign-in rows show the day label and hide the level label; the level branch below
            // does the reverse.
            lvDisTrans = itemTrans.Find("LvDisplay");
            SDisTrans = itemTrans.Find("SignInDisplay");
            lvDisTrans.gameObject.SetActive(false);
            SDisTrans.gameObject.SetActive(true);


            UILabel lbl = SDisTrans.Find("Label").GetComponent<UILabel>();
            // GetChineseNum keeps only the digits of the day number, so condition 3 gives "3".
            lbl.text = GetChineseNum(gift.condition.ToString()) ;

            foreach (Transform awardChild in awardTrans)
            {
                awardChild.gameObject.SetActive(false);
            }

            UpdateAward(awardTrans, gift.thing_1_id, gift.thing_1_type, gift.thing_1_num, Vector3.zero, isDisable);
            // Rewards are laid out 125 units apart here, against 142 on the first top-up page.
            UpdateAward(awardTrans, gift.thing_2_id, gift.thing_2_type, gift.thing_2_num, new Vector3(125, 0, 0), isDisable);
            UpdateAward(awardTrans, gift.thing_3_id, gift.thing_3_type, gift.thing_3_num, new Vector3(250, 0, 0), isDisable);


        }
        else if (ug.type == 1)
        {
            // At or above the required level, is_get 1 shows claimed and 0 shows claimable. Below
            // it, the row is locked whatever is_get says; for example, level 10 with a
            // condition-15 gift gives state 1.
            int lvl = GlobalData.userInfo.level;
            bool isDisable = false;
            if (lvl >= gift.condition)
            {//达到领取等级了
                if (ug.is_get == 1)
                {
                    isDisable = true;
                    itemTrans = disableTrans;
                    SetSignInGetState(2, itemTrans);
                }
                else if (ug.is_get == 0)
                {
                    isDisable = false;
                    itemTrans = normalTrans;
                    SetSignInGetState(0, itemTrans);
                }
            }
            else
            {
                isDisable = false;
                itemTrans = disableTrans;
                SetSignInGetState(1, itemTrans);
            }

            lvDisTrans = itemTrans.Find("LvDisplay");
            SDisTrans = itemTrans.Find("SignInDisplay");
            lvDisTrans.gameObject.SetActive(true);
            SDisTrans.gameObject.SetActive(false);


            UILabel lblLv = lvDisTrans.Find("Lv").GetComponent<UILabel>();
            // For level rows the label carries the required level, not a day number.
            lblLv.text = gift.condition.ToString();

            foreach (Transform awardChild in awardTrans)
            {
                awardChild.gameObject.SetActive(false);
            }

            UpdateAward(awardTrans, gift.thing_1_id, gift.thing_1_type, gift.thing_1_num, Vector3.zero, isDisable);
            UpdateAward(awardTrans, gift.thing_2_id, gift.thing_2_type, gift.thing_2_num, new Vector3(125, 0, 0), isDisable);
            UpdateAward(awardTrans, gift.thing_3_id, gift.thing_3_type, gift.thing_3_num, new Vector3(250, 0, 0), isDisable);
        }
    }


    /// <summary>
    /// 设置签到状态 状态：0为普通状态 1为不可领取状态  2已领状态
    /// </summary>
    private void SetSignInGetState(int state, Transform othersTrans)
    {
        // Whichever of normal or disable is passed in becomes visible. Its Button_lingqu collider
        // starts off, so only state 0 can be clicked.
        othersTrans.gameObject.SetActive(true);
        GameObject btnLingQu = othersTrans.Find("Button_lingqu").gameObject;
        UILabel lab = btnLingQu.transform.Find("Label").GetComponent<UILabel>();
        BoxCollider col = btnLingQu.GetComponent<BoxCollider>();
        col.enabled = false;

        if (state == 2)//已领取状态
        {
            lab.text = Helper.GetLocalizationValue("mission_page_12");
        }
        else
        {
            lab.text = Helper.GetLocalizationValue("message_attack_1");
            if (state == 0)//可领取状态
            {
                col.enabled = true;
                // Find with a plain name returns a direct child, so the chain here is
                // row/others/normal/Button_lingqu. With pageType other than 2, OnGetGiftAction
                // walks three parents up from this button to read the row's name as the gift id.
                // In other states any earlier handler stays attached, but the collider is off.
                UIEventListener.Get(btnLingQu).onClick = OnGetGiftAction;
            }
           
     

        }
    }

    


    /// <summary>
    /// Places one reward cell under awardTrans, and only when id is above zero. Type 0 uses the
    /// item prefab and pool, 1 the hero ones and 2 the equipment ones. The cell is fetched from the
    /// pool by id; both looks are hidden, then the disable look is filled when isGray and the
    /// normal look otherwise.
    /// </summary>
    private void UpdateAward(Transform awardTrans, int id, int type, int num, Vector3 pos, bool isGray)
    {
        if (id > 0)
        {
            GameObject prefab = null;
            List<Transform> tmpList = null;
            if (type == 0)
            {//道具
                prefab = gift_item_prefab;
                tmpList = giftItemList;
            }
            else if (type == 1)
            {//佣兵
                prefab = gift_hero_prefab;
                tmpList = giftHeroList;
            }
            else if (type == 2)
            {//装备
                prefab = gift_equip_prefab;
                tmpList = giftEquipList;
            }
            Transform newItem = Helper.GetNewItem(tmpList, prefab, awardTrans, normalizeTrans, id.ToString());
            Transform item = null;
            Transform normal = newItem.Find("normal");
            Transform disable = newItem.Find("disable");
            normal.gameObject.SetActive(false);
            disable.gameObject.SetActive(false);
            if (isGray)
            {
                item = disable;
            }
            else
            {
                item = normal;
            }
            UpdateGiftThingItem(item, id, type, num);
            newItem.localPosition = pos;
            // Only the first top-up page opens info popups on reward cells. Elsewhere the handler
            // is cleared, because a pooled cell may still carry one from an earlier first top-up
            // view.
            if (pageType == 2)
            {
                if (type == 0)
                {
                    UIEventListener.Get(newItem.gameObject).onClick = OnItemInfoAction;
                }
                else if (type == 1)
                {
                    UIEventListener.Get(newItem.gameObject).onClick = OnHeroInfoAction;
                }
                else if (type == 2)
                {
                    UIEventListener.Get(newItem.gameObject).onClick = OnEquipInfoAction;
                }
            }
            else
            {
                UIEventListener.Get(newItem.gameObject).onClick = null;
            }

        }
    }

    private void OnItemInfoAction(GameObject sender)
    {
       
        int id = 0;
        // The cell's name holds the reward id; names that do not parse as a number open nothing.
        if (int.TryParse(sender.name, out id))
        {
            Item item = GlobalData.ItemList[id.ToString()] as Item;
            if (item != null)
            {
                SmallUI.Instance.PopUpTipBox(item.name, item.desc, null, null, null, 1);
            }
        }
    }

    private void OnHeroInfoAction(GameObject sender)
    {
        int id = 0;
        if (int.TryParse(sender.name, out id))
        {
            // The table entry is wrapped in a fresh UserHero, and selectedUserHero is set before
            // Initialize runs on the page, so the page builds from this hero.
            CsvData Hero = GlobalData.csvTable[id.ToString()] as CsvData;
            if (Hero != null)
            {
                UserHero uh = new UserHero();
                uh.hero = Hero;
                BaseHeroDetail bhdp = BaseUI.OpenPage(Tags.heroDetailPage3, true) as BaseHeroDetail;

                bhdp.selectedUserHero = uh;
                bhdp.Initialize();

            }
        }
    }
    private void OnEquipInfoAction(GameObject sender)
    {
        int id = 0;
        if (int.TryParse(sender.name, out id))
        {
            Equipment equip = GlobalData.equipmentList[id.ToString()] as Equipment;
            if (equip != null)
            {
                // The equipment is shown as a level-1 UserEquipment paired with an empty UserHero.
                UserEquipment userEquipment = new UserEquipment();
                userEquipment.equipment = equip;
                userEquipment.level = 1;
                BaseEquipUI ui = BaseUI.OpenPage(Tags.equipUI3, true) as BaseEquipUI;
                ui.Initialize(new UserHero(), userEquipment);

            }

        }
    }
    private void UpdateGiftThingItem(Transform giftItem, int id, int type, int num)
    {
        // Only the item case passes num and logs an id it cannot find; hero and equipment cells
        // take the record alone.
        if (type == 0)
        {
            Item vo = GlobalData.ItemList[id.ToString()] as Item;
            if (vo == null)
            {
                Debug.Log(id);
            }
            UpdateBagItem(giftItem,vo, num, false);
        }
        else if (type == 1)
        {//hero
            CsvData vo = GlobalData.csvTable[id.ToString()] as CsvData;
            UpdateHeroItems(giftItem, vo, false);
        }
        else if (type == 2)
        {//equip
            Equipment vo = GlobalData.equipmentList[id.ToString()] as Equipment;
            UpdateEquipItems(giftItem, vo, false);
        }
    }

    /// <summary>
    /// Copies each digit of numStr through a table that maps every digit to the same character and
    /// drops any other character, so "12" gives "12" and "-1" gives "1".
    /// </summary>
    private string GetChineseNum(string numStr)
    {

        Dictionary<int, string> dic = new Dictionary<int, string>();
        dic.Add(1, "1");
        dic.Add(2, "2");
        dic.Add(3, "3");
        dic.Add(4, "4");
        dic.Add(5, "5");
        dic.Add(6, "6");
        dic.Add(7, "7");
        dic.Add(8, "8");
        dic.Add(9, "9");
        dic.Add(0, "0");
        string str = string.Empty;
        foreach (char c in numStr.ToCharArray())
        {
            foreach (int key in dic.Keys)
            {
                if (key.ToString() == c.ToString())
                {
                    str += dic[key];
                    break;
                }
            }
        }
        return str;
    }

    public void OnLevelGiftAction(GameObject sender)
    {
        // The level tab reuses the same row pool and prefab as the sign-in tab; pageType 1 lets
        // HandleGetGiftAward rebuild it after a claim.
        pageType = 1;
        Debug.Log("OnLevelGiftAction");
        List<UserGift> ugList = Helper.GetUserGiftListByType(1);
        foreach (Transform child in lvGiftItemParent)
        {
            child.gameObject.SetActive(false);
        }
        foreach (UserGift ug in ugList)
        {
            Transform newItem = Helper.GetNewItem(giftBigItemList, gift_lv_item_prefab, lvGiftItemParent, normalizeTrans, ug.gift_id.ToString());
            UpdateGiftItem(newItem, ug);
        }
        lvGrid.Reposition();
    }

    private void OnGetGiftAction(GameObject sender)
    {
        // Nothing is sent when Helper.isfull() returns true. The gift id comes from transform
        // names: the grandparent on the first top-up page, the great-grandparent in gift rows.
        // int.Parse throws if that name is not a number.
        if(!Helper.isfull())
        {
        int giftid = 0;
        if (pageType == 2)
        {
            giftid = int.Parse(sender.transform.parent.parent.name);
        }
        else
        {
            giftid = int.Parse(sender.transform.parent.parent.parent.name);
        }
        ISFSObject sendData = SFSObject.NewInstance();
        sendData.PutInt("id", giftid);
        NetworkManager.Instance.SendRequest(sendData, Comands.getGiftAward,true, HandleGetGiftAward);
        }
    }

    private void OnNovice_CardAction(GameObject sender)
    {
        // pageType 3 has no rebuild branch in HandleGetGiftAward, so a claim while this tab is
        // shown only refreshes the badges.
        pageType = 3;
        Debug.Log("OnNovice_CardAction");
        mCdkey.Initialize();

    }

   

    private void HandleGetGiftAward(ISFSObject dt)
    {
        // sync_error 2 to 7 each show a localized toast and return before any state changes; any
        // other value is treated as success.
        int syncError = dt.GetInt("sync_error");
        Debug.Log(dt.GetDump());
        if (syncError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("gift_page_1"));
            return;
        }
        else if (syncError == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));
            return;
        }
        else if (syncError == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
            return;
        }
        else if (syncError == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
            return;
        }
        else if (syncError == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
            return;
        }
        else if (syncError == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_44"));
            return;
        }
      

 

        // Only the first user gift with the returned id is marked claimed.
        int giftid = dt.GetInt("gift_id");
        foreach (UserGift ug in GlobalData.userGiftList)
        {
            if (ug.gift_id == giftid)
            {
                ug.is_get = 1;
                break;
            }
        }
        // Sign-in claims carry the new last sign-in time and id. They are stored before the tab
        // rebuild below, because OnSignGiftAction reads them.
        if (dt.ContainsKey("lastsignintime"))
        {
            int lastSignInTime = dt.GetInt("lastsignintime");
            int lastSignIn = dt.GetInt("lastsigninid");
            GlobalData.userInfo.last_sign_in_time = lastSignInTime;
            GlobalData.userInfo.last_get_sigin_in_gift_id = lastSignIn;
        }

        // Granted bag entries with an id already in userBagList are updated through CopyFrom; new
        // ones are appended. Heroes and equipment below are always appended.
        ISFSArray items = dt.GetSFSArray("items");
        for (int i = 0; i < items.Size(); i++)
        {
            ISFSObject sfsItem = items.GetSFSObject(i);
            UserBag ub = new UserBag(sfsItem);
            UserBag found = null;
           
           foreach (UserBag Curoub in GlobalData.userBagList)
            {
                if (Curoub.id == ub.id)
                {
                    found = Curoub;
                    Curoub.CopyFrom(ub);
                    break;
                }
            }
            if (found == null)
            {
                GlobalData.userBagList.Add(ub);
            }
           
        }

        ISFSArray heros = dt.GetSFSArray("heros");
        for (int i = 0; i < heros.Size(); i++)
        {
            ISFSObject sfsHero = heros.GetSFSObject(i);
            UserHero uh = new UserHero(sfsHero);
            GlobalData.UserHeroList.Add(uh);
        }

        ISFSArray equips = dt.GetSFSArray("equips");
        for (int i = 0; i < equips.Size(); i++)
        {
            ISFSObject sfsEquip = equips.GetSFSObject(i);
            UserEquipment ue = new UserEquipment(sfsEquip);
            GlobalData.userEquipmentList.Add(ue);

        }

        // nums must hold at least four values. They overwrite, rather than add to, gold, silver,
        // wheat and shiqi in that order.
        int[] nums = dt.GetIntArray("nums");
        int gold_count = nums[0];
        int silver_count = nums[1];
        int wheat_count = nums[2];
        int shiqi_count = nums[3];

        GlobalData.userInfo.gold_count = gold_count;
        GlobalData.userInfo.silver_count = silver_count;
        GlobalData.userInfo.wheat_count = wheat_count;
        GlobalData.userInfo.shiqi_count = shiqi_count;
       
       // Rebuilds the tab currently shown so the claimed row and updated state appear.
       if (pageType == 0)
        {
            OnVipGiftAction(null);
        }
        else if (pageType == 1)
        {
            OnLevelGiftAction(null);
        }
        else if (pageType == 2)
        {
            OnFirstRechargeAction(null);
        }
        else if (pageType == 4)
        {
            OnSignGiftAction(null);
        }
        // giftid must be present in GlobalData.giftList. A level gift (type 1) at condition 12
        // then offers a jump to the first top-up tab, and one at condition 4 a jump to the event
        // page.
        Gift giftVo = (Gift)GlobalData.giftList[giftid.ToString()];
       
        if (giftVo.type == 1 && giftVo.condition == 12)//首充
        {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString("sure_btn_lbl_key", "go_to_get");
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_63", data, OnGoToFirstRechargeAction, null, 1);
        }
        if (giftVo.type == 1 && giftVo.condition == 4)
        {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString("sure_btn_lbl_key", "go_to_choujiang");
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_64", data, OnGoToChouJiangAction, null, 1);
          
        }
        // Badges are recomputed last, after userGiftList and the sign-in fields have been updated.
        IniteffectAni();
    }

    void OnGoToFirstRechargeAction(ISFSObject dt)
    {
        // Re-runs the full setup and opens the first top-up tab at index 0.
        Initialize(null,0);
    }
    void OnGoToChouJiangAction(ISFSObject dt)
    {
       
        // The current page is closed before the event page is opened and initialized.
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        EventPage eventPage = BaseUI.OpenPage(Tags.eventPage, true) as EventPage;
        eventPage.Initialize(true);

    }
    void OnOpenRechargePageAction(GameObject sender)
    {

        // The current page is closed before Helper opens the recharge page.
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        Helper.OnGoToRechargeAction(null);
      
    }
}
