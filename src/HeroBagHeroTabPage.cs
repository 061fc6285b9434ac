/*
 * Runs one hero card grid in several modes chosen by SubPage: browsing and selling owned heroes,
 * listing hero fragments for compounding, and picking a hero for another screen. The three
 * Initialize overloads run as a chain. The first sets which panels are visible, the second stores
 * the calling screen's context in fields, and the third resets selection and picks a star grade.
 * Picking a grade fills dataList through GetDataSource, rebuilds the wrap grid through
 * OnInitializeItem and refreshes the bottom panel for that mode. Confirm actions either write the
 * choice back to the caller or send a server request whose handler updates GlobalData.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

/// <summary>
/// One component serves every SubPage mode, so most handlers branch on curSubPage. The same fields
/// hold the selection state whichever mode is active.
/// </summary>
public class HeroBagHeroTabPage : BaseUI, IDisplayDataUI<UserHero>, IDisplaySellItemUI<UserHero>
{
    private const int maxInstanceCount = 3;

    /// <summary>
    /// Prefab for one grid row; each row has four hero slots, found by the child names "1" to "4".
    /// </summary>
    public GameObject item_row_prefab;
    /// <summary>
    /// Prefab for one fragment entry in the HeroSoul list.
    /// </summary>
    public GameObject hero_soul_prefab;
    /// <summary>
    /// Content root of the hero grid. Its UIResetWrapContent callback is detached whenever the data
    /// is reset and is attached again when the rows are regenerated.
    /// </summary>
    public Transform heroBagItemParent;

    /// <summary>
    /// Owning bag UI. HandleSell re-initializes it after a sale so that its other views pick up the
    /// changed hero list.
    /// </summary>
    public HeroBagUI hbu;

    public Transform bagPageTrans;
    public Transform soulPageTrans;
    public Transform starsTrans;

    public GameObject bottomRegion;

    public GameObject addHeroHead;
    public GameObject addHeroBottomRegion;
    public GameObject intensifyBottomRegion;
    public GameObject addInheritHeroBottomRegion;

    /// <summary>
    /// When true, hero cards are drawn in their skill view instead of their name view. The flag is
    /// passed to UpdateHeroItems and also picks the sprite on the skill toggle button.
    /// </summary>
    private bool isDisplaySkill = false;

    /// <summary>
    /// Mode set by the first Initialize overload. Almost every method branches on it, so it must be
    /// set before any other Initialize step runs.
    /// </summary>
    private SubPage curSubPage;

    private bool isSelectAll = false;

    /// <summary>
    /// Star button now in the Select state. UpdateStarButtonState uses it to return the previously
    /// selected star to Normal when another star is selected.
    /// </summary>
    private GameObject lastSelectedStar;

    /// <summary>
    /// Grid slot whose halo marks lastSelectedHero in the single-select modes, so that the halo can
    /// be turned off when another hero is clicked.
    /// </summary>
    private Transform lastSelectedItem;

    /// <summary>
    /// Single selection used by the picking modes other than AddIntensifyHero. Null means nothing
    /// is picked, and the add/replace and detail buttons are disabled.
    /// </summary>
    private UserHero lastSelectedHero;

    /// <summary>
    /// Heroes of the current star grade after the current mode's filters have been applied.
    /// RowCount and OnInitializeItem index into this list.
    /// </summary>
    private List<UserHero> dataList = new List<UserHero>();

    /// <summary>
    /// Set only when a star button enters the Select state. Initialize sets it back to None so that
    /// its selection loops can tell that no grade has been chosen yet.
    /// </summary>
    private StarGrade curStarGrade = StarGrade.Five;

    /// <summary>
    /// Multi-selection used by HeroBag (for sale and details) and by AddIntensifyHero (for the
    /// heroes to consume). The single-select modes use lastSelectedHero instead.
    /// </summary>
    private List<UserHero> lastSelectedDataList = new List<UserHero>();

    /// <summary>
    /// Context value passed in by the caller: 1 labels the action button with the add sprite, 2
    /// makes line-up, FuLing and inherit work against beExchangeHero or slot 1.
    /// </summary>
    protected int cur_type;

    /// <summary>
    /// Hero that the current pick would replace. It is read when cur_type is 2 to compare stats and
    /// to build the swap request.
    /// </summary>
    protected UserHero beExchangeHero = null;

    /// <summary>
    /// Item context from the attribute-change or resolve screen. OnReturnAction hands it back
    /// unchanged.
    /// </summary>
    private Item targetItem;

    /// <summary>
    /// Hero context from the attribute-change or resolve screen. It is left out of the
    /// attribute-change candidates and is replaced by the picked hero on confirm.
    /// </summary>
    private UserHero targetHero;

    /// <summary>
    /// Slot index in baiJiangHeroList that the pick fills. Any value other than 0 adds the name_key
    /// and five_element matching rules in GetAllAttributeCompoundHeroList.
    /// </summary>
    private int baiJiangIndex = 0;

    /// <summary>
    /// Slot array shared with the calling screen. In inherit mode, slots 0 and 1 are read and
    /// written directly, so the array must hold at least two entries.
    /// </summary>
    private UserHero[] baiJiangHeroList = null;

    public Transform fragItemParent;

    /// <summary>
    /// Hero ids that the resolve screen has already placed. GetAddResolveHeroList leaves these out
    /// and needs the array to be non-null.
    /// </summary>
    private int[] arrUserHeroId;

    private UserFaction cur_uf;
    /// <summary>
    /// List of the FuLing screen. OnAddOrReplaceAction changes it in place before handing it back,
    /// so the caller sees the change.
    /// </summary>
    private List<UserHero> beFuLingHeroList;

    /// <summary>
    /// Baseline attack total of the current line-up, computed by UpdateTotalProperties.
    /// UpdateProperties compares against it and against totalDP to colour the preview.
    /// </summary>
    private int totalAP = 0;
    private int totalDP = 0;

    //Intensify
    private UserHero beIntensifyHero = null;
    /// <summary>
    /// Exp still needed to reach max level, computed on reset. CanAddToIntensify checks the
    /// selected exp against it.
    /// </summary>
    private int beIntensifyHeroMaxExp = 0;
    /// <summary>
    /// Exp and silver totals of the current intensify selection, recomputed by
    /// UpdateIntensifyBottomRegion. HandleHeroIntensify reads both after the server confirms.
    /// </summary>
    private int selectedHerosExps = 0;
    private int selectedHerosSilverCount = 0;

    /// <summary>
    /// Level and exp snapshot taken before intensify exp is applied. The result screen and its
    /// animation use it to start from the old values.
    /// </summary>
    private int beforeIntensifyLevel = 0;
    private int beforeIntensifyExp = 0;

    /// <summary>
    /// Set by CanAddToIntensify when the selection reaches or exceeds the exp cap, and cleared
    /// again on reset and after each intensify response.
    /// </summary>
    private bool isMaxLevel = false;

    /// <summary>
    /// Fragment entries shown on the HeroSoul page, sorted by descending count.
    /// OnInitializeFragItem indexes into it.
    /// </summary>
    List<UserBag> fragList = new List<UserBag>();

    /// <summary>
    /// Byte values 1 to 5 match the star counts. None marks that no grade has been chosen yet.
    /// </summary>
    public enum StarGrade : byte
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5
    }

    /// <summary>
    /// HeroBag and HeroSoul are browsing modes. The Add values are picking modes, and each of them
    /// is opened from another screen with its own context.
    /// </summary>
    public enum SubPage : byte
    {
         HeroBag = 0,
         HeroSoul = 1,
         AddAttributeChangeHero = 2,
         AddAllAttributeCompoundHero = 3,
         AddFuLingHero = 4,
         AddIntensifyHero = 5,
         AddLineUpHero = 6,
         AddResolveHeroEquip = 7,
         AddInheritHero = 8
    }


    /// <summary>
    /// Number of grid rows at four heroes per row, rounded up. For example, 9 heroes give ceil(9 /
    /// 4) = 3 rows, and an empty list gives 0.
    /// </summary>
    public int RowCount
    {
        get
        {
            int rowCount = 0;
            if (null != dataList)
            {
                rowCount = Mathf.CeilToInt(dataList.Count * 1.0f / 4);
            }           
            return rowCount;
        }
    }

    /// <summary>
    /// Colour for an improved stat in the previews; downColor marks a worse one.
    /// </summary>
    Color upColor = new Color(0 / 255f, 229 / 255f, 0 / 255f, 255 / 255f);

    Color downColor = new Color(230 / 255f, 120 / 255f, 107 / 255f, 255 / 255f);

    Transform resultPage;
    /// <summary>
    /// Wires the buttons array by index. Some actions have two buttons because the HeroBag panel
    /// and the add/intensify panels each carry their own copy: 6/14 select all, 8/12 details, 13/16
    /// add or replace, 9/17 skill toggle. Indices 0 and 10 switch between the soul page and the
    /// hero page.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnSwitchSoulPageAction;
        UIEventListener.Get(buttons[1]).onClick += OnSelectStarOneAction;
        UIEventListener.Get(buttons[2]).onClick += OnSelectStarTwoAction;
        UIEventListener.Get(buttons[3]).onClick += OnSelectStarThreeAction;
        UIEventListener.Get(buttons[4]).onClick += OnSelectStarFourAction;
        UIEventListener.Get(buttons[5]).onClick += OnSelectStarFiveAction;
        UIEventListener.Get(buttons[6]).onClick += OnSelectAllAction;
        UIEventListener.Get(buttons[7]).onClick += OnSellAction;
        UIEventListener.Get(buttons[8]).onClick += OnDetailAction;
        UIEventListener.Get(buttons[9]).onClick += OnSwithSkillDisplayAction;

        UIEventListener.Get(buttons[10]).onClick += OnSwitchHeroPageAction;
        UIEventListener.Get(buttons[11]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[12]).onClick += OnDetailAction;
        UIEventListener.Get(buttons[13]).onClick += OnAddOrReplaceAction;
        UIEventListener.Get(buttons[14]).onClick += OnSelectAllAction;
        UIEventListener.Get(buttons[15]).onClick += OnIntensifyAction;

        UIEventListener.Get(buttons[16]).onClick += OnAddOrReplaceAction;
        UIEventListener.Get(buttons[17]).onClick += OnSwithSkillDisplayAction;
    }

    /// <summary>
    /// Detaches both wrap-grid callbacks, so that neither grid calls back into this page while its
    /// events are unregistered.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        fragItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Fills one grid row. The row's heroes start at (RowCount - realIndex) * 4 and end at the next
    /// three, clipped to the last index. For example, with 9 heroes and RowCount 3, realIndex 3
    /// shows heroes 0 to 3 and realIndex 1 shows only hero 8.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        int i1 = (RowCount - realIndex) * 4;
        int i2 = (RowCount - realIndex) * 4 + 3;
        int i3 = dataList.Count - 1;
        int i4 = i2 > i3 ? i3 : i2;
        // Every slot is hidden first, so the unused slots of a partial last row stay hidden.
        foreach (Transform tran in go.transform)
        {
            tran.gameObject.SetActive(false);
        }
        int j = 0;
        for (int i = i1; i <= i4; ++i)
        {
            ++j;
            UserHero data = dataList[i];
            // Slots are named "1" to "4", and j counts from 1 for the first hero of the row.
            Transform item = go.transform.Find(j.ToString());
            bool b = false;
            if (curSubPage == SubPage.HeroBag)
            {
                b = lastSelectedDataList.Contains(data);
            }
            else if (curSubPage == SubPage.AddAllAttributeCompoundHero ||
                     curSubPage == SubPage.AddAttributeChangeHero ||
                     curSubPage == SubPage.AddFuLingHero ||
                     curSubPage == SubPage.AddLineUpHero ||
                    curSubPage == SubPage.AddResolveHeroEquip ||
                    curSubPage == SubPage.AddInheritHero)
            {
                // In the single-select modes, the slot that shows the picked hero is recorded
                // again whenever the row is redrawn. This lets OnSelectAction clear the right halo
                // after scrolling reuses rows.
                b = (null != lastSelectedHero && lastSelectedHero == data);
                if (b)
                {
                    lastSelectedItem = item;
                }
            }
            else if (curSubPage == SubPage.AddIntensifyHero)
            {
                b = lastSelectedDataList.Contains(data);
            }
            UpdateHeroItems(item, data, b, isDisplaySkill);

            // The click handler is cleared before it is added, so a reused row never ends up with
            // OnSelectAction subscribed twice.
            UIEventListener.Get(item.gameObject).onClick = null;
            UIEventListener.Get(item.gameObject).onClick += OnSelectAction;
        }
    }

    /// <summary>
    /// Maps rows in reverse order, the same way as the hero grid. realIndex equal to the count
    /// shows fragList[0], and realIndex 1 shows the last entry.
    /// </summary>
    void OnInitializeFragItem(GameObject go, int wrapIndex, int realIndex)
    {
        int len = fragList.Count;
        UserBag uhf = fragList[len - realIndex];
        UpdateFragItem(go.transform, uhf);
    }

    /// <summary>
    /// First step of the Initialize chain. It switches the visible panels and the head banner for
    /// the chosen mode, and then forwards the context arguments to the next overload. Callers that
    /// only switch modes can rely on the defaults.
    /// </summary>
    public void Initialize(bool isResetSelection = true, SubPage sp = SubPage.HeroBag, UserHero uh = null, int type = 0,
        Item item = null, UserHero[] heroList = null, int index = 0, UserFaction uf = null,
        List<UserHero> flHeroList = null, int[] arrUhId = null)
    {
        this.curSubPage = sp;
        if (curSubPage == SubPage.HeroBag)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            // buttons[0] opens the soul page and is shown only in HeroBag mode. Every picking mode
            // hides it.
            buttons[0].SetActive(true);
            bottomRegion.SetActive(true);

            addHeroHead.SetActive(false);
            addHeroBottomRegion.SetActive(false);

            intensifyBottomRegion.SetActive(false);

            addInheritHeroBottomRegion.SetActive(false);

            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
        else if (sp == SubPage.HeroSoul)
        {
            bagPageTrans.gameObject.SetActive(false);
            soulPageTrans.gameObject.SetActive(true);

            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
        else if(sp == SubPage.AddAttributeChangeHero || sp == SubPage.AddAllAttributeCompoundHero || sp == SubPage.AddResolveHeroEquip)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            bottomRegion.SetActive(false);

            addHeroHead.SetActive(true);
            addHeroBottomRegion.SetActive(true);
            intensifyBottomRegion.SetActive(false);

            addInheritHeroBottomRegion.SetActive(false);
            // The three head banners, Top, Top_1 and Top_2, belong to the FuLing, line-up and
            // intensify modes. This group of modes hides all three.
            addHeroHead.transform.Find("Top").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_1").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_2").gameObject.SetActive(false);

            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
        else if(sp == SubPage.AddFuLingHero)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            bottomRegion.SetActive(false);

            addHeroHead.SetActive(true);
            addHeroBottomRegion.SetActive(true);
            intensifyBottomRegion.SetActive(false);

            addInheritHeroBottomRegion.SetActive(false);

            addHeroHead.transform.Find("Top").gameObject.SetActive(true);
            addHeroHead.transform.Find("Top_1").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_2").gameObject.SetActive(false);

            // In the FuLing, line-up and intensify modes the user-info bar is hidden, because
            // these modes show their own figures in the head region.
            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else if (sp == SubPage.AddLineUpHero)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            bottomRegion.SetActive(false);

            addHeroHead.SetActive(true);
            addHeroBottomRegion.SetActive(true);
            intensifyBottomRegion.SetActive(false);

            addInheritHeroBottomRegion.SetActive(false);

            addHeroHead.transform.Find("Top").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_1").gameObject.SetActive(true);
            addHeroHead.transform.Find("Top_2").gameObject.SetActive(false);

            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else if (sp == SubPage.AddIntensifyHero)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            bottomRegion.SetActive(false);

            addHeroHead.SetActive(true);
            addHeroBottomRegion.SetActive(false);
            intensifyBottomRegion.SetActive(true);
            addInheritHeroBottomRegion.SetActive(false);

            addHeroHead.transform.Find("Top").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_1").gameObject.SetActive(false);
            addHeroHead.transform.Find("Top_2").gameObject.SetActive(true);
            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else if (sp == SubPage.AddInheritHero)
        {
            bagPageTrans.gameObject.SetActive(true);

            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            bottomRegion.SetActive(false);

            addHeroHead.SetActive(false);
            addHeroBottomRegion.SetActive(false);
            intensifyBottomRegion.SetActive(false);

            addInheritHeroBottomRegion.SetActive(true);
            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }

        Initialize(isResetSelection, uh, type, item, heroList, index, uf, flHeroList, arrUhId);
    }

    /// <summary>
    /// Second step of the chain. It copies into fields only the context that the current mode uses,
    /// so values left over from an earlier mode stay in place for the others. cur_type and
    /// beExchangeHero are kept only in the picking modes.
    /// </summary>
    public void Initialize(bool isResetSelection, UserHero uh, int type, Item item, 
        UserHero[] heroList, int index, UserFaction uf, List<UserHero> flHeroList, int[] arrUhId=null)
    {
        if (curSubPage != SubPage.HeroBag && curSubPage != SubPage.HeroSoul)
        {
            this.cur_type = type;
            beExchangeHero = uh;
        }

        if (curSubPage == SubPage.AddIntensifyHero)
        {
            beIntensifyHero = uh;
        }

        if (curSubPage == SubPage.AddAttributeChangeHero)
        {
            targetHero = uh;
            targetItem = item;
        }
        else if (curSubPage == SubPage.AddAllAttributeCompoundHero)
        {
            baiJiangHeroList = heroList;
            baiJiangIndex = index;
        }
        else if (curSubPage == SubPage.AddFuLingHero)
        {
            this.cur_uf = uf;
            beFuLingHeroList = flHeroList;
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            targetHero = uh;
            targetItem = item;
            arrUserHeroId = arrUhId;
        }
        else if(curSubPage == SubPage.AddInheritHero)
        {
            baiJiangHeroList = heroList;
        }

        Initialize(isResetSelection);
    }

    /// <summary>
    /// Last step of the chain. For each mode it optionally resets the selection, refreshes the star
    /// buttons, and auto-selects the highest star grade that has candidates. In several modes it
    /// also shows a hire prompt when there are no candidates at all.
    /// </summary>
    public void Initialize(bool isResetSelection)
    {
        if (curSubPage == SubPage.HeroBag)
        {
            if (isResetSelection)
            {
                isDisplaySkill = false;
                isSelectAll = false;
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedDataList.Clear();
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
            }

            // UpdateAllStarButtonState puts every star into Normal or Disable. A Disable call also
            // destroys the grid rows and hides the bottom regions, so the loop below has to select
            // a grade again to show anything.
            UpdateAllStarButtonState();
            int count = 0;
            // Tries grades 5, 4, 3, 2 and 1 in turn. A grade with candidates enters the Select
            // state and sets curStarGrade, which ends the loop, while an empty grade disables its
            // button and the loop goes on. If no grade has heroes, curStarGrade stays None.
            // Without a reset, the earlier grade is still set and the loop does not run.
            while(curStarGrade==StarGrade.None && count<5)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }
        }
        else if (curSubPage == SubPage.HeroSoul)
        {
            if (isResetSelection)
            {
                fragList.Clear();
                fragItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
            }
            // The fragment list is rebuilt from the bag on every call, whether or not
            // isResetSelection is set.
            fragList = GetFragDataSource();
            DisplayFragList();
        }
        else if (curSubPage == SubPage.AddAttributeChangeHero || 
            curSubPage == SubPage.AddAllAttributeCompoundHero)
        {
            
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedHero = null;
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                // The add/replace button shows the add sprite when cur_type is 1 and the replace
                // sprite otherwise. The same sprite is set on both the normal and the disabled
                // state.
                UISprite lbl1 = buttons[13].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite lbl2 = buttons[13].transform.Find("disable/Label_1").GetComponent<UISprite>();
                if (cur_type == 1)
                {
                    lbl1.spriteName = "bag_word_tianjia_1";
                    lbl2.spriteName = "bag_word_tianjia_1";
                }
                else
                {
                    lbl1.spriteName = "bag_word_tihuan_1";
                    lbl2.spriteName = "bag_word_tihuan_1";
                }
            }
            UpdateAllStarButtonState();
            // Grades 1 to 3 are forced to Disable, so these modes only offer grades 4 and 5. This
            // is why the selection loop below runs at most twice.
            for (int i = 1; i <= 3; i++)
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }

            int count = 0;
            while (curStarGrade == StarGrade.None && count < 2)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }

            // Within this branch only AddAttributeChangeHero takes this path. If neither grade 4
            // nor grade 5 leaves any candidate after the attribute-change filter, the user is
            // prompted to go and hire heroes.
            if (curSubPage == SubPage.AddAttributeChangeHero || curSubPage ==SubPage.AddResolveHeroEquip)
            {
                List<UserHero> userHeroListFour = Helper.GetUserHeroListByGrade(4, GlobalData.UserHeroList);
                    List<UserHero> userHeroListFive = Helper.GetUserHeroListByGrade(5, GlobalData.UserHeroList);
                if (GetAddAttributeChangeHeroList(userHeroListFour).Count == 0 && GetAddAttributeChangeHeroList(userHeroListFive).Count == 0)
                    {
                        ISFSObject isfso = SFSObject.NewInstance();
                        isfso.PutUtfString("sure_btn_lbl_key", "go_to_hire");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", isfso, OpenHirePage);
                    }
            }
            else 
            {
                //五行不能相同的选择机制
                List<UserHero> tempList = GlobalData.UserHeroList;
                // With a slot other than 0, only the heroes that GetUserHeroListByType(0) returns
                // are considered. The prompt also offers the five-element change page as its
                // second action.
                if (baiJiangIndex != 0)
                {
                    tempList = Helper.GetUserHeroListByType(0);
                }
                List<UserHero> userHeroListFour = Helper.GetUserHeroListByGrade(4, tempList);
                List<UserHero> userHeroListFive = Helper.GetUserHeroListByGrade(5, tempList);
                if (GetAllAttributeCompoundHeroList(userHeroListFour).Count == 0 && GetAllAttributeCompoundHeroList(userHeroListFive).Count == 0)
                {
                    ISFSObject isfso = SFSObject.NewInstance();
                    isfso.PutUtfString("sure_btn_lbl_key", "go_to_hire");
                    isfso.PutUtfString("cancel_btn_lbl_key", "five_element_change");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "all_attri_compound_hint_2", isfso, OpenHirePage, OpenFiveElementChangePage, 4, HeroBagEquipTabPage.NullOperate);
                }
            }
        }
        else if(curSubPage == SubPage.AddResolveHeroEquip)
        {
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedHero = null;
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                UISprite lbl1 = buttons[13].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite lbl2 = buttons[13].transform.Find("disable/Label_1").GetComponent<UISprite>();
                if (cur_type == 1)
                {
                    lbl1.spriteName = "bag_word_tianjia_1";
                    lbl2.spriteName = "bag_word_tianjia_1";
                }
                else
                {
                    lbl1.spriteName = "bag_word_tihuan_1";
                    lbl2.spriteName = "bag_word_tihuan_1";
                }
            }
            UpdateAllStarButtonState();
            for (int i = 1; i <= 3; i++)
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }
            int count = 0;
            while (curStarGrade == StarGrade.None && count < 2)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }
        }
        else if (curSubPage == SubPage.AddFuLingHero)
        {
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedHero = null;
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                UISprite lbl1 = buttons[13].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite lbl2 = buttons[13].transform.Find("disable/Label_1").GetComponent<UISprite>();
                if (cur_type == 1)
                {
                    lbl1.spriteName = "bag_word_tianjia_1";
                    lbl2.spriteName = "bag_word_tianjia_1";
                }
                else
                {
                    lbl1.spriteName = "bag_word_tihuan_1";
                    lbl2.spriteName = "bag_word_tihuan_1";
                }

                // Resets the FuLing preview labels; with no hero picked, they read 0 in white.
                UpdateLingXiAndContribution();
            }
            UpdateAllStarButtonState();
            for (int i = 1; i <= 3; i++)
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }

            int count = 0;
            while (curStarGrade == StarGrade.None && count < 2)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }

                // The hire prompt appears only when both grade 4 and grade 5 are empty before the
                // FuLing filter. A list that is empty only because of beFuLingHeroList does not
                // trigger it.
                List<UserHero> tempList = Helper.GetUserHeroListByType(0);
                List<UserHero> userHeroListFour = Helper.GetUserHeroListByGrade(4, tempList);
                List<UserHero> userHeroListFive = Helper.GetUserHeroListByGrade(5, tempList); ;
                if (userHeroListFour.Count == 0 && userHeroListFive.Count == 0)
                {
                    ISFSObject isfso = SFSObject.NewInstance();
                    isfso.PutUtfString("sure_btn_lbl_key", "go_to_hire");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", isfso, OpenHirePage);
                }
        }
        else if (curSubPage == SubPage.AddLineUpHero)
        {
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedHero = null;
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                UISprite lbl1 = buttons[13].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite lbl2 = buttons[13].transform.Find("disable/Label_1").GetComponent<UISprite>();
                if (cur_type == 1)
                {
                    lbl1.spriteName = "bag_word_tianjia_1";
                    lbl2.spriteName = "bag_word_tianjia_1"; ;
                }
                else
                {
                    lbl1.spriteName = "bag_word_tihuan_1";
                    lbl2.spriteName = "bag_word_tihuan_1"; ;
                }
                // Stores the line-up's current attack and defence totals, which UpdateProperties
                // compares against for each picked hero.
                UpdateTotalProperties();
            }
            UpdateAllStarButtonState();

            int count = 0;
            while (curStarGrade == StarGrade.None && count < 5)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }

            // Candidates come from the line-up that is not active: if the current line-up is 1,
            // heroes are taken with line-up 2, otherwise with line-up 1. GetDataSource and
            // UpdateAllStarButtonState use the same rule.
            int cur_line_up = GlobalData.userInfo.cur_line_up;
            int line_up = -1;
            if (cur_line_up == 1)
            {
                line_up = 2;
            }
            else
            {
                line_up = 1;
            }
            List<UserHero> tempList = Helper.GetUserHeroListByType(0, line_up);

            if (tempList.Count == 0)
            {
                ISFSObject isfso = SFSObject.NewInstance();
                isfso.PutUtfString("sure_btn_lbl_key", "go_to_hire");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", isfso, OpenHirePage);
            }
        }
        else if(curSubPage == SubPage.AddIntensifyHero)
        {
            if (isResetSelection)
            {
                isSelectAll = false;
                lastSelectedStar = null;
                isMaxLevel = false;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedDataList.Clear();
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                int tptExp = 0;
                // Adds require_exp for every level from level + 1 up to max_level, using keys such
                // as "grade_level". For example, at level 3 with max level 5, steps of 100 and
                // 150, and 20 exp already held, the cap is 250 - 20 = 230.
                for (int i = 1; i <= (beIntensifyHero.hero.max_level - beIntensifyHero.level); i++)
                {
                    StarLevel starLvl = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + (beIntensifyHero.level + i)];
                    tptExp += starLvl.require_exp;
                }
                beIntensifyHeroMaxExp = tptExp - beIntensifyHero.exp;
                UpdateGoldAndSilverCount();
            }
            UpdateAllStarButtonState();

            int count = 0;
            // Grade 1 is tried first. If it has candidates it becomes the selection and the loop
            // is skipped; otherwise the loop falls back to grade 5 and moves down.
            SelectStarGrade(buttons[1], 1, true);
            while (curStarGrade == StarGrade.None && count < 5)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }

            List<UserHero> tempList = Helper.GetUserHeroListByType(0);
            if (GetIntensifyHeroList(tempList).Count==0)
            {
                ISFSObject isfso = SFSObject.NewInstance();
                isfso.PutUtfString("sure_btn_lbl_key", "go_to_hire");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_48", isfso, OpenHirePage);
            }
        }
        else if (curSubPage == SubPage.AddInheritHero)
        {
            if (isResetSelection)
            {
                isDisplaySkill = false;
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedHero = null;
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
            }

            // The inherit panel uses button 16. With cur_type 1 it says add while slot 0 is empty
            // and replace once slot 0 is filled; with cur_type 2 it always says replace.
            UISprite lbl1 = buttons[16].transform.Find("normal/Label").GetComponent<UISprite>();
            UISprite lbl2 = buttons[16].transform.Find("disable/Label_1").GetComponent<UISprite>();
            if (cur_type == 1)
            {
                if (baiJiangHeroList[0] == null)
                {
                    lbl1.spriteName = "bag_word_tianjia";
                    lbl2.spriteName = "bag_word_tianjia";
                }
                else
                {
                    lbl1.spriteName = "bag_word_tihuan";
                    lbl2.spriteName = "bag_word_tihuan";
                }
            }
            else
            {
                lbl1.spriteName = "bag_word_tihuan";
                lbl2.spriteName = "bag_word_tihuan";
            }
            UpdateHeroFuncButtonState(buttons[16], lastSelectedHero != null);

            UpdateAllStarButtonState();

            int count = 0;
            while (curStarGrade == StarGrade.None && count < 5)
            {
                count++;
                int grade = 5 - count + 1;
                SelectStarGrade(buttons[grade], grade, true);
            }
        }
    }

    /// <summary>
    /// Shows silver and gold, replacing a value with the fixed "999999..." text when it exceeds the
    /// maximum that the player's level table entry allows.
    /// </summary>
    void UpdateGoldAndSilverCount()
    {
        UserInfo ui = GlobalData.userInfo;
        Level curLVL = (Level)GlobalData.LevelList[ui.level.ToString()];
        if (ui.silver_count > curLVL.max_silver_num)
        {
            labels[7].text = "999999...";
        }
        else
        {
            labels[7].text = ui.silver_count.ToString();
        }
        if (ui.gold_count > curLVL.max_gold_num)
        {
            labels[8].text = "999999...";
        }
        else
        {
            labels[8].text = GlobalData.userInfo.gold_count.ToString();
        }
    }

    /// <summary>
    /// Sums attack and defence over the heroes of the active line-up to get the baseline for
    /// line-up previews, and resets the preview colours and arrows to neutral.
    /// </summary>
    void UpdateTotalProperties()
    {
        int line_up = GlobalData.userInfo.cur_line_up;

        List<UserHero> curHeros = Helper.GetUserHeroListByLineup(line_up);

        totalAP = 0;
        totalDP = 0;
        // The set-skill factor for the line-up is refreshed before the per-hero properties are
        // read, so that the totals include it.
        Helper.UpdateSetSkillPlusFactor(line_up);
        foreach (UserHero uh in curHeros)
        {
            int ap = 0;
            int dp = 0;
            Helper.GetUserHeroProperties(ref ap, ref dp, uh, 2, line_up);

            totalAP += ap;
            totalDP += dp;
        }
        labels[5].text = totalAP.ToString();
        labels[6].text = totalDP.ToString();

        labels[5].color = Color.white;
        labels[6].color = Color.white;

        sprites[2].gameObject.SetActive(false);
        sprites[3].gameObject.SetActive(false);
    }


    /// <summary>
    /// Previews line-up totals with the picked hero in place. The picked hero's type is set to the
    /// line-up for the sum, and when replacing, the outgoing hero's type is set to 0. Both types
    /// are restored afterwards, so the real data keeps its values.
    /// </summary>
    void UpdateProperties()
    {
        int line_up = GlobalData.userInfo.cur_line_up;
        int temp_type = lastSelectedHero.type;
        lastSelectedHero.type = line_up;

        int ap = 0;
        int dp = 0;
        if (cur_type == 1)
        {
            Helper.UpdateSetSkillPlusFactor(line_up);
            List<UserHero> curHeros = Helper.GetUserHeroListByType(line_up, 4);
            foreach (UserHero uh in curHeros)
            {
                int tattack = 0;
                int tdefence = 0;
                Helper.GetUserHeroProperties(ref tattack, ref tdefence, uh, 2, line_up);
                ap += tattack;
                dp += tdefence;
            }
        }
        else if (cur_type == 2)
        {
            int tttt= beExchangeHero.type;
            beExchangeHero.type = 0;

            Helper.UpdateSetSkillPlusFactor(line_up);
            List<UserHero> curHeros = Helper.GetUserHeroListByType(line_up, 4);
            foreach (UserHero uh in curHeros)
            {
                int tattack = 0;
                int tdefence = 0;
                Helper.GetUserHeroProperties(ref tattack, ref tdefence, uh, 2, line_up);
                ap += tattack;
                dp += tdefence;
            }

            beExchangeHero.type = tttt;
        }

        labels[5].text = ap.ToString();
        labels[6].text = dp.ToString();

        lastSelectedHero.type = temp_type;

        // A higher total than the baseline shows the "inherit_4" arrow in upColor, an equal total
        // hides the arrow, and a lower one shows "inherit_8" in downColor. Defence is handled the
        // same way below.
        if (ap > totalAP)
        {
            sprites[2].gameObject.SetActive(true);
            sprites[2].spriteName = "inherit_4";
            labels[5].color = upColor;
        }
        else if (ap == totalAP)
        {
            sprites[2].gameObject.SetActive(false);
            labels[5].color = Color.white;
        }
        else
        {
            sprites[2].gameObject.SetActive(true);
            sprites[2].spriteName = "inherit_8";
            labels[5].color = downColor;
        }

        if (dp > totalDP)
        {
            sprites[3].gameObject.SetActive(true);
            sprites[3].spriteName = "inherit_4";
            labels[6].color = upColor;
        }
        else if (dp == totalDP)
        {
            sprites[3].gameObject.SetActive(false);
            labels[6].color = Color.white;
        }
        else
        {
            sprites[3].gameObject.SetActive(true);
            sprites[3].spriteName = "inherit_8";
            labels[6].color = downColor;
        }
    }

    /// <summary>
    /// Shows the LingXi range and the contribution that the picked FuLing hero gives, read from its
    /// star-level row. When replacing (cur_type 2), the values are shown as differences from the
    /// outgoing hero.
    /// </summary>
    void UpdateLingXiAndContribution()
    {
        if (lastSelectedHero == null)
        {
            labels[3].text = "0";
            labels[4].text = "0";

            labels[3].color = Color.white;
            labels[4].color = Color.white;

            sprites[0].gameObject.SetActive(false);
            sprites[1].gameObject.SetActive(false);
        }
        else
        {
            StarLevel starLvl = (StarLevel)GlobalData.starLevelList[lastSelectedHero.hero.grade + "_" + lastSelectedHero.level];
            int lingxiMin = starLvl.intensify_totem_min;
            int lingxiMax = starLvl.intensify_totem_max;
            int contribution = starLvl.get_faction_contribution;

            sprites[0].gameObject.SetActive(true);
            sprites[1].gameObject.SetActive(true);
            if (cur_type == 1)
            {
                labels[3].text = "+" + lingxiMin + "~+" + lingxiMax;
                labels[4].text = "+" + contribution;

                labels[3].color = upColor;
                labels[4].color = upColor;

                sprites[0].spriteName = "inherit_4";
                sprites[1].spriteName = "inherit_4";
            }
            else if (cur_type == 2)
            {
                StarLevel starLvlTwo = (StarLevel)GlobalData.starLevelList[beExchangeHero.hero.grade + "_" + beExchangeHero.level];
                int lingxiMinTwo = starLvlTwo.intensify_totem_min;
                int lingxiMaxTwo = starLvlTwo.intensify_totem_max;
                int contributionTwo = starLvlTwo.get_faction_contribution;

                // Differences are taken bound by bound. For example, a picked range of 10 to 20
                // against an outgoing range of 12 to 15 gives -2 and +5. Since the two are not
                // both positive, the label reads "-2~+5" in downColor.
                int tempMax = lingxiMin - lingxiMinTwo;
                int tempMin = lingxiMax - lingxiMaxTwo;
                int tempContribution = contribution - contributionTwo;

                if (tempMax > 0 && tempMin > 0)
                {
                    labels[3].text = "+" + tempMax + "~+" + tempMin;
                    labels[3].color = upColor;
                    sprites[0].spriteName = "inherit_4";
                }
                else
                {
                    string tempMaxSign = tempMax >= 0 ? "+" : string.Empty;
                    string tempMinSign = tempMin >= 0 ? "+" : string.Empty;
                    labels[3].text = tempMaxSign + tempMax + "~" + tempMinSign + tempMin;
                    labels[3].color = downColor;
                    sprites[0].spriteName = "inherit_8";
                }

                if (tempContribution > 0)
                {
                    labels[4].text = "+" + tempContribution;
                    labels[4].color = upColor;
                    sprites[1].spriteName = "inherit_4";
                }
                else
                {
                    // A zero or negative difference is shown without a plus sign, using downColor.
                    labels[4].text = string.Empty + tempContribution;
                    labels[4].color = downColor;
                    sprites[1].spriteName = "inherit_8";
                }
            }
        }
    }

    public List<UserHero> GetDataSource()
    {
        return null;
    }

    /// <summary>
    /// Removes targetHero and every hero whose five_element is 6 from the list that is passed in.
    /// The removal is done in place, so the caller's list is changed and is also the list returned.
    /// A null list is returned as null.
    /// </summary>
    List<UserHero> GetAddAttributeChangeHeroList(List<UserHero> heroList)
    {
        if (null != heroList)
        {
            AttributeChangeConfig attrChageConf = GlobalData.attributeChangeConfig;
            List<UserHero> shouldRemovedHeroList = new List<UserHero>();
            // The removals are collected first and applied afterwards, because removing from the
            // list inside the foreach below would break the enumeration.
            if (heroList.Contains(targetHero) && !shouldRemovedHeroList.Contains(targetHero))
            {
                shouldRemovedHeroList.Add(targetHero);
            }
            foreach (UserHero uh in heroList)
            {
                if (uh.hero.five_element == 6 && !shouldRemovedHeroList.Contains(uh))
                {
                    shouldRemovedHeroList.Add(uh);
                }
            }
            foreach (UserHero uh in shouldRemovedHeroList)
            {
                heroList.Remove(uh);
            }
        }
        return heroList;
    }

    /// <summary>
    /// Builds a new list holding only the type-0 heroes whose id is not in arrUserHeroId; the input
    /// list is not modified. With an empty id array, every type-0 hero passes. A null input gives
    /// an empty list.
    /// </summary>
    List<UserHero> GetAddResolveHeroList(List<UserHero> heroList)
    {
        List<UserHero> shouldNotRemovedHeroList = new List<UserHero>();
        if (null != heroList)
        {
            for (int i = 0; i < heroList.Count; i++)
            {
                bool tsIsContain = heroList[i].type == 0;
                for (int j = 0; j < arrUserHeroId.Length; j++)
                {
                    if (arrUserHeroId[j] == heroList[i].id || heroList[i].type != 0)
                    {
                        tsIsContain = false;
                    }
                }
                if (tsIsContain)
                {
                    shouldNotRemovedHeroList.Add(heroList[i]);
                }
            }
        }
        return shouldNotRemovedHeroList;
    }

    /// <summary>
    /// Filters the candidates for a baiJiang slot in place. It drops heroes that are already in any
    /// slot, heroes below baiJiangConfig.require_level, and heroes with five_element 6. When
    /// baiJiangIndex is not 0, it also drops heroes whose name_key differs from slot 0's hero and
    /// heroes whose five_element matches any filled slot.
    /// </summary>
    List<UserHero> GetAllAttributeCompoundHeroList(List<UserHero> heroList)
    {
        if(null != heroList)
        {
            UserHero[] tempHeroList = null;
            List<UserHero> shouldRemovedHeroList = new List<UserHero>();
            BaiJiangConfig baiJiangConf = GlobalData.baiJiangConfig;

            if (baiJiangHeroList != null && baiJiangHeroList.Length > 0)
            {
                tempHeroList = baiJiangHeroList;
                foreach (UserHero uh in baiJiangHeroList)
                {
                    if (!shouldRemovedHeroList.Contains(uh))
                    {
                        shouldRemovedHeroList.Add(uh);
                    }
                }
            }

            foreach(UserHero uh in heroList)
            {
                if (uh.level < baiJiangConf.require_level)                
                {
                    if (!shouldRemovedHeroList.Contains(uh))
                    {
                        shouldRemovedHeroList.Add(uh);
                    }
                }

                if (uh.hero.five_element == 6)
                {
                    if (!shouldRemovedHeroList.Contains(uh))
                    {
                        shouldRemovedHeroList.Add(uh);
                    }
                }

                // Example: slot 0 holds a hero whose five_element is 2, and the pick is for slot
                // 1. Then only heroes with slot 0's name_key remain, and any of them with
                // five_element 2 is dropped as well.
                if (tempHeroList != null && baiJiangIndex !=0)
                {
                    if (tempHeroList[0]!=null && uh.hero.name_key != tempHeroList[0].hero.name_key)
                    {
                        if (!shouldRemovedHeroList.Contains(uh))
                        {
                            shouldRemovedHeroList.Add(uh);
                        }
                    }

                    foreach (UserHero tempuh in tempHeroList)
                    {
                        if (null != tempuh)
                        {
                            if (uh.hero.five_element == tempuh.hero.five_element)
                            {
                                if (!shouldRemovedHeroList.Contains(uh))
                                {
                                    shouldRemovedHeroList.Add(uh);
                                }
                            }
                        }
                    }
                }
            }

            foreach(UserHero uh in shouldRemovedHeroList)
            {
                heroList.Remove(uh);
            }
        }
        return heroList;
    }

    /// <summary>
    /// Removes, in place, every hero that the FuLing screen already holds. A null or empty
    /// beFuLingHeroList leaves the list unchanged.
    /// </summary>
    List<UserHero> GetFuLingHeroList(List<UserHero> heroList)
    {
        if (null != heroList && null != beFuLingHeroList && beFuLingHeroList.Count > 0)
        {
            foreach (UserHero tempUh in beFuLingHeroList)
            {
                if (heroList.Contains(tempUh))
                {
                    heroList.Remove(tempUh);
                }
            }
        }
        return heroList;
    }

    /// <summary>
    /// Removes the hero being intensified, so that it cannot be chosen as its own material.
    /// </summary>
    List<UserHero> GetIntensifyHeroList(List<UserHero> heroList)
    {
        if(null != heroList)
        {
            heroList.Remove(beIntensifyHero);
        }
        return heroList;
    }

    /// <summary>
    /// Removes, in place, the heroes already in inherit slots 0 and 1, whichever slot is being
    /// filled. It also removes heroes whose wx skill has the same name as slot 0's and a higher
    /// level, or is at level 5. The function reads baiJiangHeroList[0] and [1], so the array must
    /// have at least two entries.
    /// </summary>
    List<UserHero> GetAddInheritHeroList(List<UserHero> heroList)
    {
        if(null!= heroList)
        {
            List<UserHero> shouldRemoveHeroList = new List<UserHero>();

            if(cur_type == 1)
            {
                foreach(UserHero tempUh in heroList)
                {
                    if((baiJiangHeroList[1]!=null && tempUh.id == baiJiangHeroList[1].id) || (baiJiangHeroList[0]!=null && tempUh.id == baiJiangHeroList[0].id))
                    {
                        shouldRemoveHeroList.Add(tempUh);
                    }
                }
            }
            else if(cur_type == 2)
            {
                foreach(UserHero tempUh in heroList)
                {
                    if ((baiJiangHeroList[0] != null && tempUh.id == baiJiangHeroList[0].id) || (baiJiangHeroList[1] != null && tempUh.id == baiJiangHeroList[1].id))
                    {
                        shouldRemoveHeroList.Add(tempUh);
                    }
                }
            }

            foreach(UserHero tempUh in heroList)
            {
                if (baiJiangHeroList[0] != null && baiJiangHeroList[0].wx_skill_id > 0 && tempUh.wx_skill_id > 0)
                {
                    WxSkill wxSkilltarget = (WxSkill)GlobalData.WxSkilList[baiJiangHeroList[0].wx_skill_id.ToString()];
                    WxSkill wxSkill = (WxSkill)GlobalData.WxSkilList[tempUh.wx_skill_id.ToString()];
                    if (wxSkilltarget.name == wxSkill.name)
                    {
                        if (wxSkilltarget.level < wxSkill.level || wxSkill.level == 5)
                        {
                            shouldRemoveHeroList.Add(tempUh);
                        }
                    }
                }
            }

            foreach(UserHero tempUh in shouldRemoveHeroList)
            {
                heroList.Remove(tempUh);
            }
        }
        return heroList;
    }

    /// <summary>
    /// Builds the candidates for one star grade, sorted with UserHeroBagComparer, and then applies
    /// the current mode's filter. Grades outside 1 to 5 give an empty list. For a byte enum,
    /// GetHashCode returns the underlying value, so the bounds here are 1 and 5.
    /// </summary>
    public List<UserHero> GetDataSource(int starGrade)
    {
        List<UserHero> res = new List<UserHero>();
        if (starGrade >= StarGrade.One.GetHashCode() && starGrade <= StarGrade.Five.GetHashCode())
        {

            UserHeroBagComparer comp = new UserHeroBagComparer();
            res = Helper.GetUserHeroListByGrade(starGrade, GlobalData.UserHeroList);
            res.Sort(comp);

            if (curSubPage == SubPage.AddAttributeChangeHero)
            {
                res = GetAddAttributeChangeHeroList(res);
            }
            else if (curSubPage == SubPage.AddAllAttributeCompoundHero)
            {
                //五行不能相同的选择机制
                List<UserHero> tempList = GlobalData.UserHeroList;
                if (baiJiangIndex != 0)
                {
                    tempList = Helper.GetUserHeroListByType(0);
                }
                // In this mode, the grade-filtered list is built again from tempList. The list
                // built above is not used here, so the type-0 restriction for a slot other than 0
                // takes effect.
                res = Helper.GetUserHeroListByGrade(starGrade, tempList);
                res.Sort(comp);
                res = GetAllAttributeCompoundHeroList(res);
            }
            else if (curSubPage == SubPage.AddFuLingHero)
            {
                res = Helper.GetUserHeroListByType(0);
                res = Helper.GetUserHeroListByGrade(starGrade, res);
                res.Sort(comp);
                res = GetFuLingHeroList(res);
            }
            else if (curSubPage == SubPage.AddLineUpHero)
            {
                int curLineUp = GlobalData.userInfo.cur_line_up;
                int line_up = -1;
                if (curLineUp == 1)
                {
                    line_up = 2;
                }
                else
                {
                    line_up = 1;
                }
                // Line-up candidates are the heroes of the line-up that is not active, restricted
                // to this grade and then sorted.
                res = Helper.GetUserHeroListByType(0, line_up);
                res = Helper.GetUserHeroListByGrade(starGrade, res);
                res.Sort(comp);
            }
            else if(curSubPage == SubPage.AddIntensifyHero)
            {
                res = Helper.GetUserHeroListByType(0);
                res = Helper.GetUserHeroListByGrade(starGrade, res);
                res.Sort(comp);
                res = GetIntensifyHeroList(res);
            }
            else if(curSubPage == SubPage.AddResolveHeroEquip)
            {
                res = GetAddResolveHeroList(res);
            }
            else if(curSubPage ==SubPage.AddInheritHero)
            {
                res = GetAddInheritHeroList(res);
            }
        }
        return res;
    }

    /// <summary>
    /// Opens the hire page from a prompt, unless the hire page is already the previous page, in
    /// which case nothing happens. The prompt's payload is not used.
    /// </summary>
    void OpenHirePage(ISFSObject isfso)
    {
        if (BaseUI.GetLastPageTag() != Tags.HireBuild)
        {
            HireBuild hb = (HireBuild)BaseUI.OpenFunctionPage(Tags.HireBuild);
            hb.Initialize();
        }
    }

    /// <summary>
    /// Closes this page, reopens the previous SmeltHeroPage and shows its five-element change
    /// section. The previous page is expected to be a SmeltHeroPage.
    /// </summary>
    void OpenFiveElementChangePage(ISFSObject isfso)
    {
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        SmeltHeroPage shp2 = (SmeltHeroPage)BaseUI.OpenPreviousPage(false);
        shp2.OnOpen3(null);
    }

    /// <summary>
    /// Shows the grid and reports whether any hero is visible, which decides whether the mode's
    /// bottom panel is shown. A refresh regenerates every row through OnInitializeItem. Without a
    /// refresh, the visible slots are only restyled, which keeps the scroll position.
    /// </summary>
    public void Display(bool isRefresh)
    {
        bool isDisplayHero = false;
        if (isRefresh)
        {
            isDisplayHero = UIResetWrapContent.ReGenerateContents<UserHero>(heroBagItemParent,
            item_row_prefab, dataList, 3, RowCount,
            OnInitializeItem);
        }
        else
        {
            for (int i = 1, len = heroBagItemParent.childCount; i <= len; i++)
            {
                Transform item = heroBagItemParent.GetChild(i - 1);
                if (item.gameObject.activeInHierarchy)
                {
                    for (int j = 1; j <= 4; j++)
                    {
                        Transform child = item.Find(j.ToString());
                        if (child.gameObject.activeInHierarchy)
                        {
                            isDisplayHero = true;

                            UIButton ub = child.GetComponent<UIButton>();
                            // Each visible slot carries its hero id in UIButton.Data. The hero is
                            // found again in GlobalData, so that selection checks compare against
                            // the current objects.
                            int itemId = (int)ub.Data;
                            UserHero data = Helper.GetUserHeroById(itemId, GlobalData.UserHeroList);
                            bool b = false;
                            if (curSubPage == SubPage.HeroBag)
                            {
                                b = lastSelectedDataList.Contains(data);
                            }
                            else if (curSubPage == SubPage.AddAllAttributeCompoundHero ||
                                     curSubPage == SubPage.AddAttributeChangeHero ||
                                    curSubPage == SubPage.AddFuLingHero ||
                                    curSubPage == SubPage.AddLineUpHero ||
                                    curSubPage == SubPage.AddResolveHeroEquip||
                                    curSubPage == SubPage.AddInheritHero)
                            {
                                b = (null != lastSelectedHero && lastSelectedHero == data);
                                if (b)
                                {
                                    lastSelectedItem = child;
                                }
                            }
                            else if (curSubPage == SubPage.AddIntensifyHero)
                            {
                                b = lastSelectedDataList.Contains(data);
                            }
                            UpdateHeroItems(child, data, b, isDisplaySkill);
                        }
                    }
                }
            }
        }

        if (curSubPage == SubPage.HeroBag)
        {
            bottomRegion.SetActive(isDisplayHero);
            if (isDisplayHero)
            {
                UpdateBottomRegionButtonsState();
            }
        }
        else if (curSubPage == SubPage.AddAllAttributeCompoundHero || curSubPage == SubPage.AddAttributeChangeHero ||
                 curSubPage == SubPage.AddFuLingHero || curSubPage == SubPage.AddLineUpHero||
                curSubPage == SubPage.AddResolveHeroEquip)
        {
            addHeroBottomRegion.SetActive(isDisplayHero);
            if (isDisplayHero)
            {
                UpdateAddHeroBottomRegionButtonsState();
            }
        }
        else if (curSubPage == SubPage.AddIntensifyHero)
        {
            intensifyBottomRegion.SetActive(isDisplayHero);
            if (isDisplayHero)
            {
                UpdateIntensifyBottomRegion();
            }
        }
        else if (curSubPage == SubPage.AddInheritHero)
        {
            addInheritHeroBottomRegion.SetActive(isDisplayHero);
            if (isDisplayHero)
            {
                UpdateHeroFuncButtonState(buttons[16], lastSelectedHero != null);
            }
        }
    }

    void DisplayFragList()
    {
        UIResetWrapContent.ReGenerateContents<UserBag>(fragItemParent,
        hero_soul_prefab, fragList, 3, fragList.Count,
        OnInitializeFragItem);
    }

    /// <summary>
    /// Handles a click on a hero slot. HeroBag toggles the hero in a multi-selection; the picking
    /// modes keep a single pick with one halo; intensify toggles the hero but only adds it while
    /// CanAddToIntensify allows.
    /// </summary>
    public void OnSelectAction(GameObject sender)
    {
        UIButton ub = sender.GetComponent<UIButton>();
        int itemId = (int)ub.Data;
        UserHero data = Helper.GetUserHeroById(itemId, GlobalData.UserHeroList);
        if (curSubPage == SubPage.HeroBag)
        {
            GameObject halo = sender.transform.Find("halo").gameObject;
            // In HeroBag mode, the halo's active state decides whether this click adds the hero to
            // lastSelectedDataList or removes it.
            bool b = !halo.activeInHierarchy;
            halo.SetActive(b);
            if (b)
            {
                if (!lastSelectedDataList.Contains(data))
                {
                    lastSelectedDataList.Add(data);
                }
            }
            else
            {
                if (lastSelectedDataList.Contains(data))
                {
                    lastSelectedDataList.Remove(data);
                }
            }
            UpdateBottomRegionButtonsState();
        }
        else if (curSubPage == SubPage.AddAllAttributeCompoundHero ||
                 curSubPage == SubPage.AddAttributeChangeHero ||
                 curSubPage == SubPage.AddFuLingHero ||
                 curSubPage == SubPage.AddLineUpHero ||
                curSubPage == SubPage.AddResolveHeroEquip ||
                curSubPage == SubPage.AddInheritHero)
        {
            // Clicking the already picked hero changes nothing. Clicking another hero turns off
            // the old halo, if its slot is known, and moves the pick to the new slot.
            if (lastSelectedHero == null || lastSelectedHero != data)
            {
                GameObject lastHalo = null;
                if (null != lastSelectedItem)
                {
                    lastHalo = lastSelectedItem.Find("halo").gameObject;

                    lastHalo.SetActive(false);

                    lastSelectedHero = null;
                }

                GameObject halo = sender.transform.Find("halo").gameObject;
                halo.SetActive(true);
                lastSelectedItem = sender.transform;
                lastSelectedHero = data;
            }

            // The inherit panel does not use buttons 12 and 13, so it refreshes button 16 below
            // instead.
            if (curSubPage != SubPage.AddInheritHero)
            {
                UpdateAddHeroBottomRegionButtonsState();
            }

            if (curSubPage == SubPage.AddFuLingHero)
            {
                UpdateLingXiAndContribution();
            }
            else if (curSubPage == SubPage.AddLineUpHero)
            {
                UpdateProperties();
            }
            else if(curSubPage ==SubPage.AddInheritHero)
            {
                UpdateHeroFuncButtonState(buttons[16], lastSelectedHero != null);
            }
        }
        else if (curSubPage == SubPage.AddIntensifyHero)
        {
            UserHero uh = data;
            GameObject halo = sender.transform.Find("halo").gameObject;
            // Clicking a hero that is already selected always deselects it. Only an added hero is
            // checked against the exp cap.
            bool isContain = CheckHeroIsSelect(uh);
            if (isContain)
            {
                halo.SetActive(false);
                if (lastSelectedDataList.Contains(uh))
                {
                    lastSelectedDataList.Remove(uh);
                }
            }
            else
            {
                bool canAdd = CanAddToIntensify(uh);
                if (canAdd)
                {
                    halo.SetActive(true);
                    if (!lastSelectedDataList.Contains(uh))
                    {
                        lastSelectedDataList.Add(uh);
                    }
                }
            }
            UpdateIntensifyBottomRegion();
        }
    }

    /// <summary>
    /// Scrolls the grid back to the top, but only while its scroll view is active in the hierarchy.
    /// </summary>
    public void ResetPos()
    {
        if (heroBagItemParent.parent.gameObject.activeInHierarchy)
        {
            heroBagItemParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    public void DisplaySelectedItemInfo()
    {
    }

    void OnSwitchSoulPageAction(GameObject sender)
    {
        Initialize(true, SubPage.HeroSoul);
    }

    void OnSwitchHeroPageAction(GameObject sender)
    {
        Initialize(true, SubPage.HeroBag);
    }

    void OnSelectStarOneAction(GameObject sender)
    {
        SelectStarGrade(sender, 1);
    }

    void OnSelectStarTwoAction(GameObject sender)
    {
        SelectStarGrade(sender, 2);
    }

    void OnSelectStarThreeAction(GameObject sender)
    {
        SelectStarGrade(sender, 3);
    }

    void OnSelectStarFourAction(GameObject sender)
    {
        SelectStarGrade(sender, 4);
    }

    void OnSelectStarFiveAction(GameObject sender)
    {
        SelectStarGrade(sender, 5);
    }

    /// <summary>
    /// Switches to a star grade. Clicks have to pass CheckStarButtonCanClick, which accepts only a
    /// Normal star, while noCheck lets code force the switch. The mode's selection is cleared and
    /// the grid is rebuilt for the grade; grades outside 1 to 5 throw.
    /// </summary>
    public void SelectStarGrade(GameObject sender, int starGrade, bool noCheck = false)
    {

        if (noCheck || CheckStarButtonCanClick(sender))
        {
            if (starGrade >= 1 && starGrade <= 5)
            {
                if (curSubPage == SubPage.HeroBag)
                {
                    lastSelectedDataList.Clear();
                    isDisplaySkill = false;
                    isSelectAll = false;
                }
                else if (curSubPage == SubPage.AddAllAttributeCompoundHero ||
                           curSubPage == SubPage.AddAttributeChangeHero ||
                           curSubPage == SubPage.AddFuLingHero ||
                           curSubPage == SubPage.AddLineUpHero ||
                            curSubPage == SubPage.AddResolveHeroEquip||
                            curSubPage == SubPage.AddInheritHero)
                {
                    lastSelectedHero = null;
                    lastSelectedItem = null;

                    if (curSubPage == SubPage.AddFuLingHero)
                    {
                        UpdateLingXiAndContribution();
                    }
                    else if (curSubPage == SubPage.AddLineUpHero)
                    {
                        UpdateTotalProperties();
                    }
                    else if(curSubPage == SubPage.AddInheritHero)
                    {
                        isDisplaySkill = false;
                        UpdateHeroFuncButtonState(buttons[16], lastSelectedHero != null);
                    }
                }
                else if (curSubPage == SubPage.AddIntensifyHero)
                {
                    lastSelectedDataList.Clear();
                    isSelectAll = false;
                }
                // The old wrap callback is detached before UpdateUI rebuilds or destroys the grid,
                // so no stale row callback runs during the switch.
                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
                UpdateUI(starGrade);

            }
            else
            {
                throw new Exception(starGrade + " is not defined!");
            }
        }
    }

    /// <summary>
    /// Loads the grade's filtered candidates into dataList. A non-empty list selects the star,
    /// which also sets curStarGrade and rebuilds the grid. An empty list disables the star and
    /// clears the grid.
    /// </summary>
    public void UpdateUI(int starGrade)
    {
        GameObject star = buttons[starGrade];
        dataList = GetDataSource(starGrade);
        int heroListCount = dataList.Count;
        if (heroListCount > 0)
        {
            UpdateStarButtonState(star, ButtonState.Select, starGrade, heroListCount);
        }
        else
        {
            UpdateStarButtonState(star, ButtonState.Disable);
        }
    }

    /// <summary>
    /// Decides whether a clicked hero can be added to the intensify material. A hero that stays
    /// under the cap is always accepted. One that reaches the cap is accepted only if the current
    /// selection was still under it, and then a tip is shown. For example, with a cap of 230 and
    /// 200 selected, a 50-exp hero is accepted; once the selection is at 250, further heroes are
    /// refused.
    /// </summary>
    private bool CanAddToIntensify(UserHero beClickHero)
    {
        bool res = false;
        if ((selectedHerosExps + Helper.GetIntensifyExp(beClickHero)) < beIntensifyHeroMaxExp)
        {
            isMaxLevel = false;          
            res = true;
        }
        else
        {
            isMaxLevel = true;
            if (selectedHerosExps < beIntensifyHeroMaxExp)
            {
                res = true;
            }
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_34", null, null, null, 1, null);
        }
        return res;
    }

    /// <summary>
    /// Toggles select-all over the current grade. In intensify mode each hero's exp is added to
    /// selectedHerosExps as it is taken, so later heroes are checked against the total so far.
    /// Display(false) then recomputes the exact totals. Turning select-all off clears the whole
    /// selection.
    /// </summary>
    public void OnSelectAllAction(GameObject sender)
    {
        isSelectAll = !isSelectAll;
        if (isSelectAll)
        {
            if (null != dataList)
            {
                foreach (UserHero temphero in dataList)
                {
                    bool isCanIntensify = true;
                    if (curSubPage==SubPage.AddIntensifyHero)
                    {
                        isCanIntensify = CanAddToIntensify(temphero);
                    }
                    if (isCanIntensify)
                    {
                        selectedHerosExps += Helper.GetIntensifyExp(temphero);
                        if (!lastSelectedDataList.Contains(temphero))
                        {
                            lastSelectedDataList.Add(temphero);
                        }
                    }
                }
            }
            else
            {
                throw new Exception("herolist is null!");
            }
        }
        else
        {
            lastSelectedDataList.Clear();
        }

        Display(false);
    }


    /// <summary>
    /// Sells the selected heroes when the sell button is enabled. If any selected hero has a grade
    /// of 4 or more, a confirmation tip is shown first, and Sell sends the same request once the
    /// user confirms.
    /// </summary>
    public void OnSellAction(GameObject sender)
    {
        if (CheckButtonCanClick(sender))
        {
            int type = 0;
            if (lastSelectedDataList.Count > 0)
            {
                int[] ids = new int[lastSelectedDataList.Count];
                int idx = 0;
                foreach (UserHero lastSelected in lastSelectedDataList)
                {
                    StarLevel starLvl = (StarLevel)GlobalData.starLevelList[lastSelected.hero.grade + "_" + lastSelected.level];
                    ids[idx] = lastSelected.id;
                    idx++;
                }

                ISFSObject param = SFSObject.NewInstance();
                param.PutInt("type", type);
                param.PutIntArray("sell_ids", ids);

                bool isResd = false;
                foreach (UserHero uh in lastSelectedDataList)
                {
                    if (uh.hero.grade >= (int)StarGrade.Four)
                    {
                        isResd = true;
                        break;
                    }
                }
                if (!isResd)
                {
                    NetworkManager.Instance.SendRequest(param, Comands.sell, true, HandleSell);
                }
                else
                {
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_56", param, Sell, null, 4, null);
                }
            }
        }
    }
    public void Sell(ISFSObject dt)
    {
        NetworkManager.Instance.SendRequest(dt, Comands.sell, true, HandleSell);
    }

    /// <summary>
    /// Applies a sale reply. It removes the sold ids from GlobalData, sets silver to the server's
    /// current value, shows the gained amount, selects the current grade again to rebuild the grid,
    /// and re-initializes the owning bag UI.
    /// </summary>
    public void HandleSell(ISFSObject dt)
    {
        int[] sellIds = dt.GetIntArray("sell_ids");
        int incSilver = dt.GetInt("silver");
        int cursilver = dt.GetInt("cursilver");
        foreach (int id in sellIds)
        {
            Helper.DeleteUserHeroById(id, GlobalData.UserHeroList);
        }
        lastSelectedDataList.Clear();

        GlobalData.userInfo.silver_count = cursilver;
        string str = string.Format(Helper.GetLocalizationValue("hero_bag_1"),incSilver);
        UIToast.Create(str);

        SelectStarGrade(buttons[(int)curStarGrade], (int)curStarGrade, true);

        ((BaseUI)hbu).Initialize();
    }

    /// <summary>
    /// Shows the number and total sell_price of the heroes that can be sold, read from each hero's
    /// star-level row. The info group is hidden when nothing can be sold.
    /// </summary>
    public void UpdateSellInfo()
    {
        List<UserHero> sellList = GetSellList();
        int selelCount2 = sellList.Count;
        if (selelCount2 > 0)
        {
            labels[1].transform.parent.gameObject.SetActive(true);
            int sellCount = 0;
            int sellCoinCount = 0;

            sellCount = selelCount2;
            foreach (UserHero uh in sellList)
            {
                StarLevel starLvl = (StarLevel)GlobalData.starLevelList[uh.hero.grade + "_" + uh.level];
                sellCoinCount += starLvl.sell_price;
            }
            labels[1].text = sellCount.ToString();
            labels[2].text = sellCoinCount.ToString();
        }
        else
        {
            labels[1].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works on a copy of the selection and leaves out heroes whose type is 1, 2 or 4, so
    /// lastSelectedDataList itself is not changed.
    /// </summary>
    public List<UserHero> GetSellList()
    {
        List<UserHero> allLastSelectedDataList = new List<UserHero>(lastSelectedDataList.ToArray());
        List<UserHero> shouldRemove = new List<UserHero>();

        foreach (UserHero uh in allLastSelectedDataList)
        {
            if (uh.type == 1
                || uh.type == 2
                || uh.type == 4)
            {
                shouldRemove.Add(uh);
            }
        }
        foreach (UserHero uh in shouldRemove)
        {
            allLastSelectedDataList.Remove(uh);
        }
        return allLastSelectedDataList;
    }

    /// <summary>
    /// HeroBag opens the detail page only when exactly one hero is selected. The picking modes open
    /// the other detail page for lastSelectedHero.
    /// </summary>
    public void OnDetailAction(GameObject sender)
    {
        if (curSubPage == SubPage.HeroBag)
        {
            if (lastSelectedDataList.Count == 1)
            {
                HeroDetailUITwo hd = (HeroDetailUITwo)BaseUI.OpenPage(Tags.heroDetailPage2, true);
                hd.selectedUserHero = lastSelectedDataList[0];
                hd.Initialize();
            }
        }
        else
        {
            if (null != lastSelectedHero)
            {
                BaseHeroDetail bhd = (BaseHeroDetail)BaseUI.OpenPage(Tags.heroDetailPage3, true);
                bhd.selectedUserHero = lastSelectedHero;
                bhd.Initialize();
            }
        }
    }


    /// <summary>
    /// Flips between the skill and name views and restyles the visible cards without rebuilding the
    /// grid.
    /// </summary>
    void OnSwithSkillDisplayAction(GameObject sender)
    {
        isDisplaySkill = !isDisplaySkill;
        Display(false);
    }

    /// <summary>
    /// Puts a star button into one of three states. Select makes this star the current one: it
    /// returns the previous star to Normal, sets curStarGrade, shows the count and rebuilds the
    /// grid. Disable hides the count label and every bottom panel, and destroys all grid rows.
    /// </summary>
    public void UpdateStarButtonState(GameObject star, ButtonState bs, int starGrade = 5, int heroListCount = 0)
    {
        if (null != star)
        {
            GameObject normalState = star.transform.Find("normal").gameObject;
            GameObject selectState = star.transform.Find("select").gameObject;
            GameObject disableState = star.transform.Find("disable").gameObject;
            if (bs == ButtonState.Normal)
            {
                normalState.SetActive(true);
                selectState.SetActive(false);
                disableState.SetActive(false);
            }
            else if (bs == ButtonState.Select)
            {
                normalState.SetActive(false);
                selectState.SetActive(true);
                disableState.SetActive(false);

                // Stars are compared by GameObject name, and the previous star is returned to
                // Normal only if it is still showing its select state.
                if (null != lastSelectedStar && lastSelectedStar.name != star.name)
                {
                    if (lastSelectedStar.transform.Find("select").gameObject.activeInHierarchy)
                    {
                        UpdateStarButtonState(lastSelectedStar, ButtonState.Normal);
                    }
                }
                lastSelectedStar = star;
                curStarGrade = (StarGrade)starGrade;
                UpdateStarInfo(starGrade, heroListCount, starsTrans, labels[0]);
                Display(true);
            }
            else
            {
                normalState.SetActive(false);
                selectState.SetActive(false);
                disableState.SetActive(true);
                labels[0].transform.parent.gameObject.SetActive(false);
                bottomRegion.SetActive(false);
                addHeroBottomRegion.SetActive(false);
                intensifyBottomRegion.SetActive(false);
                addInheritHeroBottomRegion.SetActive(false);

                heroBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
                foreach (Transform tran in heroBagItemParent)
                {
                    NGUITools.Destroy(tran.gameObject);
                }
                foreach (Transform tran in heroBagItemParent)
                {
                    NGUITools.Destroy(tran.gameObject);
                }
            }
        }
        else
        {
            Debug.LogError("parm is error!");
        }
    }

    /// <summary>
    /// Shows the grade's star icons and the "own_card" text with the candidate count. It logs an
    /// error for grades outside 1 to 5 or a missing target.
    /// </summary>
    public void UpdateStarInfo(int starCount, int cardNum, Transform starsParent, UILabel number)
    {
        if (starsParent != null && number != null && starCount >= 1 && starCount <= 5)
        {
            number.transform.parent.gameObject.SetActive(true);
            BaseUI.SetHeroStarLevel(starCount, starsParent);
            number.text = string.Format(Helper.GetLocalizationValue("own_card"), cardNum);
        }
        else
        {
            Debug.LogError("parm is error!");
        }
    }

    /// <summary>
    /// Sets each of the five star buttons to Normal or Disable, depending on whether the mode's
    /// filter leaves any hero at that grade. Modes without a branch here, such as HeroBag and
    /// AddInheritHero, count every hero of the grade.
    /// </summary>
    public void UpdateAllStarButtonState()
    {
        for (int i = 1; i <= 5; i++)
        {
            List<UserHero> userHeroList = Helper.GetUserHeroListByGrade(i, GlobalData.UserHeroList);
            if (curSubPage == SubPage.AddAttributeChangeHero)
            {
                userHeroList = GetAddAttributeChangeHeroList(userHeroList);
            }
            else if (curSubPage == SubPage.AddAllAttributeCompoundHero)
            {
                userHeroList = GlobalData.UserHeroList;
                //五行不能相同的选择机制
                if (baiJiangIndex != 0)
                {
                    userHeroList = Helper.GetUserHeroListByType(0);
                }
                userHeroList = Helper.GetUserHeroListByGrade(i, userHeroList);
                userHeroList = GetAllAttributeCompoundHeroList(userHeroList);
            }
            else if (curSubPage == SubPage.AddFuLingHero)
            {
                userHeroList = Helper.GetUserHeroListByType(0);
                userHeroList = Helper.GetUserHeroListByGrade(i, userHeroList);
                userHeroList = GetFuLingHeroList(userHeroList);
            }
            else if (curSubPage == SubPage.AddLineUpHero)
            {
                int curLineUp = GlobalData.userInfo.cur_line_up;
                int line_up = -1;
                if (curLineUp == 1)
                {
                    line_up = 2;
                }
                else
                {
                    line_up = 1;
                }
                userHeroList = Helper.GetUserHeroListByType(0, line_up);
                userHeroList = Helper.GetUserHeroListByGrade(i, userHeroList);
            }
            else if(curSubPage == SubPage.AddIntensifyHero)
            {
                userHeroList = Helper.GetUserHeroListByType(0);
                userHeroList = Helper.GetUserHeroListByGrade(i, userHeroList);
                userHeroList = GetIntensifyHeroList(userHeroList);
            }
            else if(curSubPage == SubPage.AddResolveHeroEquip)
            {
                userHeroList = GetAddResolveHeroList(userHeroList);
            }
            if (userHeroList.Count > 0)
            {
                UpdateStarButtonState(buttons[i], ButtonState.Normal);
            }
            else
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }
        }
    }

    /// <summary>
    /// A star can be clicked only while its normal state is showing and both its select and disable
    /// states are hidden, so the current star or an empty star ignores clicks.
    /// </summary>
    public bool CheckStarButtonCanClick(GameObject star)
    {
        bool res = false;
        GameObject normalState = star.transform.Find("normal").gameObject;
        GameObject selectState = star.transform.Find("select").gameObject;
        GameObject disableState = star.transform.Find("disable").gameObject;
        if (normalState.activeInHierarchy && !selectState.activeInHierarchy && !disableState.activeInHierarchy)
        {
            res = true;
        }

        return res;
    }

    /// <summary>
    /// Refreshes the HeroBag footer: the select-all label, the sell button, the detail button,
    /// which is enabled for exactly one selection, the skill toggle sprite and the sell summary.
    /// </summary>
    public void UpdateBottomRegionButtonsState()
    {
        bottomRegion.SetActive(true);
        UpdateSelectAllButtonState(buttons[6]);
        UpdateSellButtonState();
        UpdateDetailButtonState(buttons[8], null != lastSelectedDataList && lastSelectedDataList.Count == 1);
        UpdateSkillButtonState();
        UpdateSellInfo();
    }

    /// <summary>
    /// Enables the detail and add/replace buttons of the picking modes only while a hero is picked.
    /// </summary>
    void UpdateAddHeroBottomRegionButtonsState()
    {
        addHeroBottomRegion.SetActive(true);
        if (lastSelectedHero != null)
        {
            UpdateButtonState(buttons[12], ButtonState.Normal);
            UpdateButtonState(buttons[13], ButtonState.Normal);
        }
        else
        {
            UpdateButtonState(buttons[12], ButtonState.Disable);
            UpdateButtonState(buttons[13], ButtonState.Disable);
        }
    }

    public void UpdateSelectAllButtonState(GameObject button)
    {
        UILabel lbl = button.transform.Find("label").GetComponent<UILabel>();
        if (!isSelectAll)
        {
            lbl.text = Helper.GetLocalizationValue("bag_hero_txt_1");
        }
        else
        {
            lbl.text = Helper.GetLocalizationValue("bag_hero_txt_2");
        }
    }

    /// <summary>
    /// Hides the sell button until NewGuideMain reports that the guide has ended. After that, the
    /// button is enabled only when GetSellList has at least one hero.
    /// </summary>
    public void UpdateSellButtonState()
    {
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            buttons[7].gameObject.SetActive(true);
            GameObject normalState = buttons[7].transform.Find("normal").gameObject;
            GameObject disableState = buttons[7].transform.Find("disable").gameObject;
            if (GetSellList().Count > 0)
            {
                normalState.SetActive(true);
                disableState.SetActive(false);
            }
            else
            {
                normalState.SetActive(false);
                disableState.SetActive(true);
            }
        }
        else
        {
            buttons[7].gameObject.SetActive(false);
        }
    }

    public void UpdateDetailButtonState(GameObject button, bool isNormal)
    {
        GameObject normalState = button.transform.Find("normal").gameObject;
        GameObject disableState = button.transform.Find("disable").gameObject;
        if (isNormal)
        {
            normalState.SetActive(true);
            disableState.SetActive(false);
        }
        else
        {
            normalState.SetActive(false);
            disableState.SetActive(true);
        }
    }

    public void UpdateSkillButtonState()
    {
        UISprite lbl = buttons[9].transform.Find("Label").GetComponent<UISprite>();
        if (!isDisplaySkill)
        {
            lbl.spriteName = "bag_word_jineng";
        }
        else
        {
            lbl.spriteName = "bag_word_mingzi";
        }
    }

    /// <summary>
    /// A button counts as clickable when its normal state is active and its disabled state is not.
    /// A null button is never clickable.
    /// </summary>
    public bool CheckButtonCanClick(GameObject button)
    {
        bool res = false;
        if (null != button)
        {
            GameObject normalState = button.transform.Find("normal").gameObject;
            GameObject disableState = button.transform.Find("disable").gameObject;
            if (normalState.activeInHierarchy && !disableState.activeInHierarchy)
            {
                res = true;
            }
        }
        return res;
    }

    /// <summary>
    /// Fills one fragment entry with the target hero's card, base attack and defence, a collection
    /// bar, the count text, the compound button and a set-skill hint. The button stores the bag
    /// item id, which OnCompoundAction sends to the server.
    /// </summary>
    void UpdateFragItem(Transform fragTrans, UserBag uhf)
    {
        Transform heroFrag = fragTrans.Find("hero");
        CsvData hero = (CsvData)GlobalData.csvTable[uhf.item.effect.ToString()];
        UpdateHeroItems(heroFrag, hero, false);
        UIEventListener.Get(heroFrag.gameObject).onClick=OnFragHeroDetail;

        UILabel ap = fragTrans.Find("nature/ap/Label").GetComponent<UILabel>();
        UILabel dp = fragTrans.Find("nature/dp/Label").GetComponent<UILabel>();
        ap.text = hero.base_ap + "";
        dp.text = hero.base_dp + "";

        int currentCount = uhf.num;
        int totalCount = hero.require_frag_num;
        UISprite first = fragTrans.Find("collect/ProgressBar/first").GetComponent<UISprite>();
        UISprite center = fragTrans.Find("collect/ProgressBar/center").GetComponent<UISprite>();
        UISprite end = fragTrans.Find("collect/ProgressBar/end").GetComponent<UISprite>();
        UILabel count = fragTrans.Find("collect/count/Label").GetComponent<UILabel>();
        GameObject button = fragTrans.Find("Button").gameObject;

        first.spriteName = "progressbar_empty_1";
        center.spriteName = "progressbar_empty_2";
        end.spriteName = "progressbar_empty_1";
        // The ratio is held fragments over required fragments. Because it is float division, a
        // requirement of 0 gives infinity (a full bar) for any held count, or NaN (an empty bar)
        // for zero held.
        float ratio = currentCount * 1f / totalCount * 1f;
        if (ratio >= 0.2f)
        {
            center.spriteName = "progressbar_fill_2";
        }
        if (ratio >=0.1f&& ratio<0.2f)
        {

            first.spriteName = "progressbar_fill_1";

        }
        else if (ratio >=0.2f&& ratio<0.3f)
        {
            first.spriteName = "progressbar_fill_1";
            // From 0.2 upward, the centre piece grows by 30 per tenth. For example, 7 of 10
            // fragments gives 0.7, so the centre is 180 wide. At 1.0 the end cap is filled as
            // well.
            center.width = 30;
        }
        else if (ratio >= 0.3f && ratio < 0.4f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 60;
        }
        else if (ratio >= 0.4f && ratio < 0.5f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 90;
        }
        else if (ratio >= 0.5f && ratio < 0.6f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 120;
        }
        else if (ratio >= 0.6f && ratio < 0.7f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 150;
        }
        else if (ratio >= 0.7f && ratio < 0.8f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 180;
        }
        else if (ratio >= 0.8f && ratio < 0.9f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 210;
        }
        else if (ratio >= 0.9f && ratio < 1f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 240;
        }
        else if (ratio >= 1f)
        {
            first.spriteName = "progressbar_fill_1";
            center.width = 240;
            end.spriteName = "progressbar_fill_1";
        }

        count.text = currentCount + "/" + totalCount;
        // The compound button is disabled while fewer fragments are held than required.
        // OnCompoundAction checks this state before it sends anything.
        if (currentCount < totalCount)
        {
            count.color = new Color(138 / 255f, 124 / 255f, 122 / 255f, 1);
            UpdateButtonState(button, ButtonState.Disable);
        }
        else
        {
            count.color = new Color(0 / 255f, 255 / 255f, 0 / 255f, 1);
            UpdateButtonState(button, ButtonState.Normal);
        }
        UIEventListener.Get(button).onClick = OnCompoundAction;
        UIButton clickButton = button.GetComponent<UIButton>();
        clickButton.Data = uhf.item.id;
        UpdateSetSkillHintText(fragTrans.Find("FiveSkill/Label").GetComponent<UILabel>(), hero);
    }

    /// <summary>
    /// Uses the first non-empty hint from GetSetSkillHint, trying types 1, 2 and 3 in order. If all
    /// are empty, it falls back to the description of the hero's first set skill, or to an empty
    /// string when that skill is missing.
    /// </summary>
    void UpdateSetSkillHintText(UILabel setSkillLabel, CsvData csv)
    {
        string hintText = string.Empty;
        hintText = GetSetSkillHint(1, csv);
        if (string.IsNullOrEmpty(hintText))
        {
            hintText = GetSetSkillHint(2, csv);
            if (string.IsNullOrEmpty(hintText))
            {
                hintText = GetSetSkillHint(3, csv);
                if (string.IsNullOrEmpty(hintText))
                {
                    SetSkil s = (SetSkil)GlobalData.SetSkilList[csv.set_skill_id_1.ToString()];
                    if (s != null)
                    {
                        hintText = s.desc;
                    }
                    else
                    {
                        hintText = string.Empty;
                    }
                }
            }
        }

        setSkillLabel.text = hintText;
    }

    /// <summary>
    /// Builds a set-skill hint for a fragment's hero. Type 1 looks at owned grade-4/5 heroes of
    /// type 1, 2 or 4 that have a set skill matching the hero. Type 2 does the same for type-0
    /// heroes. Type 3 checks the hero's own set skills against owned heroes and equipment. An
    /// invalid type or a null csv logs an error and returns an empty string.
    /// </summary>
    string GetSetSkillHint(int type, CsvData csv)
    {
        string temp = string.Empty;
        if (type >= 1 && type <= 3 && null != csv)
        {
            if (type == 1)
            {
                List<UserHero> curHeros = GlobalData.UserHeroList.FindAll(uh => (uh.type == 1 || uh.type == 2 || uh.type == 4) && (uh.hero.grade == 5 || uh.hero.grade == 4));
                if (null != curHeros)
                {
                    List<HeroSetSkill> shs = new List<HeroSetSkill>();
                    foreach (UserHero uh in curHeros)
                    {
                        SetSkil s = CheckActivateHeroSetSkill(uh, csv);
                        if (null != s)
                        {
                            if (uh.type == 1 || uh.type == 2)
                            {
                                HeroSetSkill hs = new HeroSetSkill();
                                hs.uh = uh;
                                hs.setskill = s;
                                hs.isSetSkillBeActive = UserHero.CheckSetSkillIsTrigger(uh, s, uh.type);
                                shs.Add(hs);
                            }
                            else
                            {
                                // A type-4 hero adds one entry per line-up, 1 and 2, and each
                                // entry checks whether the set skill triggers for that line-up.
                                for (int lineUp = 1; lineUp <= 2; lineUp++)
                                {
                                    HeroSetSkill hs = new HeroSetSkill();
                                    hs.uh = uh;
                                    hs.setskill = s;
                                    hs.isSetSkillBeActive = UserHero.CheckSetSkillIsTrigger(uh, s, lineUp);
                                    shs.Add(hs);
                                }
                            }
                        }
                    }
                    if (shs.Count > 0)
                    {
                        HeroSetSkillComparer comp = new HeroSetSkillComparer();
                        // After sorting with HeroSetSkillComparer, the last entry is used for the
                        // hint.
                        shs.Sort(comp);
                        HeroSetSkill tempHss = shs[shs.Count - 1];
                        temp = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_5"), tempHss.uh.hero.name, tempHss.setskill.name);
                    }
                }
            }
            else if (type == 2)
            {
                List<UserHero> curHeros = GlobalData.UserHeroList.FindAll(uh => uh.type == 0 && (uh.hero.grade == 5 || uh.hero.grade == 4));
                if (null != curHeros)
                {
                    List<HeroSetSkill> shs = new List<HeroSetSkill>();
                    foreach (UserHero uh in curHeros)
                    {
                        SetSkil s = CheckActivateHeroSetSkill(uh, csv);
                        if (null != s)
                        {
                            HeroSetSkill hs = new HeroSetSkill();
                            hs.uh = uh;
                            hs.setskill = s;
                            hs.isSetSkillBeActive = false;
                            shs.Add(hs);
                        }
                    }
                    if (shs.Count > 0)
                    {
                        HeroSetSkillComparer comp = new HeroSetSkillComparer();
                        shs.Sort(comp);
                        HeroSetSkill tempHss = shs[shs.Count - 1];
                        temp = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_6"), tempHss.uh.hero.name, tempHss.setskill.name);
                    }
                }
            }
            else if (type == 3)
            {
                SetSkil[] skills = new SetSkil[4];                
                skills[0] = (SetSkil)GlobalData.SetSkilList[csv.set_skill_id_1.ToString()];                
                skills[1] = (SetSkil)GlobalData.SetSkilList[csv.set_skill_id_2.ToString()];               
                skills[2] = (SetSkil)GlobalData.SetSkilList[csv.set_skill_id_3.ToString()];
                skills[3] = (SetSkil)GlobalData.SetSkilList[csv.set_skill_id_4.ToString()];
                foreach (SetSkil skill in skills)
                {
                    if (skill != null)
                    {
                        int trigger_type = skill.trigger_type;
                        int[] condition = new int[3] { skill.condition_1, skill.condition_2, skill.condition_3 };
                        List<UserHero> curHeros = GlobalData.UserHeroList;
                        if (trigger_type == 1)
                        {
                            foreach (int i in condition) {
                                if (i > 0) {
                                    foreach (UserHero tempHero in curHeros) {
                                        if (tempHero.hero.id == i || tempHero.hero.name_key == csv.name_key) {
                                            temp = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_7"), tempHero.hero.name, skill.name);
                                            // This break leaves only the loop over owned heroes,
                                            // so a later condition or skill that matches can
                                            // replace the hint. The breaks in the equipment
                                            // branches below end the loop over skills.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (trigger_type == 4)
                        {
                            UserEquipment ue = GlobalData.userEquipmentList.Find(u => u.equipment.id == condition[0] || u.equipment.id == condition[1]);
                            if (null != ue)
                            {
                                temp = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_8"), ue.equipment.name, skill.name);
                                break;
                            }

                        }
                        else if (trigger_type == 5)
                        {
                            UserEquipment ue = GlobalData.userEquipmentList.Find(u => u.equipment.star_level == condition[0]);
                            if (null != ue)
                            {
                                temp = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_8"), ue.equipment.name, skill.name);
                                break;
                            }
                        }

                    }
                }
            }
        }
        else
        {
            Debug.LogError("parms is error!");
        }

        return temp;
    }

    /// <summary>
    /// Returns the owned hero's set skill that links to the given hero. For trigger type 1 the
    /// hero's id must be one of the skill's conditions; for trigger type 2 its grade must reach
    /// condition_1. A type-2 match stops the search at once, while a type-1 match lets a later
    /// skill replace it.
    /// </summary>
    SetSkil CheckActivateHeroSetSkill(UserHero uh, CsvData csv)
    {
        SetSkil bingo = null;
        SetSkil[] skills = new SetSkil[4];
        skills[0] = (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_1.ToString()];
        skills[1] = (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_2.ToString()];
        skills[2] = (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_3.ToString()];
        skills[3] = (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_4.ToString()];
        foreach (SetSkil skill in skills)
        {
            if (skill != null)
            {
                int triggerType = skill.trigger_type;
                int[] condition = new int[3] { skill.condition_1, skill.condition_2, skill.condition_3 };
                if (triggerType == 1)
                {
                    foreach (int cond in condition)
                    {
                        if (cond == csv.id)
                        {
                            bingo = skill;
                            break;
                        }
                    }
                }
                else if (triggerType == 2)
                {
                    if (csv.grade >= condition[0])
                    {
                        bingo = skill;
                        break;
                    }
                }
            }
        }
        return bingo;
    }

    /// <summary>
    /// Collects bag entries of the given property type that have a count above zero, sorted so that
    /// the largest count comes first.
    /// </summary>
    List<UserBag> GetFragDataSource(int property_type = 17)
    {
        List<UserBag> res = new List<UserBag>();
        foreach (UserBag ub in GlobalData.userBagList)
        {
            if (ub.item.property_type == property_type && ub.num>0)
            {
                res.Add(ub);
            }
        }
        res.Sort((UserBag a, UserBag b) =>
        {
            return b.num.CompareTo(a.num);
        });
        return res;
    }

    /// <summary>
    /// Opens the detail page for a fragment's hero, using a temporary UserHero in which only hero
    /// is set, from the csv row whose id the button stores.
    /// </summary>
    void OnFragHeroDetail(GameObject sender)
    {
        UIButton ub = sender.GetComponent<UIButton>();
        int itemId = (int)ub.Data;
        UserHero lastSelected = new UserHero();
        lastSelected.hero = (CsvData)GlobalData.csvTable[itemId.ToString()];
        BaseHeroDetail bhd = (BaseHeroDetail)BaseUI.OpenPage(Tags.heroDetailPage3, true);
        bhd.selectedUserHero = lastSelected;
        bhd.Initialize();
    }

    /// <summary>
    /// Shows either the normal or the disabled child of a button. Other states leave the button
    /// unchanged, and a null button only logs an error.
    /// </summary>
    void UpdateButtonState(GameObject button, BaseUI.ButtonState bs)
    {
        if (null != button)
        {
            GameObject normalState = button.transform.Find("normal").gameObject;
            GameObject disableState = button.transform.Find("disable").gameObject;
            if (bs == ButtonState.Normal)
            {
                normalState.SetActive(true);
                disableState.SetActive(false);
            }
            else if (bs == ButtonState.Disable)
            {
                normalState.SetActive(false);
                disableState.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("prams is null !");
        }
    }

    /// <summary>
    /// Sends the compound request only when the button shows its normal state, meaning enough
    /// fragments are held; otherwise a toast is shown. The id sent is the bag item id that
    /// UpdateFragItem stored.
    /// </summary>
    void OnCompoundAction(GameObject sender)
    {
        GameObject button=sender.transform.Find("normal").gameObject;
        if (button.activeInHierarchy)
        {
            UIButton ub = sender.GetComponent<UIButton>();
            int itemId = (int)ub.Data;
            ISFSObject param = SFSObject.NewInstance();
            param.PutInt("id", itemId);
            NetworkManager.Instance.SendRequest(param, Comands.heroEquipFragCompound, true, HandleHeroEquipFragCompound);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_herosoul_txt_1"));
            return;
        }
    }

    /// <summary>
    /// Sync errors 2, 3 and 4 only show their toasts. On success, the reply updates the fragment
    /// count of the bag entry with the matching id, or adds it, adds the new hero and shows the
    /// receive screen. The page is then re-initialized with a reset.
    /// </summary>
    void HandleHeroEquipFragCompound(ISFSObject param)
    {
        int syncError = param.GetInt("sync_error");
        if (syncError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_herosoul_txt_2"));
        }
        else if (syncError == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_herosoul_txt_3"));
        }
        else if (syncError == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_herosoul_txt_4"));
        }
        else
        {
            ISFSObject fragF = param.GetSFSObject("newf");
            UserBag ub = new UserBag(fragF);
            UserBag lastSelected = GlobalData.userBagList.Find(p => p.id == ub.id);
            if (lastSelected != null)
            {
                lastSelected.num = ub.num;
            }
            else
            {
                GlobalData.userBagList.Add(ub);
            }

            ISFSObject fragT = param.GetSFSObject("newt");
            UserHero uh = new UserHero(fragT);
            if (uh != null)
            {
                GlobalData.UserHeroList.Add(uh);
                ReceiveItem ri = (ReceiveItem)BaseUI.OpenPage(Tags.receiveItemUI, false);
                ri.gameObject.SetActive(true);
                ri.Initialize(uh.id);
            }
            Initialize(true);
        }
    }

    /// <summary>
    /// Closes this page and gives the picking context back to the screen that opened it. Each mode
    /// restores a different caller, and the line-up and intensify modes pick the caller by checking
    /// the last page tag.
    /// </summary>
    void OnReturnAction(GameObject sender)
    {
        if (curSubPage == SubPage.AddAttributeChangeHero)
        {
            BaseUI.CloseCurrentPage(true, false);
            SmeltHeroPage shp = (SmeltHeroPage)BaseUI.OpenPreviousPage(false);
            shp.attributeChagePage.Initialize(targetHero, targetItem, false);
        }
        else if (curSubPage == SubPage.AddAllAttributeCompoundHero)
        {
            BaseUI.CloseCurrentPage(true, false);
            SmeltHeroPage shp = (SmeltHeroPage)BaseUI.OpenPreviousPage(false);
            shp.baijiangPage.Initialize(baiJiangHeroList, false);
        }
        else if (curSubPage == SubPage.AddFuLingHero)
        {
            BaseUI.CloseCurrentPage(true, false);
            FactionTotemPageUI fp = (FactionTotemPageUI)BaseUI.OpenPreviousPage(true);
            fp.Initialize(cur_uf, beFuLingHeroList, false);
        }
        else if (curSubPage == SubPage.AddLineUpHero)
        {
            BaseUI.CloseCurrentPage(true, false);
            string lastPageTag = BaseUI.GetLastPageTag();
            if (lastPageTag == Tags.mainPage)
            {
                MainPageUI mp = (MainPageUI)BaseUI.OpenPreviousPage(true);
                mp.Initialize();
            }
            else if (lastPageTag == Tags.heroLineUpUI)
            {
                HeroLineUpUI hlu = (HeroLineUpUI)BaseUI.OpenPreviousPage(true);
                hlu.Initialize();
            }
        }
        else if(curSubPage == SubPage.AddIntensifyHero)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            BaseUI extensifyPage = BaseUI.OpenPreviousPage(true);
            if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
            {
                HeroLineUpUI hlu = (HeroLineUpUI)extensifyPage;
                hlu.selectedHero = beIntensifyHero;
                hlu.gameObject.SetActive(true);
                hlu.Initialize();
            }
            else if (BaseUI.GetLastPageTag() == Tags.heroDetailPage2)
            {
                HeroDetailUITwo hlu = (HeroDetailUITwo)extensifyPage;
                hlu.selectedUserHero = beIntensifyHero;
                hlu.gameObject.SetActive(true);
                hlu.Initialize();
            }
            else if (BaseUI.GetLastPageTag() == Tags.heroBagPage)
            {
                HeroBagUI hlu = (HeroBagUI)extensifyPage;
                hlu.Initialize(HeroBagUI.PageType.DefaultBag);
            }
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            SmeltHeroPage shp = (SmeltHeroPage)BaseUI.OpenPreviousPage(false);
            shp.smeltPage.InitOneItem(targetHero, targetItem);
        }
    }
    /// <summary>
    /// Confirms the current pick. Most modes write it into the caller's context and return through
    /// OnReturnAction. Line-up sends a swap request instead, and inherit reopens the inherit page
    /// with both slots filled.
    /// </summary>
    void OnAddOrReplaceAction(GameObject sender)
    {
        if (curSubPage == SubPage.AddAttributeChangeHero)
        {
            if (lastSelectedHero != null)
            {
                targetHero = lastSelectedHero;
                OnReturnAction(null);
            }
        }
        else if (curSubPage == SubPage.AddAllAttributeCompoundHero)
        {

            if (lastSelectedHero != null)
            {
                // Writes the pick into the shared slot array at baiJiangIndex, so the calling
                // screen sees the change after returning.
                baiJiangHeroList[baiJiangIndex] = lastSelectedHero;
                OnReturnAction(null);
            }
        }
        else if (curSubPage == SubPage.AddFuLingHero)
        {
            if (lastSelectedHero != null)
            {
                if (cur_type == 1)
                {
                    beFuLingHeroList.Add(lastSelectedHero);
                }
                else if (cur_type == 2)
                {
                    // Replacing in FuLing removes the outgoing hero before adding the new one, so
                    // the list keeps the same length.
                    beFuLingHeroList.Remove(beExchangeHero);
                    beFuLingHeroList.Add(lastSelectedHero);
                }
                OnReturnAction(null);
            }
        }
        else if (curSubPage == SubPage.AddLineUpHero)
        {
            // Input stays blocked from the request until HandleUpdateHeroSpace finishes. The
            // no-pick path unblocks it at once.
            CanNotClick(true);
            if (lastSelectedHero != null)
            {
                ISFSObject param = SFSObject.NewInstance();
                if (cur_type == 1)
                {
                    // An id_1 of 0 asks for an add into the active line-up; otherwise id_1 names
                    // the hero being swapped out. id_2 is the hero that goes in.
                    param.PutInt("id_1", 0);
                }
                else if (cur_type == 2)
                {
                    param.PutInt("id_1", beExchangeHero.id);
                }
                param.PutInt("id_2", lastSelectedHero.id);
                param.PutInt("type", GlobalData.userInfo.cur_line_up);
                NetworkManager.Instance.SendRequest(param, Comands.updateHeroSpace, true, HandleUpdateHeroSpace);
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
                CanNotClick(false);
                return;
            }
        }
        else if(curSubPage == SubPage.AddResolveHeroEquip)
        {
            if (lastSelectedHero != null)
            {
                targetHero = lastSelectedHero;
                OnReturnAction(null) ;
            }
        }
        else if(curSubPage == SubPage.AddInheritHero)
        {
            if(lastSelectedHero!=null)
            {
                BaseUI.CloseCurrentPage(true, Config.IsDestroy);
                InheriteUI iu = (InheriteUI)BaseUI.OpenFunctionPage(Tags.inheritPage);
                if (cur_type == 1)
                {
                    baiJiangHeroList[0] = lastSelectedHero;
                }
                else if(cur_type == 2)
                {
                    baiJiangHeroList[1] = lastSelectedHero;
                }
                iu.Initialize(baiJiangHeroList[0], baiJiangHeroList[1]);
            }
        }
    }

    /// <summary>
    /// Applies a line-up change reply. On any non-zero sync_error, it copies the sent hero and
    /// equipment data into the existing objects, re-initializes the page and unblocks input; errors
    /// 2 and 3 also show a toast and stop there. Otherwise, a reply that contains heroes closes the
    /// page and refreshes the previous line-up or main page.
    /// </summary>
    void HandleUpdateHeroSpace(ISFSObject param)
    {
        int syncError = param.GetInt("sync_error");
        if (syncError != 0)
        {
            if (param.ContainsKey("heros"))
            {
                ISFSArray hs = param.GetSFSArray("heros");
                for (int i = 0; i < hs.Size(); i++)
                {
                    ISFSObject h = hs.GetSFSObject(i);
                    UserHero newData = new UserHero(h);
                    UserHero oldData = Helper.GetUserHeroById(newData.id, GlobalData.UserHeroList);
                    if (oldData != null && newData != null)
                    {
                        // CopyFrom updates the existing objects in GlobalData rather than
                        // replacing them, so other views that hold these objects see the new
                        // values.
                        oldData.CopyFrom(newData);
                    }
                }
            }
            if (param.ContainsKey("equips"))
            {
                ISFSArray es = param.GetSFSArray("equips");
                for (int i = 0; i < es.Size(); i++)
                {
                    ISFSObject e = es.GetSFSObject(i);
                    UserEquipment newData = new UserEquipment(e);
                    UserEquipment oldData = Helper.GetUserEquipmentById(newData.id);
                    if (oldData != null && newData != null)
                    {
                        oldData.CopyFrom(newData);
                    }
                }
            }
            Initialize(true, beExchangeHero, cur_type, targetItem, baiJiangHeroList, baiJiangIndex, cur_uf, beFuLingHeroList);
            CanNotClick(false);
        }

        if (syncError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("greater_than_max_herocount"));
            return;
        }
        else if (syncError == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("pos_is_not_enough"));
            return;
        }
        bool isNeedOpen = false;
        if (param.ContainsKey("heros"))
        {
            isNeedOpen = true;
            ISFSArray hs = param.GetSFSArray("heros");
            for (int i = 0; i < hs.Size(); i++)
            {
                ISFSObject h = hs.GetSFSObject(i);
                UserHero newData = new UserHero(h);
                UserHero oldData = Helper.GetUserHeroById(newData.id, GlobalData.UserHeroList);
                if (oldData != null)
                {
                    oldData.CopyFrom(newData);
                }
            }
        }
        if (param.ContainsKey("equips"))
        {
            ISFSArray es = param.GetSFSArray("equips");
            for (int i = 0; i < es.Size(); i++)
            {
                ISFSObject e = es.GetSFSObject(i);
                UserEquipment newData = new UserEquipment(e);
                UserEquipment oldData = Helper.GetUserEquipmentById(newData.id);
                if (oldData != null)
                {
                    oldData.CopyFrom(newData);
                }
            }
        }

        if (isNeedOpen)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            BaseUI bu = BaseUI.OpenPreviousPage(true);
            if (BaseUI.GetLastPageTag() == Tags.heroLineUpUI)
            {
                HeroLineUpUI hlu = (HeroLineUpUI)bu;
                hlu.selectedHero = lastSelectedHero;
                hlu.Initialize();
            }
            else if (BaseUI.GetLastPageTag() == Tags.mainPage)
            {
                MainPageUI mpu = (MainPageUI)bu;
                mpu.Initialize();
            }
        }
        else
        {
            Initialize(true, beExchangeHero, cur_type, targetItem, baiJiangHeroList, baiJiangIndex, cur_uf, beFuLingHeroList);
        }
        CanNotClick(false);
    }

    /// <summary>
    /// Recomputes the intensify totals from the selection: the exp from GetIntensifyExp and the
    /// silver cost from each hero's star-level row. The totals are stored in fields for the cap
    /// check and the request, and the buttons are refreshed; the intensify button is enabled when
    /// at least one hero is selected.
    /// </summary>
    private void UpdateIntensifyBottomRegion()
    {
        intensifyBottomRegion.SetActive(true);
        int selectedHerosCount = lastSelectedDataList.Count;
        int tempExp = 0;
        int tempSilverCount = 0;
        StarLevel starLvl = null;
        foreach (UserHero uh in lastSelectedDataList)
        {
            int exp = 0;

            exp = Helper.GetIntensifyExp(uh);
            tempExp += exp;

            starLvl = (StarLevel)GlobalData.starLevelList[uh.hero.grade + "_" + uh.level];
            int costSilver = 0;
            costSilver = starLvl.intensify_cost_silver;

            tempSilverCount += costSilver;
        }
        selectedHerosExps = tempExp;
        selectedHerosSilverCount = tempSilverCount;

        labels[9].text = selectedHerosCount.ToString();
        labels[10].text = tempSilverCount.ToString();
        labels[11].text = tempExp.ToString();

        UpdateSelectAllButtonState(buttons[14]);
        UpdateDetailButtonState(buttons[15], null != lastSelectedDataList && lastSelectedDataList.Count > 0);
    }

    /// <summary>
    /// Checks membership by reference, the same as List.Contains for classes that do not override
    /// Equals.
    /// </summary>
    private bool CheckHeroIsSelect(UserHero h)
    {
        bool isSelect = false;
        foreach (UserHero uh in lastSelectedDataList)
        {
            if (h == uh)
            {
                isSelect = true;
                break;
            }
        }
        return isSelect;
    }

    /// <summary>
    /// Hides the result panel that contains the pressed background and tells the upgrade guide step
    /// to continue.
    /// </summary>
    void OnCancelResultAction(GameObject sender)
    {
        if (null != sender)
        {
            sender.transform.parent.gameObject.SetActive(false);
        }

        NewGuideMain.Instance.gameObject.GetComponent<HeroUpgradeGuide>().Upgrade();
    }

    /// <summary>
    /// Asks Helper.CheckResourceIsEnough to confirm that the selection's silver cost can be paid.
    /// When CheckHasHeroByGrade reports grade-4 heroes in the selection, a confirmation is shown
    /// first. An empty selection or too little silver only shows a tip.
    /// </summary>
    void OnIntensifyAction(GameObject sender)
    {
        if (lastSelectedDataList.Count > 0)
        {
            if(Helper.CheckResourceIsEnough(1, selectedHerosSilverCount))
            {
                if (Helper.CheckHasHeroByGrade(4, lastSelectedDataList))
                {
                    ISFSObject isfso = SFSObject.NewInstance();
                    isfso.PutUtfString("sure_btn_lbl_key", "Sure");
                    isfso.PutUtfString("cancel_btn_lbl_key", "Cancel");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_36", isfso, BeginIntensify, null, 4);
                }
                else
                {
                    BeginIntensify(null);
                }
            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null);
            }

        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_35", null);
        }
    }

    /// <summary>
    /// Sends the ids of the selected heroes together with the target hero's id. The three exp
    /// fields are sent as zero.
    /// </summary>
    void BeginIntensify(ISFSObject param)
    {
        int[] ids = new int[lastSelectedDataList.Count];
        for (int i = 0; i < lastSelectedDataList.Count; i++)
        {
            ids[i] = lastSelectedDataList[i].id;
        }
            ISFSObject param2 = SFSObject.NewInstance();
            param2.PutInt("exp_id",0);
        param2.PutInt("exp_num", 0);
        param2.PutInt("exp_silver", 0);
        
        param2.PutIntArray("ids", ids);
        param2.PutInt("uh_id", beIntensifyHero.id);
        NetworkManager.Instance.SendRequest(param2, Comands.intensifyHero, true, HandleHeroIntensify);
    }

    /// <summary>
    /// After a successful reply, the page applies the intensify locally. It charges the silver,
    /// deletes the consumed heroes, adds the exp and levels up while the next level's requirement
    /// is met. For example, at level 3 with 20 exp, adding 230 against steps of 100 and 150 gives
    /// level 5 with 0 exp. The loop stops when the next level has no row.
    /// </summary>
    void HandleHeroIntensify(ISFSObject param)
    {
        isMaxLevel = false;
        int syncError = param.GetInt("sync_error");
        if (syncError == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_27"));
            return;
        }
        Helper.SetResourceCount("Silver", -selectedHerosSilverCount);
        int[] ids = new int[lastSelectedDataList.Count];
        for (int i = 0; i < lastSelectedDataList.Count; i++)
        {
            ids[i] = lastSelectedDataList[i].id;
            Helper.DeleteUserHeroById(ids[i], GlobalData.UserHeroList);
        }
        lastSelectedDataList.Clear();
        beforeIntensifyLevel = beIntensifyHero.level;
        beforeIntensifyExp = beIntensifyHero.exp;
        beIntensifyHero.exp += selectedHerosExps;

        StarLevel starLvl = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + (beIntensifyHero.level+1)];
        while (starLvl != null && beIntensifyHero.exp >= starLvl.require_exp)
        {
            beIntensifyHero.level++;
            beIntensifyHero.exp -= starLvl.require_exp;
            starLvl = (StarLevel)GlobalData.starLevelList[beIntensifyHero.hero.grade + "_" + (beIntensifyHero.level + 1)];           
        }

        // The gained exp is saved here because the Initialize call below clears the selection, and
        // the following refresh sets selectedHerosExps back to 0.
        int plusExp = selectedHerosExps;

        // Re-initializing with the hero's new level recomputes its exp cap and rebuilds the
        // candidate grid.
        Initialize(true, beIntensifyHero, 0, null, null, 0, null, null);
        resultPage = BaseUI.OpenPage(Tags.heroUpgradeResult, true).transform;
        GameObject closeSprite = resultPage.transform.Find("Background").gameObject;
        UIEventListener.Get(closeSprite).onClick = OnCancelResultAction;
        UpdateBeIntensifyHero(plusExp);
    }

    /// <summary>
    /// Fills the upgrade result card with the hero's portrait, element sprite, frame, stars and
    /// names. Attack and defence are computed at the level before the upgrade, and the old values
    /// are passed to HeroIntensifyAnimation, which runs from beforeIntensifyLevel to finalLevel.
    /// </summary>
    private void UpdateBeIntensifyHero(int plusExp)
    {
        CsvData beIntensifyHeroCsv = beIntensifyHero.hero;
        Transform beInHeroTran = resultPage.transform.Find("box/Card");

        UITexture icon = beInHeroTran.Find("portrait").GetComponent<UITexture>();
        BaseUI.UpdateCard(beIntensifyHeroCsv.card, icon,new Vector3(330,330,1));

        UISprite elementSprite = beInHeroTran.Find("Sprite").GetComponent<UISprite>();
        if (beIntensifyHeroCsv.five_element == 1)
        {
            elementSprite.spriteName = "herosys_79";
        }
        else if (beIntensifyHeroCsv.five_element == 2)
        {
            elementSprite.spriteName = "herosys_86";
        }
        else if (beIntensifyHeroCsv.five_element == 3)
        {
            elementSprite.spriteName = "herosys_87";
        }
        else if (beIntensifyHeroCsv.five_element == 4)
        {
            elementSprite.spriteName = "herosys_84";
        }
        else if (beIntensifyHeroCsv.five_element == 5)
        {
            elementSprite.spriteName = "herosys_85";
        }
        else if (beIntensifyHeroCsv.five_element == 6)
        {
            elementSprite.spriteName = "herosys_90";
        }

        UITexture frame = beInHeroTran.Find("frame").GetComponent<UITexture>();
        // Frames are indexed by grade - 1, so a grade-1 hero uses frame 0.
        frame.mainTexture = UIManager.Instance.cardFrames[beIntensifyHeroCsv.grade - 1];

        Transform cardInfoTran = resultPage.transform.Find("box/CardInfo");
        BaseUI.SetHeroStarLevel(beIntensifyHeroCsv.grade, beInHeroTran.Find("stars"));
        UILabel nickName = cardInfoTran.Find("name/name_1").GetComponent<UILabel>();
        UILabel name = cardInfoTran.Find("name/name_2").GetComponent<UILabel>();
        nickName.text = beIntensifyHeroCsv.nickname;
        name.text = beIntensifyHeroCsv.name;

        UILabel ap = cardInfoTran.Find("ap/lv_1").GetComponent<UILabel>();
        UILabel dp = cardInfoTran.Find("dp/lv_1").GetComponent<UILabel>();

        int temp_ap = 0;
        int temp_dp = 0;

        // The mode passed to GetUserHeroProperties is 1 for a type-0 hero and 2 for types 1, 2 and
        // 4. Any other type keeps 0.
        int changeT = 0;
        if (beIntensifyHero.type == 0)
        {
            changeT = 1;
        }
        else if (beIntensifyHero.type == 1 || beIntensifyHero.type == 2 || beIntensifyHero.type == 4)
        {
            changeT = 2;
        }

        int tempLevel = beIntensifyHero.level;
        // The level is set back to its pre-upgrade value only for the property call and is
        // restored right afterwards.
        beIntensifyHero.level = beforeIntensifyLevel;
        Helper.GetUserHeroProperties(ref temp_ap, ref temp_dp, beIntensifyHero, changeT, GlobalData.userInfo.cur_line_up);
        beIntensifyHero.level = tempLevel;
        ap.text = temp_ap.ToString();
        dp.text = temp_dp.ToString();

        UILabel level = cardInfoTran.Find("lv/lv_1").GetComponent<UILabel>();
        UILabel exp = cardInfoTran.Find("Progress Bar/Label_2").GetComponent<UILabel>();
        
        exp.text = "Lv" + (beforeIntensifyLevel);
        level.text = beforeIntensifyLevel.ToString();

        HeroIntensifyAnimation hia = beInHeroTran.GetComponent<HeroIntensifyAnimation>();
        hia.plusExp = plusExp;
        hia.beforeIntensifyLevel = beforeIntensifyLevel;
        hia.beIntensifyHero = beIntensifyHero;
        hia.beforeIntensifyExp = beforeIntensifyExp;
        hia.finalLevel = beIntensifyHero.level;
    }

    /// <summary>
    /// Candidate for a set-skill hint: the owned hero, the matching set skill, and whether that
    /// skill triggers. GetSetSkillHint sorts these entries with HeroSetSkillComparer.
    /// </summary>
    public struct HeroSetSkill
    {
        public UserHero uh;
        public SetSkil setskill;
        public bool isSetSkillBeActive;
    }
}
