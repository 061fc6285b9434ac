/*
 * Drives the lineup screen: a grid of hero spaces for the current lineup, and a detail panel for
 * one selected hero showing equipment, skill and set-skill hints. Initialize draws both from
 * selectedHero, which must be assigned before it runs or the main page is opened instead.
 * UpdateBattleHeroSpace fills the grid and the totals, and UpdateSelectedHeroInfo fills the panel.
 * Hero, equipment and skill slots are renamed to the ids they show, and the click handlers parse
 * those names back, so drawing must come before any click. Feature buttons are shown enabled or
 * grayed by tutorial progress, and the matching handlers recheck the same thresholds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class HeroLineUpUI : BaseUI
{
    /// <summary>
    /// Card art and frame of the selected hero, passed together with stars and lv_bar to
    /// UpdateHeroCardInfo.
    /// </summary>
    public UITexture card;
    public UITexture card_frame;
    public Transform stars;
    public UISlider lv_bar;
    public Transform skillTrans;

    /// <summary>
    /// Found under LineUp/LineUp in Awake; its Nor and Gray children hold the enabled state that
    /// OnSwitchLineUpAction reads instead of rechecking progress.
    /// </summary>
    protected GameObject switch_line_up_btn;

    protected UILabel totalAP_lbl;
    protected UILabel totalDP_lbl;
    /// <summary>
    /// Both sums are reset to zero and rebuilt on every UpdateBattleHeroSpace call.
    /// </summary>
    protected int totalAP;
    protected int totalDP;

    /// <summary>
    /// Two equipment slots: index 0 is drawn with type 0 and index 1 with type 1, and the
    /// add-equipment handler turns that type into its last Initialize argument.
    /// </summary>
    public Transform[] equipTrans = new Transform[2];
    /// <summary>
    /// Fifteen hero spaces indexed by battle order minus one; the array length also bounds how many
    /// trailing spaces are locked or hidden.
    /// </summary>
    public Transform[] heroSpaces = new Transform[15];

    private Animator mAnimator;

    public UserHero selectedHero;
    public UIScrollView mUIScrollView;

    /// <summary>
    /// Index of the space whose halo is on, or -1 before any hero has been drawn as selected;
    /// OnHeroInfoAction uses it to clear the old halo.
    /// </summary>
    private int lastSelectedIndex = -1;

    /// <summary>
    /// Transform.Find returns null for a missing child, so a renamed child in the prefab makes the
    /// .gameObject and GetComponent calls here throw.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mAnimator = gameObject.GetComponent<Animator>();

        Transform allLineUp = thisTrans.Find("LineUp/LineUp");
        switch_line_up_btn = allLineUp.Find("SwitchLineUpButton").gameObject;

        totalAP_lbl = allLineUp.Find("TotalAp/Label").GetComponent<UILabel>();
        totalDP_lbl = allLineUp.Find("TotalDp/Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// The base.Initialize call runs only BaseUI's version, not this class's override. buttons[0]
    /// and [2] add equipment, [1] and [3] open equipment functions, [4] the skill, [5] replace, [6]
    /// intensify and [7] the QianXiu action.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        base.Initialize();

        UIEventListener.Get(switch_line_up_btn).onClick += OnSwitchLineUpAction;

        foreach (Transform heroSpace in heroSpaces)
        {

            GameObject addBtn = heroSpace.Find("plus_button").gameObject;
            // Every space carries all three buttons; UpdateHeroItem decides which one is visible,
            // so only that one can be clicked.
            UIEventListener.Get(addBtn).onClick += OnAddHeroAction;

            GameObject uh_Btn = heroSpace.Find("info_button").gameObject;
            UIEventListener.Get(uh_Btn).onClick += OnHeroInfoAction;

            GameObject lockBtn = heroSpace.Find("lock_button").gameObject;
            UIEventListener.Get(lockBtn).onClick += OnClickLockSpaceAction;
        }

        UIEventListener.Get(buttons[0]).onClick += OnAddEquipAction;
        UIEventListener.Get(buttons[1]).onClick += OnEquipFunctionsAction;

        UIEventListener.Get(buttons[2]).onClick += OnAddEquipAction;
        UIEventListener.Get(buttons[3]).onClick += OnEquipFunctionsAction;

        UIEventListener.Get(buttons[4]).onClick += OnSkillInfoAction;

        UIEventListener.Get(buttons[5]).onClick += OnReplaceAction;
        UIEventListener.Get(buttons[6]).onClick += OnIntensifyAction;
        UIEventListener.Get(buttons[7]).onClick += OnQianXiuAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }


    /// <summary>
    /// Assigning null drops every delegate on these listeners, including any added outside this
    /// class.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();

        UIEventListener.Get(switch_line_up_btn).onClick = null;

        foreach (Transform heroSpace in heroSpaces)
        {
            GameObject addBtn = heroSpace.Find("plus_button").gameObject;
            UIEventListener.Get(addBtn).onClick = null;

            GameObject uh_Btn = heroSpace.Find("info_button").gameObject;
            UIEventListener.Get(uh_Btn).onClick = null;

            GameObject lockBtn = heroSpace.Find("lock_button").gameObject;
            UIEventListener.Get(lockBtn).onClick = null;
        }
    }



    /// <summary>
    /// Redraws the grid and panel for selectedHero, then sets the button states. If the CrossFade
    /// call throws, the tutorial's ControlEvents runs instead.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (selectedHero != null)
        {
            UpdateBattleHeroSpace(selectedHero);
            UpdateSelectedHeroInfo(selectedHero);

            try
            {
                mAnimator.CrossFade("tzzr2", 0f, 0, 0f);

            }
            catch (Exception)
            {
                Debug.Log("End");
                NewGuideMain.Instance.ControlEvents();

            }
        }
        else
        {
            MainPageUI mainPageUI = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            mainPageUI.Initialize();
        }


        // Each gated button has normal and disable children; all six are hidden first so exactly
        // one of each pair ends up shown below.
        GameObject btn7Enabled_normal = buttons[6].transform.Find("normal").gameObject;
        GameObject btn7Enabled_disable = buttons[6].transform.Find("disable").gameObject;

        GameObject btn8Enabled_normal = buttons[7].transform.Find("normal").gameObject;
        GameObject btn8Enabled_disable = buttons[7].transform.Find("disable").gameObject;

        GameObject btn6Enabled_normal = buttons[5].transform.Find("normal").gameObject;
        GameObject btn6Enabled_disable = buttons[5].transform.Find("disable").gameObject;




        btn7Enabled_normal.SetActive(false);
        btn7Enabled_disable.SetActive(false);

        btn8Enabled_normal.SetActive(false);
        btn8Enabled_disable.SetActive(false);

        btn6Enabled_normal.SetActive(false);
        btn6Enabled_disable.SetActive(false);

        // Same thresholds as the handlers: intensify needs tutorial 4 and level 3, QianXiu
        // tutorial 7, replace tutorial 8. For example, tutorial 7 at level 5 enables intensify and
        // QianXiu but keeps replace and lineup switching gray.
        if (NewGuideMain.Instance.Complete_tutorial >= 4 && GlobalData.userInfo.level >= 3)
        {
            btn7Enabled_normal.SetActive(true);
        }
        else
        {
            btn7Enabled_disable.SetActive(true);
        }

        if (NewGuideMain.Instance.Complete_tutorial >= 7)
        {
            btn8Enabled_normal.SetActive(true);
        }
        else
        {
            btn8Enabled_disable.SetActive(true);
        }

        Transform btn5Enabled_normal = switch_line_up_btn.transform.Find("Nor");
        Transform btn5Enabled_disable = switch_line_up_btn.transform.Find("Gray");

        // Tutorial 8 also unlocks the switch button by showing its Nor child.
        if (NewGuideMain.Instance.Complete_tutorial >= 8)
        {
            btn6Enabled_normal.SetActive(true);
            btn5Enabled_normal.gameObject.SetActive(true);
            btn5Enabled_disable.gameObject.SetActive(false);
        }
        else
        {
            btn6Enabled_disable.SetActive(true);
            btn5Enabled_normal.gameObject.SetActive(false);
            btn5Enabled_disable.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills all fifteen spaces for the current lineup and recomputes total AP and DP. Selection is
    /// decided by comparing each hero with selectedHero's id, so selectedHero must be set.
    /// </summary>
    protected void UpdateBattleHeroSpace(UserHero s_uh)
    {
        int cur_line_up = GlobalData.userInfo.cur_line_up;
        List<UserHero> battleHeroList = Helper.GetUserHeroListByLineup(cur_line_up);

        // Counts the spaces drawn so far. Heroes land at their battle order, so the empty spaces
        // after this loop start at the right index only when the lineup occupies positions 1 to N.
        int spaceIndex = 0;
        foreach (UserHero uh in battleHeroList)
        {
            bool isSelected = false;
            if (selectedHero.id == uh.id)
            {
                isSelected = true;
            }
            UpdateHeroItem(uh, ref spaceIndex, 0, isSelected);
        }

        Level userLevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];

        // Open but unfilled spaces get a plus button; for example 5 open spaces and 3 heroes put
        // plus buttons on spaces 3 and 4.
        int remain1 = userLevel.open_battle_space_num - battleHeroList.Count;
        if (remain1 > 0)
        {
            int start = spaceIndex;
            for (int index = start; index < start + remain1; index++)
            {
                UpdateHeroItem(null, ref spaceIndex, 1);
            }
        }

        // Spaces past the open count are hidden, except the next one, which shows a lock when the
        // level record for max_level opens more than start spaces. For example, with 5 open only
        // space 5 may show a lock and spaces 6 to 14 are hidden; with 2 open, spaces 2 and 3 are
        // both candidates.
        int remain2 = heroSpaces.Length - userLevel.open_battle_space_num;
        if (remain2 > 0)
        {
            int start = spaceIndex;

            Level maxLevelLimit = (Level)GlobalData.LevelList[userLevel.max_level.ToString()];

            for (int index = start; index < heroSpaces.Length; index++)
            {
                if (index == start || (index == start + 1 && userLevel.open_battle_space_num == 2))
                {
                    if (maxLevelLimit.open_battle_space_num > start)
                    {
                        heroSpaces[index].gameObject.SetActive(true);
                        UpdateHeroItem(null, ref spaceIndex, 2);
                    }
                    else
                    {
                        heroSpaces[index].gameObject.SetActive(false);
                    }
                }
                else
                {
                    heroSpaces[index].gameObject.SetActive(false);
                }
            }
        }

        totalAP = 0;
        totalDP = 0;

        // Called before the per-hero loop so each hero's AP and DP are read after the set-skill
        // factor for this lineup is updated.
        Helper.UpdateSetSkillPlusFactor(cur_line_up);

        foreach (UserHero uh in battleHeroList)
        {
            int ap = 0, dp = 0;
            Helper.GetUserHeroProperties(ref ap, ref dp, uh, 2, cur_line_up);
            totalAP += ap;
            totalDP += dp;
        }

        totalAP_lbl.text = totalAP.ToString();
        totalDP_lbl.text = totalDP.ToString();
    }

    //type:0:已有英雄，1：新建空格，2：已开放还可以开放的空格
    private void UpdateHeroItem(UserHero uh, ref int index, int type, bool isSelected = false)
    {
        // For type 0 the space comes from the hero's battle_order_1 (lineup 1) or battle_order_2
        // (any other lineup) minus one, not from index; other types draw at index. Index always
        // advances by one, so callers can count drawn spaces.
        Transform uh_transform = null;
        int battlePos = -1;
        if (type != 0)
        {
            uh_transform = heroSpaces[index];
        }
        else
        {
            if (GlobalData.userInfo.cur_line_up == 1)
            {
                battlePos = uh.battle_order_1 - 1;
            }
            else
            {
                battlePos = uh.battle_order_2 - 1;
            }
            // Battle orders are 1-based; an order of 0 would give index -1 and an out-of-range
            // exception.
            uh_transform = heroSpaces[battlePos];
        }

        GameObject addBtn = uh_transform.Find("plus_button").gameObject;
        GameObject uh_Info = uh_transform.Find("info_button").gameObject;
        GameObject lockBtn = uh_transform.Find("lock_button").gameObject;

        // All four children are hidden first so a space drawn earlier as another type shows only
        // its new widgets.
        GameObject haloObj = uh_transform.Find("halo").gameObject;

        uh_Info.SetActive(false);
        addBtn.SetActive(false);
        lockBtn.SetActive(false);
        haloObj.SetActive(false);

        if (type == 0)
        {
            // Renaming the space to the hero id lets OnHeroInfoAction parse it back from the
            // clicked button's parent.
            uh_transform.name = uh.id.ToString();
            uh_Info.SetActive(true);
            UISprite uh_head = uh_Info.transform.Find("portrait").GetComponent<UISprite>();
            uh_head.spriteName = uh.hero.portrait;

            UISprite fiveEle = uh_Info.transform.Find("five_element").GetComponent<UISprite>();
            SetHeroFiveElementIcon(uh, fiveEle, 1);

            #region 武将背景改颜色
            UISprite uh_inof = uh_Info.transform.Find("frame").GetComponent<UISprite>();
            uh_inof.spriteName = "card_frame_" + uh.hero.grade;
            #endregion

            haloObj.SetActive(isSelected);

            // Remembers this space so the next selection can clear its halo.
            if (isSelected)
            {
                lastSelectedIndex = battlePos;
                mAnimator.CrossFade("tzzr3", 0f, 0, 0f);
            }
        }
        else if (type == 1)
        {
            addBtn.SetActive(true);
        }
        else if (type == 2)
        {
            lockBtn.SetActive(true);
        }

        index++;
    }
    /// <summary>
    /// Fills the detail panel for uh: the card, two equipment slots for the current lineup, the
    /// skill slot and the set-skill texts.
    /// </summary>
    private void UpdateSelectedHeroInfo(UserHero uh)
    {
        UpdateHeroCardInfo(uh, card, card_frame, new Vector3(275f, 275f, 0f), stars, lv_bar,
                                    labels, sprites, new Vector3(-185f, 13f, -175f));

        int equipId1 = 0, equipId2 = 0;

        // Lineup 1 reads equitment_1 and 2, lineup 2 reads equitment_3 and 4; any other value
        // leaves both ids at 0, so both slots show as empty.
        if (GlobalData.userInfo.cur_line_up == 1)
        {
            equipId1 = uh.equitment_1;
            equipId2 = uh.equitment_2;
        }
        else if (GlobalData.userInfo.cur_line_up == 2)
        {
            equipId1 = uh.equitment_3;
            equipId2 = uh.equitment_4;
        }

        UpdateEquip(equipTrans[0], 0, equipId1);
        UpdateEquip(equipTrans[1], 1, equipId2);

        UpdateSkill(skillTrans, uh.wx_skill_id);
        UpdateSetSkill(uh);
    }

    //type:0:武器，1：防具
    private void UpdateEquip(Transform equipTrans, int type, int userEquip_id)
    {
        GameObject empty = equipTrans.Find("empty").gameObject;
        GameObject not_empty = equipTrans.Find("not_empty").gameObject;

        // The slot type is stored on the empty-slot button so OnAddEquipAction can tell the two
        // slots apart.
        UIButton eBtn = empty.GetComponent<UIButton>();
        eBtn.Data = type;

        empty.SetActive(false);
        not_empty.SetActive(false);

        // An id of 0 or below means nothing is equipped. A filled slot is renamed to the equipment
        // id for OnEquipFunctionsAction.
        if (userEquip_id > 0)
        {
            equipTrans.name = userEquip_id.ToString();

            UserEquipment ue = Helper.GetUserEquipmentById(userEquip_id);

            not_empty.SetActive(true);
            UISprite skill = not_empty.transform.Find("skill").GetComponent<UISprite>();
            skill.spriteName = ue.equipment.icon;

            UILabel lv = not_empty.transform.Find("lv").GetComponent<UILabel>();
            lv.text = "Lv." + ue.level;

            UILabel skill_nam = not_empty.transform.Find("skill_nam").GetComponent<UILabel>();
            skill_nam.text = ue.equipment.name;

            UISprite skill_back = not_empty.transform.Find("skill_back").GetComponent<UISprite>();
            skill_back.spriteName = "card_frame_" + ue.equipment.star_level;
        }
        else
        {
            empty.SetActive(true);
        }
    }

    private void UpdateSkill(Transform skillTrans, int skill_id)
    {
        GameObject not_empty = skillTrans.Find("not_empty").gameObject;
        not_empty.SetActive(false);

        // With skill_id 0 or below, only the filled view is hidden and the slot keeps whatever
        // name it had.
        if (skill_id > 0)
        {
            skillTrans.name = skill_id.ToString();
            WxSkill wxSkill = (WxSkill)GlobalData.WxSkilList[skill_id.ToString()];

            not_empty.SetActive(true);
            UISprite skill = not_empty.transform.Find("skill").GetComponent<UISprite>();
            skill.spriteName = wxSkill.icon;

            UILabel lv = not_empty.transform.Find("lv").GetComponent<UILabel>();
            lv.text = wxSkill.level.ToString();

            UILabel skill_nam = not_empty.transform.Find("skill_nam").GetComponent<UILabel>();
            skill_nam.text = wxSkill.name;
        }
    }

    /// <summary>
    /// For each of the hero's four set-skill slots, writes the name and description, colors them by
    /// whether the skill is active, and collects inactive skills whose required pieces the player
    /// already owns. One candidate is picked at random and turned into a hint in labels[11];
    /// otherwise a fixed hint is shown.
    /// </summary>
    private void UpdateSetSkill(UserHero uh)
    {
        #region 重置武将座位的组合技能进度
        int[] setSkillIds = new int[4];
        setSkillIds[0] = uh.hero.set_skill_id_1;
        setSkillIds[1] = uh.hero.set_skill_id_2;
        setSkillIds[2] = uh.hero.set_skill_id_3;
        setSkillIds[3] = uh.hero.set_skill_id_4;

        // One tracker per slot, recording which owned condition ids were found and of which kind:
        // 0 heroes, 1 items from the first equipment list, 2 items from the second.
        CheckBagSetSkill[] cbsArray = new CheckBagSetSkill[4];
        cbsArray[0] = new CheckBagSetSkill(setSkillIds[0]);
        cbsArray[1] = new CheckBagSetSkill(setSkillIds[1]);
        cbsArray[2] = new CheckBagSetSkill(setSkillIds[2]);
        cbsArray[3] = new CheckBagSetSkill(setSkillIds[3]);
        #endregion

        List<SetSkil> triggeredList = new List<SetSkil>();

        for (int a = 0; a < setSkillIds.Length; a++)
        {
            if (setSkillIds[a] > 0)
            {
                SetSkil ss = (SetSkil)GlobalData.SetSkilList[setSkillIds[a].ToString()];

                //label7 - label 10:组合技名字
                labels[a + 6].text = ss.name;
                //label13 - label 16：组合技效果描述
                labels[a + 12].text = ss.desc;

                // A lineup value of 0 counts as lineup 1 for the trigger check only; the equipment
                // filtering below uses the raw value.
                int curLineUp = GlobalData.userInfo.cur_line_up;
                if (curLineUp == 0)
                    curLineUp = 1;

                bool isTrigger = UserHero.CheckSetSkillIsTrigger(uh, ss, curLineUp);

                int type = ss.trigger_type;
                List<UserHero> heroList = Helper.GetUserHeroListByType(0);
                List<UserEquipment> ueList1 = Helper.GetUserEquipListByType(0);
                List<UserEquipment> ueList2 = Helper.GetUserEquipListByType(1);

                // Before matching, removes from both owned-equipment lists the entries that
                // DeleteBeEquipedUserEquipment selects for the current lineup.
                Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, ueList1);
                Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, ueList2);

                // Starts true, so trigger types not handled below (anything but 1 through 8) still
                // count as fulfilled.
                bool isFullCondition = true;

                int[] conditions = new int[3];
                conditions[0] = ss.condition_1;
                conditions[1] = ss.condition_2;
                conditions[2] = ss.condition_3;

                if (type == 1)
                {
                    //没触发的情况下检查背包中是否有武将，技能ID与武将名的武将 
                    if (!isTrigger)
                    {
                        bool isFullList = false;

                        foreach (UserHero uhs in heroList)
                        {
                            foreach (int condition in conditions)
                            {
                                if (condition > 0)
                                {
                                    //通过出场武将ID反查一个所具有该技能ID的或者武将名的武将， 并检查该武将是否在背包中存在
                                    CsvData csv = (CsvData)GlobalData.csvTable[condition.ToString()];
                                    // A condition matches an owned hero either by hero id or by
                                    // the name_key of the csvTable row with that id; each matching
                                    // id is recorded once.
                                    if (uhs.hero.id == condition || uhs.hero.name_key == csv.name_key)
                                    {
                                        if (!cbsArray[a].ids.Contains(condition))
                                        {
                                            cbsArray[a].ids.Add(condition);
                                            cbsArray[a].type = 0;
                                            isFullList = true;
                                        }
                                    }
                                }
                            }
                        }
                        isFullCondition &= isFullList;
                    }
                }
                else if (type == 4)
                {
                    // Exactly one of the first two conditions must be set: condition_1 alone is
                    // matched against ueList1 and condition_2 alone against ueList2. Both set, or
                    // neither, rules the skill out.
                    if (conditions[0] > 0 && conditions[1] <= 0)
                    {
                        if (!isTrigger)
                        {
                            bool isFullList = false;
                            foreach (UserEquipment ue in ueList1)
                            {
                                if (ue.equipment_id == conditions[0])
                                {
                                    if (!cbsArray[a].ids.Contains(conditions[0]))
                                    {
                                        cbsArray[a].ids.Add(conditions[0]);
                                        cbsArray[a].type = 1;
                                        isFullList = true;
                                    }
                                }
                            }
                            isFullCondition &= isFullList;
                        }
                    }
                    else if (conditions[0] <= 0 && conditions[1] > 0)
                    {
                        if (!isTrigger)
                        {
                            bool isFullList = false;
                            foreach (UserEquipment ue in ueList2)
                            {
                                if (ue.equipment_id == conditions[1])
                                {
                                    if (!cbsArray[a].ids.Contains(conditions[1]))
                                    {
                                        cbsArray[a].ids.Add(conditions[1]);
                                        cbsArray[a].type = 2;
                                        isFullList = true;
                                    }
                                }
                            }
                            isFullCondition &= isFullList;
                        }
                    }
                    else
                    {
                        isFullCondition = false;
                    }
                }
                else if (type == 2 || type == 3 || type == 5 || type == 6 || type == 7 || type == 8)
                {
                    isFullCondition = false;
                }

                // Active skills use RGB 255,195,0 and are never hinted; inactive ones use
                // 255,230,178 and join the candidates when fulfilled.
                if (isTrigger)
                {
                    labels[a + 6].color = new Color(1f, 195f / 255f, 0f, 1f);
                    labels[a + 12].color = new Color(1f, 195f / 255f, 0f, 1f);
                }
                else
                {
                    labels[a + 6].color = new Color(1f, 230f / 255f, 178f / 255f, 1f);
                    labels[a + 12].color = new Color(1f, 230f / 255f, 178f / 255f, 1f);

                    if (isFullCondition)
                    {
                        triggeredList.Add(ss);
                    }
                }
            }
            else
            {
                labels[a + 6].text = string.Empty;
                labels[a + 12].text = string.Empty;
            }
        }

        if (triggeredList.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so an index from 0 to Count
            // minus 1 is chosen.
            SetSkil ss = triggeredList[UnityEngine.Random.Range(0, triggeredList.Count)];
            bool flag = false;

            // Reading struct copies works here because the writes above went through cbsArray[a],
            // which changes the array element in place.
            foreach (var cbs in cbsArray)
            {
                if (cbs.setskill_id == ss.id)
                {
                    if (cbs.ids.Count > 0)
                    {
                        flag = true;
                        if (cbs.type == 0)
                        {
                            // Names are joined with a trailing 、 that Substring then drops; for
                            // example heroes A and B give "A、B". ids is non-empty here, so the
                            // string has at least one character to drop.
                            string result1 = "";
                            foreach (int cb_id in cbs.ids)
                            {
                                CsvData csv = (CsvData)GlobalData.csvTable[cb_id.ToString()];
                                result1 += csv.name + "、";
                            }
                            result1 = result1.Substring(0, result1.Length - 1);
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_3"), result1, ss.name);
                        }
                        else if (cbs.type == 1)
                        {
                            string result1 = "";
                            foreach (int cb_id in cbs.ids)
                            {
                                Equipment e = (Equipment)GlobalData.equipmentList[cb_id.ToString()];
                                result1 += e.name + "、";
                            }
                            result1 = result1.Substring(0, result1.Length - 1);
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_1"), result1, ss.name);
                        }
                        else if (cbs.type == 2)
                        {
                            string result1 = "";
                            foreach (int cb_id in cbs.ids)
                            {
                                Equipment e = (Equipment)GlobalData.equipmentList[cb_id.ToString()];
                                result1 += e.name + "、";
                            }
                            result1 = result1.Substring(0, result1.Length - 1);
                            labels[11].text = string.Format(Helper.GetLocalizationValue("set_skill_hint_2"), result1, ss.name);
                        }
                    }
                }
            }

            // No tracker for the chosen skill had ids (for example a fulfilled skill of an
            // unhandled type), so the generic hint is used.
            if (!flag)
            {
                labels[11].text = Helper.GetLocalizationValue("set_skill_hint_4");
            }
        }
        else
        {
            labels[11].text = Helper.GetLocalizationValue("set_skill_hint_4");
        }
    }

    //添加武将
    protected virtual void OnAddHeroAction(GameObject sender)
    {
        CloseCurrentPage();
        HeroBagUI addHeroBag = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage);
        addHeroBag.Initialize(HeroBagUI.PageType.AddLineUpHero, null, null, null, null, 0, 1, null, 0, false);

    }


    //点击武将详细信息
    protected virtual void OnHeroInfoAction(GameObject sender)
    {
        // UpdateHeroItem renamed the parent space to the hero id. A space never drawn with a hero
        // keeps another name, and Int32.Parse throws FormatException on a non-numeric name.
        int uhId = Int32.Parse(sender.transform.parent.name);
        UserHero uh = Helper.GetUserHeroById(uhId, GlobalData.UserHeroList);

        if (uh != selectedHero)
        {
            // Redraws the old selection without its halo. Type 0 places it by its own battle
            // order, so the index argument is only advanced.
            UpdateHeroItem(selectedHero, ref lastSelectedIndex, 0, false);

            // Finds the clicked space's index to remember as the new selection.
            for (int i = 0; i < heroSpaces.Length; i++)
            {
                if (sender.transform.parent == heroSpaces[i])
                {
                    lastSelectedIndex = i;
                    break;
                }
            }

            selectedHero = uh;
            UpdateHeroItem(uh, ref lastSelectedIndex, 0, true);
            UpdateSelectedHeroInfo(uh);
        }

        mAnimator.CrossFade("tzzr0", 0f, 0, 0f);
    }


    //开启格子提示
    protected virtual void OnClickLockSpaceAction(GameObject sender)
    {
        // Finds the first level record whose open space count is one above the current count, or
        // two above when 2 are open and the clicked space is named hero_4, and shows that level in
        // a toast. For example, 3 open looks for a record with 4; no match leaves 1.
        Level userLevel = (Level)GlobalData.LevelList[GlobalData.userInfo.level.ToString()];

        int openNumber = userLevel.open_battle_space_num;

        int open_level = 1;

        foreach (DictionaryEntry item in GlobalData.LevelList)
        {
            Level l = (Level)item.Value;

            if (openNumber == 2 && sender.transform.parent.name == "hero_4")
            {
                if (l.open_battle_space_num == openNumber + 2)
                {
                    open_level = l.level;
                    break;
                }
            }
            else if (l.open_battle_space_num == openNumber + 1)
            {
                open_level = l.level;
                break;
            }
        }

        UIToast.Create(string.Format(Helper.GetLocalizationValue("Sz_open_level"), open_level));
    }

    //切换阵容
    protected virtual void OnSwitchLineUpAction(GameObject sender)
    {
        // Nor is active only after Initialize saw tutorial 8, so its state alone decides between
        // opening the adjust-lineup page and a toast.
        Transform btn_nor = sender.transform.Find("Nor");
        if (btn_nor.gameObject.activeInHierarchy)
        {
            CloseCurrentPage(false, Config.IsDestroy);
            HeroAdjustLineUpUI HALUUI = (HeroAdjustLineUpUI)BaseUI.OpenPage(Tags.adjustLineUpUI);
            HALUUI.Initialize();
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }
    }

    private void OnAddEquipAction(GameObject sender)
    {
        CloseCurrentPage();
        HeroBagUI equipTab = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage);

        // UpdateEquip set Data to 0 or 1; 0 passes false as the last argument, and 1 passes true.
        UIButton eBtn = sender.GetComponent<UIButton>();

        int equipType = (int)eBtn.Data;

        equipTab.Initialize(HeroBagUI.PageType.AddEquipment, selectedHero, null, null, null, 0, 1, null, 0, equipType == 0 ? false : true);
    }

    private void OnEquipFunctionsAction(GameObject sender)
    {
        // UpdateEquip renamed the slot to the equipment id; SetCoverUIDepth layers the equip page
        // over this one.
        int eq_id = Int32.Parse(sender.transform.parent.name);
        EquipUI equipUI = (EquipUI)BaseUI.OpenPage(Tags.equipUI);
        SetCoverUIDepth(this, equipUI);

        UserEquipment ue = Helper.GetUserEquipmentById(eq_id);

        equipUI.Initialize(selectedHero, ue);
    }

    private void OnSkillInfoAction(GameObject sender)
    {
        // UpdateSkill set the skill slot's name to the skill id.
        int ws_id = Int32.Parse(sender.transform.parent.name);

        SkillUI skillInfo = UIManager.OpenSkillInfo(ws_id, selectedHero);

        SetCoverUIDepth(this, skillInfo);
    }

    //更换出战武将
    private void OnReplaceAction(GameObject sender)
    {


        // Rechecks the replace button's tutorial threshold; the bag opens with selectedHero as the
        // hero being replaced.
        if (NewGuideMain.Instance.Complete_tutorial >= 8)
        {
            CloseCurrentPage();
            HeroBagUI addHeroBag = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage);
            addHeroBag.Initialize(HeroBagUI.PageType.AddLineUpHero, selectedHero, null, null, null, 0, 2, null, 0, false);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }


    }

    private void OnQianXiuAction(GameObject sender)
    {

        // If the crossfade throws, the inherit page opens directly through GoToInheritPage.
        if (NewGuideMain.Instance.Complete_tutorial >= 7)
        {
            Debug.Log("jhjjhjj");

            try
            {
                mAnimator.CrossFade("tzzr", 0f, 0, 0f);
            }
            catch (Exception)
            {
                Debug.Log("End");
                GoToInheritPage();

            }
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }

    }

    /// <summary>
    /// Closes this page and opens the inherit page with selectedHero set both as beginHero and as
    /// Initialize's second argument.
    /// </summary>
    public void GoToInheritPage()
    {
        CloseCurrentPage(false, Config.IsDestroy);

        InheriteUI qzoneUI = (InheriteUI)BaseUI.OpenPage(Tags.inheritPage);

        qzoneUI.beginHero = selectedHero;
        qzoneUI.Initialize(null, selectedHero);
    }

    //强化武将
    private void OnIntensifyAction(GameObject sender)
    {
        // Opens the item-intensify page over this one without closing it, and forces the page
        // active before Initialize.
        if (NewGuideMain.Instance.Complete_tutorial >= 4 && GlobalData.userInfo.level >= 3)
        {
            IntensifyByItemUI itemUI = (IntensifyByItemUI)BaseUI.OpenPage(Tags.intensifyByItemUI, false);
            itemUI.gameObject.SetActive(true);
            itemUI.Initialize(0, selectedHero, null);


        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("pay_toast"));
        }

    }

    /// <summary>
    /// Per-slot tracker for UpdateSetSkill; because it is a struct, fields must be written through
    /// the array element, not through a copy.
    /// </summary>
    struct CheckBagSetSkill
    {
        public ArrayList ids;
        public int type;
        public int setskill_id;
        public CheckBagSetSkill(int ss_id)
        {
            this.ids = new ArrayList();
            this.type = 0;
            this.setskill_id = ss_id;
        }
    }

}
