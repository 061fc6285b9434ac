/*
 * Runs an equipment tab in five modes chosen by SubPage: browsing and selling, turning fragment
 * items into equipment, picking one piece for a hero's line-up slot, choosing pieces to consume
 * when upgrading another piece, and picking one piece for the smelt page. Initialize(bool,
 * SubPage, ...) decides which regions show, the middle overload stores that mode's inputs, and
 * Initialize(bool) resets state and picks a star grade. Picking a grade fills dataList through
 * GetDataSource, UpdateStarButtonState and Display, whose wrap-content callback draws four cards
 * per row and wires OnSelectAction to each card. Selections live either in lastSelectedDataList or
 * in lastSelectedEquip, and the sell, equip, upgrade and compound replies update GlobalData before
 * the page is rebuilt.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public class HeroBagEquipTabPage : BaseUI, IDisplayDataUI<UserEquipment>, IDisplaySellItemUI<UserEquipment>
{
    /// <summary>
    /// Numeric values equal the star levels 0 to 5, so a grade casts straight to an index into
    /// buttons (3 to 5 are the star buttons wired in OnEnable) and compares directly with
    /// star_level.
    /// </summary>
    public enum StarGrade : byte
    {  
        None = 0,
        One, //只是为了统一索引，凑数
        Two,
        Three,
        Four,
        Five,
    }

    /// <summary>
    /// Normal and AddIntensifyEquip share the values of EquipBag and IntensifyEquip, so any check
    /// against either name takes the same branch.
    /// </summary>
    public enum SubPage : byte
    {
        EquipBag = 0,//装备系统页
        EquipSoul,//装备之魂页

        AddLineUpHeroEquip,//武将页添加装备
        IntensifyEquip,//装备系统页 装备强化
        AddResolveHeroEquip,//熔炼武将页添加装备
        Normal = EquipBag, AddIntensifyEquip = IntensifyEquip,
    }

    /// <summary>
    /// Used both as the number of row instances the wrap contents recycle and as the bound of
    /// Initialize's grade fallback loops, which try 5, 4 and then 3.
    /// </summary>
    private const int maxInstanceCount = 3;//最大实例数

    public GameObject item_row_prefab;
    public GameObject equip_soul_prefab;
    public Transform equipBagItemParent;//动态生成的物品父节点
    public HeroBagUI hbu;
    public Transform bagPageTrans;
    public Transform soulPageTrans;
    public Transform starsTrans;
    public GameObject bottomRegion;
    public GameObject addEquipBottomRegion;//装备入队页地步
    public GameObject addEquipBottomRegionS;
    public GameObject addEquipHead;//装备入队页地步
    public GameObject intensifyBottomRegion;//强化界面底部

    public Transform fragItemParent;//动态生成的碎片物品父节点
    /// <summary>
    /// Equipment shown for the current grade; UpdateUI replaces it, and RowCount and
    /// OnInitializeItem read it.
    /// </summary>
    private List<UserEquipment> dataList = new List<UserEquipment>();
    private bool isHorse; //默认显示的是炮台或者车
    /// <summary>
    /// Decides the branch taken by nearly every method here; set only by the SubPage overload of
    /// Initialize.
    /// </summary>
    private SubPage curSubPage;
    /// <summary>
    /// None means no grade is picked yet; Initialize's fallback loops run only while it is None,
    /// and UpdateStarButtonState sets it when a star is selected.
    /// </summary>
    private StarGrade curStarGrade = StarGrade.Five;//默认是5星装备
    private bool isSelectAll = false;
    private GameObject lastSelectedStar;
    /// <summary>
    /// Set by Initialize; value 2 makes UpdateTotalProperties and OnAddOrReplaceAction look up the
    /// piece the hero already wears, and value 1 versus any other picks the add/replace label
    /// sprite.
    /// </summary>
    private int cur_type;
    private UserHero cur_uh;
    /// <summary>
    /// Multi-selection used by EquipBag and IntensifyEquip; the line-up and resolve modes use
    /// lastSelectedEquip instead.
    /// </summary>
    private List<UserEquipment> lastSelectedDataList = new List<UserEquipment>();//列表
    /// <summary>
    /// Card transform of the single pick, kept so its halo can be switched off when another card is
    /// picked.
    /// </summary>
    private Transform lastSelectedItem;
    private UserEquipment lastSelectedEquip;
    /// <summary>
    /// Baseline stats set by UpdateTotalProperties that OnSelectAction compares candidates against.
    /// </summary>
    private int totalAP;
    private int totalDP;
    private Color upColor = new Color(0, 229.0f / 255.0f, 0, 1);
    private Color downColor = new Color(230.0f / 255.0f, 120.0f / 255.0f, 107.0f / 255.0f, 1);

    /// <summary>
    /// Ids that GetResolveEquipment leaves out; it must be non-null in AddResolveHeroEquip mode
    /// because its Length is read.
    /// </summary>
    private int[] arrUserEquipmentId;

    //强化
    private UserEquipment beIntensifyEquip;//被强化的装备（强化主体)
    /// <summary>
    /// Remaining exp to reach max level, derived in Initialize; it is zero or negative when the
    /// piece is already at max level.
    /// </summary>
    private int beIntensifyEquipMaxExp;//强化被强化装备所需要的exp
    private int selectedEquipsExps;//选择待强化饿lsit里面所有伙伴的exp的和
    private int selectedEquipsSilverCount;//所有选择的银币的和
    private int beforeIntensifyLevel;//强化之前的等级
    private int beforeIntensifyExp;//强化之前的经验
    private bool isMaxLevel;//已经强化到最大值了。

    /// <summary>
    /// Fragment bag entries rebuilt by GetFragDataSource; OnInitializeFragItem indexes into it.
    /// </summary>
    private List<UserBag> fragList = new List<UserBag>();

    /// <summary>
    /// Set by HandleIntensifyEquip and filled by UpdateBeIntensifyEquip.
    /// </summary>
    private Transform resultPage;//强化结果页

    /// <summary>
    /// isHorse true maps to 1 and false to 0; this is the type filter passed to the Helper queries
    /// and sent as equip_type.
    /// </summary>
    public int EquipType
    {
        get
        {
            int type = isHorse ? 1 : 0;
            return type;
        }
    }

    //计算有多少行数
    public int RowCount
    {
        // Four cards per row, rounded up: 9 items give ceil(2.25) = 3 rows, 8 give 2, and an empty
        // or null list gives 0.
        get
        {
            int rc = 0;
            if (dataList != null)
            {
                rc = Mathf.CeilToInt(dataList.Count * 1.0f / 4);
            }
            return rc;
        }
    }

    #region 监听事件
    /// <summary>
    /// Wires the star buttons 3 to 5, select-all 6 and 14, sell 7, detail 8, 12 and 16, the
    /// weapon/horse switch 9, page switches 0 and 10, return 11, add/replace 13, upgrade 15 and
    /// return-with-pick 17.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        //装备页
        UIEventListener.Get(buttons[0]).onClick += OnSwitchSoulPageAction;
        UIEventListener.Get(buttons[3]).onClick += OnSelectStarThreeAction;
        UIEventListener.Get(buttons[4]).onClick += OnSelectStarFourAction;
        UIEventListener.Get(buttons[5]).onClick += OnSelectStarFiveAction;
        UIEventListener.Get(buttons[6]).onClick += OnSelectAllAction;
        UIEventListener.Get(buttons[7]).onClick += OnSellAction;
        UIEventListener.Get(buttons[8]).onClick += OnDetailAction;
        UIEventListener.Get(buttons[9]).onClick += OnSwithEquipAction;

        //装备之魂
        UIEventListener.Get(buttons[10]).onClick += OnSwitchEquipPageAction;
        //装备入队页
        UIEventListener.Get(buttons[11]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[12]).onClick += OnDetailAction;
        UIEventListener.Get(buttons[13]).onClick += OnAddOrReplaceAction;
        //熔炼英雄页装备入队页
        UIEventListener.Get(buttons[14]).onClick += OnSelectAllAction;
        //装备强化
        UIEventListener.Get(buttons[15]).onClick += OnIntensifyAction;
        //装备入队页
        UIEventListener.Get(buttons[16]).onClick += OnDetailAction;
        UIEventListener.Get(buttons[17]).onClick += OnReturnAddAction;
        
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Drops both wrap-content callbacks so neither list calls back into this page after
    /// unregistering.
    /// </summary>
    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        fragItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
    }
    #endregion

    #region 显示列表内容
    /// <summary>
    /// Fills one recycled row with up to four cards. realIndex counts rows backwards: with 9 items
    /// RowCount is 3, so realIndex 3 covers indexes 0 to 3, realIndex 2 covers 4 to 7, and
    /// realIndex 1 covers 8 to 11, which _tempEndIndex clamps to 8.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {

        int startIndex = (RowCount - realIndex) * 4;
        int endIndex = (RowCount - realIndex) * 4 + 3; //索引是4的倍数
        int count = dataList.Count - 1;
        int _tempEndIndex = endIndex > count ? count : endIndex;

        //先关闭掉item
        foreach (Transform tf in go.transform)
        {
            // Every card starts hidden so a short last row, such as the single card at index 8
            // above, leaves columns 2 to 4 blank.
            tf.gameObject.SetActive(false);
        }

        int i = 0;
        for (int heroIndex = startIndex; heroIndex <= _tempEndIndex; heroIndex++)
        {
            //分columns
            i++;
            UserEquipment userEquip = dataList[heroIndex];
            // Children are named "1" to "4", so the 1-based counter i picks the column.
            Transform heroItem = go.transform.Find(i.ToString());
            bool isSelect = false;

            //判断是否选中
            if (curSubPage == SubPage.EquipBag)
            {
                isSelect = lastSelectedDataList.Contains(userEquip);
            }

            else if (curSubPage == SubPage.AddLineUpHeroEquip)
            {
                //如果是同一个item
                isSelect = (lastSelectedEquip != null && (lastSelectedEquip == userEquip));

                //移除掉之前选中的物体
                if (isSelect)
                {
                    // Remembers the card that carries the single pick so OnSelectAction can clear
                    // its halo when another card is chosen.
                    lastSelectedItem = heroItem;
                }
            }

            else if (curSubPage == SubPage.IntensifyEquip)
            {
                isSelect = lastSelectedDataList.Contains(userEquip);
            }

            else if (curSubPage == SubPage.AddResolveHeroEquip)
            {
                //如果是同一个item
                isSelect = (lastSelectedEquip != null && (lastSelectedEquip == userEquip));

                //移除掉之前选中的物体
                if (isSelect)
                {
                    lastSelectedItem = heroItem;
                }
            }

            UpdateEquipItems(heroItem, userEquip, isSelect);
            // Rows are reused as the list scrolls, so the handler is reset before adding;
            // otherwise one click could call OnSelectAction several times.
            UIEventListener.Get(heroItem.gameObject).onClick = null;
            UIEventListener.Get(heroItem.gameObject).onClick += OnSelectAction;
        }
    }

    /// <summary>
    /// One fragment per row, mapped backwards: with 5 entries realIndex 5 reads fragList[0] and
    /// realIndex 1 reads fragList[4].
    /// </summary>
    private void OnInitializeFragItem(GameObject go, int wrapIndex, int realIndex)
    {
        int count = fragList.Count;
        UserBag uhf = fragList[count - realIndex];
        UpdateFragItem(go.transform, uhf);
    }
    #endregion

    #region 初始化
    /// <summary>
    /// Shows or hides the bag and soul pages, the header, the four bottom regions and the shared
    /// user info bar for sp, then hands on to the next overload. In AddResolveHeroEquip the
    /// excluded ids and cur_type are stored here because the next overload only stores inputs for
    /// the line-up and upgrade modes; OnSwithEquipAction calls that overload directly, so these
    /// values survive a weapon/horse switch.
    /// </summary>
    public void Initialize(bool isResetSelection, SubPage sp, bool isH = false, UserHero uh = null, int aType = 0, UserEquipment ue = null, int[] arrUeId = null)
    {
        curSubPage = sp;

        if (sp == SubPage.EquipBag)
        {
            bagPageTrans.gameObject.SetActive(true);
            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(true);
            buttons[9].SetActive(true);
            bottomRegion.SetActive(true);
            addEquipHead.SetActive(false);
            addEquipBottomRegion.SetActive(false);
            addEquipBottomRegionS.SetActive(false);
            intensifyBottomRegion.SetActive(false);
            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
        else if (sp == SubPage.EquipSoul)
        {
            bagPageTrans.gameObject.SetActive(false);
            soulPageTrans.gameObject.SetActive(true);
            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
        else if (sp == SubPage.AddLineUpHeroEquip)
        {
            bagPageTrans.gameObject.SetActive(true);
            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            buttons[9].SetActive(false);
            bottomRegion.SetActive(false);
            addEquipHead.SetActive(true);
            addEquipBottomRegion.SetActive(true);
            addEquipBottomRegionS.SetActive(false);
            intensifyBottomRegion.SetActive(false);
            (addEquipHead.transform.Find("Top")).gameObject.SetActive(true);
            (addEquipHead.transform.Find("Top_1")).gameObject.SetActive(false);
            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else if (sp == SubPage.IntensifyEquip)
        {
            bagPageTrans.gameObject.SetActive(true);
            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            buttons[9].SetActive(false);
            bottomRegion.SetActive(false);
            addEquipHead.SetActive(true);
            addEquipBottomRegion.SetActive(false);
            addEquipBottomRegionS.SetActive(false);
            intensifyBottomRegion.SetActive(true);
            (addEquipHead.transform.Find("Top")).gameObject.SetActive(false);
            (addEquipHead.transform.Find("Top_1")).gameObject.SetActive(true);
            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else if (sp == SubPage.AddResolveHeroEquip)
        {
            bagPageTrans.gameObject.SetActive(true);
            soulPageTrans.gameObject.SetActive(false);
            buttons[0].SetActive(false);
            buttons[9].SetActive(true);
            bottomRegion.SetActive(false);
            addEquipHead.SetActive(true);
            addEquipBottomRegion.SetActive(false);
            addEquipBottomRegionS.SetActive(true);
            intensifyBottomRegion.SetActive(false);
            (addEquipHead.transform.Find("Top")).gameObject.SetActive(false);
            (addEquipHead.transform.Find("Top_1")).gameObject.SetActive(false);
            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
            arrUserEquipmentId = arrUeId;
            cur_type = aType;
        }
        
        Initialize(isResetSelection, isH, uh, aType, ue, arrUeId);
    }

    /// <summary>
    /// Stores the hero and cur_type for AddLineUpHeroEquip or the piece to upgrade for
    /// IntensifyEquip, using the curSubPage already set, so it must follow a call that set the
    /// mode. Other modes ignore uh, aType and ue here.
    /// </summary>
    public void Initialize(bool isResetSelection, bool isH, UserHero uh = null, int aType = 0, UserEquipment ue = null, int[] arrUeId = null)
    {
        if (curSubPage == SubPage.AddLineUpHeroEquip)
        {
            cur_uh = uh;
            cur_type = aType;
        }
        else if (curSubPage == SubPage.IntensifyEquip)
        {
            beIntensifyEquip = ue;
        }
        // isHorse is taken in every mode, so a caller that passes the default false switches the
        // page to type 0.
        isHorse = isH;
        Initialize(isResetSelection);
    }

    /// <summary>
    /// Rebuilds the current mode. With isResetSelection true it clears the selections, the data and
    /// the wrap callback and sets curStarGrade to None, which is what lets the grade fallback loop
    /// run; with false the selections and the grade are kept.
    /// </summary>
    public void Initialize(bool isResetSelection)
    {
        if (curSubPage == SubPage.EquipBag)
        {
            //重置各种变量
            if (isResetSelection)
            {
                isSelectAll = false;
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;// 设置了这个时候，会默认选中装备列表中的第一个装备
                dataList.Clear();
                lastSelectedDataList.Clear();
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

            }
            // Sets each of the three star buttons to normal or disabled from current counts, so no
            // star stays drawn as selected from an earlier grade.
            UpdateAllStarButtonState();

            //装备切换
            UpdateSwitchButtonState();

            /* 当前有对应五星装备的，优先显示5星装备，没有则显示4星
            * 若五星、四星都没有，则显示3星
            * */
            int temp = 0;
            // Tries grades 5, 4 and 3 in turn (starGrade = 5 - temp + 1 for temp 1 to 3). A grade
            // with pieces reaches the Select state, which sets curStarGrade and ends the loop; an
            // empty grade is disabled and leaves curStarGrade at None, so the next grade is tried.
            // If all three are empty the grade stays None.
            while (curStarGrade == StarGrade.None && temp < maxInstanceCount)
            {
                temp++;
                int starGrade = 5 - temp + 1;
                SelectStarGrade(buttons[starGrade], starGrade, true);
            }
        }
        else if (curSubPage == SubPage.EquipSoul)
        {
            if (isResetSelection)
            {
                fragList.Clear();
                fragItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
            }
            // The fragment list is rebuilt from GlobalData on every call, reset or not, so counts
            // changed by a compound are shown.
            fragList = GetFragDataSource();
            DisplayFragList();
        }

        else if (curSubPage == SubPage.AddLineUpHeroEquip)
        {
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;// 设置了这个时候，会默认选中装备列表中的第一个装备
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedEquip = null;
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
                // Sets the baseline AP and DP that picks are compared against; it reads cur_uh, so
                // a hero must have been passed in.
                UpdateTotalProperties();

                //将标志改成 武将操作界面的
                UISprite iconSymbol = buttons[13].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite iconSymbol2 = buttons[13].transform.Find("disable/Label_1").GetComponent<UISprite>();
                // The add/replace label sprite depends on cur_type: 1 selects one sprite and any
                // other value the other, on both the normal and disabled faces.
                if (cur_type == 1)
                {
                    iconSymbol.spriteName = "bag_word_tianjia_1";
                    iconSymbol2.spriteName = "bag_word_tianjia_1";
                }
                else
                {
                    iconSymbol.spriteName = "bag_word_tihuan_1";
                    iconSymbol2.spriteName = "bag_word_tihuan_1";
                }
            }
            UpdateAllStarButtonState();

            int temp = 0;
            while (curStarGrade == StarGrade.None && temp < maxInstanceCount)
            {
                temp++;
                int starGrade = 5 - temp + 1;
                SelectStarGrade(buttons[starGrade], starGrade, true);
            }

            //If no eqipments, remind they go to buy hero.
            if (GetLineUpHeroEquipList(Helper.GetUserEquipListByType(EquipType)).Count == 0)
            {
                // The two button label keys travel in the data object; OpenJiangHuPage and
                // OpenBattlePage are passed as the tip box's handlers, and each opens its page
                // only when it isn't already the last page.
                ISFSObject data = SFSObject.NewInstance();
                data.PutUtfString("sure_btn_lbl_key", "go_to_jianghu");
                data.PutUtfString("cancel_btn_lbl_key", "go_to_battle");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_49", data, OpenJiangHuPage, OpenBattlePage, 4, NullOperate);
            }
        }
        //装备强化
        else if (curSubPage == SubPage.IntensifyEquip)
        {
            if (isResetSelection)
            {
                isSelectAll = false;
                isMaxLevel = false;
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;// 设置了这个时候，会默认选中装备列表中的第一个装备
                dataList.Clear();
                lastSelectedDataList.Clear();
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                //算出升级需要的exp
                int maxExp = 0;
                // Sums require_exp of every level from level+1 up to max_level, keyed
                // "star_level_level", then subtracts the exp already earned. Example: star 4,
                // level 3, max 5 and exp 40 read "4_4" and "4_5"; with 100 and 150 the need is
                // 210. At max level the loop runs zero times, the need is zero or negative, and
                // CanAddToIntensify refuses every pick as long as exp values are not negative.
                for (int i = 1; i <= beIntensifyEquip.equipment.max_level - beIntensifyEquip.level; i++)
                {
                    EquipStarLevel dataOfNextLv = (EquipStarLevel)GlobalData.equipStarLevelList[beIntensifyEquip.equipment.star_level + "_" + (beIntensifyEquip.level + i)];
                    maxExp += dataOfNextLv.require_exp;
                }
                beIntensifyEquipMaxExp = maxExp - beIntensifyEquip.exp;


                //更新银币和
                UpdateGoldAndSilverCount();
            }
            UpdateAllStarButtonState();

            int temp = 0;
            while (curStarGrade == StarGrade.None && temp < maxInstanceCount)
            {
                temp++;
                int starGrade = 5 - temp + 1;
                SelectStarGrade(buttons[starGrade], starGrade, true);
            }

            //If no eqipments, remind they go to buy hero.
            if (GetIntensifyEquipList(Helper.GetUserEquipListByType(EquipType)).Count == 0)
            {
                ISFSObject data = SFSObject.NewInstance();
                data.PutUtfString("sure_btn_lbl_key", "go_to_jianghu");
                data.PutUtfString("cancel_btn_lbl_key", "go_to_battle");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_49", data, OpenJiangHuPage, OpenBattlePage, 4, NullOperate);
            }
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            if (isResetSelection)
            {
                lastSelectedStar = null;
                curStarGrade = StarGrade.None;// 设置了这个时候，会默认选中装备列表中的第一个装备
                dataList.Clear();
                lastSelectedItem = null;
                lastSelectedEquip = null;
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

                //将标志改成 武将操作界面的
                UISprite iconSymbol = buttons[17].transform.Find("normal/Label").GetComponent<UISprite>();
                UISprite iconSymbol2 = buttons[17].transform.Find("disable/Label_1").GetComponent<UISprite>();
                if (cur_type == 1)
                {
                    iconSymbol.spriteName = "bag_word_tianjia_1";
                    iconSymbol2.spriteName = "bag_word_tianjia_1";
                }
                else
                {
                    iconSymbol.spriteName = "bag_word_tihuan_1";
                    iconSymbol2.spriteName = "bag_word_tihuan_1";
                }
            }
            // Resolve mode uses its own star check, which always disables three stars, and its
            // loop stops after two tries, so only grades 5 and 4 are attempted.
            UpdateResolveAllStarButtonState();

            //装备切换
            UpdateSwitchButtonState();

            /* 当前有对应四星装备的，优先显示4星装备
            * 若四星都没有，则显示3星
            * */
            int temp = 0;
            while (curStarGrade == StarGrade.None && temp < 2)
            {
                temp++;
                int starGrade = 5 - temp + 1;
                SelectStarGrade(buttons[starGrade], starGrade, true);
            }
        }
    }

    /// <summary>
    /// Empty handler passed to PopUpTipBox where a callback is required but nothing should happen.
    /// </summary>
    static public void NullOperate(ISFSObject dt)
    { }

    /// <summary>
    /// Hands the list and the current line-up number to Helper.DeleteBeEquipedUserEquipment and
    /// returns the same list instance; a null list comes back as null.
    /// </summary>
    private List<UserEquipment> GetLineUpHeroEquipList(List<UserEquipment> heroList)
    {
        if (heroList != null)
        {
            Helper.DeleteBeEquipedUserEquipment(GlobalData.userInfo.cur_line_up, heroList);
        }
        return heroList;
    }

    /// <summary>
    /// Builds resolve candidates straight from GlobalData.userEquipmentList: matching type and star
    /// level, hero_id and hero_id_1 both 0, and id not in arrUserEquipmentId. Grade 3 always yields
    /// an empty list, which matches UpdateResolveAllStarButtonState disabling the three-star
    /// button.
    /// </summary>
    private List<UserEquipment> GetResolveEquipment(int type, int grade)
    {
        List<UserEquipment> list = new List<UserEquipment>();
        if (grade == 3)
        {
            return list;
        }
        foreach (UserEquipment ue in GlobalData.userEquipmentList)
        {
            if (ue.equipment.type==type&&ue.equipment.star_level==grade&&ue.hero_id==0&&ue.hero_id_1==0)
            {
                bool result = true;
                // A linear scan of the excluded ids; a piece whose id appears anywhere in the
                // array is skipped.
                for (int i = 0; i < arrUserEquipmentId.Length; i++)
                {
                    if (ue.id == arrUserEquipmentId[i])
                    {
                        result = false;
                    }
                }
                if (result)
                {
                     list.Add(ue);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Removes the piece being upgraded so it is never offered as material for itself, then passes
    /// the list to Helper.DeleteBeEquipedUserEquipment with the fixed argument 4 and returns the
    /// same instance.
    /// </summary>
    private List<UserEquipment> GetIntensifyEquipList(List<UserEquipment> heroList)
    {
        if (heroList != null)
        {
            heroList.Remove(beIntensifyEquip);//去掉被强化的装备
            Helper.DeleteBeEquipedUserEquipment(4, heroList);
        }
        return heroList;
    }

    /// <summary>
    /// Line-up 0 is treated as line-up 1; line-up 1 reads equitment_1 and equitment_2, line-up 2
    /// reads equitment_3 and equitment_4, and any other value leaves both ids at 0. Only cur_type 2
    /// fills the totals; otherwise they stay 0.
    /// </summary>
    private void UpdateTotalProperties()
    {
        //将上阵的武将ID找出来
        int line = GlobalData.userInfo.cur_line_up;
        if (line == 0)
        {
            line = 1;
        }

        int equip1_id = 0;
        int equip2_id = 0;
        if (line == 1)
        {
            equip1_id = cur_uh.equitment_1;
            equip2_id = cur_uh.equitment_2;
        }
        else if (line == 2)
        {
            equip1_id = cur_uh.equitment_3;
            equip2_id = cur_uh.equitment_4;
        }

        totalAP = 0;
        totalDP = 0;
        if (cur_type == 2)
        {
            UserEquipment userEquip = null;
            if (EquipType == 0)
            {
                userEquip = Helper.GetUserEquipmentById(equip1_id);
            }
            else if (EquipType == 1)
            {
                userEquip = Helper.GetUserEquipmentById(equip2_id);
            }
            // A stat at a level is the base plus one increment for each level above 1, truncated
            // to int: base_ap 100, upgrade_plus_ap 12 and level 5 give 100 + 4 × 12 = 148.
            // OnSelectAction uses the same formula for candidates.
            totalAP = (int)(userEquip.equipment.base_ap + (userEquip.level - 1) * userEquip.equipment.upgrade_plus_ap);
            totalDP = (int)(userEquip.equipment.base_dp + (userEquip.level - 1) * userEquip.equipment.upgrade_plus_dp);
        }
        // The baseline is shown in white with both arrows hidden until a candidate is compared.
        labels[3].text = totalAP.ToString();
        labels[4].text = totalDP.ToString();
        labels[3].color = Color.white;
        labels[4].color = Color.white;
        sprites[0].gameObject.SetActive(false);
        sprites[1].gameObject.SetActive(false);
    }

    

    /// <summary>
    /// The parameterless form returns null; the page itself always calls the star-grade overload.
    /// </summary>
    public List<UserEquipment> GetDataSource()
    {
        return null;
    }

    //UI自己去调用此方法来填充数据
    public List<UserEquipment> GetDataSource(int starGrade)
    {
        // Returns an empty list for grades outside 3 to 5. Otherwise fetches the grade's pieces of
        // the current EquipType, sorts them with UserEquipBagComparer and applies the filter of
        // the current mode.
        List<UserEquipment> list = new List<UserEquipment>();

        //根据hero type来提出
        if ((starGrade >= (int)StarGrade.Three && starGrade <= (int)StarGrade.Five))
        {
            UserEquipBagComparer myComparer = new UserEquipBagComparer();
            list = Helper.GetUserEquipListByStarLevelAndType(EquipType, starGrade);
            list.Sort(myComparer);

            //若是装备入队页，要删掉已经上阵二阵武将身上的装备,并且装备要跟需要装备的类型一致 武器1 铁甲2 马3
            if (curSubPage == SubPage.AddLineUpHeroEquip)
            {
                list = GetLineUpHeroEquipList(list);
            }
            //装备强化页面
            else if (curSubPage == SubPage.IntensifyEquip)
            {
                //取出被强化的装备
                list = GetIntensifyEquipList(list);
            }
            else if (curSubPage == SubPage.AddResolveHeroEquip)
            {
                // Resolve mode replaces the sorted list with GetResolveEquipment's result, which
                // keeps the order of GlobalData.userEquipmentList.
                list = GetResolveEquipment(EquipType,starGrade);
            }
        }
        return list;
    }

    /// <summary>
    /// Opens Tags.pveUI and initializes it only when it isn't already the last page, so confirming
    /// from that page doesn't stack a second copy.
    /// </summary>
    private void OpenJiangHuPage(ISFSObject dt)
    {
        if (GetLastPageTag() != Tags.pveUI)
        {
            BaseUI bui = OpenFunctionPage(Tags.pveUI);
            bui.Initialize();
        }
    }

    private void OpenBattlePage(ISFSObject dt)
    {
        if (GetLastPageTag() != Tags.pvpUI)
        {
            BaseUI bui = OpenFunctionPage(Tags.pvpUI);
            bui.Initialize();
        }
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// With isRefresh true, rebuilds every row from dataList through UIResetWrapContent with
    /// OnInitializeItem as the row callback; with false it only repaints halos on cards already on
    /// screen. Either way ContentHasObject decides whether the mode's bottom region shows and is
    /// refreshed.
    /// </summary>
    public void Display(bool isRefresh)
    {
        bool ContentHasObject = false;

        //刷新后从头开始
        if (isRefresh)
        { 
            // Three row instances are recycled across RowCount rows, and the return value becomes
            // ContentHasObject.
            ContentHasObject = UIResetWrapContent.ReGenerateContents<UserEquipment>(equipBagItemParent, item_row_prefab, dataList, maxInstanceCount, RowCount, OnInitializeItem);
        }
        else
        {
            // Walks the existing rows and columns 1 to 4; inactive rows and cards are skipped, so
            // a page with nothing active leaves ContentHasObject false.
            for (int r = 1, R = equipBagItemParent.childCount; r <= R; r++)
            {
                Transform rowPanel = equipBagItemParent.GetChild(r - 1);//行
                if (rowPanel.gameObject.activeInHierarchy)//重新生成的会放在列表末尾，所以如果生成得慢，最后的那一个会为false
                {
                    for (int c = 1; c <= 4; c++)
                    {
                        Transform card = rowPanel.Find(c.ToString());//列
                        if (card.gameObject.activeInHierarchy)
                        {
                            ContentHasObject = true;
                            UIButton btn = card.GetComponent<UIButton>();
                            // The card's UIButton.Data holds the equipment id, the same value
                            // OnSelectAction reads, so the equipment is looked up again from it.
                            int id = (int)btn.Data;
                            UserEquipment userEquipment = Helper.GetUserEquipmentById(id);
                            bool isSelect = false;
                            if (curSubPage == SubPage.EquipBag)
                            {
                                //判断是否选中
                                isSelect = lastSelectedDataList.Contains(userEquipment);
                                
                            }
                            else if (curSubPage == SubPage.AddLineUpHeroEquip|| curSubPage == SubPage.AddResolveHeroEquip)
                            {
                                //如果是同一个item
                                isSelect = (lastSelectedEquip != null && (lastSelectedEquip == userEquipment));

                                //移除掉之前选中的物体
                                if (isSelect)
                                {
                                    lastSelectedItem = card;
                                }
                            }
                            else if (curSubPage == SubPage.IntensifyEquip)
                            {
                                //判断是否选中
                                isSelect = lastSelectedDataList.Contains(userEquipment);
                            }
                            //比较并显示
                            UpdateEquipItems(card, userEquipment, isSelect);
                        }
                    }
                }
            }
        }

        // Each mode owns one bottom region: it is hidden when no card is shown and has its buttons
        // refreshed when there are cards.
        if (curSubPage == SubPage.EquipBag)
        {
            bottomRegion.SetActive(ContentHasObject);

            if (ContentHasObject)
            {
                UpdateBottomRegionButtonsState();
            }
        }
        else if (curSubPage == SubPage.AddLineUpHeroEquip)
        {
            addEquipBottomRegion.SetActive(ContentHasObject);

            if (ContentHasObject)
            {
                UpdateAddEquipBottomRegionButtonsState();
            }
        }
        else if (curSubPage == SubPage.IntensifyEquip)
        {
            intensifyBottomRegion.SetActive(ContentHasObject);
            if (ContentHasObject)
            {
                UpdateIntensifyBottomRegion();
            }
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            addEquipBottomRegionS.SetActive(ContentHasObject);
            if (ContentHasObject)
            {
                UpdateAddEquipBottomRegionButtonsState(true);
            }
        }
    }

    //武将背包，武将页的选中事件
    public void OnSelectAction(GameObject sender)
    {
        // Click handler for every card. EquipBag toggles membership in lastSelectedDataList, the
        // line-up and resolve modes keep one pick and move the halo, and IntensifyEquip toggles
        // membership subject to CanAddToIntensify; each branch refreshes its bottom region after a
        // change.
        UIButton btn = sender.GetComponent<UIButton>();
        int id = (int)btn.Data;
        UserEquipment userEquipment = Helper.GetUserEquipmentById(id);//单个武将
        if (curSubPage == SubPage.EquipBag)
        {
            //判断是否已经选中
            GameObject halo = sender.transform.Find("halo").gameObject;
            // The halo's current visibility is the selection state, so a click flips it and the
            // list is brought in line with it.
            bool isSelect = !halo.activeInHierarchy;
            halo.SetActive(isSelect);
            if (isSelect)
            {
                if (!lastSelectedDataList.Contains(userEquipment))
                {
                    lastSelectedDataList.Add(userEquipment);
                }
            }
            else
            {
                if (lastSelectedDataList.Contains(userEquipment))
                {
                    lastSelectedDataList.Remove(userEquipment);
                }
            }
            UpdateBottomRegionButtonsState();
        }
        else if (curSubPage == SubPage.AddLineUpHeroEquip)
        {
            //选择的装备变多时，重新算属性
            if (lastSelectedEquip == null || lastSelectedEquip != Helper.GetUserEquipmentById(id))
            {
                // Clicking the card already picked does nothing. Otherwise the previous card's
                // halo is cleared through lastSelectedItem before the new card becomes the pick.
                GameObject switchHalo = null;
                if (lastSelectedItem != null)
                {
                    switchHalo = lastSelectedItem.Find("halo").gameObject;
                    switchHalo.SetActive(false);
                    lastSelectedEquip = null;
                }
                switchHalo = sender.transform.Find("halo").gameObject;
                switchHalo.SetActive(true);

                lastSelectedItem = sender.transform;
                lastSelectedEquip = Helper.GetUserEquipmentById(id);

                //增加属性
                int totalAP_Sub = 0;
                int totalDP_Sub = 0;
                // The candidate is compared with totalAP and totalDP: higher shows sprite
                // inherit_4 in upColor, lower shows inherit_8 in downColor, and equal hides the
                // arrow. Example: a baseline of 148 and a candidate of 160 take the higher case.
                // When cur_type isn't 2 the baseline is 0, so any positive stat counts as higher.
                totalAP_Sub = (int)(lastSelectedEquip.equipment.base_ap + (lastSelectedEquip.level - 1) * lastSelectedEquip.equipment.upgrade_plus_ap);
                totalDP_Sub = (int)(lastSelectedEquip.equipment.base_dp + (lastSelectedEquip.level - 1) * lastSelectedEquip.equipment.upgrade_plus_dp);
                labels[3].text = totalAP_Sub.ToString();
                labels[4].text = totalDP_Sub.ToString();

                //加或减属性
                if (totalAP_Sub > totalAP)
                {
                    sprites[0].gameObject.SetActive(true);
                    sprites[0].spriteName = "inherit_4";
                    labels[3].color = upColor;
                }
                else if (totalAP_Sub == totalAP)
                {
                    sprites[0].gameObject.SetActive(false);
                    labels[3].color = Color.white;
                }
                else
                {
                    sprites[0].gameObject.SetActive(true);
                    sprites[0].spriteName = "inherit_8";
                    labels[3].color = downColor;
                }

                if (totalDP_Sub > totalDP)
                {
                    sprites[1].gameObject.SetActive(true);
                    sprites[1].spriteName = "inherit_4";
                    labels[4].color = upColor;
                }
                else if (totalDP_Sub == totalDP)
                {
                    sprites[1].gameObject.SetActive(false);
                    labels[4].color = Color.white;
                }
                else
                {
                    sprites[1].gameObject.SetActive(true);
                    sprites[1].spriteName = "inherit_8";
                    labels[4].color = downColor;
                }

                UpdateAddEquipBottomRegionButtonsState();
            }
        }
        //装备强化
        else if (curSubPage == SubPage.IntensifyEquip)
        {
            UserEquipment beClickHero = userEquipment;
            GameObject halo = sender.transform.Find("halo").gameObject;
            // Clicking a picked card removes it; clicking an unpicked one adds it only if
            // CanAddToIntensify allows, which may also raise a tip box.
            bool isCurSelect = CheckEquipIsSelect(beClickHero);
            if (isCurSelect)
            {
                halo.SetActive(false);
                if (lastSelectedDataList.Contains(beClickHero))
                {
                    lastSelectedDataList.Remove(beClickHero);
                }
            }
            else
            {
                if (CanAddToIntensify(beClickHero))
                {
                    halo.SetActive(true);
                    if (!lastSelectedDataList.Contains(beClickHero))
                    {
                        lastSelectedDataList.Add(beClickHero);
                    }
                }

            }
            UpdateIntensifyBottomRegion();
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            //选择的装备变多时，重新算属性
            if (lastSelectedEquip == null || lastSelectedEquip != Helper.GetUserEquipmentById(id))
            {
                // Same single-pick logic as the line-up branch, without the stat comparison.
                GameObject switchHalo = null;
                if (lastSelectedItem != null)
                {
                    switchHalo = lastSelectedItem.Find("halo").gameObject;
                    switchHalo.SetActive(false);
                    lastSelectedEquip = null;
                }
                switchHalo = sender.transform.Find("halo").gameObject;
                switchHalo.SetActive(true);

                lastSelectedItem = sender.transform;
                lastSelectedEquip = Helper.GetUserEquipmentById(id);

                UpdateAddEquipBottomRegionButtonsState(true);
            }
        }
    }

    //检查当前结合里的值加上待检查的hero，会不会超过最大值
    private bool CanAddToIntensify(UserEquipment beClickHero)
    {
        // A piece that keeps the total under beIntensifyEquipMaxExp is accepted; one that reaches
        // or passes it is still accepted while the total so far is below the need, with a tip box,
        // and after that every pick is refused with the tip box. Example: need 1000, selected 900,
        // piece worth 300: 1200 isn't below 1000 but 900 is, so it joins; with 1200 selected the
        // next pick is refused.
        bool ret = false;
        //明星未满
        if (selectedEquipsExps + Helper.GetIntensifyExp(beClickHero) < beIntensifyEquipMaxExp)
        {
            isMaxLevel = false;
            ret = true;
        }
        else
        {
            isMaxLevel = true;
            //选中的hero加起来的exp没有跟升级需要的匹配
            if (selectedEquipsExps < beIntensifyEquipMaxExp)
            {
                ret = true;
            }
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_37");//超过升级需要的经验
        }
        return ret;
    }

    /// <summary>
    /// isNewRegion picks the resolve region with buttons 16 and 17, otherwise the line-up region
    /// with buttons 12 and 13; in both, the buttons are enabled only while lastSelectedEquip is
    /// set, and the region itself is always shown.
    /// </summary>
    private void UpdateAddEquipBottomRegionButtonsState(bool isNewRegion = false)
    {
        if (isNewRegion)
        {
            addEquipBottomRegionS.SetActive(true);
            if (lastSelectedEquip != null)
            {
                UpdateButtonState(buttons[16], ButtonState.Normal);
                UpdateButtonState(buttons[17], ButtonState.Normal);
            }
            else
            {
                UpdateButtonState(buttons[16], ButtonState.Disable);
                UpdateButtonState(buttons[17], ButtonState.Disable);
            }
        }
        else
        {
            addEquipBottomRegion.SetActive(true);
            if (lastSelectedEquip != null)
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

    }

    //重置scrollview的位置
    public void ResetPos()
    {
        // ResetPosition runs only while the scroll view's GameObject is active in the hierarchy.
        if (equipBagItemParent.parent.gameObject.activeInHierarchy)
        {
           equipBagItemParent.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    public void DisplaySelectedItemInfo()
    { 
        
    }
    #endregion

    #region 装备和装备之魂页面

    //装备之魂页面
    private void OnSwitchSoulPageAction(GameObject sender)
    {
        // Both page switches do a full reset into the other mode and keep the current weapon/horse
        // type.
        Initialize(true, SubPage.EquipSoul, isHorse);
    }

    //装备页面
    private void OnSwitchEquipPageAction(GameObject sender)
    {
        Initialize(true, SubPage.EquipBag, isHorse);
    }
    #endregion

    #region 装备页面功能
    //选择装备的星星显示，便于区分装备的品质
    private void OnSelectStarOneAction(GameObject sender)
    {
        SelectStarGrade(sender, (int)StarGrade.One);
    }

    private void OnSelectStarTwoAction(GameObject sender)
    {
        SelectStarGrade(sender, (int)StarGrade.Two);
    }

    private void OnSelectStarThreeAction(GameObject sender)
    {
        SelectStarGrade(sender, (int)StarGrade.Three);
    }

    private void OnSelectStarFourAction(GameObject sender)
    {
        SelectStarGrade(sender, (int)StarGrade.Four);
    }

    private void OnSelectStarFiveAction(GameObject sender)
    {
        SelectStarGrade(sender, (int)StarGrade.Five);
    }

    //状态切换
    public void SelectStarGrade(GameObject sender, int starGrade, bool noCheck = false)
    {
        // With noCheck false the click is ignored unless the star is in its normal state, so
        // clicking the already-selected or a disabled star does nothing. Grades outside 3 to 5
        // throw. The mode's selection is cleared first because the list is about to be replaced.
        if (noCheck || CheckStarButtonCanClick(sender))
        {
            if (starGrade >= (int)StarGrade.Three && starGrade <= (int)StarGrade.Five)
            {
                //清除掉上一轮选中的星。避免两边星都选中了
                if (curSubPage == SubPage.EquipBag)
                {
                    lastSelectedDataList.Clear();
                    isSelectAll = false;
                }
                else if (curSubPage == SubPage.AddLineUpHeroEquip||curSubPage == SubPage.AddResolveHeroEquip)
                {
                    lastSelectedEquip = null;
                    lastSelectedItem = null;
                }
                else if (curSubPage == SubPage.IntensifyEquip)
                {
                    lastSelectedDataList.Clear();
                    isSelectAll = false;
                }
                // The old wrap callback is dropped before UpdateUI so it isn't called against the
                // replaced dataList; the refresh in Display passes OnInitializeItem again.
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
                UpdateUI(starGrade);
            }
            else
            {
                throw new Exception(starGrade + " is not defined!");
            }
        }
    }
    public void UpdateUI(int starGrade)
    {
        // A non-empty list selects the star, which records the grade and rebuilds the rows; an
        // empty one disables the star and clears the rows, leaving curStarGrade as it was.
        GameObject star = buttons[starGrade];
        dataList = GetDataSource(starGrade);//依据装备的星级来获取数据源
        int heroListCount = dataList.Count;
        if (heroListCount > 0)//是否存在次装备
        {
            UpdateStarButtonState(star, ButtonState.Select, starGrade, heroListCount);
        }
        else
        {
            UpdateStarButtonState(star, ButtonState.Disable, (int)StarGrade.Five, 0);
        }
    }

    public void OnSelectAllAction(GameObject sender)
    {
        // Selecting adds every piece in dataList, except that in IntensifyEquip each must pass
        // CanAddToIntensify; selectedEquipsExps grows as pieces are added, so each check sees the
        // earlier ones. Deselecting clears the whole list. Display(false) then repaints the halos
        // and the bottom region, which in IntensifyEquip recomputes the exp total from the list.
        isSelectAll = !isSelectAll;
        if (isSelectAll)
        {
            if (dataList != null)
            {
                foreach (UserEquipment h in dataList)
                {
                    bool canAdd = true;
                    if (curSubPage == SubPage.IntensifyEquip)
                    {
                        canAdd = CanAddToIntensify(h);
                    }
                    if (canAdd)
                    {
                        selectedEquipsExps += Helper.GetIntensifyExp(h);
                        if (!lastSelectedDataList.Contains(h))
                        {
                            lastSelectedDataList.Add(h);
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
            //iPhone会被坑，dataList可能是有的，这里选择全部清空；
            lastSelectedDataList.Clear();
        }

        Display(false);//刷新显示
    }

    //出售动作
    public void OnSellAction(GameObject sender)
    {
        // Runs only when the sell button is enabled, which UpdateSellButtonState ties to
        // GetSellList being non-empty, so the id array is never built from worn pieces alone. The
        // request carries type 1 and the ids.
        if (CheckButtonCanClick(sender))
        {
            int sellType = 1;
            int[] sellStringIds = null;
            if (lastSelectedDataList.Count > 0)
            {
                int i = 0;
                List<UserEquipment> sellList = GetSellList();
                sellStringIds = new int[sellList.Count];
                //出售装备并提示
                foreach (UserEquipment eb in sellList)
                {
                    EquipStarLevel dt = (EquipStarLevel)GlobalData.equipStarLevelList[eb.equipment.star_level + "_" + eb.level];
                    sellStringIds[i] = eb.id;
                    i++;
                }

                ISFSObject sellData = SFSObject.NewInstance();
                sellData.PutInt("type", sellType);
                sellData.PutIntArray("sell_ids", sellStringIds);

                bool isSuper = false;
                // The star check scans the whole selection, worn pieces included: if any piece has
                // four stars or more, a tip box asks first and Sell sends the same request on
                // confirm; otherwise it goes out at once.
                foreach (UserEquipment eb in lastSelectedDataList)
                {
                    if (eb.equipment.star_level >= 4)
                    {
                        isSuper = true;
                        break;
                    }
                }
                if (!isSuper)
                {
                    NetworkManager.Instance.SendRequest(sellData, Comands.sell, true, HandleSell);
                }
                else
                {
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_57", sellData, Sell, null, 4);
                }
            }
        }
    }

    /// <summary>
    /// Confirm callback of the tip box; dt is the sellData built in OnSellAction.
    /// </summary>
    public void Sell(ISFSObject dt)
    {
        NetworkManager.Instance.SendRequest(dt, Comands.sell, true, HandleSell);
    }

    //处理出售协议
    public void HandleSell(ISFSObject dt)
    {
        // Removes the sold ids from GlobalData.userEquipmentList, clears the selection, stores the
        // balance from cursilver, toasts the silver gained, reloads the current grade and
        // refreshes the header through hbu.
        int[] sellIds = dt.GetIntArray("sell_ids");
        int gainSilver = dt.GetInt("silver");//金币数量
        int curSiler = dt.GetInt("cursilver");
        foreach (int id in sellIds)
        {
            Helper.DeleteUserEquipmentById(id, GlobalData.userEquipmentList);
        }
        lastSelectedDataList.Clear();
        GlobalData.userInfo.silver_count = curSiler;
        string str = string.Format(Helper.GetLocalizationValue("hero_bag_1"), gainSilver);
        UIToast.Create(str);

        // Rebuilds the current grade; if it is now empty the star is disabled and the rows
        // cleared.
        UpdateUI((byte)curStarGrade);

        hbu.Initialize();//更新UI顶部银币和铜币的显示
    }

    public void UpdateSellInfo()
    {
        //若是选中装备数量大于0,出售按钮显示
        List<UserEquipment> sellList = GetSellList();
        // Counts sellable pieces and sums sell_price from equipStarLevelList keyed
        // "star_level_level": pieces at "3_1" priced 500 and "4_2" priced 1200 show 2 and 1700.
        // With none, the info group is hidden.
        int sellCount = sellList.Count;
        if (sellCount > 0)
        {
            labels[1].transform.parent.gameObject.SetActive(true);
            int totalCount = 0;
            int totalSilver = 0;

            //算出已选装备总数和售卖价格
            totalCount = sellCount;
            foreach (UserEquipment eb in sellList)
            {
                EquipStarLevel dt = (EquipStarLevel)GlobalData.equipStarLevelList[eb.equipment.star_level + "_" + eb.level];
                totalSilver += dt.sell_price;
            }

            labels[1].text = totalCount.ToString();
            labels[2].text = totalSilver.ToString();
        }
        else
        {
            labels[1].transform.parent.gameObject.SetActive(false);
        }
    }

    public List<UserEquipment> GetSellList()
    {
        // Copies the selection and drops pieces with hero_id or hero_id_1 above 0. The removals
        // happen in a second pass so the list isn't changed while it is being indexed.
        List<UserEquipment> sellList = new List<UserEquipment>(lastSelectedDataList.ToArray());
        List<UserEquipment> tempList = new List<UserEquipment>();
        for (int i = 0; i < sellList.Count; i++)
        {
            UserEquipment ueqp = sellList[i];
            if (ueqp.hero_id > 0 || ueqp.hero_id_1 > 0)
            {
                tempList.Add(ueqp);
            }
        }
        foreach (UserEquipment ue in tempList)
        {
            sellList.Remove(ue);
        }
        return sellList;
    }
    #endregion

    #region 详情 替换 装备之魂转化
    public void OnDetailAction(GameObject sender)
    {
        // EquipBag needs exactly one pick, matching the detail button rule in
        // UpdateBottomRegionButtonsState, and opens equipUI2 with the hero holding that piece in
        // the current line-up (hero_id for 1, hero_id_1 for 2, id 0 otherwise). Other modes open
        // equipUI3 for lastSelectedEquip together with cur_uh.
        if (curSubPage == SubPage.EquipBag)
        {
            if (lastSelectedDataList.Count == 1)
            {
                EquipUITwo equipUI = (EquipUITwo)OpenPage(Tags.equipUI2, true);
                int lineup = GlobalData.userInfo.cur_line_up;
                int hero_id = 0;
                UserEquipment userEquip = lastSelectedDataList[0];
                if (lineup == 1)//当前是一阵
                {
                    hero_id = userEquip.hero_id;//计算一队总属性，要将武将身上原有的装备计算进去，防止替换出来的装备属性比原先的还高
                }
                else if (lineup == 2)
                {
                    hero_id = userEquip.hero_id_1;//计算二队总属性
                }
                UserHero uh = Helper.GetUserHeroById(hero_id, GlobalData.UserHeroList);
                UserEquipment ue = Helper.GetUserEquipmentById(userEquip.id);
                equipUI.Initialize(uh, ue);
            }
        }
        else
        {
            if (lastSelectedEquip != null)
            {
                BaseEquipUI equipUI = (BaseEquipUI)OpenPage(Tags.equipUI3, true);
                UserEquipment ue = Helper.GetUserEquipmentById(lastSelectedEquip.id);
                equipUI.Initialize(cur_uh, ue);
            }
        }
    }

    private void OnSwithEquipAction(GameObject sender)//武器或马
    {
        // Flips weapon/horse and resets the current mode, so grades and lists are reloaded for the
        // other type.
        isHorse = !isHorse;
        Initialize(true, isHorse);
    }
    #endregion

    #region 状态更新
    public void UpdateStarButtonState(GameObject star, ButtonState bs, int starGrade = (int)StarGrade.Five, int heroListCount = 0)
    {
        if (star != null)
        {
            // Shows exactly one of the star's normal, select and disable children. Select also
            // records the star and the grade, updates the count label and rebuilds the rows.
            GameObject normal = star.transform.Find("normal").gameObject;
            GameObject select = star.transform.Find("select").gameObject;
            GameObject disable = star.transform.Find("disable").gameObject;
            if (bs == ButtonState.Normal)
            {
                normal.SetActive(true);
                select.SetActive(false);
                disable.SetActive(false);
            }
            else if (bs == ButtonState.Select)//已经选中
            {
                //将之前选中的星改成正常状态
                normal.SetActive(false);
                select.SetActive(true);
                disable.SetActive(false);
                // The previously selected star, matched by name, is set back to normal if it still
                // shows as selected.
                if (lastSelectedStar != null && lastSelectedStar.name != star.name && lastSelectedStar.transform.Find("select").gameObject.activeInHierarchy)
                {
                    UpdateStarButtonState(lastSelectedStar, ButtonState.Normal);//其实可以不要，当点击另外一个星时，会刷新所有的星，重置状态；
                }

                lastSelectedStar = star;
                // Apart from the field's initial value, this is the only place curStarGrade takes
                // a grade, which is what ends Initialize's fallback loops.
                curStarGrade = (StarGrade)starGrade;
                UpdateStarInfo(starGrade, heroListCount, starsTrans, labels[0]);
                Display(true);
            }
            else
            {
                // Disabling empties the list area: the count label and every bottom region are
                // hidden, the wrap callback is dropped and the existing rows are destroyed, so an
                // empty grade shows nothing.
                normal.SetActive(false);
                select.SetActive(false);
                disable.SetActive(true);
                labels[0].transform.parent.gameObject.SetActive(false);
                bottomRegion.SetActive(false);
                addEquipBottomRegion.SetActive(false);
                addEquipBottomRegionS.SetActive(false);
                intensifyBottomRegion.SetActive(false);
                equipBagItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
                foreach (Transform tf in equipBagItemParent)
                {
                    NGUITools.Destroy(tf.gameObject);
                }
                foreach (Transform tf in equipBagItemParent)
                {
                    NGUITools.Destroy(tf.gameObject);
                }
            }
        }
        else
        {
            Debug.LogError("parm is error!");
        }
    }

    public void UpdateStarInfo(int starCount, int cardNum, Transform starsParent, UILabel number)
    {
        // Draws starCount stars and fills the count label from a localized format, using
        // own_weapon for EquipType 0 and own_armor otherwise; grades outside 3 to 5 or missing
        // targets only log an error.
        if (starsParent != null && number != null && starCount >= (int)StarGrade.Three && starCount <= (int)StarGrade.Five)
        {
            number.transform.parent.gameObject.SetActive(true);
            BaseUI.SetHeroStarLevel(starCount, starsParent);
            string tagName = string.Empty;
            if (EquipType == 0)
            {
                tagName = "own_weapon";
            }
            else
            {
                tagName = "own_armor";
            }
            number.text = string.Format(Helper.GetLocalizationValue(tagName), cardNum);
        }
        else
        {
            Debug.LogError("parm is error!");
        }
    }

    public void UpdateAllStarButtonState()
    {
        // Applies the same line-up and upgrade filters as GetDataSource and sets each grade's
        // button to normal when pieces remain, disabled otherwise. No button is selected here.
        for (int i = (int)StarGrade.Three; i <= (int)StarGrade.Five; i++)
        {
            List<UserEquipment> list = Helper.GetUserEquipListByStarLevelAndType(EquipType, i);

            //若是装备入队页，要删掉已经上阵二阵武将身上的装备
            if (curSubPage == SubPage.AddLineUpHeroEquip)
            {
                list = GetLineUpHeroEquipList(list);
            }
            else if (curSubPage == SubPage.IntensifyEquip)
            {
                list = GetIntensifyEquipList(list);
            }
            if (list.Count > 0)//装备为disable
            {
                UpdateStarButtonState(buttons[i], ButtonState.Normal);
            }
            else
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }
        }
    }

    public void UpdateResolveAllStarButtonState()
    {
        // Three stars is always disabled, while four and five are judged from GetResolveEquipment,
        // so arrUserEquipmentId must already be set.
        UpdateStarButtonState(buttons[3], ButtonState.Disable);
        for (int i = (int)StarGrade.Four; i <= (int)StarGrade.Five; i++)
        {
            List<UserEquipment> list = GetResolveEquipment(EquipType,i);

            if (list.Count > 0)//装备为disable
            {
                UpdateStarButtonState(buttons[i], ButtonState.Normal);
            }
            else
            {
                UpdateStarButtonState(buttons[i], ButtonState.Disable);
            }
        }
    }

    //检测星星是否可以点击，可点击是正常状态
    public bool CheckStarButtonCanClick(GameObject star)
    {
        // True only in the normal state; a selected or disabled star is not clickable.
        bool isOk = false;
        GameObject normal = star.transform.Find("normal").gameObject;
        GameObject select = star.transform.Find("select").gameObject;
        GameObject disable = star.transform.Find("disable").gameObject;
        if (normal.activeInHierarchy && !select.activeInHierarchy && !disable.activeInHierarchy)
        {
            isOk = true;
        }
        return isOk;
    }

    public void UpdateBottomRegionButtonsState()
    {
        bottomRegion.SetActive(true);

        UpdateSelectAllButtonState(buttons[6]);
        UpdateSellButtonState();
        // Detail is enabled only with exactly one pick, the case OnDetailAction handles in
        // EquipBag.
        UpdateDetailButtonState(buttons[8], lastSelectedDataList != null && lastSelectedDataList.Count == 1);
        UpdateSellInfo();
    }


    public void UpdateSelectAllButtonState(GameObject button)//可选择全部或取消
    {
        // The label follows isSelectAll, reading bag_hero_txt_1 before select-all and
        // bag_hero_txt_2 after.
        UILabel word = button.transform.Find("Label").GetComponent<UILabel>();
        if (!isSelectAll)
        {
            word.text = Helper.GetLocalizationValue("bag_hero_txt_1");
        }
        else
        {
            word.text = Helper.GetLocalizationValue("bag_hero_txt_2");
        }
    }

    public void UpdateSellButtonState()
    {
        //新手引导未结束，无法出售
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            buttons[7].gameObject.SetActive(true);
            //出售按钮
            GameObject normal_1 = buttons[7].transform.Find("normal").gameObject;
            GameObject disable_1 = buttons[7].transform.Find("disable").gameObject;
            // Enabled only when GetSellList has sellable pieces; OnSellAction checks this state
            // before sending.
            if (GetSellList().Count > 0)//若是选中装备数量大于0
            {
                normal_1.SetActive(true);
                disable_1.SetActive(false);
            }
            else
            {
                normal_1.SetActive(false);
                disable_1.SetActive(true);
            }
        }
        else
        {
            buttons[7].gameObject.SetActive(false);
        }
    }

    public void UpdateDetailButtonState(GameObject button, bool isNormal)
    {
        GameObject normal = button.transform.Find("normal").gameObject;
        GameObject disable = button.transform.Find("disable").gameObject;
        if (isNormal)
        {
            normal.SetActive(true);
            disable.SetActive(false);
        }
        else
        {
            normal.SetActive(false);
            disable.SetActive(true);
        }
    }

    public void UpdateSwitchButtonState()//换炮换马按钮状态
    {
        UISprite iconSymbol = buttons[9].transform.Find("Label").GetComponent<UISprite>();
        // The sprite flips with isHorse, so the label changes each time OnSwithEquipAction toggles
        // the type.
        if (!isHorse)
        {
            iconSymbol.spriteName = "bag_word_horse";
        }
        else
        {
            iconSymbol.spriteName = "bag_word_weapon";
        }
    }

    public bool CheckButtonCanClick(GameObject button)
    {
        // Clickable means normal active and disable inactive; a null button is never clickable.
        bool isOk = false;
        if (button != null)
        {
            GameObject normal = button.transform.Find("normal").gameObject;
            GameObject disable = button.transform.Find("disable").gameObject;
            if (normal.activeInHierarchy && !disable.activeInHierarchy)
            {
                isOk = true;
            }
        }
        return isOk;
    }

    #endregion

    #region 装备之魂            
    /// <summary>
    /// 得到碎片物品数据集
    /// </summary>
    private List<UserBag> GetFragDataSource(int property_type_1 = 18, int property_type_2 = 19)
    {
        // Collects bag items whose property_type matches either argument (18 and 19 by default)
        // and whose num is above 0, sorted by num descending: counts 3, 10 and 7 come out as 10,
        // 7, 3.
        List<UserBag> list1 = new List<UserBag>();

        foreach (UserBag ub in GlobalData.userBagList)
        {
            if (ub.item.property_type == property_type_1 || ub.item.property_type == property_type_2)
            {
                if (ub.num > 0)
                {
                    list1.Add(ub);
                }
            }
        }

        //从大到小排序
        list1.Sort((a, b) => { return b.num.CompareTo(a.num); });

        return list1;
    }

    /// <summary>
    /// 显示碎片列表
    /// </summary>
    private void DisplayFragList()
    {
        // Each fragment takes one row, so the row count is fragList.Count, with three instances
        // recycled.
        UIResetWrapContent.ReGenerateContents<UserBag>(fragItemParent, equip_soul_prefab, fragList, maxInstanceCount, fragList.Count, OnInitializeFragItem);
    }

    private void UpdateFragItem(Transform fragTrans, UserBag uhf)
    {
        //装备物品显示
        Transform equipSoul = fragTrans.Find("hero");
        // The item's effect is the key into equipmentList, giving the Equipment whose card, stats
        // and required fragment count are shown.
        Equipment equipment = (Equipment)GlobalData.equipmentList[uhf.item.effect.ToString()];
        UpdateEquipItems(equipSoul, equipment, false);
        UIEventListener.Get(equipSoul.gameObject).onClick = OnFragEquipDetail;

        //技能属性
        UILabel sz_ap = fragTrans.Find("nature/ap/Label").GetComponent<UILabel>();
        UILabel sz_dp = fragTrans.Find("nature/dp/Label").GetComponent<UILabel>();
        sz_ap.text = equipment.base_ap.ToString();
        sz_dp.text = equipment.base_dp.ToString();

        //碎片合成进度
        int cur_num = uhf.num;
        int need_num = equipment.require_frag_num;
        UISprite pb_first = fragTrans.Find("collect/ProgressBar/first").GetComponent<UISprite>();
        UISprite pb_center = fragTrans.Find("collect/ProgressBar/center").GetComponent<UISprite>();
        UISprite pb_end = fragTrans.Find("collect/ProgressBar/end").GetComponent<UISprite>();
        UILabel pb = fragTrans.Find("collect/count/Label").GetComponent<UILabel>();
        GameObject button = fragTrans.Find("Button").gameObject;

        pb_first.spriteName = "progressbar_empty_1";
        pb_end.spriteName = "progressbar_empty_1";

        //若进度百分比小于0.2,不显示进度条
        pb_center.spriteName = "progressbar_empty_2";
        pb_center.width = 0;
        // r is cur_num over require_frag_num. The first cap fills from 0.1, the center grows by 30
        // per tenth from 30 at 0.2 to 240 at 0.9, and the end cap fills only at 1.0 or more.
        // Example: 5 of 8 gives 0.625 and width 150. A need of 0 gives infinity, drawn full, or
        // NaN when cur_num is also 0, drawn empty.
        float r = cur_num * 1.0f / need_num * 1.0f;
        if (r >= 0.2f)
        {
            pb_center.spriteName = "progressbar_fill_2";
        }


        //进度条动态显示
        if (r >= 0.1f && r < 0.2f)
        {
            pb_first.spriteName = "progressbar_fill_1";
        }
        else if (r >= 0.2f && r < 0.3f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 30;
        }
        else if (r >= 0.3f && r < 0.4f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 60;
        }
        else if (r >= 0.4f && r < 0.5f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 90;
        }
        else if (r >= 0.5f && r < 0.6f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 120;
        }
        else if (r >= 0.6f && r < 0.7f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 150;
        }
        else if (r >= 0.7f && r < 0.8f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 180;
        }
        else if (r >= 0.8f && r < 0.9f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 210;
        }
        else if (r >= 0.9f && r < 1.0f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 240;
        }
        else if (r >= 1.0f)
        {
            pb_first.spriteName = "progressbar_fill_1";
            pb_center.width = 240;
            pb_end.spriteName = "progressbar_fill_1";
        }

        pb.text = cur_num + "/" + need_num;
        // The compound button is enabled only when enough fragments are held; OnCompoundAction
        // reads that state before sending.
        if (cur_num < need_num)
        {
            pb.color = new Color(138.0f / 255.0f, 124.0f / 255.0f, 122.0f / 255.0f, 1);
            UpdateButtonState(button, ButtonState.Disable);
        }

        else
        {
            pb.color = new Color(0, 1, 0, 1);//绿色
            UpdateButtonState(button, ButtonState.Normal);
        }

        //合成
        UIEventListener.Get(button).onClick = OnCompoundAction;
        // The item id is stored on the button for OnCompoundAction to send.
        UIButton f = button.GetComponent<UIButton>();
        f.Data = uhf.item.id;

        //激活套装技能提醒
        UpdateSetSkillHintText(fragTrans.Find("FiveSkill/Label").GetComponent<UILabel>(), equipment);
    }

    private void UpdateSetSkillHintText(UILabel setSkillLabel, Equipment equipment)
    {
        string hint = string.Empty;

        //套装技能都没有的，武将系统 和武将之魂始终是有一个的
        hint = GetSetSkillHint(1, equipment);//1 武将系统套装技能

        // Falls back in order: the hint for type 1, then type 2, then a line built from the
        // equipment's hero_1 record naming the first matching set skill, with an empty skill name
        // if none matches.
        if (string.IsNullOrEmpty(hint))
        {
            hint = GetSetSkillHint(2, equipment);//2精魄套装技能

            if (string.IsNullOrEmpty(hint))
            {
                int cid = equipment.hero_1;//武将ID
                CsvData csvData = (CsvData)GlobalData.csvTable[cid.ToString()];//武将姓名查询
                int[] arrSetSkillID = new int[4] { csvData.set_skill_id_1, csvData.set_skill_id_2, csvData.set_skill_id_3, csvData.set_skill_id_4 };
                string heroName = csvData.name;
                string employStr = string.Empty;
                for (int i = 0, l = arrSetSkillID.Length; i < l; i++)
                {
                    if (arrSetSkillID[i] > 0)
                    {
                        SetSkil setSkill = (SetSkil)GlobalData.SetSkilList[arrSetSkillID[i].ToString()];
                        int t_type = setSkill.trigger_type;

                        if (t_type == 4)//必须要同一件装备升星至某一星级以上 才能触发 
                        {
                            if (setSkill.condition_1 == equipment.id || setSkill.condition_2 == equipment.id)
                            {
                                employStr = setSkill.name;
                                break;
                            }

                        }
                        else if (t_type == 5)
                        {
                            // Here trigger type 5 accepts a star level at or above condition_1,
                            // while CheckActivateHeroSetSkill requires it to be equal.
                            if (equipment.star_level >= setSkill.condition_1)
                            {
                                employStr = setSkill.name;
                                break;
                            }
                        }
                    }
                }
                hint = string.Format(Helper.GetLocalizationValue("bag_equipsoul_txt_1"), heroName, employStr);
            }
        }
        setSkillLabel.text = hint;
    }

    //种类（ 1 武将系统套装技能，2精魄套装技能）
    //取出的是最高级别值
    private string GetSetSkillHint(int type, Equipment equipment)
    {
        string retStr = string.Empty;
        // Types 1 and 2 search owned heroes of grade 4 or 5 whose set skills involve this
        // equipment, sort the matches with HeroSetSkillComparer and format the last entry. Type 3
        // passes the range check but yields an empty string; other values log an error.
        if (type >= 1 && type <= 3 && equipment != null)
        {
            if (type == 1)//武将系统
            {
                // Type 1 considers heroes whose type is 1, 2 or 4.
                List<UserHero> ruhList1 = GlobalData.UserHeroList.FindAll(uh => (uh.type == 1 || uh.type == 2 || uh.type == 4) && (uh.hero.grade == 5 || uh.hero.grade == 4));
                if (ruhList1 != null)//有五星武将或四星武将
                {
                    List<HeroBagHeroTabPage.HeroSetSkill> arrSetskill = new List<HeroBagHeroTabPage.HeroSetSkill>();

                    for (int i = 0; i < ruhList1.Count; i++)
                    {
                        UserHero ruh = ruhList1[i];
                        SetSkil setSkill = CheckActivateHeroSetSkill(ruh, equipment);
                        if (setSkill != null)//如果发现武将身上的套装技能需要这件装备装备身上的话
                        {
                            // Types 1 and 2 add one entry whose active flag is checked with the
                            // hero's own type; type 4 adds two entries, checked with 1 and then
                            // with 2.
                            if (ruh.type == 1 || ruh.type == 2)
                            {
                                HeroBagHeroTabPage.HeroSetSkill hss = new HeroBagHeroTabPage.HeroSetSkill();
                                hss.uh = ruh;
                                hss.setskill = setSkill;
                                hss.isSetSkillBeActive = UserHero.CheckSetSkillIsTrigger(ruh, setSkill, ruh.type);
                                arrSetskill.Add(hss);
                            }
                            else
                            {
                                for (int j = 1; j <= 2; j++)
                                {
                                    HeroBagHeroTabPage.HeroSetSkill hss = new HeroBagHeroTabPage.HeroSetSkill();
                                    hss.uh = ruh;
                                    hss.setskill = setSkill;
                                    hss.isSetSkillBeActive = UserHero.CheckSetSkillIsTrigger(ruh, setSkill, j);
                                    arrSetskill.Add(hss);
                                }
                            }
                        }

                    }

                    if (arrSetskill.Count > 0)
                    {
                        HeroSetSkillComparer myComparer = new HeroSetSkillComparer();
                        arrSetskill.Sort(myComparer);
                        // The last entry after sorting is formatted, the one the comparer orders
                        // highest.
                        HeroBagHeroTabPage.HeroSetSkill hss1 = arrSetskill[arrSetskill.Count - 1];
                        retStr = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_5"), hss1.uh.hero.name, hss1.setskill.name);
                    }
                }
            }
            else if (type == 2)//武将之魂
            {
                // Type 2 considers heroes of type 0, and their entries are never marked active.
                List<UserHero> ruhList1 = GlobalData.UserHeroList.FindAll(uh => uh.type == 0 && (uh.hero.grade == 5 || uh.hero.grade == 4));
                if (ruhList1 != null)//有五星武将或四星武将
                {
                    List<HeroBagHeroTabPage.HeroSetSkill> arrSetskill = new List<HeroBagHeroTabPage.HeroSetSkill>();

                    for (int i = 0; i < ruhList1.Count; i++)
                    {
                        UserHero ruh = ruhList1[i];
                        SetSkil setSkill = CheckActivateHeroSetSkill(ruh, equipment);
                        if (setSkill != null)//如果发现武将身上的套装技能需要这件装备装备身上的话
                        {
                            HeroBagHeroTabPage.HeroSetSkill hss = new HeroBagHeroTabPage.HeroSetSkill();
                            hss.uh = ruh;
                            hss.setskill = setSkill;
                            hss.isSetSkillBeActive = false;
                            arrSetskill.Add(hss);
                        }

                    }

                    if (arrSetskill.Count > 0)
                    {
                        HeroSetSkillComparer myComparer = new HeroSetSkillComparer();
                        arrSetskill.Sort(myComparer);
                        HeroBagHeroTabPage.HeroSetSkill hss1 = arrSetskill[arrSetskill.Count - 1];
                        retStr = string.Format(Helper.GetLocalizationValue("bag_herosoul_text_6"), hss1.uh.hero.name, hss1.setskill.name);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("parms is error!");
        }
        return retStr;
    }

    //检查武将身上的套装技能是否需要装备
    private SetSkil CheckActivateHeroSetSkill(UserHero uh, Equipment equipment)
    {
        // Returns the first of the hero's four set skills, in order 1 to 4, tied to this
        // equipment: trigger type 4 matches the equipment id against condition_1 or condition_2,
        // and trigger type 5 matches star_level equal to condition_1. Null entries are skipped,
        // and null is returned when nothing matches.
        SetSkil retSetSkill = null;
        SetSkil[] arrSetSkill = new SetSkil[4] {
           (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_1.ToString()],
           (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_2.ToString()],
           (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_3.ToString()],
           (SetSkil)GlobalData.SetSkilList[uh.hero.set_skill_id_4.ToString()],
        };
        foreach (SetSkil tempSkill in arrSetSkill)
        {
            if (tempSkill != null)
            {
                //判断条件
                int type = tempSkill.trigger_type;
                int[] arrCondition = new int[3] { tempSkill.condition_1, tempSkill.condition_2, tempSkill.condition_3 };
                if (type == 4)//必须要同一件装备升星至某一星级以上 才能触发 
                {
                    if (equipment.id == arrCondition[0] || equipment.id == arrCondition[1])
                    {
                        retSetSkill = tempSkill;
                        break;
                    }

                }
                else if (type == 5)
                {
                    if (equipment.star_level == arrCondition[0])//武将上阵
                    {
                        retSetSkill = tempSkill;
                        break;
                    }
                }
            }
        }
        return retSetSkill;
    }

    private void UpdateButtonState(GameObject button, ButtonState bs)
    {
        // Two-state form: Normal and Disable toggle the children, other states change nothing, and
        // a null button only logs.
        if (button != null)
        {
            GameObject normal = button.transform.Find("normal").gameObject;
            GameObject disable = button.transform.Find("disable").gameObject;
            if (bs == ButtonState.Normal)
            {
                normal.SetActive(true);
                disable.SetActive(false);
            }
            else if (bs == ButtonState.Disable)
            {
                normal.SetActive(false);
                disable.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("prams is null !");
        }
    }

    private void OnFragEquipDetail(GameObject sender)
    {
        UIButton btn = sender.GetComponent<UIButton>();
        // The card's Data is read as an equipment id and wrapped in a fresh UserEquipment with
        // only equipment set, so the detail page opens with no hero.
        int id = (int)btn.Data;

        //显示武器的属性，炮台和车要传参处理
        UserEquipment eb = new UserEquipment();
        eb.equipment = (Equipment)GlobalData.equipmentList[id.ToString()];
        BaseEquipUI equipUI = (BaseEquipUI)OpenPage(Tags.equipUI3, true);
        equipUI.Initialize(null, eb);
    }

    //合成
    private void OnCompoundAction(GameObject sender)
    {
        GameObject normal = sender.transform.Find("normal").gameObject;
        // A disabled button shows a toast instead of sending.
        if (!normal.activeInHierarchy)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_herosoul_txt_1"));
            return;
        }

        UIButton btn = sender.GetComponent<UIButton>();
        int id = (int)btn.Data;

        ISFSObject dt = SFSObject.NewInstance();
        dt.PutInt("id", id);
        NetworkManager.Instance.SendRequest(dt, Comands.heroEquipFragCompound, true, HandleHeroEquipFragCompound);
    }

    //合成的回应
    private void HandleHeroEquipFragCompound(ISFSObject dt)
    {
        // sync_error values 2, 3 and 4 each show their own toast and stop before any data is
        // applied.
        int errorCode = dt.GetInt("sync_error");
        if (errorCode == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_equipsoul_txt_2"));
            return;
        }
        else if (errorCode == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_equipsoul_txt_3"));
            return;
        }

        else if (errorCode == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("bag_equipsoul_txt_4"));
            return;
        }

        //碎片合成后剩余数量
        ISFSObject newf = dt.GetSFSObject("newf");

        // The returned fragment entry updates the bag item with the same id, or is added when none
        // exists.
        UserBag userbag = new UserBag(newf);
        UserBag tmp_bag = GlobalData.userBagList.Find(p => p.id == userbag.id);
        if (tmp_bag != null)
        {
            tmp_bag.num = userbag.num;
        }
        else
        {
            GlobalData.userBagList.Add(userbag);
        }

        //获得的装备
        ISFSObject newt = dt.GetSFSObject("newt");
        // The new equipment joins the global list and the receive page opens for its id.
        UserEquipment newUserEquipment = new UserEquipment(newt);
        if (newUserEquipment != null)
        {
            GlobalData.userEquipmentList.Add(newUserEquipment);

            //显示获得物品界面
            ReceiveItem riu = (ReceiveItem)OpenPage(Tags.receiveItemUI,false);
            riu.gameObject.SetActive(true);
            riu.Initialize(newUserEquipment.id, 2);
        }

        // Full reset of the current mode so the fragment list and progress bars reflect the new
        // counts.
        Initialize(true);
    }
    #endregion

    #region 装备入队页的功能
    /// <summary>
    /// 返回动作
    /// </summary>
    private void OnReturnAction(GameObject sender)//返回动作
    {
        // Closes this page and reopens the previous one. Line-up mode reinitializes HeroLineUpUI;
        // upgrade mode reselects the hero holding the upgraded piece in the current line-up when
        // going back there, or reopens the bag on its default page; resolve mode reopens the smelt
        // page without passing a pick.
        if (curSubPage == SubPage.AddLineUpHeroEquip)
        {
            BaseUI.CloseCurrentPage(true);
            HeroLineUpUI hluip = (HeroLineUpUI)OpenPreviousPage();
            hluip.Initialize();

        }
        else if (curSubPage == SubPage.IntensifyEquip)
        {
            BaseUI.CloseCurrentPage(true);
            BaseUI bui = OpenPreviousPage();
            if (GetLastPageTag() == Tags.heroLineUpUI)
            {
                HeroLineUpUI hluip = (HeroLineUpUI)bui;
                int lineUp = GlobalData.userInfo.cur_line_up;
                int muh_id = 0;
                if (lineUp == 1)//当前是一阵
                {
                    muh_id = beIntensifyEquip.hero_id;
                }
                else if (lineUp == 2)
                {
                    muh_id = beIntensifyEquip.hero_id_1;
                }
                UserHero curuh = Helper.GetUserHeroById(muh_id, GlobalData.UserHeroList);
                hluip.selectedHero = curuh;
                hluip.Initialize();
            }
            else if (GetLastPageTag() == Tags.heroBagPage)
            {
                HeroBagUI hluip = (HeroBagUI)bui;
                hluip.Initialize(HeroBagUI.PageType.DefaultBag, null, null, null, null, 0, 0, null, 0, false, null, null, null, null, null);
            }
        }
        else if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            SmeltHeroPage shluip = (SmeltHeroPage)OpenPreviousPage(false);
        }
    }

    //时间是从装备页返回熔炼装备页进行筛选，不会消失抛弃，但是播放动作要修改，像向前播放动画一样
    private void OnReturnAddAction(GameObject sender)
    {
        // Closes this page and hands the single pick to the smelt page through InitOneItem.
        if (curSubPage == SubPage.AddResolveHeroEquip)
        {
            BaseUI.CloseCurrentPage(true, Config.IsDestroy);
            SmeltHeroPage shluip = (SmeltHeroPage)OpenPreviousPage(false);
            shluip.smeltPage.InitOneItem(lastSelectedEquip);
        }
    }

    /// <summary>
    /// 替换动作
    /// </summary>
    private void OnAddOrReplaceAction(GameObject sender)//替换动作
    {
        if (lastSelectedEquip != null)
        {
            int replace_equip_id = 0;
            if (cur_type == 2)//如果横装备后面有装备了，拿到后面的装备id
            {
                // Finds the piece of the same EquipType the hero wears in the current line-up,
                // with the same line-up mapping as UpdateTotalProperties; its id is sent as id_2.
                int line = GlobalData.userInfo.cur_line_up;
                if (line == 0)
                {
                    line = 1;
                }

                int equip1_id = 0;
                int equip2_id = 0;
                if (line == 1)
                {
                    equip1_id = cur_uh.equitment_1;
                    equip2_id = cur_uh.equitment_2;
                }
                else if (line == 2)
                {
                    equip1_id = cur_uh.equitment_3;
                    equip2_id = cur_uh.equitment_4;
                }
                UserEquipment userEquip = null;
                if (EquipType == 0)
                {
                    userEquip = Helper.GetUserEquipmentById(equip1_id);
                }
                else if (EquipType == 1)
                {
                    userEquip = Helper.GetUserEquipmentById(equip2_id);
                }
                replace_equip_id = userEquip.id;
            }

            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("uh_id", cur_uh.id);
            dt.PutInt("curlu", GlobalData.userInfo.cur_line_up);
            dt.PutInt("equip_type", EquipType);
            dt.PutInt("id_1", lastSelectedEquip.id);
            // id_1 is the new piece and id_2 the worn piece it replaces, or 0 when cur_type isn't
            // 2.
            dt.PutInt("id_2", replace_equip_id);
            NetworkManager.Instance.SendRequest(dt, Comands.updateEquip, true, HandleAddEquip);
        }
    }

    private void HandleAddEquip(ISFSObject dt)
    {
        // The server's hero is written into the existing cur_uh through CopyFrom, so every holder
        // of that object sees the change.
        if (dt.ContainsKey("hero"))
        {
            ISFSObject uh_hero = dt.GetSFSObject("hero");
            UserHero uh = new UserHero(uh_hero);
            if (cur_uh != null && uh != null)
            {
                cur_uh.CopyFrom(uh);
            }
        }

        if (dt.ContainsKey("equips"))
        {
            ISFSArray userEquips = dt.GetSFSArray("equips");

            for (int j = 0; j < userEquips.Size(); j++)
            {
                ISFSObject ue_obj = userEquips.GetSFSObject(j);
                UserEquipment userEquip = new UserEquipment(ue_obj);
                if (userEquip != null)
                {
                    // Each returned equipment updates the matching entry in place; ids not already
                    // in the global list are ignored.
                    var tempEquip = Helper.GetUserEquipmentById(userEquip.id);
                    if (tempEquip != null)
                    {
                        tempEquip.CopyFrom(userEquip);
                    }
                }
            }
        }

        // Then returns to the previous page; if that is the line-up UI, the updated hero is
        // selected there.
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        BaseUI bui = OpenPreviousPage();
        if (GetLastPageTag() == Tags.heroLineUpUI)
        {
            HeroLineUpUI hluip = (HeroLineUpUI)bui;
            hluip.selectedHero = cur_uh;
            hluip.Initialize();
        }
    }
    #endregion

    #region 装备强化页面
    private void OnCancelResultAction(GameObject sender)
    {
        if (sender != null)
        {
            // The Background click hides its parent, the result panel opened by
            // HandleIntensifyEquip.
            sender.transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 更新银币和金币的数量
    /// </summary>
    private void UpdateGoldAndSilverCount()
    {
        UserInfo userInfo = GlobalData.userInfo;
        Level lv = (Level)GlobalData.LevelList[userInfo.level.ToString()];
        // Above the cap from LevelList for the player's level, the label shows a fixed text in
        // place of the number.
        if (userInfo.silver_count > lv.max_silver_num)
        {
            labels[5].text = "999999...";
        }
        else
        {
            labels[5].text = userInfo.silver_count.ToString();
        }

        if (userInfo.gold_count > lv.max_gold_num)
        {
            labels[6].text = "999999...";
        }
        else
        {
            labels[6].text = userInfo.gold_count.ToString();
        }
    }

    /// <summary>
    /// 经验按钮的点击对应的动作
    /// </summary>
    private void OnIntensifyAction(GameObject sender)
    {
        // Needs at least one pick, then checks silver against selectedEquipsSilverCount and asks
        // first when Helper.CheckHasEquipByGrade(4, ...) is true, otherwise starting at once. Each
        // failing check shows a tip box.
        if (lastSelectedDataList.Count > 0)
        {
            //判断银币是否足够
            if (Helper.CheckResourceIsEnough(1, selectedEquipsSilverCount))
            {
                //如果装备里面有装备品阶大于等于紫装。那么就提示，继续强化还是进行更改
                bool exists = Helper.CheckHasEquipByGrade(4, lastSelectedDataList);
                if (exists)
                {
                    ISFSObject data = SFSObject.NewInstance();
                    data.PutUtfString("sure_btn_lbl_key", "Sure");
                    data.PutUtfString("cancel_btn_lbl_key", "Cancel");
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_39", data, BeginIntensify, null, 4);//强化中待选择的装备中有紫装
                }
                else
                {
                    BeginIntensify(null);
                }

            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27");//银币不足以来强化
            }
        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_38");//强化列表上没有待升级的伙伴
        }
    }

    private void BeginIntensify(ISFSObject dt)
    {
        // Sends the ids of the picked pieces with ue_id of the upgrade target; dt is unused and
        // only fits the callback signature.
        int[] ids = new int[lastSelectedDataList.Count];

        if (ids != null)
        {
            for (int i = 0; i < lastSelectedDataList.Count; i++)
            {
                ids[i] = lastSelectedDataList[i].id;
            }
        }

        ISFSObject data = SFSObject.NewInstance();
        data.PutInt("exp_id", 0);//道具id
        data.PutInt("exp_num", 0);//道具数量
        data.PutInt("exp_silver", 0);//要消耗的银币数量
        data.PutIntArray("ids", ids);
        data.PutInt("ue_id", beIntensifyEquip.id);//待升级伙伴对应的UserID
        NetworkManager.Instance.SendRequest(data, Comands.intensifyEquip, true, HandleIntensifyEquip);
    }

    private void HandleIntensifyEquip(ISFSObject dt)
    {
        // Applies the result: new silver balance, consumed pieces removed from the global list,
        // selection cleared.
        isMaxLevel = false;
        int silverCount = dt.GetInt("silver");
        GlobalData.userInfo.silver_count = silverCount;
        int[] sellIds = dt.GetIntArray("ids");
        if (sellIds != null)
        {
            for (int i = 0; i < sellIds.Length; i++)
            {
                Helper.DeleteUserEquipmentById(sellIds[i], GlobalData.userEquipmentList);
            }
        }
        lastSelectedDataList.Clear();

        //两个动画连续显示
        beforeIntensifyExp = beIntensifyEquip.exp;
        // The old level and exp are captured before the global entry takes finallv and finalexp,
        // since beIntensifyEquip may be that same object and the result panel needs the values
        // from before.
        beforeIntensifyLevel = beIntensifyEquip.level;
        bool islvUp = dt.GetBool("islvup");
        int plusExp = dt.GetInt("plusexp");
        int beIntensifyEquipId = dt.GetInt("id");
        UserEquipment tempUserEquipHero = Helper.GetUserEquipmentById(beIntensifyEquipId);
        if (tempUserEquipHero != null)
        {
            tempUserEquipHero.level = dt.GetInt("finallv");
            tempUserEquipHero.exp = dt.GetInt("finalexp");
            beIntensifyEquip = tempUserEquipHero;
        }
        // The reset reruns the exp-need calculation from the new level and exp and reloads
        // candidates without the consumed pieces.
        Initialize(true, isHorse, null, 0, beIntensifyEquip);
        //刷新顶部银币数量
        hbu.UpdateTopDisplay();
        // The result page is opened last so UpdateBeIntensifyEquip can fill it.
        resultPage = OpenPage(Tags.equipmentUpgradeResult, false).transform;
        UpdateBeIntensifyEquip(islvUp, plusExp);
    }

    private void UpdateBeIntensifyEquip(bool isLvUp, int plusExp)
    {
        Equipment equipment = beIntensifyEquip.equipment;
        Transform card = resultPage.Find("box/Card");
        UISprite cardIcon = card.Find("portrait").GetComponent<UISprite>();
        cardIcon.spriteName = equipment.icon;

        UISprite frame = card.Find("frame").GetComponent<UISprite>();
        frame.spriteName = "card_frame_" + equipment.star_level;

        Transform halo = resultPage.Find("box/EquipInfo");
        UILabel Ap = halo.Find("ap/Label_2").GetComponent<UILabel>();//强化前的攻

        UILabel Dp = halo.Find("dp/Label_2").GetComponent<UILabel>();//强化前的防
        int tmpAp_1 = 0;
        int tmpDp_1 = 0;
        int cur_level = beIntensifyEquip.level;
        // The level is set back to the old value just long enough for
        // Helper.GetUserEquipmentProperties to compute the old AP and DP, then restored.
        beIntensifyEquip.level = beforeIntensifyLevel;
        Helper.GetUserEquipmentProperties(ref tmpAp_1, ref tmpDp_1, beIntensifyEquip);
        beIntensifyEquip.level = cur_level;

        Ap.text = tmpAp_1.ToString();
        Dp.text = tmpDp_1.ToString();

        UILabel nameL = halo.Find("name/name_2").GetComponent<UILabel>();//强化前的名称
        nameL.text = equipment.name;

        UILabel levelL = halo.Find("lv/Label_2").GetComponent<UILabel>();//强化前的等级
        levelL.text = beforeIntensifyLevel.ToString();

        // The animation component receives the exp gained and the before and after level and exp
        // to play from.
        EquipIntensifyAnimation hia = (EquipIntensifyAnimation)card.GetComponent<EquipIntensifyAnimation>();
        hia.plusExp = plusExp;
        hia.beforeIntensifyLevel = beforeIntensifyLevel;
        hia.beforeIntensifyExp = beforeIntensifyExp;
        hia.beIntensifyHero = beIntensifyEquip;
        hia.finalLevel = beIntensifyEquip.level;

        UIEventListener.Get(resultPage.Find("Background").gameObject).onClick = OnCancelResultAction;
    }

    private bool CheckEquipIsSelect(UserEquipment h)
    {
        // Membership is tested with ==.
        bool isSelect = false;
        foreach (UserEquipment hd in lastSelectedDataList)
        {
            if (h == hd)
            {
                isSelect = true;
                break;
            }
        }
        return isSelect;
    }

    private void UpdateIntensifyBottomRegion()
    {
        intensifyBottomRegion.SetActive(true);
        // Recomputes totals from the current selection: exp through Helper.GetIntensifyExp and
        // silver from intensify_cost_silver keyed "star_level_level". They are stored in
        // selectedEquipsExps, which CanAddToIntensify reads, and in selectedEquipsSilverCount,
        // which OnIntensifyAction checks.
        int totalCount = lastSelectedDataList.Count;//选中的伙伴数量
        int totalExp = 0;//所有伙伴给的exp
        int totalSilver = 0;//所有的待升级的英雄消耗掉的银币
        EquipStarLevel dt = null;
        foreach (UserEquipment ue in lastSelectedDataList)
        {
            int tmp_exp = 0;
            tmp_exp = Helper.GetIntensifyExp(ue);
            totalExp += tmp_exp;

            dt = (EquipStarLevel)GlobalData.equipStarLevelList[ue.equipment.star_level + "_" + ue.level];
            int tmp_silver = 0;
            tmp_silver = dt.intensify_cost_silver;
            totalSilver += tmp_silver;
        }
        selectedEquipsExps = totalExp;
        selectedEquipsSilverCount = totalSilver;

        //赋值显示
        labels[7].text = totalCount.ToString();
        labels[8].text = totalSilver.ToString();
        labels[9].text = totalExp.ToString();

        //判断区域的button状态
        UpdateSelectAllButtonState(buttons[14]);
        // buttons[15], the upgrade button, is enabled once anything is picked.
        UpdateDetailButtonState(buttons[15], lastSelectedDataList != null && lastSelectedDataList.Count > 0);

    }
    #endregion
}
