/*
 * Runs the inheritance screen between two heroes: inheritHero, shown on buttons[2], and
 * beInheritHero, shown on buttons[1]. Initialize stores both, asks CheckCanWxSkillInherit whether
 * the pair qualifies, fills both cards and shows the silver cost. The start button checks the
 * pair, the silver and skill compatibility, possibly through a confirmation box, and StartInherit
 * then deducts the cost locally and sends the inherit request. HandleInherit removes the deleted
 * hero, copies the returned hero_2 into beInheritHero and plays the second animator state. When
 * mInheritAnimation ends, StartAnimation clears the giver's card and shows the receiver's skill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

//传承
public class InheriteUI : BaseUI
{
    /// <summary>
    /// beginHero is handed back to HeroLineUpUI as its selected hero when returning there.
    /// </summary>
    public UserHero inheritHero;
    public UserHero beInheritHero;
    public UserHero beginHero;

    /// <summary>
    /// Filled through ref by CheckCanWxSkillInherit in Initialize, and reset to 0 before each
    /// check.
    /// </summary>
    private int five_id_1;
    private int five_lv_1;
    private int five_id_2;
    private int five_lv_2;
    /// <summary>
    /// Set in Initialize; when it is false, the cost label reads 0 and the start button only shows
    /// a toast.
    /// </summary>
    private bool canInherit;

    //左位1下 右位1下 传承按钮 返回按钮 英雄1五行图标 英雄2五行图标
    private Animator mAnimator2;

    private UserHero newHero;

    public NewGuide.VoidDel mNewGuide;

    public Transform mMaskTrans;

    protected override void OnEnable()
    {
        // Re-read on every enable from the InheriteGuide on the guide object.
        mNewGuide = NewGuideMain.Instance.gameObject.GetComponent<InheriteGuide>().Inherite;
        if (mAnimator2 == null)
        {
            mAnimator2 = this.gameObject.GetComponent<Animator>();

        }
        // The same disabled state and fixed local pose are set again in OnDisable, so each opening
        // starts mAnimator from that pose, including a Y scale of 0.
        mAnimator.enabled=false;
        mAnimator.transform.localPosition = new Vector3(-1.367661f, 0.9090439f, -5f);
        mAnimator.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        mAnimator.transform.localScale = new Vector3(0.242f, 0, 0.295f);
        base.OnEnable();
        base.Initialize();
        // Button roles: 0 returns, 1 and 2 pick a hero, 3 starts, and 4 and 5 show skill info.
        // OnSelectHeroAction and OnSkillInfoAction tell each pair apart by sender.
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[1]).onClick += OnSelectHeroAction;
        UIEventListener.Get(buttons[2]).onClick += OnSelectHeroAction;
        UIEventListener.Get(buttons[3]).onClick += OnStartQianXiuAction;
        UIEventListener.Get(buttons[4]).onClick += OnSkillInfoAction;
        UIEventListener.Get(buttons[5]).onClick += OnSkillInfoAction;
    }
    public Animator mAnimator;
    GameObject EFF_modify;
    protected override void OnDisable()
    {
        // An effect object, if one is present, is destroyed so that it does not outlive the
        // screen.
        if (EFF_modify != null)
        {
            GameObject.DestroyObject(EFF_modify.gameObject);
            EFF_modify = null;
        }
        mAnimator.enabled = false;
        mAnimator.transform.localPosition = new Vector3(-1.367661f, 0.9090439f, -5f);
        mAnimator.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        mAnimator.transform.localScale = new Vector3(0.242f, 0, 0.295f);
        base.OnDisable();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnReturnAction(GameObject sender)
    {
        // Closes this page, reopens the previous one and reinitializes it by its tag. The lineup
        // page gets beginHero selected, and the hero bag opens its default bag.
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI ui = BaseUI.OpenPreviousPage(true);
        if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
        {
            HeroLineUpUI heroLineUp = (HeroLineUpUI)ui;
            heroLineUp.selectedHero = beginHero;
            heroLineUp.Initialize();

           
        }
        else if (BaseUI.GetLastPageTag() == Tags.heroBagPage)
        {
            HeroBagUI heroBagUI = (HeroBagUI)ui;
            heroBagUI.Initialize(HeroBagUI.PageType.DefaultBag, null, null, null, null, 0, 0, null, 0, false, null, null, null, null, null);
        }

    }

    public InheritAnimation mInheritAnimation;

    private void OnSelectHeroAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, false);
        HeroBagUI heroBagUI = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage, true);

        string name = sender.name;

        // Card_1 maps to type 2, the receiver slot, and Card_2 maps to type 1, the giver slot,
        // matching UpdateHero; any other name passes 0. Both current heroes go along with the
        // type.
        int type = 0;
        if (name == "Card_1")
        {
            type = 2;
        }
        else if (name == "Card_2")
        {
            type = 1;
        }

        heroBagUI.Initialize(HeroBagUI.PageType.AddInheritHero, null, null, inheritHero, beInheritHero, type, 0, null, 0, false, null, null, null, null, null);
    }

    private void OnStartQianXiuAction(GameObject sender)
    {
        if (canInherit)
        {
            if (inheritHero != null && beInheritHero != null)
            {
                // The cost is read at the receiver's grade and level, as the label in Initialize.
                StarLevel starLevel = (StarLevel)GlobalData.starLevelList[beInheritHero.hero.grade + "_" + beInheritHero.level];
                int cost_silver_count = starLevel.inherit_cost_silver;

                // Passes when Helper.CheckResourceIsEnough accepts the cost, or while the guide is
                // unfinished, regardless of silver.
                if (Helper.CheckResourceIsEnough(1, cost_silver_count) || !NewGuideMain.Instance.IsGuideEnd)
                {
                    ISFSObject custom = SFSObject.NewInstance();
                    // The cost travels under key c, so StartInherit reads it the same way whether
                    // it is called directly or from the confirmation box.
                    custom.PutInt("c", cost_silver_count);

                    // Only when both heroes carry a wx skill and their name_key values differ does
                    // the player have to confirm. Otherwise the inherit starts at once.
                    bool flag = true;

                    //检查是否兼容
                    if (beInheritHero.wx_skill_id > 0 && inheritHero.wx_skill_id > 0)
                    {
                        WxSkill wx_skill_1 = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
                        WxSkill wx_skill_2 = (WxSkill)GlobalData.WxSkilList[inheritHero.wx_skill_id.ToString()];

                        if (wx_skill_1.name_key != wx_skill_2.name_key)
                        {
                            flag = false;
                            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", string.Format(Helper.GetLocalizationValue("inherit_protect_hint"), wx_skill_1.name, wx_skill_1.level, wx_skill_2.name, wx_skill_2.level), custom, new SmallUI.OnSure(StartInherit), null, 1, null);
                        }
                    }

                    if (flag)
                    {
                        StartInherit(custom);
                    }


                }
                else
                {
                    UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_12"));
                }

            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_11"));
            }
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_10"));
        }
    }

    private void StartInherit(ISFSObject dt)
    {

        int cost_silver_count = dt.GetInt("c");
        // Silver is deducted locally before the server answers, and base.Initialize refreshes the
        // screen.
        GlobalData.userInfo.silver_count -= cost_silver_count;
        base.Initialize();

        int id_1 = inheritHero.id;
        int id_2 = beInheritHero.id;

        ISFSObject reqData = SFSObject.NewInstance();
        reqData.PutInt("id_1", id_1);
        reqData.PutInt("id_2", id_2);
        NetworkManager.Instance.SendRequest(reqData, Comands.inherit, true, HandleInherit);
    }

    /// <summary>
    /// uh_1 becomes the giver and uh_2 the receiver; a null hero gets blank labels in UpdateHero.
    /// </summary>
    public void Initialize(UserHero uh_1, UserHero uh_2)
    {
        ChangePanelAlpha();
        mAnimator.enabled=true;
        mAnimator.enabled=false;
        

        base.Initialize();

        // StartAnimation runs when mInheritAnimation signals its end.
        mInheritAnimation.mEndDel = StartAnimation;

        inheritHero = uh_1;
        beInheritHero = uh_2;

        five_id_1 = 0;
        five_lv_1 = 0;
        five_id_2 = 0;
        five_lv_2 = 0;

        canInherit = CheckCanWxSkillInherit(ref five_id_1, ref five_lv_1, ref five_id_2, ref five_lv_2, uh_1, uh_2);

        // Fills the receiver card first, then the giver card; the giver pass also shows or hides
        // its mask card.
        UpdateHero(2);
        UpdateHero(1);


        if (!canInherit)
        {
            labels[0].text = "0";
        }
        else
        {
            // The key is grade and level joined by an underscore, so grade 3 at level 10 looks up
            // 3_10.
            StarLevel starLevel = (StarLevel)GlobalData.starLevelList[uh_2.hero.grade + "_" + uh_2.level];
            int cost_silver_count = starLevel.inherit_cost_silver;

            // Red marks a cost above the current silver.
            if (cost_silver_count > GlobalData.userInfo.silver_count)
            {
                labels[0].color = Color.red;
            }
            else
            {
                labels[0].color = Color.white;
            }

            // During the guide, the label reads 0 in white, matching the start button's guide
            // bypass.
            if (NewGuideMain.Instance.IsGuideEnd)
            {
                labels[0].text = starLevel.inherit_cost_silver.ToString();
            }
            else
            {
                labels[0].text = "0";
                labels[0].color = Color.white;
            }

        }

        // Jumps to the jnzh state on layer 0 at its start, with no blend time.
        mAnimator2.CrossFade("jnzh", 0, 0, 0);
    }

    public void ChangePanelAlpha()
    {
        // Alternates the value so that every call changes it: 1 becomes 0.99, while 0.99 or any
        // other value becomes 1.
        GetComponent<UIPanel>().alpha = GetComponent<UIPanel>().alpha == 1f ? 0.99f : 1f;
    }

    /// <summary>
    /// Only type 2 (the receiver on buttons[1]) and type 1 (the giver on buttons[2]) set up a card;
    /// callers pass only these two.
    /// </summary>
    private void UpdateHero(int type)
    {
        UserHero uh = null;

        Transform btn = null;
        Transform trans = null;

        UITexture texture = null;
        UITexture frame_texture = null;
        UISprite five_element_sprite = null;
        Transform starTransform = null;

        if (type == 2)
        {
            uh = beInheritHero;

            btn = buttons[1].transform;
            trans = btn.Find("Card");
            texture = trans.Find("Card/card").GetComponent<UITexture>();
            frame_texture = trans.Find("Card/cardbg").GetComponent<UITexture>();
            five_element_sprite = trans.Find("Card/five_element").GetComponent<UISprite>();
            starTransform = trans.Find("Card/stars");

        }
        else if (type == 1)
        {
            uh = inheritHero;

            btn = buttons[2].transform;
            trans = btn.Find("Card");
            texture = trans.Find("Card/card").GetComponent<UITexture>();
            frame_texture = trans.Find("Card/cardbg").GetComponent<UITexture>();
            five_element_sprite = trans.Find("Card/five_element").GetComponent<UISprite>();
            starTransform = trans.Find("Card/stars");

            Transform temp = mMaskTrans.Find("Card_2");
            // The giver's mask card shows only while no giver is chosen.
            temp.gameObject.SetActive(uh == null);
        }

        UILabel ap_lbl = trans.Find("nature/ap/Label_2").GetComponent<UILabel>();
        UILabel dp_lbl = trans.Find("nature/dp/Label_2").GetComponent<UILabel>();
        UILabel skill_lbl = trans.Find("nature/skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl = trans.Find("nature/skill_label/Label_3").GetComponent<UILabel>();


        if (uh == null)
        {
            ap_lbl.text = string.Empty;
            dp_lbl.text = string.Empty;
            skill_lbl.text = string.Empty;
            skill_lv_lbl.text = string.Empty;
        }
        else
        {

            UpdateCard(uh, texture, frame_texture, five_element_sprite, starTransform, ap_lbl, dp_lbl, skill_lbl, skill_lv_lbl);

            if (type == 2)
            {
                // The receiver is also drawn onto the mask's Card_1; the same labels are passed
                // again, so they receive the same values.
                Transform temp = mMaskTrans.Find("Card_1");
                texture = temp.Find("card").GetComponent<UITexture>();
                frame_texture = temp.Find("cardbg").GetComponent<UITexture>();
                five_element_sprite = temp.Find("five_element").GetComponent<UISprite>();
                starTransform = temp.Find("stars");

                UpdateCard(uh, texture, frame_texture, five_element_sprite, starTransform, ap_lbl, dp_lbl, skill_lbl, skill_lv_lbl);
            }

        }

    }

    private void UpdateCard(UserHero uh, UITexture card, UITexture card_frame, UISprite five_element_sprite, Transform stars, UILabel ap_lbl, UILabel dp_lbl, UILabel skill_lbl, UILabel skill_lv_lbl)
    {
        CsvData heroData = uh.hero;

        BaseUI.UpdateCard(heroData.card, card, new Vector3(275f, 275f, 1f));
        // Frames are indexed from 0 by grade, so grade 1 uses cardFrames[0].
        card_frame.mainTexture = UIManager.Instance.cardFrames[heroData.grade - 1];
        SetHeroFiveElementIcon(heroData, five_element_sprite, 2);
        BaseUI.SetHeroStarLevel(heroData.grade, stars);

        int ap = 0;
        int dp = 0;
        int type = 0;

        // Hero type 0 maps to 1, and types 1, 2 and 4 map to 2. Any other type stays 0 when passed
        // to GetUserHeroProperties with the current lineup.
        if (uh.type == 0)
            type = 1;
        else if (uh.type == 1 || uh.type == 2 || uh.type == 4)
            type = 2;

        Helper.GetUserHeroProperties(ref ap, ref dp, uh, type, GlobalData.userInfo.cur_line_up);

        ap_lbl.text = ap.ToString();
        dp_lbl.text = dp.ToString();

        WxSkill wx = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];

        // When no WxSkill is found for the hero's id, the skill labels are cleared.
        if (wx == null)
        {
            skill_lbl.text = string.Empty;
            skill_lv_lbl.text = string.Empty;
        }
        else
        {
            skill_lbl.text = wx.name;
            skill_lv_lbl.text = "Lv." + wx.level;
        }

    }

    private void HandleInherit(ISFSObject dt)
    {
        // Codes 2, 3 and 4 show a toast and return before any hero data changes.
        int sync_error = dt.GetInt("sync_error");

        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_9"));
            return;
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_10"));
            return;
        }
        else if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_12"));
            return;
        }
        int del_id = dt.GetInt("del_id");

        // On success, the server names the consumed hero by del_id, and that hero is removed from
        // the list.
        Helper.DeleteUserHeroById(del_id, GlobalData.UserHeroList);

        inheritHero = null;
        ISFSObject hero_2 = dt.GetSFSObject("hero_2");
        newHero = new UserHero(hero_2);
        Helper.UpdateUserHeroById(newHero, GlobalData.UserHeroList);
        // CopyFrom updates the receiver object in place, so every holder of that reference sees
        // the new data, while the list gets the new object by id.
        beInheritHero.CopyFrom(newHero);

        mAnimator2.CrossFade("jnzh2", 0, 0, 0);
        // The guide callback taken in OnEnable, as HirePage calls its own after a hire.
        if (mNewGuide != null)
        {
            mNewGuide();
        }
    }

    /// <summary>
    /// Runs at the end of mInheritAnimation. It clears the giver card's labels, shows its mask,
    /// writes the receiver's current wx skill into its card and toggles the panel alpha.
    /// </summary>
    public void StartAnimation()
    {
        Transform btn = buttons[2].transform;
        Transform trans = btn.Find("Card");
        UILabel ap_lbl = trans.Find("nature/ap/Label_2").GetComponent<UILabel>();
        UILabel dp_lbl = trans.Find("nature/dp/Label_2").GetComponent<UILabel>();
        UILabel skill_lbl = trans.Find("nature/skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl = trans.Find("nature/skill_label/Label_3").GetComponent<UILabel>();
        skill_lbl.text = string.Empty;
        skill_lv_lbl.text = string.Empty;
        ap_lbl.text = string.Empty;
        dp_lbl.text = string.Empty;

        Transform temp = mMaskTrans.Find("Card_2");
        temp.gameObject.SetActive(true);

        Transform btn_1 = buttons[1].transform;
        Transform trans_1 = btn_1.Find("Card");
        UILabel skill_lbl_1 = trans_1.Find("nature/skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl_1 = trans_1.Find("nature/skill_label/Label_3").GetComponent<UILabel>();
        WxSkill wxskill = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
        if (wxskill == null)
        {
            skill_lbl_1.text = string.Empty;
            skill_lv_lbl_1.text = string.Empty;
        }
        else
        {
            skill_lbl_1.text = wxskill.name;
            // Writes Lv without the dot that UpdateCard uses.
            skill_lv_lbl_1.text = "Lv" + wxskill.level;
        }
        ChangePanelAlpha();
    }

    /// <summary>
    /// After 1.6 seconds, writes the receiver's wx skill name and level into labels found under
    /// skill_label of the Card on buttons[1].
    /// </summary>
    public System.Collections.IEnumerator PlayAni()
    {
        yield return new WaitForSeconds(1.6f);
        Debug.Log("Test");
        Transform btn = buttons[1].transform;
        Transform cardTopTrans = btn.Find("Card");
        UILabel skill_lbl = cardTopTrans.Find("skill_label/Label_2").GetComponent<UILabel>();
        UILabel skill_lv_lbl = cardTopTrans.Find("skill_label/Label_3").GetComponent<UILabel>();

        WxSkill wxskill = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
        if (wxskill == null)
        {
            skill_lbl.text = string.Empty;
            skill_lv_lbl.text = string.Empty;
        }
        else
        {
            skill_lbl.text = wxskill.name;
            skill_lv_lbl.text = "Lv" + wxskill.level;
        }
    }

    /// <summary>
    /// 查看技能信息
    /// </summary>
    /// <param name="sender"></param>
    private void OnSkillInfoAction(GameObject sender)
    {
        int wxSkillID = 0;

        // buttons[4] reads the receiver's skill, and any other sender reads the giver's. With no
        // hero, or a skill id of 0, nothing opens.
        if (sender == buttons[4])
        {
            if (beInheritHero != null)
            {
                wxSkillID = beInheritHero.wx_skill_id;
            }
        }
        else
        {
            if (inheritHero != null)
            {
                wxSkillID = inheritHero.wx_skill_id;
            }
        }

        if (wxSkillID > 0)
        {
            SkillUI skillUI = UIManager.OpenSkillInfo(wxSkillID, null);
            // Sets the skill window's depth relative to this page.
            SetCoverUIDepth(this, skillUI);
        }
    }

}
