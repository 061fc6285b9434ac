/*
 * Drives the BaiJiang screen: five hero slots, two required-item displays, the server request and
 * the animation chain that follows. Slot 0 holds the main hero and slots 1 to 4 the side heroes.
 * Initialize draws slots and costs from baiJiangHeroList and GlobalData.baiJiangConfig, and slot
 * buttons hand that list to HeroBagUI for picking. The compound button runs CheckCanBaiJiang
 * before sending Comands.baiJiang, and HandleBaiJiang writes the reply into global hero, silver
 * and bag data before starting the item glows. HeroCompoundPageAnimCallBack then calls Play(2),
 * Play(3) and PopUpResult, while Play and Stop map type numbers 0 to 6 onto animators.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class HeroBaiJiangPage : BaseUI,IAnimation
{
    /// <summary>
    /// Two display groups, index 0 for the first required item and 1 for the second; each must have
    /// icon, name and numb children, which SetRequireItem looks up.
    /// </summary>
    public Transform[] requireItems;

    /// <summary>
    /// Indexed through Play and Stop: 0 and 1 are the two item glows, 2 the hero compound clip, 3
    /// the middle glow, 4 the property ball and 5 the page enter/exit clip.
    /// </summary>
    public Animator[] animators;

    public Transform resultPage;
    /// <summary>
    /// Entry of GlobalData.UserHeroList updated by the last successful HandleBaiJiang;
    /// BeginPlayAnimation picks costs from it and PopUpResult draws the card from it.
    /// </summary>
    private UserHero resultMainHero;

    public GameObject infoPageObj;

    /// <summary>
    /// A null entry is an empty slot. Initialize replaces this with the array it receives, and the
    /// same array object is passed to HeroBagUI.Initialize.
    /// </summary>
    private UserHero[] baiJiangHeroList = new UserHero[5];

    public int AnimCount
    {
        get
        {
            // With no animators assigned the count is 0, so Reset does nothing.
            if (animators != null) return animators.Length;
            return 0;
        }
    }

    /// <summary>
    /// Button indices: 0 left, 2 close, 3 main slot, 4 to 7 side slots, 8 compound, 9 close result,
    /// 10 and 11 open and close info. The four side slots share one handler that reads its slot
    /// from the button name, and buttons[1] gets no handler here.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnLeftButtonAction;
        UIEventListener.Get(buttons[2]).onClick += OnClosePageAction;
        UIEventListener.Get(buttons[3]).onClick += OnAddMainHeroAction;
        UIEventListener.Get(buttons[4]).onClick += OnAddSideHeroAction;
        UIEventListener.Get(buttons[5]).onClick += OnAddSideHeroAction;
        UIEventListener.Get(buttons[6]).onClick += OnAddSideHeroAction;
        UIEventListener.Get(buttons[7]).onClick += OnAddSideHeroAction;
        UIEventListener.Get(buttons[8]).onClick += OnCompountAllAttrHeroAction;
        UIEventListener.Get(buttons[9]).onClick += OnCancelResultPageAction;
        UIEventListener.Get(buttons[10]).onClick += OnClickInfoAction;
        UIEventListener.Get(buttons[11]).onClick += OnCancelInfoPageAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void Initialize(UserHero[] heroList, bool hasAnim = true)
    {
        // Rebuilds the whole screen each call, including after the result page is closed. hasAnim
        // true plays the entry clip (type 5), and false only re-enables the root Animator.
        base.Initialize();
        buttons[0].transform.Find("disable").gameObject.SetActive(true);
        buttons[1].transform.Find("disable").gameObject.SetActive(false);

        // A null array or one whose length is not exactly five becomes five empty slots, so the
        // loops below can always index 0 to 4.
        if (heroList == null || heroList.Length == 0 || heroList.Length != 5)
        {
            heroList = new UserHero[5];
        }
        baiJiangHeroList = heroList;
        // Every slot is first drawn empty with its icon hidden. The main slot (button 3) is
        // enabled and side slots 4 to 7 are shown disabled until a main hero is present.
        for (int i = 3; i <= 7; i++)
        {
            buttons[i].transform.Find("icon/icon").gameObject.SetActive(false);
            SetSpaceState(i, i == 3);
        }

        if (resultPage != null)
        {
            resultPage.gameObject.SetActive(false);
        }
        
        // Returns every animator to its idle state before the new contents are shown.
        Reset();
        infoPageObj.SetActive(false);
        int lengthNumber = 5;
        if (heroList.Length > 5)
        {
            Debug.Log("greater than 5");
        }
        // List index i is drawn on button i + 3, e.g. the side hero at list index 2 appears on
        // buttons[5].
        for (int i = 0; i < lengthNumber; i++)
        {
            UserHero hero = heroList[i];
            GameObject iconObj = buttons[i + 3].transform.Find("icon/icon").gameObject;
            GameObject frameObj = buttons[i + 3].transform.Find("icon/frame").gameObject;
            if (hero != null)
            {
                iconObj.SetActive(true);
                iconObj.GetComponent<UISprite>().spriteName = hero.hero.portrait;
                frameObj.GetComponent<UISprite>().spriteName = GetHeroGradeFrameName(hero.hero.grade);
                if (i == 0)
                {
                    // A filled main slot re-enables all four side slots.
                    for (int j = 4; j <= 7; j++)
                    {
                        SetSpaceState(j, true);
                    }
                }

                // Replaces the placeholder property ball set by SetSpaceState with the hero's
                // five-element sprite.
                string spriteName = GetPropertyBallFiveElementSpriteName(hero.hero.five_element);
                UISprite iconSprite = buttons[i + 3].transform.Find("icon/propertyball").GetComponent<UISprite>();
                iconSprite.spriteName = spriteName;
            }
        }

        BaiJiangConfig config = GlobalData.baiJiangConfig;
        int item_1_type = config.require_item_1_type;
        int item_1_id = config.require_item_1_id;
        int item_1_num = config.require_item_1_num;

        int item_2_type = config.require_item_2_type;
        int item_2_id = config.require_item_2_id;
        int item_2_num = config.require_item_2_num;

        //SR、SSR的白降较为不同 消耗的的银币和其他星级不同
        if (baiJiangHeroList != null && 
            baiJiangHeroList[0] != null && 
            baiJiangHeroList[0].hero.grade == 5) {
            // For a grade 5 main hero the two amounts come from require_item_3_num and
            // require_item_4_num, while item types and ids stay those of items 1 and 2.
            // CheckCanBaiJiang uses the same rule, so the displayed costs and the check agree.
            item_1_num = config.require_item_3_num;
            item_2_num = config.require_item_4_num;
        }

        SetRequireItem(item_1_num, item_1_type, item_1_id, requireItems[0]);
        SetRequireItem(item_2_num, item_2_type, item_2_id, requireItems[1]);

        // The compound button always looks enabled; whether the merge may run is decided on click
        // by CheckCanBaiJiang.
        buttons[8].transform.Find("disable").gameObject.SetActive(false);
        if (hasAnim)
        {
            Play(5);
        }
        else
        {
            thisTrans.GetComponent<Animator>().enabled = true;
        }
        
    }

    /// <summary>
    /// 设置合成的物品
    /// </summary>
    private void SetRequireItem(int item_1_num,int item_1_type,int item_1_id,Transform itemTrans)
    {
        // An amount of 0 or less hides all three parts. Type 0 shows silver and type 1 shows the
        // item, hiding the group when the ItemList lookup gives null. Any other type leaves the
        // parts visible with their previous contents.
        UISprite iconSprite = itemTrans.Find("icon").GetComponent<UISprite>();
        UILabel nameLabel = itemTrans.Find("name").GetComponent<UILabel>();
        UILabel numLabel = itemTrans.Find("numb").GetComponent<UILabel>();
        if (item_1_num > 0)
        {
            iconSprite.gameObject.SetActive(true);
            nameLabel.gameObject.SetActive(true);
            numLabel.gameObject.SetActive(true);
            //银币
            if (item_1_type == 0)
            {
                iconSprite.spriteName = "silver_1";
                nameLabel.text = Helper.GetLocalizationValue("Silver");
                // The numb label shows the silver the player owns, not the amount required.
                numLabel.text = GlobalData.userInfo.silver_count.ToString();
            }
            //物品
            else if (item_1_type == 1)
            {
                Item item = (Item)GlobalData.ItemList[item_1_id.ToString()];

                if (item != null)
                {
                    iconSprite.spriteName = item.icon;
                    nameLabel.text = item.name;
                    // Overwritten below: the label ends up with the total the player holds.
                    numLabel.text = item_1_num.ToString();
                    List<UserBag> userBagList = Helper.GetUserBagListByItemId(item_1_id);
                    if (userBagList != null && userBagList.Count > 0)
                    {
                        int allNumber = 0;
                        // Sums num over every bag stack of this item id, e.g. stacks of 3 and 4
                        // show 7.
                        foreach (UserBag bag in userBagList)
                        {
                            allNumber += bag.num;
                        }
                        numLabel.text = allNumber.ToString();
                    }
                    else
                    {
                        numLabel.text = "0";
                    }
                }
                else
                {
                    iconSprite.gameObject.SetActive(false);
                    nameLabel.gameObject.SetActive(false);
                    numLabel.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            iconSprite.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(false);
            numLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置一个太极石上英雄空间的状态，不可用 或者 可用
    /// </summary>
    private void SetSpaceState(int i,bool isEnable)
    {
        // Takes a button index 3 to 7, not a list index. The frame is always reset to the
        // empty-card sprite, so Initialize must set grade frames after calling this.
        UISprite propertyBallSprite = buttons[i].transform.Find("icon/propertyball").GetComponent<UISprite>();
        UISprite frameSprite = buttons[i].transform.Find("icon/frame").GetComponent<UISprite>();
        frameSprite.spriteName = "card_frame_item";
        GameObject disableObj = buttons[i].transform.Find("disable").gameObject;
        if (isEnable)
        {
            disableObj.SetActive(false);
        }
        else
        {
            disableObj.SetActive(true);
        }

        // The main slot gets the main-hero ball sprite and side slots get the side one, until a
        // filled slot overwrites it with the hero's element.
        if (i == 3)
        {
            propertyBallSprite.spriteName = "BJT_propertyball_zhu";
        }
        else
        {
            propertyBallSprite.spriteName = "BJT_propertyball_fu";
        }
    }

    private void OnLeftButtonAction(GameObject sender)
    {
    }

    /// <summary>
    /// 右边按钮按下(暂时是属性转换)
    /// </summary>
    public void OnRightButtonAction() {
        // Starts the exit clip (type 6) and blocks input.
        // HeroCompoundPageAnimCallBack.OnOutPageFinish later calls GoToAttributeChangePage.
        Play(6);
        SmallUI.Instance.cannotClick.SetActive(true);
    }

    public void GoToAttributeChangePage()
    {
        SmeltHeroPage._instance.OnOpen3(null);
    }

    private void OnClosePageAction(GameObject sender)
    {
        // Closes this page, reopens the previous one and runs its Initialize again.
        BaseUI.CloseCurrentPage(true,true);
        BaseUI previousPage = BaseUI.OpenPreviousPage(true);
        previousPage.Initialize();
    }

    /// <summary>
    /// 点击添加主将
    /// </summary>
    /// <param name="sender"></param>
    private void OnAddMainHeroAction(GameObject sender)
    {
        // Index 0 targets the main slot.
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("index", 0);
        ClearSideAndGoToAddReplaceHeroPage(dt);
    }

    /// <summary>
    /// 燔玉炉中清除副将卡，并进入卡牌添加界面
    /// </summary>
    private void ClearSideAndGoToAddReplaceHeroPage(ISFSObject dt)
    {
        // Only slots 1 to 4 are cleared, so a new main hero always starts with empty side slots,
        // while HeroBagUI still receives the current main hero in slot 0.
        for (int i = 1; i < 5; i++)
        {
            baiJiangHeroList[i] = null;
        }
        GoToAddReplaceHeroPage(dt);
    }

    private void GoToAddReplaceHeroPage(ISFSObject dt)
    {
        // Reads the slot from dt's "index": 0 for the main slot, 1 to 4 for side slots.
        int index = dt.GetInt("index");

        BaseUI.CloseCurrentPage(false);
        // This page is closed before HeroBagUI opens in baiJiang mode. It passes the hero in the
        // slot, mode 2 when the slot is filled or 1 when empty, the whole baiJiangHeroList and the
        // index.
        HeroBagUI heroBagUI = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage, true);
        //白将界面 type=4
        heroBagUI.Initialize(HeroBagUI.PageType.baiJiang,
                            baiJiangHeroList[index],
                            null,
                            null,
                            null,
                            0,
                            baiJiangHeroList[index] != null ? 2 : 1,
                            baiJiangHeroList,
                            index);
    }

    /// <summary>
    /// 添加副将(选择卡牌)
    /// </summary>
    /// <param name="sender"></param>
    private void OnAddSideHeroAction(GameObject sender)
    {
        // Side slots need a main hero first; without one, only a toast is shown.
        if (baiJiangHeroList[0] != null)
        {
            // The slot number is the button name after its first character, e.g. a name like x3
            // gives 3. The names of buttons 4 to 7 must end in 1 to 4, or int.Parse throws.
            int i = int.Parse(sender.name.Substring(1));
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("index", i);
            GoToAddReplaceHeroPage(dt);
        }
        else {
            UIToast.Create(Helper.GetLocalizationValue("all_attri_compound_hint_8"));
        }
    }

    /// <summary>
    /// 全属性进行合成
    /// </summary>
    /// <param name="sender"></param>
    private void OnCompountAllAttrHeroAction(GameObject sender)
    {
        bool canBaiJiang = CheckCanBaiJiang();

        if (canBaiJiang)
        {
            // A true result from CheckCanBaiJiang means all five slots are filled, so every id
            // exists here. Ids are sent in slot order with the main hero first.
            int[] ids = new int[5];
            for (int i = 0; i < 5; i++)
            {
                ids[i] = baiJiangHeroList[i].id;
            }
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutIntArray("ids", ids);
            NetworkManager.Instance.SendRequest(dt, Comands.baiJiang, true, HandleBaiJiang);
        }

    }

    /// <summary>
    /// 处理白降操作的返回结果
    /// </summary>
    private void HandleBaiJiang(ISFSObject dt)
    {
        // Error codes 2 to 5 each show a toast and return before any local data changes; any other
        // value continues as success.
        int syncError = dt.GetInt("sync_error");
        if (syncError == 2)
        {//银币不够               
            UIToast.Create(Helper.GetLocalizationValue("all_attri_compound_hint_5"));
            return;
        }
        else if (syncError == 3)
        {//体力不够
            UIToast.Create(Helper.GetLocalizationValue("all_attri_compound_hint_6"));
            return;
        }
        else if (syncError == 4)
        {
            //消费物品不足

            string content = string.Format(Helper.GetLocalizationValue("all_attri_compound_hint_3"), Helper.GetLocalizationValue("game_item"));

            UIToast.Create(Helper.GetLocalizationValue(content));
            return;
        }
        else if (syncError == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("all_attri_compound_hint_7"));
            return;
        }


        // The "mh" object is the merged main hero. Its data is copied into the existing
        // UserHeroList entry so other holders of that object see the change.
        ISFSObject resultMainHeroDt = dt.GetSFSObject("mh");
        UserHero resultMainHero = new UserHero(resultMainHeroDt);

        //更新resultMainHero
        UserHero mainHero = Helper.GetUserHeroById(resultMainHero.id, GlobalData.UserHeroList);
        if (mainHero != null)
        {
            mainHero.CopyFrom(resultMainHero);
        }
        // The local resultMainHero above shadows this field. The field gets the list entry, which
        // stays null when the returned id is not in GlobalData.UserHeroList.
        this.resultMainHero = mainHero;
        int[] heroIds = dt.GetIntArray("heros");
        //删除副将
        for (int i = 1; i < heroIds.Length; i++)
        {
            Helper.DeleteUserHeroById(heroIds[i], GlobalData.UserHeroList);
        }

        //重新设置银币
        int silverCount = dt.GetInt("silver");
        // Silver and bag counts are overwritten with the server's totals, not reduced locally.
        GlobalData.userInfo.silver_count = silverCount;

        //重新设置道具
        ISFSArray itemsArr = dt.GetSFSArray("items");
        for (int i = 0; i < itemsArr.Size(); i++)
        {
            ISFSObject itemDt = itemsArr.GetSFSObject(i);
            UserBag userBag = new UserBag(itemDt);
            UserBag bag = Helper.GetUserBagById(userBag.id);
            // Only bags already known locally are updated; a returned bag with no local match is
            // ignored.
            if (bag != null)
            {
                bag.CopyFrom(userBag);
            }
        }

        //进行白将动画
        BeginPlayAnimation();
    }

    /// <summary>
    /// 到达进行白降操作的地步
    /// </summary>
    private bool CheckCanBaiJiang(bool hasHint = true)
    {
        // Returns true only when both item costs are affordable and all five slots hold heroes.
        // Each hero's grade must equal require_star_1 or require_star_2, its level must be at
        // least require_level, and the five five_element values together must cover 1 to 5. With
        // hasHint, missing heroes or items pop a tip box; grade, level or element failures return
        // false without a message.
        bool result = true;
        //把合成对象每一个要满足的条件依次加入判断
        BaiJiangConfig config = GlobalData.baiJiangConfig;
        // Flag 0 is the item check, 1 to 5 one per element, 6 the grade check and 7 the level
        // check. All eight must end true.
        bool[] requires = new bool[8] { true,false, false,false, false, false, false, false };

        int item_1_type = config.require_item_1_type;
        int item_1_id = config.require_item_1_id;
        int item_1_num = config.require_item_1_num;
        int item_2_type = config.require_item_2_type;
        int item_2_id = config.require_item_2_id;
        int item_2_num = config.require_item_2_num;

        //SR、SSR的白降较为不同 消耗的的银币和其他星级不同
        if (baiJiangHeroList != null &&
            baiJiangHeroList[0] != null &&
            baiJiangHeroList[0].hero.grade == 5) {
            item_1_num = config.require_item_3_num;
            item_2_num = config.require_item_4_num;
        }

        bool button_1 = CheckItem(item_1_num, item_1_type, item_1_id);
        bool button_2 = CheckItem(item_2_num, item_2_type, item_2_id);

        requires[0] = button_1 && button_2;

        if (requires[0])
        {
            if (baiJiangHeroList != null &&
                baiJiangHeroList.Length == 5 &&
                baiJiangHeroList[0] != null &&
                baiJiangHeroList[1] != null &&
                baiJiangHeroList[2] != null &&
                baiJiangHeroList[3] != null &&
                baiJiangHeroList[4] != null)
            {
                // Stops at the first failing hero, leaving its failed flag false.
                for (int i = 0; i < baiJiangHeroList.Length; i++)
                {
                    UserHero hero = baiJiangHeroList[i];
                    int heroId = hero.hero_id;
                    int level = hero.level;
                    // Grade and element are read from the csvTable row for hero_id.
                    CsvData heroData = (CsvData)GlobalData.csvTable[heroId.ToString()];
                    if (heroData.grade == config.require_star_1 || 
                        heroData.grade == config.require_star_2)
                    {
                        requires[6] = true;
                        if (heroData.five_element >= 1 && heroData.five_element <= 5)
                        {
                            // Five heroes with elements 1, 2, 3, 4, 5 set flags 1 to 5. With
                            // elements 1, 1, 2, 3, 4 flag 5 stays false and the check fails, so no
                            // element may repeat.
                            requires[heroData.five_element] = true;
                            if (level >= config.require_level)
                            {
                                requires[7] = true;
                            }
                            else
                            {
                                requires[7] = false;
                                break;
                            }
                        }
                        else
                        {
                            requires[1] = false;
                            break;
                        }
                    }
                    else
                    {
                        requires[6] = false;
                        break;
                    }
                }
            }
            else
            {
                if (hasHint) {
                    SmallUI.Instance.PopUpTipBox(Helper.GetLocalizationValue("Tip_box_title_2"),
                                            Helper.GetLocalizationValue("all_attri_compound_hint_4"), null,
                                            null, null);
                }
            }
        }
        else
        {
            // When items are short, the tip box's button is labelled from go_to_shop and its
            // action is GoToShop.
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutUtfString("sure_btn_lbl_key", "go_to_shop");
            string msg = string.Empty;
            // With one item missing, the message names it: silver for type 0, the item name for
            // type 1. Both missing falls to the generic message below.
            if (!button_1 && button_2)
            {
                if (item_1_type == 0)
                {
                    msg = Helper.GetLocalizationValue("Tip_box_message_27");
                }
                else if (item_1_type == 1)
                {
                    Item item = (Item)GlobalData.ItemList[item_1_id.ToString()];
                    msg = string.Format(Helper.GetLocalizationValue("all_attri_compound_hint_3"), item.name);
                }
            }
            else if (button_1 && !button_2)
            {
                if (item_2_type == 0)
                {
                    msg = Helper.GetLocalizationValue("Tip_box_message_27");
                }
                else if (item_2_type == 1)
                {
                    Item item = (Item)GlobalData.ItemList[item_2_id.ToString()];
                    msg = string.Format(Helper.GetLocalizationValue("all_attri_compound_hint_3"), item.name);
                }
            }
            else
            {//全部不满足
                msg = string.Format(Helper.GetLocalizationValue("all_attri_compound_hint_3"), Helper.GetLocalizationValue("game_item"));
            }

            if(hasHint)
                SmallUI.Instance.PopUpTipBox(Helper.GetLocalizationValue("Tip_box_title_2"), msg, dt, GoToShop);
        }

        // ANDs all eight flags, stopping at the first false.
        foreach (bool b in requires)
        {
            result &= b;
            if (result == false)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 验证是否有需求的物品
    /// </summary>
    /// <returns></returns>
    private bool CheckItem(int require_item_1_num,int require_item_1_type, int require_item_1_id)
    {
        // An amount of 0 or less, or a type other than 0 or 1, counts as met. Type 0 compares
        // silver_count. Type 1 sums every stack of the item, e.g. 3 + 4 against a need of 5
        // passes, and no stacks count as 0.
        bool result = true;

        if (require_item_1_num > 0)
        {
            if (require_item_1_type == 0)
            {
                result = GlobalData.userInfo.silver_count >= require_item_1_num;
            }
            else if (require_item_1_type == 1)
            {
                List<UserBag> itemBagList = Helper.GetUserBagListByItemId(require_item_1_id);
                int allNumber = 0;
                if (itemBagList != null && itemBagList.Count > 0)
                {
                    foreach (UserBag bag in itemBagList)
                    {
                        allNumber += bag.num;
                    }
                }
                result = allNumber >= require_item_1_num;
            }
        }
        
        return result;
    }

    /// <summary>
    /// 进入商店
    /// </summary>
    /// <param name="dt"></param>
    private void GoToShop(ISFSObject dt)
    {
        // Opens the shop only when it is not already the last page, so no second shop page is
        // opened on top of it.
        if (BaseUI.GetLastPageTag() != Tags.shop)
        {
            ShopScene shopPage = (ShopScene)BaseUI.OpenFunctionPage(Tags.shop);
            shopPage.Initialize(true);
        }
    }

    /// <summary>
    /// 开始播放动画
    /// </summary>
    private void BeginPlayAnimation()
    {
        // Blocks input until PopUpResult, and starts the glow only for items with a positive cost.
        // The grade 5 rule is applied to the returned resultMainHero, not to the slot list. If
        // neither amount is positive, no clip starts here.
        BaiJiangConfig config = GlobalData.baiJiangConfig;
        SmallUI.Instance.cannotClick.SetActive(true);
        int item_1_num = config.require_item_1_num;
        int item_2_num = config.require_item_2_num;

        if (resultMainHero != null && 
            resultMainHero.hero.grade == 5) {
            item_1_num = config.require_item_3_num;
            item_2_num = config.require_item_4_num;
        }

        if (item_1_num > 0)
        {
            Play(0);
        }
        if (item_2_num > 0)
        {
            Play(1);
        }
    }

    public void PopUpResult()
    {
        // Input is unblocked first, even when the card below is skipped because resultMainHero or
        // resultPage is null.
        SmallUI.Instance.cannotClick.SetActive(false);
        if (resultMainHero != null && resultPage != null)
        {
            UITexture portrait = resultPage.Find("Card/portrait").GetComponent<UITexture>();
            CsvData heroData = resultMainHero.hero;
            BaseUI.UpdateCard(heroData.card, portrait,new Vector3(320,320,1));            

            UILabel lbName = resultPage.Find("Card/name").GetComponent<UILabel>();
            lbName.text = heroData.name;

            UISprite spProperty = resultPage.Find("Card/Sprite").GetComponent<UISprite>();
            SetHeroFiveElementIcon(heroData, spProperty);

            UITexture frameTex = resultPage.Find("Card/frame").GetComponent<UITexture>();
            // Frames are indexed by grade - 1, e.g. grade 5 uses cardFrames[4].
            frameTex.mainTexture = UIManager.Instance.cardFrames[heroData.grade-1];

            GameObject starFour = resultPage.Find("Card/stars/star_four").gameObject;
            GameObject starFive = resultPage.Find("Card/stars/star_five").gameObject;
            // Only grades 4 and 5 switch the star objects; other grades leave them as they were.
            if (resultMainHero.hero.grade == 4)
            {
                starFour.SetActive(true);
                starFive.SetActive(false);
            }
            else if (resultMainHero.hero.grade == 5)
            {
                starFour.SetActive(false);
                starFive.SetActive(true);
            }

            resultPage.gameObject.SetActive(true);
            // The property ball clip (type 4) plays on the shown card.
            Play(4);
        }
    }

    public void Play(int type)
    {
        // Types 0 and 1 glow items 1 and 2, 2 is the hero compound and 3 the middle glow. Type 4
        // is the property ball, and 5 and 6 are the enter and exit clips on animators[5]. Other
        // values do nothing.
        if (type == 0)
        {
            PlayItemFaGuangAnim(1);
        }
        else if (type == 1) {
            PlayItemFaGuangAnim(2);
        }
        else if (type == 2)
        {
            PlayHeroCompoundAnim();
        }
        else if (type == 3)
        {
            PlayMiddleFaGuangAnim();
        }
        else if (type == 4)
        {
            PlayPropertyBallAnim();
        }
        else if (type == 5)
        {
            PlayInPageAnim();
        }
        else if (type == 6)
        {
            PlayOutPageAnim();
        }
    }

    public void Stop(int type)
    {
        // Uses the same numbering, except 5 and 6 both act on animators[5]. Type 5 moves it to the
        // switch idle state and type 6 to New State.
        if (type == 0)
        {
            StopItemFaGuangAnim(1);
        }
        else if (type == 1)
        {
            StopItemFaGuangAnim(2);
        }
        else if (type == 2)
        {
            StopHeroCompoundAnim();
        }
        else if (type == 3)
        {
            StopMiddleFaGuangAnim();
        }
        else if (type == 4)
        {
            StopPropertyBallAnim();
        }
        else if (type == 5)
        {
            StopSwitchPageAnim();
        }
        else if (type == 6)
        {
            StopOtherAnim();
        }
    }

    public void Reset()
    {
        // The enabled toggle runs before Stop(i), so each animator is crossfaded to idle. Stop(i)
        // matches animators[i] for indices 0 to 5.
        for (int i = 0; i < AnimCount; i++)
        {
            animators[i].enabled = false;
            animators[i].enabled = true;
            Stop(i);
        }
    }

    /// <summary>
    /// 播放物品发光动画
    /// </summary>
    private void PlayItemFaGuangAnim(int index) {
        if (index == 1)
        {
            // CrossFade with zero duration on layer 0 at normalized time 0 jumps straight to the
            // start of the named state.
            animators[0].CrossFade("quanshixing-gx", 0f, 0, 0f);
        }
        else if (index == 2) {
            animators[1].CrossFade("quanshixing-gx", 0f, 0, 0f);
        }
    }

    /// <summary>
    /// 停止物品发光动画
    /// </summary>
    private void StopItemFaGuangAnim(int index) {
        if (index == 1)
        {
            animators[0].CrossFade("quanshuxiangitem_idle", 0f, 0, 0f);
        }
        else if (index == 2)
        {
            animators[1].CrossFade("quanshuxiangitem_idle", 0f, 0, 0f);
        }
    }

    /// <summary>
    /// 播放英雄和成分对象合成动画
    /// </summary>
    private void PlayHeroCompoundAnim() {
        animators[2].CrossFade("quanshuxing_kapai", 0f, 0, 0f);
    }

    /// <summary>
    /// 停止英雄和成分对象合成动画
    /// </summary>
    private void StopHeroCompoundAnim() {
        animators[2].CrossFade("quanshuxiang_kapai_idle", 0f, 0, 0f);
    }

    /// <summary>
    /// 播放物品中间发光动画
    /// </summary>
    private void PlayMiddleFaGuangAnim() {
        animators[3].CrossFade("quanshixing-gcgx", 0f, 0, 0f);
    }

    /// <summary>
    /// 停止物品中间发光动画
    /// </summary>
    private void StopMiddleFaGuangAnim() {
        animators[3].CrossFade("quanshuxing_gcgx_idle", 0f, 0, 0f);
    }

    /// <summary>
    /// 属性球动画
    /// </summary>
    private void PlayPropertyBallAnim() {
        animators[4].CrossFade("sxkpdz", 0f, 0, 0f);
    }
    /// <summary>
    /// 停止属性球动画
    /// </summary>
    private void StopPropertyBallAnim()
    {
        animators[4].CrossFade("sxkpdz_idle", 0f, 0, 0f);
    }
    /// <summary>
    /// 进入场景的动画
    /// </summary>
    private void PlayInPageAnim() {
        // The page's own Animator is switched off while animators[5] plays.
        // HeroCompoundPageAnimCallBack turns it back on when the enter, exit or idle clip
        // finishes.
        thisTrans.GetComponent<Animator>().enabled = false;
        animators[5].enabled = true;
        animators[5].CrossFade("lsxzbdz2", 0f, 0, 0f);
    }

    /// <summary>
    /// 退出场景动画
    /// </summary>
    private void PlayOutPageAnim() {
        thisTrans.GetComponent<Animator>().enabled = false;
        animators[5].enabled = true;
        animators[5].CrossFade("lsxzbdz", 0f, 0, 0f);
    }
    /// <summary>
    /// 场景切换动画之后
    /// </summary>
    private void StopSwitchPageAnim() {
        thisTrans.GetComponent<Animator>().enabled = false;
        animators[5].enabled = true;
        animators[5].CrossFade("lsxzbdz_idle", 0f, 0, 0f);
    }

    private void StopOtherAnim() {
        // Like the other animators[5] states, this disables the root Animator first.
        thisTrans.GetComponent<Animator>().enabled = false;
        animators[5].enabled = true;
        animators[5].CrossFade("New State", 0f, 0, 0f);
        
    }

    private void OnCancelResultPageAction(GameObject sender)
    {
        // Calls Initialize with null, which starts over with five empty slots and plays the entry
        // clip.
        Initialize(null);
    }

    private void OnClickInfoAction(GameObject sender)
    {
        infoPageObj.SetActive(true);
    }

    private void OnCancelInfoPageAction(GameObject sender)
    {
        infoPageObj.SetActive(false);
    }
}
