/*
 * Runs the hero attribute change screen. The player picks a hero and, optionally, an item; the
 * page shows owned against required counts for four element fragments and two materials; a valid
 * choice is sent to the server. Initialize fills the whole page from targetHero, targetItem and
 * GlobalData.attributeChangeConfig, using the star_1 amounts for heroes below grade 5 and the
 * star_2 amounts for grade 5. A successful reply writes the changed hero, silver and bag back into
 * GlobalData, plays glow animations, and PopUpResult later fills the result card. Play and Stop
 * map type numbers 0 to 6 onto the animators array, and cannotClick blocks input while animations
 * run.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System.Collections;
public class HeroAttributeChangePage : BaseUI, IAnimation
{
    /// <summary>
    /// The hero currently chosen for the change. Null means no hero is chosen, and the page then
    /// shows locked fragment slots.
    /// </summary>
    UserHero targetHero;
    /// <summary>
    /// Optional second material (item2). Null means none is chosen: the change request then sends 0
    /// for it, and no item2 glow is played.
    /// </summary>
    Item targetItem;

    /// <summary>
    /// Indexed directly by the Play and Stop helpers, which use entries 0 to 5. AnimCount also
    /// bounds the loop in Reset.
    /// </summary>
    public Animator[] animators;


    public Transform resultPage;
    /// <summary>
    /// Hero entry in GlobalData.UserHeroList that the last successful change updated. PopUpResult
    /// reads it to fill the card, and BeginPlayAnimation reads it to choose between the star_1 and
    /// star_2 amounts.
    /// </summary>
    private UserHero resultMainHero;

    public GameObject infoPageObj;

    /// <summary>
    /// Fragment id and source building saved by GoToRobFrag, so that HandleAttackItem can pass them
    /// to the rob page once the server replies.
    /// </summary>
    int mfrag_id;
    private Building m_cur_uc;

    /// <summary>
    /// Zero when no animator array is assigned, so Reset then stops nothing.
    /// </summary>
    public int AnimCount
    {
        get
        {
            if (animators != null)
            {
                return animators.Length;
            }
            return 0;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Button slots: 1 is right, 2 is close, 3 picks a hero, 4 to 7 are the four fragment
        // slots, 8 picks item2, 9 starts the change, 10 leaves the result card, and 12 and 13 open
        // and close the info panel. Slot 11 only displays item1 and gets no handler here.
        UIEventListener.Get(buttons[1]).onClick += OnRightButtonAction;
        UIEventListener.Get(buttons[2]).onClick += OnClosePageAction;
        UIEventListener.Get(buttons[3]).onClick += OnAddHeroAction;
        UIEventListener.Get(buttons[4]).onClick += OnClickFragAction;
        UIEventListener.Get(buttons[5]).onClick += OnClickFragAction;
        UIEventListener.Get(buttons[6]).onClick += OnClickFragAction;
        UIEventListener.Get(buttons[7]).onClick += OnClickFragAction;
        UIEventListener.Get(buttons[8]).onClick += OnAddItemAction;
        UIEventListener.Get(buttons[9]).onClick += OnChangeAttributeAction;
        UIEventListener.Get(buttons[10]).onClick += OnCancelResultPageAction;
		UIEventListener.Get(buttons[12]).onClick += OnClickInfoAction;
		UIEventListener.Get(buttons[13]).onClick += OnCancelInfoPageAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void SelfInitialize()
    {
        // Rebuilds the page from the current selection, with animation.
        Initialize(targetHero, targetItem); // 重置属性变化
    }

    /// <summary>
    /// Resets every animator to its idle state, hides the result and info panels, then redraws the
    /// hero icon, the four fragment slots, both material slots and the change button from uh and
    /// item. When hasAnim is true the enter animation (type 5) plays at the end.
    /// </summary>
    public void Initialize(UserHero uh, Item item, bool hasAnim = true)
    {
        base.Initialize();

        targetHero = uh;
        targetItem = item;

        if (resultPage != null)
        {
            resultPage.gameObject.SetActive(false);
        }

        Reset();
		infoPageObj.SetActive(false);
        ResolveItemObj heroIcon = buttons[3].transform.Find("icon/goods").GetComponent<ResolveItemObj>();
        bool hasHero = false;
        // With no hero the icon is updated with no argument; otherwise it shows uh.
        if (targetHero == null)
        {
            hasHero = false;
            heroIcon.UpdateItemObj();
        }
        else
        {
            hasHero = true;
            heroIcon.UpdateItemObj(uh);
        }

        bool noAnim = false;
        for (int i = 4; i <= 7; i++)
        {
            Transform normalTrans = buttons[i].transform.Find("normal");
            Transform disableTrans = buttons[i].transform.Find("disable");

            // Without a hero each slot shows its normal branch in a locked look: the lock frame is
            // on and all counts and the icon are hidden.
            if (!hasHero)
            {
                normalTrans.gameObject.SetActive(true);
                disableTrans.gameObject.SetActive(false);  // 可使用素材
                UISprite iconFrag = normalTrans.Find("icon").GetComponent<UISprite>();
                UILabel fragName = normalTrans.Find("numb_1").GetComponent<UILabel>();
                UILabel fragUsed = normalTrans.Find("numb_2").GetComponent<UILabel>();
                UILabel fragAll = normalTrans.Find("numb_3").GetComponent<UILabel>();
                GameObject frame1 = normalTrans.Find("frame1").gameObject;
                GameObject frameLock = normalTrans.Find("lock").gameObject;
                iconFrag.gameObject.SetActive(false);
                fragName.gameObject.SetActive(false);
                fragUsed.gameObject.SetActive(false);
                fragAll.gameObject.SetActive(false);
                frame1.SetActive(false);
                frameLock.SetActive(true);
            }
            else
            {
                // The icon is not active in the hierarchy while the slot still has the locked look
                // from an earlier no-hero call, or while its normal branch is hidden. That slot is
                // then not filled here, and the unlock animation is queued instead.
                if (!normalTrans.Find("icon").gameObject.activeInHierarchy) noAnim = true;
                else UpdateFrag(normalTrans, disableTrans, i);
            }
        }
        // Input stays blocked until something clears cannotClick again. In this class
        // UpdateAllFrags does that after it fills all four slots.
        if (noAnim)
        {
            SmallUI.Instance.cannotClick.SetActive(true);
            Play(3); // 解锁
        }


        UISprite item1Icon = buttons[11].transform.Find("icon").GetComponent<UISprite>();
        UILabel item1Name = buttons[11].transform.Find("name").GetComponent<UILabel>();
        UILabel item1Used = buttons[11].transform.Find("numb").GetComponent<UILabel>();

        UISprite item2Icon = buttons[8].transform.Find("icon").GetComponent<UISprite>();
        UILabel item2Name = buttons[8].transform.Find("name").GetComponent<UILabel>();
        UILabel item2Used = buttons[8].transform.Find("numb").GetComponent<UILabel>();

        // Item1 is always drawn, even with no hero; SetItem then shows the grade 4 cost.
        SetItem(item1Icon, item1Name, item1Used);
        if (!hasHero)
        {
            item2Icon.gameObject.SetActive(false);
            item2Name.gameObject.SetActive(false);
            item2Used.gameObject.SetActive(false);
        }
        else
        {
            // A grade 5 hero needs the star_2 amount of item2, and every other grade needs the
            // star_1 amount.
            AttributeChangeConfig  config = GlobalData.attributeChangeConfig;
            int item2Num = config.star_1_require_item_2_num; // 蓝色
            if (targetHero.hero.grade == 5)  // 紫色
            {
                item2Num = config.star_2_require_item_2_num;
            }

            // When a hero is chosen but no item, the slot shows a hint text and a fixed
            // placeholder count instead of an icon.
            if (targetItem == null)
            {
                item2Icon.gameObject.SetActive(false);
                item2Name.gameObject.SetActive(true);
                item2Used.gameObject.SetActive(true);
                item2Name.text = Helper.GetLocalizationValue("attri_change_hint_3");
                item2Used.text = "000";
            }
            else
            {
                item2Icon.gameObject.SetActive(true);
                item2Name.gameObject.SetActive(true);
                item2Used.gameObject.SetActive(true);
                item2Icon.spriteName = targetItem.icon;
                item2Name.text = targetItem.name;
                int nowNumb = 0;
                // Owned amount is the sum of num over every bag entry holding this item id. For
                // example, entries of 2 and 2 make 4; with 3 required the count turns black, with
                // 5 required it turns red.
                List<UserBag> bags = Helper.GetUserBagListByItemId(targetItem.id);
                foreach (UserBag bag in bags)
                {
                    nowNumb += bag.num;
                }
                item2Used.text = nowNumb.ToString();
                if (nowNumb >= item2Num)
                {
                    item2Used.color = Color.black;
                }
                else
                {
                    item2Used.color = Color.red;
                }
            }
        }

        // update change button
        Transform disableTrans2 = buttons[9].transform.Find("disable");
        // The change button's disabled overlay is always hidden. Whether the change may go ahead
        // is only decided when the button is pressed.
        disableTrans2.gameObject.SetActive(false);

        if(hasAnim){
            Play(5); // 进入界面
        }
    }

    // item1 是粉末
    private void SetItem(UISprite item_1_icon, UILabel item_1_name, UILabel item_1_num)
    {
        item_1_icon.gameObject.SetActive(true);
        item_1_name.gameObject.SetActive(true);
        item_1_num.gameObject.SetActive(true);

        AttributeChangeConfig config = GlobalData.attributeChangeConfig;
        int item1Num = config.star_1_require_item_1_num; // 蓝色
        // With no hero, the grade 4 amount is shown.
        if (targetHero != null && targetHero.hero.grade == 5)  // 紫色
        {
            item1Num = config.star_2_require_item_1_num;
        }

        // hide or show
        if (item1Num > 0)
        {
            // silver or item
			int type = config.require_item_1_type;
            // Type 0 means the cost is paid in silver. The slot then shows the player's whole
            // silver count and uses CheckResourceIsEnough with resource 1 to choose the colour.
            if (type == 0)  // silver
            {
                item_1_icon.spriteName = "silver_1";
                item_1_name.text = Helper.GetLocalizationValue("Silver");
                item_1_num.text = GlobalData.userInfo.silver_count.ToString();

                // if not enough, set red
                if (Helper.CheckResourceIsEnough(1, item1Num))
                {
                    item_1_num.color = Color.black;
                }
                else
                {
                    item_1_num.color = Color.red;
                }
            }
            else if (type == 1)
            {
				// Type 1 means the cost is an item. Its data is looked up in GlobalData.ItemList
				// under the id as a string key. Any other type leaves the slot's sprite and texts
				// as they were.
				Item item = (Item)GlobalData.ItemList[config.require_item_1_id.ToString()];
                item_1_icon.spriteName = item.icon;
                item_1_name.text = item.name;

                // get item number
				List<UserBag> bags = Helper.GetUserBagListByItemId(config.require_item_1_id);
                int nowNumb = 0;
                foreach (UserBag bag in bags)
                {
                    nowNumb += bag.num;
                }
                item_1_num.text = nowNumb.ToString();
                if (nowNumb >= item1Num)
                {
                    item_1_num.color = Color.black;
                }
                else
                {
                    item_1_num.color = Color.red;
                }
            }
        }
        else
        {
            item_1_icon.gameObject.SetActive(false);
            item_1_name.gameObject.SetActive(false);
            item_1_num.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true when a hero of grade 4 or 5 with five_element 1 to 5 is chosen and every
    /// checked cost is covered. Item1 is checked only when its amount is above 0 and its type is 0
    /// or 1. Item2 is checked only when an item is chosen and its amount is above 0; the item must
    /// then match one of the five configured ids and be owned in the required amount. When no cost
    /// applies, the result stays true.
    /// </summary>
    private bool CheckCanAttributeChange()
    {
        bool result = false;
        if (targetHero != null )
        {
            if (targetHero.hero.grade == 4 || targetHero.hero.grade == 5)
            {
				if (targetHero.hero.five_element >= 1 && targetHero.hero.five_element <= 5)
                {
                    result = true;
                    AttributeChangeConfig config = GlobalData.attributeChangeConfig;
                    int item1Num = config.star_1_require_item_1_num; // 蓝色
                    if (targetHero.hero.grade == 5)  // 紫色
                    {
                        item1Num = config.star_2_require_item_1_num;
                    }

                    // === item1 ===
                    if (item1Num > 0)
                    {
                        // silver or item
						int type = config.require_item_1_type;
                        if (type == 0)  // silver
                        {
                            result = Helper.CheckResourceIsEnough(1, item1Num);
                            // The first shortage returns false at once, so later costs are not
                            // checked.
                            if (result == false) return result;
                        }
                        else if (type == 1)
                        {
							int itemid = config.require_item_1_id;
							List<UserBag> bags = Helper.GetUserBagListByItemId(itemid);
                            int nowNumb = 0;
                            foreach (UserBag bag in bags)
                            {
                                nowNumb += bag.num;
                            }
                            result = nowNumb >= item1Num;
                            if (result == false) return result;
                        }
                    }

                    // === item2 ===
                    if (targetItem != null)
                    {
                        int item2Num = config.star_1_require_item_2_num; // 蓝色
                        if (targetHero.hero.grade == 5)  // 紫色
                        {
                            item2Num = config.star_2_require_item_2_num;
                        }
                        if (item2Num > 0)
                        {
                            // An item that is not one of the five configured item2 ids fails even
                            // when enough of it is owned.
                            if (targetItem.id == config.require_item_2_id_1
                                || targetItem.id == config.require_item_2_id_2
                                || targetItem.id == config.require_item_2_id_3
                                || targetItem.id == config.require_item_2_id_4
                                || targetItem.id == config.require_item_2_id_5
                               )
                            {
                                List<UserBag> bags = Helper.GetUserBagListByItemId(targetItem.id);
                                int nowNumb = 0;
                                foreach (UserBag bag in bags)
                                {
                                    nowNumb += bag.num;
                                }
                                result = nowNumb >= item2Num;
                                if (result == false) return result;
                            }
                            else
                            {
                                result = false;
                                return result;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Fills all four fragment slots for the current hero, then lifts the input block that
    /// Initialize set when it queued the unlock animation. It needs a non-null targetHero, because
    /// the fragment lookups read targetHero.hero.
    /// </summary>
    public void UpdateAllFrags()
    {
        for (int i = 4; i <= 7; i++)
        {
            Transform normalTrans = buttons[i].transform.Find("normal");
            Transform disableTrans = buttons[i].transform.Find("disable");

            UpdateFrag(normalTrans, disableTrans, i);
        }

        SmallUI.Instance.cannotClick.SetActive(false);
    }


    // buttons: 4 - 7
    void UpdateFrag(Transform normalTrans, Transform disableTrans, int i)
    {
        
        // get item info
        int nowNumb = 0; // now
        int frag_id = GetFragId(targetHero, i - 3);
        // The fragment's Item is read from GlobalData.ItemList with the id as a string key. Its
        // icon is used in both branches below.
        Item item = (Item)GlobalData.ItemList[frag_id.ToString()];

        List<UserBag> bags = Helper.GetUserBagListByItemId(frag_id);
        foreach (UserBag bag in bags)
        {
            nowNumb += bag.num;
        }
        int fragNum = GetRequireFragNum(targetHero, i - 3); // require

        // With none owned, the disabled branch is shown with a red 0 and the required amount.
        if (nowNumb <= 0)
        {
            normalTrans.gameObject.SetActive(false);
            disableTrans.gameObject.SetActive(true);  // 可使用素材
            UISprite iconFrag = disableTrans.Find("icon").GetComponent<UISprite>();
            UILabel fragUsed = disableTrans.Find("numb_1").GetComponent<UILabel>();
            UILabel fragAll = disableTrans.Find("numb_3").GetComponent<UILabel>();
            iconFrag.spriteName = item.icon;
            fragUsed.text = "[FF0000]0[-]";
            fragAll.text = fragNum.ToString();
        }
        else if (nowNumb > 0)
        {
            normalTrans.gameObject.SetActive(true);
            disableTrans.gameObject.SetActive(false);  // 可使用素材

            UISprite iconFrag = normalTrans.Find("icon").GetComponent<UISprite>();
            UILabel fragName = normalTrans.Find("numb_1").GetComponent<UILabel>();
            UILabel fragUsed = normalTrans.Find("numb_2").GetComponent<UILabel>();
            UILabel fragAll = normalTrans.Find("numb_3").GetComponent<UILabel>();
            GameObject frame1 = normalTrans.Find("frame1").gameObject;
            GameObject frameLock = normalTrans.Find("lock").gameObject;

            iconFrag.gameObject.SetActive(true);
            fragName.gameObject.SetActive(true);
            fragUsed.gameObject.SetActive(true);
            fragAll.gameObject.SetActive(true);
            frame1.SetActive(true);
            frameLock.SetActive(false);

            iconFrag.spriteName = item.icon;
            fragAll.text = fragNum.ToString();
            // The owned count is wrapped in NGUI colour markup when it falls short. For example, 2
            // owned with 5 required shows "[FF0000]2[-]" over 5.
            if (nowNumb >= fragNum)
            {
                fragName.text = nowNumb.ToString();
            }
            else
            {
                fragName.text = "[FF0000]" + nowNumb + "[-]";
            }
        }
    }

    /// <summary>
    /// Picks the required fragment count from the config by the hero's five_element (1 to 5, per
    /// the comments below), the fragment index and the grade: grade 4 reads the star_1 field and
    /// grade 5 the star_2 field. Any other element, index or grade returns 0, so that fragment is
    /// never short.
    /// </summary>
    private int GetRequireFragNum(UserHero uh, int index) // index: 1 - 4
    {
        int num = 0;
		int type = uh.hero.five_element;
        AttributeChangeConfig config = GlobalData.attributeChangeConfig;
		if (type == 1) // gold
        {
            if (index == 1)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_gold_hero_frag_1_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_gold_hero_frag_1_num;
                }
            }
            else if (index == 2)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_gold_hero_frag_2_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_gold_hero_frag_2_num;
                }
            }
            else if (index == 3)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_gold_hero_frag_3_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_gold_hero_frag_3_num;
                }
            }
            else if (index == 4)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_gold_hero_frag_4_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_gold_hero_frag_4_num;
                }
            }
        }
		else if (type == 2) // wood
        {
            if (index == 1)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_wood_hero_frag_1_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_wood_hero_frag_1_num;
                }
            }
            else if (index == 2)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_wood_hero_frag_2_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_wood_hero_frag_2_num;
                }
            }
            else if (index == 3)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_wood_hero_frag_3_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_wood_hero_frag_3_num;
                }
            }
            else if (index == 4)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_wood_hero_frag_4_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_wood_hero_frag_4_num;
                }
            }
        }
		else if (type == 3) // water
        {
            if (index == 1)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_water_hero_frag_1_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_water_hero_frag_1_num;
                }
            }
            else if (index == 2)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_water_hero_frag_2_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_water_hero_frag_2_num;
                }
            }
            else if (index == 3)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_water_hero_frag_3_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_water_hero_frag_3_num;
                }
            }
            else if (index == 4)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_water_hero_frag_4_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_water_hero_frag_4_num;
                }
            }
        }
		else if (type == 4) // fire
        {
            if (index == 1)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_fire_hero_frag_1_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_fire_hero_frag_1_num;
                }
            }
            else if (index == 2)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_fire_hero_frag_2_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_fire_hero_frag_2_num;
                }
            }
            else if (index == 3)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_fire_hero_frag_3_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_fire_hero_frag_3_num;
                }
            }
            else if (index == 4)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_fire_hero_frag_4_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_fire_hero_frag_4_num;
                }
            }
        }
		else if (type == 5) // earth
        {
            if (index == 1)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_earth_hero_frag_1_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_earth_hero_frag_1_num;
                }
            }
            else if (index == 2)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_earth_hero_frag_2_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_earth_hero_frag_2_num;
                }
            }
            else if (index == 3)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_earth_hero_frag_3_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_earth_hero_frag_3_num;
                }
            }
            else if (index == 4)
            {
                if (uh.hero.grade == 4)
                {
                    num = config.star_1_earth_hero_frag_4_num;
                }
                else if (uh.hero.grade == 5)
                {
                    num = config.star_2_earth_hero_frag_4_num;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Picks the config fragment id for the hero's five_element and fragment index 1 to 4. The
    /// grade does not matter here. Any element or index outside those ranges gives 0.
    /// </summary>
    private int GetFragId(UserHero uh, int index) // index: 1 - 4
    {
        int id = 0;
		int type = uh.hero.five_element;
        AttributeChangeConfig config = GlobalData.attributeChangeConfig;
		if (type == 1) // gold
        {
            if (index == 1)
            {
                id = config.gold_hero_frag_1_id;
            }
            else if (index == 2)
            {
                id = config.gold_hero_frag_2_id;
            }
            else if (index == 3)
            {
                id = config.gold_hero_frag_3_id;
            }
            else if (index == 4)
            {
                id = config.gold_hero_frag_4_id;
            }
        }
		else if (type == 2) // wood
        {
            if (index == 1)
            {
                id = config.wood_hero_frag_1_id;
            }
            else if (index == 2)
            {
                id = config.wood_hero_frag_2_id;
            }
            else if (index == 3)
            {
                id = config.wood_hero_frag_3_id;
            }
            else if (index == 4)
            {
                id = config.wood_hero_frag_4_id;
            }
        }
		else if (type == 3) // water
        {
            if (index == 1)
            {
                id = config.water_hero_frag_1_id;
            }
            else if (index == 2)
            {
                id = config.water_hero_frag_2_id;
            }
            else if (index == 3)
            {
                id = config.water_hero_frag_3_id;
            }
            else if (index == 4)
            {
                id = config.water_hero_frag_4_id;
            }
        }
		else if (type == 4) // fire
        {
            if (index == 1)
            {
                id = config.fire_hero_frag_1_id;
            }
            else if (index == 2)
            {
                id = config.fire_hero_frag_2_id;
            }
            else if (index == 3)
            {
                id = config.fire_hero_frag_3_id;
            }
            else if (index == 4)
            {
                id = config.fire_hero_frag_4_id;
            }
        }
		else if (type == 5) // earth
        {
            if (index == 1)
            {
                id = config.earth_hero_frag_1_id;
            }
            else if (index == 2)
            {
                id = config.earth_hero_frag_2_id;
            }
            else if (index == 3)
            {
                id = config.earth_hero_frag_3_id;
            }
            else if (index == 4)
            {
                id = config.earth_hero_frag_4_id;
            }
        }
        return id;
    }

    /// <summary>
    /// Plays the leave animation (type 6) and blocks input. Nothing in this class subscribes it to
    /// a button or lifts that block afterwards.
    /// </summary>
    public void OnLeftButtonAction()
    {
        Play(6);
        SmallUI.Instance.cannotClick.SetActive(true);
    }

    public void GoToBaiJiangPage()
    {
        SmeltHeroPage._instance.OnOpen2(null);
    }

    private void OnRightButtonAction(GameObject sender)
    {
    }

    /// <summary>
    /// Opens the main page and initializes it.
    /// </summary>
    private void OnClosePageAction(GameObject sender)
    {
		MainPageUI mpui = (MainPageUI)OpenFunctionPage (Tags.mainPage);
		mpui.Initialize();
    }

    /// <summary>
    /// Opens the hero bag in AddHeroFromAttributeFragment mode and passes in the current hero and
    /// item, so the choice can be carried back. The window type is AddHero when a hero is already
    /// chosen and Normal otherwise.
    /// </summary>
    private void OnAddHeroAction(GameObject sender)
    {
		CloseCurrentPage ();
		HeroBagUI pg = (HeroBagUI)OpenPage(Tags.heroBagPage, true);
        pg.Initialize(HeroBagUI.PageType.AddHeroFromAttributeFragment, targetHero, targetItem, null, null, 0, targetHero != null ? HeroBagUI.WindowType.AddHero : HeroBagUI.WindowType.Normal);
    }

    /// <summary>
    /// Checks the selection in a fixed order: hero, the four fragments, item1, then item2. The
    /// first check that fails shows one message and stops, so nothing is sent. When every check
    /// passes, the change request goes to the server with HandleAttributeChange as its callback.
    /// </summary>
    private void OnChangeAttributeAction(GameObject sender)
    {
        if(targetHero == null){
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_5"));
            return;
        }

        // 素材数量要足够
        for (int i = 1; i <= 4; i++)
        {
            // get item info
            int nowNumb = 0; // now
            int frag_id = GetFragId(targetHero, i);
            List<UserBag> bags = Helper.GetUserBagListByItemId(frag_id);
            foreach (UserBag bag in bags)
            {
                nowNumb += bag.num;
            }
            int fragNum = GetRequireFragNum(targetHero, i); // require

            if (nowNumb < fragNum)
            {
                string text = Helper.GetLocalizationValue("attri_change_hint_2");
                // The first three characters of the localized hint are dropped before it is shown.
                string path = text.Remove(0, 3);
                UIToast.Create(path);
                return;
            }
        }

        // item1 是粉末
        AttributeChangeConfig config = GlobalData.attributeChangeConfig;
        int item1Num = config.star_1_require_item_1_num; // 蓝色
        if (targetHero.hero.grade == 5)  // 紫色
        {
            item1Num = config.star_2_require_item_1_num;
        }
        if (item1Num > 0)
        {
            // silver or item
			int type = config.require_item_1_type;
            if (type == 0)  // silver
            {
                // if not enough,tip buy 
                if (!Helper.CheckResourceIsEnough(1, item1Num))
                {
                    ISFSObject dt = SFSObject.NewInstance();
                    dt.PutUtfString("sure_btn_lbl_key", "go_to_shop");
                    SmallUI.Instance.PopUpTipBox(Helper.GetLocalizationValue("Tip_box_title_2"), Helper.GetLocalizationValue("attri_change_hint_6"), dt, GoToShop, null, 1, null);
                    return;
                }
            }
            else if (type == 1)
            {
				List<UserBag> bags = Helper.GetUserBagListByItemId(config.require_item_1_id);
                int nowNumb = 0;
                foreach (UserBag bag in bags)
                {
                    nowNumb += bag.num;
                }
                if (nowNumb < item1Num)
                {
                    UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45")); // 去哪里获取
                    return;
                }
            }
        }

        // item2 是莹石
        if (targetItem != null)
        {
            // Item2 must match one of the five configured ids. Here its required amount is
            // compared even when that amount is 0 or less, in which case owning none still passes.
            if (targetItem.id == config.require_item_2_id_1 
                || targetItem.id == config.require_item_2_id_2
                || targetItem.id == config.require_item_2_id_3
                || targetItem.id == config.require_item_2_id_4
                || targetItem.id == config.require_item_2_id_5
               )
            {
                List<UserBag> bags = Helper.GetUserBagListByItemId(targetItem.id);
                int nowNumb = 0;
                foreach (UserBag bag in bags)
                {
                    nowNumb += bag.num;
                }

                int item2Num = config.star_1_require_item_2_num; // 蓝色
                if (targetHero.hero.grade == 5)  // 紫色
                {
                    item2Num = config.star_2_require_item_2_num;
                }

                if (nowNumb < item2Num)
                {
                    UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45")); // 去哪里获取
                    return;
                }
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45")); // 去哪里获取
                return;
            }
        }

        // send change attribute request
        ISFSObject data = SFSObject.NewInstance();
        // i_id is 0 when no item2 is chosen.
        data.PutInt("h_id", targetHero.id);
        data.PutInt("i_id", targetItem == null ? 0 : targetItem.id);

        NetworkManager.Instance.SendRequest(data, Comands.attriChange, true, HandleAttributeChange);
    }

    /// <summary>
    /// Handles the server reply to the change request. sync_error values 2 to 9 each show a message
    /// and stop. Any other value, including 0, goes on to apply the result and start the item glow
    /// animations.
    /// </summary>
    void HandleAttributeChange(ISFSObject dt)
    {
        int error = dt.GetInt("sync_error");
        if (error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_7"));
            return;
        }
        else if (error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_9"));
            return;
        }
        else if (error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_8"));
            return;
        }
        else if (error == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_10"));
            return;
        }
        else if (error == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45"));
            return;
        }
        else if (error == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_45")); // 莹石不足
            return;
        }
        else if (error == 8)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_27")); // 背包已满
            return;
        }
        else if (error == 9)
        {
            // For error 9, the hint text loses its first three characters, and the remainder is
            // used as a localization key in its own right.
            string text = Helper.GetLocalizationValue("attri_change_hint_2");
            string path = text.Remove(0, 3);
            UIToast.Create(Helper.GetLocalizationValue(path)); // 素材不足
            return;
        }
        
        ISFSObject newHero = dt.GetSFSObject("nh");
        // The returned hero ("nh") is copied into the matching entry of GlobalData.UserHeroList,
        // so every holder of that entry sees the new data. resultMainHero is set only when the id
        // is found in that list.
        UserHero uh = new UserHero(newHero);
        if (uh != null)
        {
            UserHero hero = Helper.GetUserHeroById(uh.id, GlobalData.UserHeroList);
            if (hero != null)
            {
                hero.CopyFrom(uh);
                resultMainHero = hero;
            }
        }
        // The server's silver total and bag changes replace the local values, so later count
        // checks use the post-change amounts.
        GlobalData.userInfo.silver_count = dt.GetInt("silver");

        Helper.UpdateList<UserBag>(dt, "userbag", GlobalData.userBagList);

        BeginPlayAnimation();
    }


    /// <summary>
    /// Confirm callback of the silver-shortage tip box. It opens the shop page.
    /// </summary>
    void GoToShop(ISFSObject dt)
    {
        ShopScene pg = (ShopScene)OpenFunctionPage(Tags.shop);
        pg.Initialize(true, 0);
    }

    /// <summary>
    /// Clears both the hero and the item, so the page returns to its empty state with locked slots
    /// and no item2.
    /// </summary>
    private void OnCancelResultPageAction(GameObject sender)
    {
        Initialize(null, null);
    }

    /// <summary>
    /// Fragment slot clicks need a chosen hero. The slot's index is read from its object name after
    /// the first character. For example, a name such as "f3" gives 3, which selects fragment 3. A
    /// name that does not parse does nothing.
    /// </summary>
    private void OnClickFragAction(GameObject sender)
    {
        if (targetHero == null)
        {
            UIToast.Create(Helper.GetLocalizationValue("attri_change_hint_1"));
            return;
        }

        int index = 0;
        bool result = int.TryParse(sender.name.Substring(1), out index);
        if (result)
        {
            int frag_id = GetFragId(targetHero, index);
            ISFSObject data = SFSObject.NewInstance();
            data.PutInt("f_id", frag_id);
            GoToRobFrag(data); // 去抢夺
        }
    }

    /// <summary>
    /// Finds the building whose plus_exp costs include the fragment and asks the server for that
    /// fragment's rob list. Once the guide has ended, the request uses the overload that takes a
    /// cache time from Helper.GetCacheTime.
    /// </summary>
    void GoToRobFrag(ISFSObject dt)
    {
        int f_id = dt.GetInt("f_id");
        Building cur_uc = GetBuilding(f_id);
        mfrag_id = f_id;
        m_cur_uc = cur_uc;

        ISFSObject data = SFSObject.NewInstance();
        data.PutInt("frag_id", SzRobFragsUI.GetLocation(cur_uc, f_id));
        data.PutInt("type", cur_uc.type);
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            NetworkManager.Instance.SendRequest(data, Comands.loadRobFrag, true, HandleAttackItem, Helper.GetCacheTime(Comands.loadRobFrag, 10), true);
        }
        else
        {
            NetworkManager.Instance.SendRequest(data, Comands.loadRobFrag, true, HandleAttackItem);
        }
    }

    /// <summary>
    /// Only an error of 0 replaces this page with the rob page. Other errors are ignored without
    /// any message.
    /// </summary>
    void HandleAttackItem(ISFSObject dt)
    {
        int error = dt.GetInt("sync_error");
        if (error == 0)
        {
			CloseCurrentPage ();
			SzRobFragsUI pg = (SzRobFragsUI)OpenPage (Tags.robFragsPage, true);
            pg.Initialize(dt, mfrag_id, m_cur_uc);
        }
    }

    /// <summary>
    /// Returns the first building, in BuildingList enumeration order, whose four plus_exp_cost
    /// items include f_id. When no building matches, the entry under key "1_1" is returned.
    /// </summary>
    private Building GetBuilding(int f_id)
    {
        Building building = (Building)GlobalData.BuildingList["1_1"];
        foreach (DictionaryEntry de in GlobalData.BuildingList)
        {
            Building building1 = (Building)de.Value;
            if (building1.plus_exp_cost_item_1 == f_id
                || building1.plus_exp_cost_item_2 == f_id
                || building1.plus_exp_cost_item_3 == f_id
                || building1.plus_exp_cost_item_4 == f_id)
            {
                building = building1;
                break;
            }
        }
        return building;
    }


    /// <summary>
    /// Needs a chosen hero. It replaces this page with the hero bag in AddAttributeChangeItem mode,
    /// passing the current selection in.
    /// </summary>
    private void OnAddItemAction(GameObject sender)
    {
        if (targetHero != null)
        {
            CloseCurrentPage(false,true);
            HeroBagUI pg = (HeroBagUI)OpenPage(Tags.heroBagPage, true);
            pg.Initialize(HeroBagUI.PageType.AddAttributeChangeItem, targetHero, targetItem);
        }
    }

    /// <summary>
    /// Starts the post-change animations and blocks input. Item1's glow plays only when its amount
    /// for the changed hero's grade is above 0; a null resultMainHero uses the star_1 amount.
    /// Item2's glow plays only when an item was used. Input stays blocked until PopUpResult or
    /// UpdateAllFrags lifts it.
    /// </summary>
    void BeginPlayAnimation()
    {
        AttributeChangeConfig config = GlobalData.attributeChangeConfig;
        
        SmallUI.Instance.cannotClick.SetActive(true);

        // 识别哪个需要执行动画
        // === item1 ===
        int item1Num = config.star_1_require_item_1_num; // 蓝色
        if (resultMainHero != null && resultMainHero.hero.grade == 5)  // 紫色
        {
            item1Num = config.star_2_require_item_1_num;
        }
        if (item1Num > 0)
        {
            Play(0); // 金币
        }

        // === item2 ===
        if (targetItem != null)
        {
            Play(1);  // 莹石
        }
    }

    /// <summary>
    /// Lifts the input block, and when both a changed hero and a result page exist, fills the card
    /// and plays the result animation (type 4). The frame texture is picked by grade - 1, so grade
    /// 5 uses cardFrames[4]. Only grades 4 and 5 switch the star rows; other grades leave them as
    /// they were.
    /// </summary>
    public void PopUpResult()
    {
        SmallUI.Instance.cannotClick.SetActive(false);
        if (resultMainHero != null && resultPage != null)
        {
            UITexture heroIcon = resultPage.Find("Card/portrait").GetComponent<UITexture>();
            CsvData hero = resultMainHero.hero;
            UpdateCard(hero.card, heroIcon, new Vector3(320,320,1));
            resultPage.Find("Card/name").GetComponent<UILabel>().text = hero.name;
            UISprite fiveElement = resultPage.Find("Card/Sprite").GetComponent<UISprite>();
            SetHeroFiveElementIcon(hero, fiveElement, 2);

            UITexture frame = resultPage.Find("Card/frame").GetComponent<UITexture>();
            frame.mainTexture = UIManager.Instance.cardFrames[hero.grade- 1];

            GameObject fourStar = resultPage.Find("Card/stars/star_four").gameObject;
            GameObject fiveStar = resultPage.Find("Card/stars/star_five").gameObject;
            if (resultMainHero.hero.grade == 4)
            {
                fourStar.SetActive(true);
                fiveStar.SetActive(false);
            }
            else if (resultMainHero.hero.grade == 5)
            {
                fourStar.SetActive(false);
                fiveStar.SetActive(true);
            }

            resultPage.gameObject.SetActive(true);
            
            Play(4); // 进入
        }
    }


    // animator
    public void Play(int type)
    {
        if (type == 0)
        {
            PlayItemFaGuangAnim(1);
        }
        else if (type == 1)
        {
            PlayItemFaGuangAnim(2);
        }
        else if (type == 2)
        {
            PlayHeroAttributeChangeAnim();
        }
        else if (type == 3)
        {
            PlayUnLockAnim();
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
    /// <summary>
    /// Stop uses the same numbering as Play. Types 5 and 6 both act on animators[5], with different
    /// idle states.
    /// </summary>
    public void Stop(int type)
    {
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
            StopHeroAttributeChangeAnim();
        }
        else if (type == 3)
        {
            StopUnLockAnim();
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

    /// <summary>
    /// Calls Stop with each number below AnimCount. For example, six animators stop types 0 to 5,
    /// and type 6 is then not reached.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < AnimCount; i++)
        {
            Stop(i);
        }
    }

    // 道具扫一下发光
    void PlayItemFaGuangAnim(int index)
    {
        if (index == 1)
        {
            animators[0].CrossFade("quanshixing-gx", 0f, 0, 0f);
        }
        else if (index == 2)
        {
            animators[1].CrossFade("quanshixing-gx", 0f, 0, 0f);
        }
    }
    void StopItemFaGuangAnim(int index)
    {
        if (index == 1)
        {
            animators[0].CrossFade("quanshuxiangitem_idle", 0f, 0, 0f);
        }
        else if (index == 2)
        {
            animators[1].CrossFade("quanshuxiangitem_idle", 0f, 0, 0f);
        }
    }

    // 英雄属性变化卡片动画
    void PlayHeroAttributeChangeAnim()
    {
        animators[2].CrossFade("shuxingzhuanghuan-kapai", 0f, 0, 0f);
    }
    void StopHeroAttributeChangeAnim()
    {
        animators[2].CrossFade("shuxingzhuanghuan-kapai_idle", 0f, 0, 0f);
    }

    // unlock
    void PlayUnLockAnim()
    {
        animators[3].CrossFade("baijiangtai_jiesuo", 0f, 0, 0f);
    }
    void StopUnLockAnim()
    {
        animators[3].CrossFade("baijiangtai_jiesuo_idle", 0f, 0, 0f);
    }

    // 得到英雄后属性球
    void PlayPropertyBallAnim()
    {
        animators[4].CrossFade("sxkpdz", 0f, 0, 0f);
    }
    void StopPropertyBallAnim()
    {
        animators[4].CrossFade("sxkpdz_idle", 0f, 0, 0f);
    }

    // 切换界面的流程
    void PlayInPageAnim()
    {
        animators[5].CrossFade("hjzhkpdz", 0f, 0, 0f);
    }
    void PlayOutPageAnim()
    {
        animators[5].CrossFade("hjzhkpdz2", 0f, 0, 0f);
    }
    void StopSwitchPageAnim()
    {
        animators[5].CrossFade("hjzhkpdz_idle", 0f, 0, 0f);
    }
    void StopOtherAnim()
    {
        animators[5].CrossFade("New State", 0f, 0, 0f);
    }

	/// <summary>
	/// Shows the info panel, which Initialize and OnCancelInfoPageAction hide again.
	/// </summary>
	private void OnClickInfoAction(GameObject sender)
	{
		infoPageObj.SetActive(true);
	}

	private void OnCancelInfoPageAction(GameObject sender)
	{
		infoPageObj.SetActive(false);
	}
}
