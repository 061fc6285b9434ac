/*
 * Runs a recruiting screen where the player either taps one of the star-grade tiles to recruit a
 * single hero or starts a batch recruit with an optional minimum-star filter, and each request
 * goes to the server with HandleHire or HandleHireBatch as the callback. Results are added to
 * GlobalData.UserHeroList and to hireHeroList, which keeps the newest entry first and holds at
 * most five. Initialize then redraws the tiles and shows the newest hero, either in a full-screen
 * card for grade 4 and up or as a card that slides into the content row. The is_active flag on
 * each grade's UserHire decides which tiles respond, and the server responses rewrite those flags.
 * Clicks are blocked with CanNotClick and shadeBox before each request and unblocked on each early
 * exit or after the result animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Page state is reset in OnDisable, so each opening starts with no results, cur_grade at -1 and an
/// empty sale ticker.
/// </summary>
public class HirePage : BaseUI {

    /// <summary>
    /// 招募结果
    /// </summary>
    public UserHero HireResult {
        // HandleHire inserts at index 0, so this is the most recent single recruit, or null when
        // nothing has been recruited since the page was last enabled.
        get {
            if (hireHeroList.Count > 0) {
                return hireHeroList[0];
            }
            return null;
        }
    }

    /// <summary>
    /// A single result at or above this grade is shown in the full-screen highGradeCardEffect
    /// instead of the row. Initialize also reads this grade's is_first flag to pick the hint text.
    /// </summary>
    private const int MIN_HIGH_GRADE = 4; //招募到四星以上

    public GameObject shadeBox;
    public GameObject content;
    public GameObject saleInfoPanel;
    public GameObject saleInfo;
    public GameObject hint;
    /// <summary>
    /// Element i is the tile for grade i + 1. UpdateHireGrade renames each tile to its grade
    /// number, and OnClickHireGradeAction parses that name back.
    /// </summary>
    public Transform[] hireGrades;
    public GameObject hireResultPrefab;
    public Transform target;
    /// <summary>
    /// Only index 1 is used here, as the controller for a newly placed single-result card.
    /// </summary>
    public RuntimeAnimatorController[] animatorControllers;
    public GameObject saleList;

    /// <summary>
    /// Newest first and capped at five by HandleHire, which matches the initial capacity.
    /// </summary>
    private List<UserHero> hireHeroList = new List<UserHero>(5);
    /// <summary>
    /// Grade of the last single recruit request, set before the request is sent. -1 means there is
    /// no single result to display, so Initialize skips the result step. The value also sets the x
    /// position where the new card appears.
    /// </summary>
    private int cur_grade = -1;
    /// <summary>
    /// When true, result cards show hero names; when false, they show skill names. OnClickShowSkill
    /// flips it.
    /// </summary>
    private bool isShowName = true;
    private bool heroLock;
	/// <summary>
	/// Fetched again on each enable and called after each successful single recruit.
	/// </summary>
	public NewGuide.VoidDel mNewGuide;

    /// <summary>
    /// These flags mirror the two sale-filter checkboxes and are reset in Initialize. checkMark2
    /// wins over checkMark1 when the batch min_star is built.
    /// </summary>
    private bool checkMark1;
    private bool checkMark2;
    private ISFSArray successHero;
    /// <summary>
    /// Written by HandleHireBatch before ShowSaleInfo starts; the coroutine iterates it.
    /// </summary>
    private ISFSArray failHero;

    protected override void Awake() {
        base.Awake();
        // Slot 5 is filled with the Background of the shared high-grade card overlay, so tapping
        // that overlay is routed to OnContinueHireAction in OnEnable.
        buttons[5] = UIManager.Instance.highGradeCardEffect.transform.Find("Background").gameObject;
    }

    protected override void OnEnable() {
		mNewGuide=NewGuideMain.Instance.gameObject.GetComponent<HireGuide>().HirePage;
        base.OnEnable();
        base.Initialize();
        // Button slots: 0 returns, 1-4 are the grade tiles sharing one handler, 5 continues past
        // the overlay, 7 opens payment, 8 starts a batch recruit, 9 and 11 toggle the sale list,
        // 10 switches between name and skill, and 12-13 are the filter checkboxes whose object
        // names must be "1" and "2".
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[1]).onClick += OnClickHireGradeAction;
        UIEventListener.Get(buttons[2]).onClick += OnClickHireGradeAction;
        UIEventListener.Get(buttons[3]).onClick += OnClickHireGradeAction;
        UIEventListener.Get(buttons[4]).onClick += OnClickHireGradeAction;
        UIEventListener.Get(buttons[5]).onClick += OnContinueHireAction;
        UIEventListener.Get(buttons[7]).onClick += OnOpenPayPageAction;

        UIEventListener.Get(buttons[8]).onClick += OnClickHireBatchGradeAction;


        UIEventListener.Get(buttons[9]).onClick += OnClickShowSetting;
        UIEventListener.Get(buttons[10]).onClick += OnClickShowSkill;
        UIEventListener.Get(buttons[11]).onClick += OnClickShowSetting;

        UIEventListener.Get(buttons[12]).onClick += OnClickSaleSetting;
        UIEventListener.Get(buttons[13]).onClick += OnClickSaleSetting;       

    }

    protected override void OnDisable() {
        base.OnDisable();
        // Emptying the list and destroying the cards makes the next Initialize show the hint
        // instead of stale results.
        hireHeroList.Clear();

        foreach (Transform tsf in saleInfoPanel.transform) {
            Destroy(tsf.gameObject);
        }

        foreach (Transform tsf in content.transform) {
            Destroy(tsf.gameObject);
        }

        // Resetting this stops Initialize from replaying the last result display on the next open.
        cur_grade = -1;

        CanNotClick(false);
        shadeBox.SetActive(false);

        if (SmallUI.Instance) {
            SmallUI.Instance.IsShowActivity(false);
        }
    }

    /// <summary>
    /// Also called by HandleHire after each recruit. With no results, it shows the hint variant and
    /// hides the row. Otherwise, when cur_grade is set, it displays hireHeroList[0]. In either case
    /// it then redraws every tile, refreshes the gold and silver labels and clears both sale
    /// filters.
    /// </summary>
    public override void Initialize() {
        base.Initialize();
        if (hireHeroList.Count == 0) {
            hint.SetActive(true);

            Transform dianliangObj = hint.transform.Find("word_dianliang");       //显示文字
            Transform shoucizhaomuObj = hint.transform.Find("word_shoucizhaomu");

            // The grade-4 record's is_first flag picks the hint. For example, is_first == 1 shows
            // word_shoucizhaomu and hides word_dianliang.
            UserHire uh = Helper.GetUserHireByGrade(MIN_HIGH_GRADE);
            if (uh.is_first == 1) {    //入门第一次招募就是四星
                shoucizhaomuObj.gameObject.SetActive(true);
                dianliangObj.gameObject.SetActive(false);
            } else {                    //普通招募
                shoucizhaomuObj.gameObject.SetActive(false);
                dianliangObj.gameObject.SetActive(true);
            }

            content.SetActive(false);
        } else {
            hint.SetActive(true);
            content.SetActive(true);
            if (cur_grade != -1) {
                // Example: a 5-star result opens the overlay and unblocks clicks right away,
                // because the overlay's Background handles continuing. A 3-star result goes to
                // DisplayHireResults, which stays blocked until CheckHireResultMargin runs.
                if (hireHeroList[0].hero.grade >= MIN_HIGH_GRADE) {
                    CanNotClick(false);
                    shadeBox.SetActive(false);

                    UIManager.Instance.highGradeCardEffect.SetActive(true);
                    Transform card = UIManager.Instance.highGradeCardEffect.transform.Find("Card");
                    card.GetComponent<Animator>().enabled = true;
                    UpdateResultPageCard();
                } else {
                    DisplayHireResults();
                }
            }
        }

        // 根据星级条件更新卡牌
        for (int i = 0; i < hireGrades.Length; i++) {
            Transform continue_2Tsf = hireGrades[i];
            UserHire uh = Helper.GetUserHireByGrade(i + 1);
            UpdateHireGrade(continue_2Tsf, uh);
        }

        //更新银两显示
        labels[0].text = GlobalData.userInfo.gold_count.ToString();
        labels[1].text = GlobalData.userInfo.silver_count.ToString();

        // The flags and the CheckMark objects are reset together so the checkboxes and the
        // min_star sent later agree.
        checkMark1 = false;
        checkMark2 = false;

        buttons[12].transform.Find("CheckMark").gameObject.SetActive(false);
        buttons[13].transform.Find("CheckMark").gameObject.SetActive(false);
    }

    /// <summary>
    /// 高品质卡牌查看页面
    /// </summary>
    private void UpdateResultPageCard() {
        Transform parent = UIManager.Instance.highGradeCardEffect.transform;

        //进行更新
        UITexture heroPortrait = parent.Find("Card/portrait").GetComponent<UITexture>();
        CsvData heroCsv = hireHeroList[0].hero;
        UpdateCard(heroCsv.card, heroPortrait, new Vector3(275, 275, 1));

        Transform infoTsf = parent.Find("Info");
        UILabel labelName = infoTsf.Find("Label_1").GetComponent<UILabel>();
        labelName.text = heroCsv.name;

        UISprite iconFiveElement = parent.Find("Card/Sprite").GetComponent<UISprite>();
        SetHeroFiveElementIcon(heroCsv, iconFiveElement, 2);

        UITexture frame = parent.Find("Card/frame").GetComponent<UITexture>();
        frame.mainTexture = UIManager.Instance.cardFrames[heroCsv.grade - 1];
        Transform stars = parent.Find("Card/stars");
        SetHeroStarLevel(heroCsv.grade, stars);
    }

    /// <summary>
    ///  显示结果
    /// </summary>
    private void DisplayHireResults() {
        
        if (!SmallUI.Instance.isShow) {
            SmallUI.Instance.IsShowActivity(true);
        }

        foreach (Transform item in content.transform) {
            UIPanel panel = item.GetComponent<UIPanel>();
            if (panel != null) {
                Destroy(panel);
            }
            Debug.Log("物体名字: " + item.gameObject);
            TweenPosition tween = TweenPosition.Begin(item.gameObject, 0.1f, item.localPosition + Vector3.right * 142);
            tween.style = UITweener.Style.Once;
        }

        // The x position follows the clicked tile. For example, cur_grade 3 gives 6.5 + 2 × 155 =
        // 316.5 at y -250.5.
        target.localPosition = new Vector3(6.5f + (cur_grade - 1) * 155, -250.5f, 0);
        // The card is named with the hero id, and OnHeroInfoAction parses that name to find the
        // hero.
        GameObject obj = Helper.Instantiate(hireResultPrefab, content.transform, target, hireHeroList[0].id.ToString());

        UpdateHireResult(obj.transform, hireHeroList[0]);

        Debug.Log("当前cur_grade:  " + cur_grade);
        obj.transform.GetComponent<Animator>().runtimeAnimatorController = animatorControllers[1];

        // By the 0.3 s delay the 0.1 s shift tween has ended, so the cleanup reads the final
        // positions.
        Invoke("CheckHireResultMargin", 0.3f);
    }

    /// <summary>
    /// 获取是否传出屏幕
    /// </summary>
    private void CheckHireResultMargin() {
        CanNotClick(false);
        shadeBox.SetActive(false);

        SmallUI.Instance.IsShowActivity(false);

        //将宽卡牌销毁
        foreach (Transform item in content.transform) {
            Vector3 localPosition = item.localPosition;
            if (localPosition.x > 510) {
                Destroy(item.gameObject);
            }
            Animator anim = item.GetComponent<Animator>();
            if (anim != null) {
                anim.enabled = false;
            }
        }
    }


    /// <summary>
    /// 更新招募结果
    /// </summary>
    private void UpdateHireResult(Transform trans, UserHero uh) {
        trans.GetComponent<ResolveItemObj>().UpdateItemObj(uh);
        SetHeroSkillName(trans, uh);

        UIEventListener.Get(trans.gameObject).onClick = OnHeroInfoAction;
        trans.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// 设置名将
    /// </summary>
    private void SetHireHero(Transform trans, UserHero uh) {
        trans.gameObject.SetActive(true);
        UISprite portrait = trans.Find("portrait").GetComponent<UISprite>();
        portrait.spriteName = uh.hero.portrait;

        UISprite iconFiveElement = trans.Find("five_element").GetComponent<UISprite>();
        SetHeroFiveElementIcon(uh, iconFiveElement);

        UISprite frame = trans.Find("frame").GetComponent<UISprite>();
        SetHeroFiveElementFrame(uh, frame);

        UISprite star = trans.Find("star_back").GetComponent<UISprite>();
        star.spriteName = "star_" + 1;
        UILabel gradeName = trans.Find("star_name").GetComponent<UILabel>();
        gradeName.text = uh.hero.grade + string.Empty;

        UILabel heroName = trans.Find("name").GetComponent<UILabel>();
        heroName.text = uh.hero.name;
        heroName.gameObject.SetActive(isShowName);

        UILabel skillName = trans.Find("skill_name").GetComponent<UILabel>();
        string skillText = "无";
        if (uh.wx_skill_id != 0) {
            // GlobalData.WxSkilList is keyed by the id as a string, so the int is concatenated
            // with "".
            WxSkill wx_skil = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id + ""];
            skillText = wx_skil.name;
        }
        skillName.text = skillText;
        skillName.gameObject.SetActive(!isShowName);

    }

    /// <summary>
    /// Applies the same name-or-skill rule as SetHireHero but touches only those two labels;
    /// ResolveItemObj fills the rest of the card.
    /// </summary>
    private void SetHeroSkillName(Transform trans, UserHero uh) {

        UILabel skillName = trans.Find("skill_name").GetComponent<UILabel>();
        string skillText = "无";
        if (uh.wx_skill_id != 0) {
            WxSkill wx_skil = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id + ""];
            skillText = wx_skil.name;
        }
        skillName.text = skillText;
        skillName.gameObject.SetActive(!isShowName);

        UILabel labelName = trans.Find("name").GetComponent<UILabel>();

        labelName.gameObject.SetActive(isShowName);

    }

    /// <summary>
    /// 更新招募音钱数目
    /// </summary>
    /// <param name="hireGradeTrans"></param>
    /// <param name="uh"></param>
    private void UpdateHireGrade(Transform hireGradeTrans, UserHire uh) {
        hireGradeTrans.name = uh.grade + "";
        Hire hire = uh.hire;

        Transform costTsf = hireGradeTrans.Find("Texture/cost");
        UILabel lvLabel = costTsf.Find("Label_1").GetComponent<UILabel>();
        lvLabel.text = hire.start_star_level + "-" + hire.end_star_level;
        lvLabel.color = new Color(1f, 0.8196f, 0.5882f, 1);
        UISprite cost1Icon = costTsf.Find("icon").GetComponent<UISprite>();
        UISprite starIcon = costTsf.Find("star").GetComponent<UISprite>();
        UISprite starGrayIcon = costTsf.Find("star_gray").GetComponent<UISprite>();

        Transform backTsf = hireGradeTrans.Find("Texture");
        Transform backgrayTsf = hireGradeTrans.Find("Texture_gray");

        UILabel cost2Label = costTsf.Find("Label_2").GetComponent<UILabel>();

        // The normal look is restored first, so a tile that was gray becomes normal again once its
        // record is reactivated.
        starIcon.gameObject.SetActive(true);
        starGrayIcon.gameObject.SetActive(false);
        backTsf.gameObject.SetActive(true);
        backgrayTsf.gameObject.SetActive(false);
        cost1Icon.spriteName = "money_hire_sliver";
        cost2Label.text = hire.cost_silver + string.Empty;
        if (GlobalData.userInfo.silver_count >= hire.cost_silver) {
            cost2Label.color = Color.white;
        } else {
            cost2Label.color = Color.red;
        }

        if (uh.is_active == 0) {
            starIcon.gameObject.SetActive(false);
            starGrayIcon.gameObject.SetActive(true);
            backTsf.gameObject.SetActive(false);
            backgrayTsf.gameObject.SetActive(true);
        }
    }

    #region Hanlder

    /// <summary>
    /// 返回动作
    /// </summary>
    private void OnReturnAction(GameObject sender) {
        // When the previous page is already the main page, this handler does nothing itself.
        if (BaseUI.GetLastPageTag() != Tags.mainPage) {
            MainPageUI mainUI = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            mainUI.Initialize();
        }
    }

    /// <summary>
    /// Stops any running coroutine, such as the sale ticker, and blocks clicks. Affordability is
    /// checked against the grade-1 cost only. The request's min_star is 2 when the second filter is
    /// checked, 1 when only the first is, and 0 otherwise.
    /// </summary>
    private void OnClickHireBatchGradeAction(GameObject sender) {
        StopAllCoroutines();
        Debug.Log("点击了一键招募......");
        CanNotClick(true);
        shadeBox.SetActive(true);
        content.SetActive(false);

        // When Helper.isfull() is true, the page only unblocks and shows no message.
        if (!Helper.isfull()) {
            UserHire uh = Helper.GetUserHireByGrade(1);
            Hire hire = uh.hire;
            if (hire.cost_silver <= GlobalData.userInfo.silver_count) {

                //设置要求的星等要求
                int tempInt = 0;
                if (checkMark2) {
                    tempInt = 2;
                }
                else if (checkMark1) {
                    tempInt = 1;
                }
                else {
                    tempInt = 0;
                }

                Debug.Log("最小要求为： " + tempInt);

                ISFSObject dt = SFSObject.NewInstance();
                dt.PutInt("min_star", tempInt);
                NetworkManager.Instance.SendRequest(dt, Comands.hireBatch, true, HandleHireBatch);
            } else {
                ISFSObject data = SFSObject.NewInstance();
                data.PutUtfString("sure_btn_lbl_key", "go_to_rob");
                data.PutUtfString("cancel_btn_lbl_key", "go_to_shop");
                // The tip box's confirm button leads to the PvP page and its cancel button to the
                // shop.
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", data, OnGoToRobAction, OnGoToShopAction, 4);
                CanNotClick(false);
                shadeBox.SetActive(false);
            }
        } else {
            CanNotClick(false);
            shadeBox.SetActive(false);
        }
    }

    /// <summary>
    /// Cycles a highlight through grades 1 to 4 every 0.13 s with no end. It first sets all four
    /// is_active flags to 0, then marks one grade active per step and redraws the tiles. The real
    /// activation state is overwritten, and the loop runs until StopAllCoroutines, which both
    /// recruit handlers call.
    /// </summary>
    IEnumerator HireBathTransitAni() {
        int index = 1;
        int recordIndex = 1;
        //重置
        for (int i = 1; i < 5; i++) {
            UserHire uh = Helper.GetUserHireByGrade(i);
            uh.is_active = 0;
        }
        while (true) {

            UserHire recorduh = Helper.GetUserHireByGrade(recordIndex);
            recorduh.is_active = 0;

            UserHire uh = Helper.GetUserHireByGrade(index);
            uh.is_active = 1;
            for (int i = 0; i < hireGrades.Length; i++) {
                Transform hireGradeTrans = hireGrades[i];
                UserHire uhh = Helper.GetUserHireByGrade(i + 1);
                UpdateHireGrade(hireGradeTrans, uhh);
            }
            recordIndex = index;
            index++;
            // Wraps so the highlight goes 1, 2, 3, 4, 1; grade 5 is never touched.
            if (index == 5) {
                index = 1;
            }
            yield return new WaitForSeconds(0.13f);
        }

    }



    /// <summary>
    ///  点击显示设置
    /// </summary>
    private void OnClickShowSetting(GameObject sender) {

        Debug.Log("显示出售设置" + saleList.activeInHierarchy);
        // activeInHierarchy is also false when a parent is hidden, so in that case the toggle
        // shows the list.
        saleList.SetActive(!saleList.activeInHierarchy);
    }

    private void OnClickSaleSetting(GameObject sender) {
        GameObject checkMark = sender.transform.Find("CheckMark").gameObject;
        checkMark.SetActive(!checkMark.activeInHierarchy);

        // int.Parse throws if the checkbox name is not numeric. Names other than "1" and "2"
        // toggle the mark without changing either flag.
        switch (int.Parse(sender.name)) {
            case 1:
                checkMark1 = checkMark.activeInHierarchy;
                break;
            case 2:
                checkMark2 = checkMark.activeInHierarchy;
                break;
            default:
                break;
        }
        Debug.Log("状态..." + checkMark.activeInHierarchy);
    }

    private void OnClickShowSkill(GameObject sender) {
        UILabel label = sender.transform.Find("Label").GetComponent<UILabel>();
        // The label shows the mode the next tap will switch to. ChanageShowNameSkill must run
        // before isShowName flips, because it uses the old value inverted.
        if (isShowName) {
            label.text = "显示名称";
        } else {
            label.text = "显示技能";
        }

        ChanageShowNameSkill();
        isShowName = !isShowName;
    }

    /// <summary>
    /// 改变现实的名称和技能
    /// </summary>
    private void ChanageShowNameSkill() {
        // Uses the current flag inverted. For example, with isShowName true, names are hidden and
        // skills shown, matching the value after the flip.
        foreach (Transform item in content.transform) {
            item.Find("name").gameObject.SetActive(!isShowName);
            item.Find("skill_name").gameObject.SetActive(isShowName);
        }
    }

    /// <summary>
    /// 点击招募
    /// </summary>
    private void OnClickHireGradeAction(GameObject sender) {

        Debug.Log("点击了招募......");
        CanNotClick(true);
        shadeBox.SetActive(true);

        if (!Helper.isfull()) {
            int grade = int.Parse(sender.transform.name);
            UserHire uh = Helper.GetUserHireByGrade(grade);
            Hire hire = uh.hire;
            if (uh.is_active == 1) {
                if (hire.cost_silver <= GlobalData.userInfo.silver_count) {

                    // Set before the reply so that Initialize, called from HandleHire, knows where
                    // to place the card.
                    cur_grade = grade;
                    ISFSObject dt = SFSObject.NewInstance();

                    Debug.Log("点击的是第...." + grade);
                    dt.PutInt("grade", grade);
                    NetworkManager.Instance.SendRequest(dt, Comands.hire, true, HandleHire);
                } else {
                    ISFSObject data = SFSObject.NewInstance();

                    data.PutUtfString("sure_btn_lbl_key", "go_to_rob");
                    data.PutUtfString("cancel_btn_lbl_key", "go_to_shop");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", data, OnGoToRobAction, OnGoToShopAction, 4);
                    CanNotClick(false);
                    shadeBox.SetActive(false);
                }
            } else {
                CanNotClick(false);
                shadeBox.SetActive(false);
            }
        } else {
            CanNotClick(false);
            shadeBox.SetActive(false);
        }
    }


    /// <summary>
    /// Swaps this page for the dHirePage and hands it the server object before initializing it.
    /// </summary>
    private void HandleDhire(ISFSObject dt) {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);

        DhirePage dhire = (DhirePage)BaseUI.OpenPage(Tags.dHirePage, true);
        dhire.dt = dt;
        dhire.Initialize();
    }

    private void OnHeroInfoAction(GameObject sender) {
        BaseUI.CloseCurrentPage(false, false);
        BaseHeroDetail heroDetailsc = (BaseHeroDetail)BaseUI.OpenPage(Tags.heroDetailPage3);         //进入英雄缘分详情模式
        // The id is parsed from the card name given at instantiation and looked up in
        // GlobalData.UserHeroList, where every recruit is added.
        int id = int.Parse(sender.transform.name);
        UserHero uh = Helper.GetUserHeroById(id, GlobalData.UserHeroList);
        heroDetailsc.selectedUserHero = uh;
        heroDetailsc.Initialize();
    }

    private void HandleHire(ISFSObject dt) {

        // A non-zero code unblocks the page. Codes 2, 3 and 4 each show a tip and return before
        // any hero, silver or tile state changes.
        int error = dt.GetInt("sync_error");

        //服务端验证出错
        if (error != 0) {
            CanNotClick(false);
            shadeBox.SetActive(false);
        }

        if (error == 2) {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_26", null, null, null, 1);  //招募栏满
            return;
        }
        if (error == 3) {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1);  //没有银两
            return;
        }
        if (error == 4) {   //尚未满足开放条件
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_33", null, null, null, 1);
            return;
        }

        ISFSObject hireResult = dt.GetSFSObject("hire_result");
        UserHero uh = new UserHero(hireResult);
        GlobalData.UserHeroList.Add(uh);

        // Newest first. A sixth entry makes the count 6, so index 5, the oldest, is removed.
        hireHeroList.Insert(0, uh);
        if (hireHeroList.Count > 5) {
            //移出上次招募的卡牌
            hireHeroList.RemoveAt(hireHeroList.Count - 1);
        }

        int silver = dt.GetInt("silver_count");
        GlobalData.userInfo.silver_count = silver;
        int grade = dt.GetInt("grade");
        bool isActive = dt.GetBool("isactive");

        // Grade 1 is never deactivated; a higher grade is turned off after use. When the server
        // sends isactive, the next grade is turned on. For example, a grade-2 recruit with
        // isactive leaves grades 1 and 3 active and grade 2 gray.
        if (grade != 1) {
            UserHire old_uh = Helper.GetUserHireByGrade(grade);
            old_uh.is_active = 0;
        }

        if (isActive) {
            UserHire new_uh = Helper.GetUserHireByGrade(grade + 1);
            new_uh.is_active = 1;
        }
        // With the list now non-empty and cur_grade set, Initialize shows the result and redraws
        // tiles and currency.
        Initialize();
		//添加新手引导回调
		if(mNewGuide!=null)
		{
			// The guide callback runs after the page has been refreshed.
			mNewGuide();
		}
    }

    /// <summary>
    /// When any hero is kept or sold, the content row is rebuilt with one static card per kept hero
    /// and each hero is added to GlobalData.UserHeroList. Activation is reset to grade 1 plus the
    /// returned grade, the sale ticker is started, and the tiles and silver are redrawn. The
    /// sync_error codes are checked after that.
    /// </summary>
    private void HandleHireBatch(ISFSObject dt) {
        StopAllCoroutines();
        Debug.Log("一键招募回调...");
        ISFSArray sh = dt.GetSFSArray("success_hero");
        failHero = dt.GetSFSArray("fail_hero");
        int maxGrade = dt.GetInt("grade");
        int silver = dt.GetInt("silver_count");

        Debug.Log("成功获得的英雄" + sh.Size());
        Debug.Log("成功出售的英雄" + failHero.Size());
        if (sh.Size() > 0 || failHero.Size() > 0) {

            foreach (Transform tsf in content.transform) {
                Destroy(tsf.gameObject);
            }
            int i = 0;
            foreach (ISFSObject item in sh) {
                UserHero uhUnit = new UserHero(item);
                GlobalData.UserHeroList.Add(uhUnit);
                // Cards are spaced 152 units apart from x = 0; the third hero (i = 2) sits at x =
                // 304.
                target.localPosition = new Vector3(152 * i, 0, 0);

                GameObject obj = Helper.Instantiate(hireResultPrefab, content.transform, target, uhUnit.id.ToString());
                // The Animator is disabled right away, so batch cards do not play the
                // single-recruit entry animation.
                obj.GetComponent<Animator>().enabled = false;
                ResolveItemObj item_cs = obj.GetComponent<ResolveItemObj>();

                item_cs.UpdateItemObj(uhUnit);

                SetHeroSkillName(obj.transform, uhUnit);

                i++;
            }
            content.SetActive(true);
            int silverCount = silver;

            GlobalData.userInfo.silver_count = silverCount;

            Debug.Log("收到的grade为： " + maxGrade);
            // Example: maxGrade 3 leaves grades 1 and 3 active and grades 2 and 4 gray.
            for (int j = 1; j < 5; j++) {
                UserHire muh = Helper.GetUserHireByGrade(j);
                if (maxGrade == j || j == 1) {
                    muh.is_active = 1;
                }
                else {
                    muh.is_active = 0;
                }
            }

            // Old ticker lines are removed so the new batch's sale lines start from an empty
            // panel.
            foreach (Transform tsf in saleInfoPanel.transform) {
                Destroy(tsf.gameObject);
            }

            StartCoroutine(ShowSaleInfo());

            // 根据星级条件更新卡牌
            for (int j = 0; j < hireGrades.Length; j++) {
                Transform continue_2Tsf = hireGrades[j];
                UserHire uh = Helper.GetUserHireByGrade(j + 1);
                UpdateHireGrade(continue_2Tsf, uh);
            }

            //更新银两显示
            labels[1].text = GlobalData.userInfo.silver_count.ToString();

            CanNotClick(false);
            shadeBox.SetActive(false);
        }

        // Codes 2, 3 and 4 show the same tips as in HandleHire.
        int error = dt.GetInt("sync_error");
        //服务端验证出错
        if (error != 0) {
            CanNotClick(false);
            shadeBox.SetActive(false);
        }

        if (error == 2) {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_26", null, null, null, 1);  //招募栏满
            return;
        }
        if (error == 3) {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1);  //没有银两
            return;
        }
        if (error == 4) {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_33", null, null, null, 1);
            return;
        }
    }

    /// <summary>
    /// Shows one line per sold hero every 0.5 s, with the price taken from the starLevelList entry
    /// for the hero's grade. Each new line starts at y -25, and every line moves up 25 over 0.2 s.
    /// A line already at y 25 or higher is destroyed, so line A goes -25, 0, 25 and is removed when
    /// the third line arrives. The panel is cleared at the end.
    /// </summary>
    IEnumerator ShowSaleInfo() {

        foreach (ISFSObject newHeroObj in failHero) {
            GameObject tempObj = Instantiate(saleInfo) as GameObject;
            UILabel tempLabel = tempObj.GetComponent<UILabel>();

            UserHero newUh = new UserHero(newHeroObj);
            // The key is the grade followed by "_1"; for example, grade 3 reads entry "3_1".
            StarLevel starLevel = (StarLevel)GlobalData.starLevelList[newUh.hero.grade + "_1"];

            tempLabel.text = "出售" + newUh.hero.name + "，获得" + starLevel.sell_price + "银锭\n";

            Transform tsf = tempObj.transform;

            tsf.parent = saleInfoPanel.transform;            

            tsf.localPosition = new Vector3(0, -25, 0);
            // The scale is set back to one after reparenting so the label keeps its size under the
            // panel.
            tsf.localScale = Vector3.one;
            foreach (Transform tempLabelPanel in saleInfoPanel.transform) {
                Vector3 v3 = tempLabelPanel.localPosition;
                if (v3.y >= 25) {

                    Destroy(tempLabelPanel.gameObject);
                }
                TweenPosition tween = TweenPosition.Begin(tempLabelPanel.gameObject, 0.2f, tempLabelPanel.localPosition + Vector3.up * 25);
                tween.style = UITweener.Style.Once;
            }
            // If StopAllCoroutines runs during this wait, the remaining lines stay until the next
            // batch or OnDisable clears the panel.
            yield return new WaitForSeconds(0.5f);
        }

        foreach (Transform tempLabelPanel in saleInfoPanel.transform) {
            Destroy(tempLabelPanel.gameObject);
        }

    }

    /// <summary>
    /// Closes the overlay and goes on to the normal row display, blocking clicks until
    /// CheckHireResultMargin unblocks them.
    /// </summary>
    private void OnContinueHireAction(GameObject sender) {
        CanNotClick(true);
        shadeBox.SetActive(true);

        UIManager.Instance.highGradeCardEffect.SetActive(false);
        DisplayHireResults();
    }

    /// <summary>
    /// Confirm action of the low-silver tip: closes this page and opens the PvP page.
    /// </summary>
    private void OnGoToRobAction(ISFSObject dt) {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        BaseUI.OpenFunctionPage(Tags.pvpUI);
    }

    /// <summary>
    /// Cancel action of the low-silver tip: closes this page and opens the shop with
    /// Initialize(true, 0).
    /// </summary>
    private void OnGoToShopAction(ISFSObject dt) {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        ShopScene shopScene = (ShopScene)BaseUI.OpenPage(Tags.shop, true);
        shopScene.Initialize(true, 0);
    }

    /// <summary>
    /// Closes this page and hands off to Helper's recharge flow, the same path as
    /// OnOpenPayPageAction.
    /// </summary>
    private void OnGoToRechargeAction(ISFSObject dt) {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        Helper.OnGoToRechargeAction(null);
    }

    private void OnOpenPayPageAction(GameObject sender) {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        Helper.OnGoToRechargeAction(null);
    }
    #endregion

}
