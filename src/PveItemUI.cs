/*
 * Shows the stages of one principal, split into up to five sections, each with a head tab under
 * Card_uigrid, a row grid in uigrid and a panel in mGameObj at the same index. Initialize fills
 * mPvePlot, sets the tab states, then selects a section through OnLoadPveItem, which rebuilds that
 * section's rows: battle rows for stages whose show_id is nonzero and turn-plate rows otherwise.
 * Clicking a row button records the row name in m_BtnName and sends a fight or a server request.
 * The reply callbacks (CallBattle, UpdateCompleteCount, UpdateGuan, HandleBuyPveNum) find the row
 * again through m_index and m_BtnName, so both must still point at that row when the reply
 * arrives. Those callbacks update the Pve state in place, unlock the next row, section or
 * principal, and finish with the parameterless Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class PveItemUI : BaseUI
{
    /// <summary>
    /// Parent of the head tabs; Awake looks each tab up by its child name "0" to "4".
    /// </summary>
    public Transform Card_uigrid;
    /// <summary>
    /// One grid per section index; its child rows are named by their position in that section's
    /// stage list.
    /// </summary>
    public UIGrid[] uigrid;
    /// <summary>
    /// Per-section panel, shown and hidden together with the matching grid in OnLoadPveItem.
    /// </summary>
    public GameObject[] mGameObj;
    /// <summary>
    /// Principal currently shown; a different id passed to Initialize destroys every row so the
    /// rows are rebuilt from prefabs.
    /// </summary>
    public int m_principal_id;
    /// <summary>
    /// Sections of the current principal; entry i drives head tab mHead[i] and grid uigrid[i].
    /// </summary>
    private List<PvePlot> mPvePlot;
    /// <summary>
    /// Level read from the turn-plate reply and applied later in UpdateGuan, which may run only
    /// after the TurnPlate page calls back.
    /// </summary>
    private int mNewUserLv;
    /// <summary>
    /// Sized for five sections, matching the five head tabs that Awake loops over.
    /// </summary>
    UIItemAnimation[] mAnimation = new UIItemAnimation[5];
    /// <summary>
    /// Taken from Initialize's last argument, cleared while CallBattle updates rows and set again
    /// at its end; here it is only read by a log line.
    /// </summary>
    public bool IsMoveBool = false;
    public Transform[] mHead = new Transform[5];
    /// <summary>
    /// "Pre" child of each head tab, used by TabBtn as the selected-tab marker.
    /// </summary>
    public Transform[] mHead_pre = new Transform[5];
    public UITexture[] mTexture;
    /// <summary>
    /// Scroll view per section, used by UpdateGuan to bring the newly unlocked row into view.
    /// </summary>
    public UIScrollView[] mDraggablePanel;
    /// <summary>
    /// Time of the last accepted turn-plate click, used for the 0.2 second click guard.
    /// </summary>
    float mTime;
    /// <summary>
    /// Selected section index, or -1 when none is selected.
    /// </summary>
    public int m_index;
    /// <summary>
    /// Row name of the last clicked battle or turn-plate button, equal to the stage's position in
    /// its section.
    /// </summary>
    public string m_BtnName;


    /// <summary>
    /// Runs the parameterless Initialize each time the page is enabled.
    /// </summary>
    public void OnEnable()
    {
        Initialize();
    }
    /// <summary>
    /// Makes sure all five head tabs exist, binds their clicks and adds one row animation per grid.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < mTexture.Length; i++)
        {
            mTexture[i].IsDestroy = false;
        }
        for (int i = 0; i < mHead.Length; ++i)
        {
            // A missing tab is created from the prefab and named by its index, spaced 129 units
            // apart, so tab 3 sits at x = 387.
            mHead[i] = Card_uigrid.Find(i + string.Empty);
            if (mHead[i] == null)
            {
                mHead[i] = (Instantiate(Resources.Load("Battle/Prefabs/UI/Hero_Item/GuanQia_New")) as GameObject).transform;
                mHead[i].name = i + string.Empty;
                mHead[i].transform.parent = Card_uigrid;
                mHead[i].transform.localPosition = new Vector3(129 * i, 9.3f, 0);
                mHead[i].transform.localScale = Vector3.one;
                mHead[i].gameObject.SetActive(true);
            }
            mHead_pre[i] = mHead[i].Find("Pre");
            // OnLoadPveItem parses the tab's name back into a section index, so tab names must
            // stay numeric.
            UIEventListener.Get(mHead[i].gameObject).onClick = OnLoadPveItem;

            if (mAnimation[i] == null)
            {
                mAnimation[i] = uigrid[i].gameObject.AddComponent<UIItemAnimation>();
                mAnimation[i].isBool = true;
                mAnimation[i].forward = false;
                mAnimation[i].interval = 0.1f;
                mAnimation[i].duration = 0.2f;
            }
        }
        // Starting at -1 keeps the first OnLoadPveItem from hiding a previous section that does
        // not exist.
        m_index = -1;
        Debug.Log(m_index);
    }

    /// <summary>
    /// Loads a principal's sections and selects section index, which must be below five and below
    /// PvePlot.Count because rows are built from mPvePlot[index]. Example: with m_index 2,
    /// Initialize(id, 2, list) resets m_index to -1, so OnLoadPveItem does not return early and
    /// rebuilds grid 2.
    /// </summary>
    public void Initialize(int principal_id,int index,List<PvePlot> PvePlot,bool isbool=false)
    {
        // Reselecting the current section would hit the early return in OnLoadPveItem, so the
        // selection is cleared to force a rebuild.
        if (m_index==index)
        {
            m_index = -1;
        }
        IsMoveBool = isbool;
        mPvePlot = PvePlot;
        Debug.Log("m_principal_id"+m_principal_id+"index"+index);
        if (m_principal_id != principal_id)
        {
            for (int i = 0; i < 5; i++)
            {
                // DestroyImmediate removes the child at once, so childCount drops on each pass; a
                // deferred destroy would leave the count unchanged and the loop would never end.
                while (uigrid[i].transform.childCount > 0)
                {
                    DestroyImmediate(uigrid[i].transform.GetChild(0).gameObject);
                }
            }
        }
        m_principal_id = principal_id;
        base.Initialize();
        UpdateHead();
        OnLoadPveItem(mHead[index].gameObject);
        isRefresh = false;
    }
    /// <summary>
    /// Shows one tab per existing section and hides the rest. A section is unlocked when its
    /// principal is below the user's max principal, or equal to it with a section id at most the
    /// max section. Example: max principal 3 and max section 12 unlock principal 3 section 12 but
    /// not section 13.
    /// </summary>
    public void UpdateHead()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < mPvePlot.Count)
            {
                mHead[i].gameObject.SetActive(true);
                if (mPvePlot[i].pve_principal_id < GlobalData.userInfo.max_pve_principal_id || (mPvePlot[i].pve_principal_id == GlobalData.userInfo.max_pve_principal_id && mPvePlot[i].pve_section_id <= GlobalData.userInfo.max_pve_section_id))
                {
                    PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[i].gameObject, i, true);
                }
                else
                {
                    PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[i].gameObject, i, false);
                }
            }
            else
            {
                mHead[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Switches to the section named by the clicked tab. The new grid, marker and panel are shown
    /// and its rows rebuilt before the old section is hidden, and clicking the section already
    /// selected does nothing.
    /// </summary>
    protected void OnLoadPveItem(GameObject sender)
    {
        Debug.Log("m_index"+m_index+",,,,newindex"+sender.name);
        // int.Parse throws when the tab name is not a number.
        int index = int.Parse(sender.name);
        if (m_index == index)
        {
            return;
        }
        uigrid[index].gameObject.SetActive(true);
        TabBtn(true, index);
        mGameObj[index].gameObject.SetActive(true);

        UpdateGuanKaItem(index);

        if (m_index != -1)
        {
            TabBtn(false, m_index);
            uigrid[m_index].gameObject.SetActive(false);
            mGameObj[m_index].gameObject.SetActive(false);
        }

        m_index = index;
    }
    /// <summary>
    /// Shows or hides the selected marker of one tab; index -1 means no tab and is ignored.
    /// </summary>
    private void TabBtn(bool isbool, int index)
    {
        if (index != -1)
        {
            if (isbool)
            {
                mHead_pre[index].gameObject.SetActive(true);
            }
            else
            {
                mHead_pre[index].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes this page and reopens the previous one.
    /// </summary>
    protected void OnClickBack(GameObject sender)
    {
        Debug.Log(sender.name);

        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage(true);
    }
 
    /// <summary>
    /// Builds or refreshes every row of a section: stages with a nonzero show_id get a battle row,
    /// the rest a turn-plate row. Rows named beyond the stage count are left as they are.
    /// </summary>
    public void UpdateGuanKaItem(int index)
    {
        PvePlot temList = mPvePlot[index];
        for (int i = 0; i < temList.List.Count; i++)
        {
            if (temList.List[i].show_id != 0)
            {
                GetPve_item_1(index, temList.List[i], i);
            }
            else
            {
                GetPve_item_2(index, temList.List[i], i);
            }
        }
        Debug.Log("Animation" + IsMoveBool);
    }
    /// <summary>
    /// Builds or reuses battle row i of section index, placed at y = -365 * i, so row 2 sits at
    /// -730. Its button carries the Pve and sends clicks to OnBattle.
    /// </summary>
    private void GetPve_item_1(int index,Pve data,int i)
    {
        Transform lsit = uigrid[index].transform.Find(i + string.Empty);
        // The stage's id is overwritten with its row position; OnBattle copies it into m_BtnName
        // so callbacks can find this row by name.
        data.id = i;
        GameObject aa = null;
        if (lsit == null)
        {
            aa = Instantiate(Resources.Load("Prefabs/UI/item/pve_item_1")) as GameObject;

        }
        else
        {
            aa = lsit.gameObject;
        }
        aa.name = i+string.Empty;
        aa.transform.parent = uigrid[index].transform;
        aa.transform.localPosition = new Vector3(0, -365 * i, 0);
        aa.transform.localScale = Vector3.one;
        aa.SetActive(true);

        
        UILabel label = aa.transform.Find("title/Label_2").GetComponent<UILabel>();
        label.text = data.pve_item_name;

        UILabel label_1 = aa.transform.Find("requirement/requirement_1/Label").GetComponent<UILabel>();
        label_1.text = data.cost_wheat_count + string.Empty;//情报:消耗量
        Transform Text_Time = aa.transform.Find("time");//剩余次数
        UILabel Label_1 = Text_Time.transform.Find("Label_1").GetComponent<UILabel>();
        Label_1.text = string.Empty + data.user_pve.remain_attack_count;
        // The remaining-attack count is visible only once the stage's state is 2.
        if (data.user_pve.state == 2)
        {
            Text_Time.gameObject.SetActive(true);
        }
        else
        {
            Text_Time.gameObject.SetActive(false);
        }

        UILabel label_2 = aa.transform.Find("award/award_1/Label").GetComponent<UILabel>();//银币
        label_2.text = data.reward_silver + string.Empty;

        UILabel label_3 = aa.transform.Find("award/award_2/Label").GetComponent<UILabel>();//经验：
        label_3.text = data.reward_exp + string.Empty;

        UILabel label_24 = aa.transform.Find("guanqia_intro/Label").GetComponent<UILabel>();//简介：
        label_24.text = data.pve_item_desc;

        Debug.Log(data.show_id);
        int show_type = data.show_type;
        Transform Text_A = aa.transform.Find("A");
        Transform Text_D = aa.transform.Find("D");
        // Both branches show def_value; is_def only chooses whether the D or the A holder shows
        // it.
        if (data.is_def == 1)
        {
            UILabel tuijian = Text_D.Find("tuijian").GetComponent<UILabel>();
            tuijian.text = data.def_value + string.Empty;
            Text_A.gameObject.SetActive(false);
            Text_D.gameObject.SetActive(true);
        }
        else
        {
            UILabel tuijian = Text_A.Find("tuijian").GetComponent<UILabel>();
            tuijian.text = data.def_value + string.Empty;
            Text_A.gameObject.SetActive(true);
            Text_D.gameObject.SetActive(false);
        }

        Transform Icon = aa.transform.Find("Icon");
        Helper.UpdateIcon(Icon.gameObject, show_type, data.show_id);//单个个图标

        UIButton Button_fight = aa.transform.Find("Button_fight").GetComponent<UIButton>();
        Button_fight.Data = data;
        UIEventListener.Get(Button_fight.gameObject).onClick = OnBattle;
        SetGuandiBtn(data, Button_fight);
    }
    /// <summary>
    /// Fills a reward cell for a hero (type 0), item (type 1) or equipment (type 2) by looking id
    /// up in the matching global table. Only the holder child at the type's position stays active.
    /// Any other type hides all three holders, leaves the name empty and shows the stars holder
    /// with no star on.
    /// </summary>
    public static void SetItemInfo(int id, int type, Transform iteminfo)
    {
        int star = 0;
        string name = string.Empty;
        Transform[] Hero = { iteminfo.transform.Find("Hero"), iteminfo.transform.Find("Item"), iteminfo.transform.Find("Equip") };
        for (int i = 0; i < 3; i++)
        {
            if (i == type)
            {
                Hero[i].gameObject.SetActive(true);
            }
            else
            {
                Hero[i].gameObject.SetActive(false);
            }
        }
        if (type == 0)
        {
            CsvData data = (CsvData)GlobalData.csvTable[id.ToString()];
            UISprite wuxin = Hero[type].transform.Find("five_element").GetComponent<UISprite>();
            wuxin.spriteName = "five_element_" + RestrainUI.RestrainType(data.five_element);

            UISprite kuang = Hero[type].transform.Find("kuang").GetComponent<UISprite>();
            kuang.spriteName = "card_frame_" + data.grade;

            UISprite icon = Hero[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = data.portrait;
            name = data.name;
            star = data.grade;
        }
        else if (type == 1)
        {
            Item _item = (Item)GlobalData.ItemList[id.ToString()];
            UISprite icon = Hero[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = _item.icon;
            name = _item.name;

        }
        else if (type == 2)
        {
            Equipment csevData = (Equipment)GlobalData.equipmentList[id.ToString()];
            UISprite kuang = Hero[type].transform.Find("kuang").GetComponent<UISprite>();
            kuang.spriteName = "card_frame_" + csevData.star_level;

            UISprite icon = Hero[type].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = csevData.icon;
            star = csevData.star_level;
            name = csevData.name;
        }

        Transform Name = iteminfo.transform.Find("name");
        if (Name != null)
        {
            Name.GetComponent<UILabel>().text = name;
        }

        // Stars 1 to 5 are shown up to the grade or star level, so a value of 3 shows star_1 to
        // star_3; items (type 1) hide the stars holder.
        Transform stars = iteminfo.transform.Find("stars");
        if (type != 1)
        {
            stars.gameObject.SetActive(true);
            for (int i = 1; i < 6; i++)
            {
                UISprite gx_star = stars.Find("star_" + i).GetComponent<UISprite>();
                if (i <= star)
                {

                    gx_star.gameObject.SetActive(true);
                }
                else
                {
                    gx_star.gameObject.SetActive(false);

                }
            }

        }
        else
        {
            stars.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Battle button handler. It checks in order: not enough wheat opens the lack-of-food page, no
    /// remaining attacks offers a paid refill through BuyNum, and otherwise the Pve fight starts
    /// with CallBattle as its result callback.
    /// </summary>
    private void OnBattle(GameObject sender)
    {
        UIButton btn = sender.GetComponent<UIButton>();
        Pve p = (Pve)btn.Data;
        m_BtnName = p.id + string.Empty;
        Debug.Log(m_BtnName + "id" + PveMainPage.GetPveKey(p) + "num" + p.user_pve.remain_attack_count);
        if (GlobalData.userInfo.wheat_count < p.cost_wheat_count)
        {
            LackOfFoodUI grain = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            grain.Initialize(1, false);
        }
        else if (p.user_pve.remain_attack_count <= 0)
        {
            ISFSObject dt = new SFSObject();
            dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
            dt.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_14"));
            dt.PutUtfString("icon", Helper.GetLocalizationValue("money_hire_gold"));
            // The refill price shown is the stage's free_count_cost_gold value.
            dt.PutUtfString("num", p.free_count_cost_gold.ToString());
            SmallUI.Instance.PopUpTipBox(dt, p, BuyNum,null,2);
        }
        else
        {
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.Pve, btn.Data, CallBattle);
        }
    }
    /// <summary>
    /// Asks the server to buy more attacks for the stage passed in as obj; HandleBuyPveNum handles
    /// the reply and finds the row through m_BtnName.
    /// </summary>
    public void BuyNum(object obj)
    {
        Debug.Log("BuyPveNum");
        ISFSObject dt = new SFSObject();
        dt.PutUtfString("pve_uid", PveMainPage.GetPveKey((Pve)obj));
        NetworkManager.Instance.SendRequest(dt, "buy_pve_num", true, HandleBuyPveNum);
    }
    /// <summary>
    /// Fight result callback; obj is an int result. It first refreshes the fought row's remaining
    /// count. On result 1 it may reset the section, unlock the next section or principal, and check
    /// the mission tip. On other results it may start the defence battle guide.
    /// </summary>
    public void CallBattle(object obj)
    {
        int m_result = (int)obj;
        Debug.Log("m_BtnNamem_BtnName" + m_BtnName);
        Transform lsit = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
        IsMoveBool = false;
        UIButton Button_fight = lsit.transform.Find("Button_fight").GetComponent<UIButton>();
        Pve pve = (Pve)Button_fight.Data;
        Transform Text_Time = lsit.transform.Find("time");
        UILabel Label_1 = Text_Time.transform.Find("Label_1").GetComponent<UILabel>();
        Label_1.text = string.Empty + pve.user_pve.remain_attack_count;
        if (pve.user_pve.state == 2)
        {
            Text_Time.gameObject.SetActive(true);
        }
        else
        {
            Text_Time.gameObject.SetActive(false);
        }
        if (m_result == 1)
        {
            // 如果当前挑战章节完成了，准备开启下一个章节的数据
            int index = mPvePlot[m_index].List.FindIndex(p => { return p.user_pve.state != 2 && p.pve_item_id != pve.pve_item_id; });
            Debug.Log(index);
            bool IsCheapUnLock = index == -1 ? true : false;
            if (IsCheapUnLock)
            {
                for (int i = 0; i < mPvePlot[m_index].List.Count; i++)
                {
                    if (mPvePlot[m_index].List[i].pve_item_id != pve.pve_item_id && IsCheapUnLock && mPvePlot[m_index].List[i].show_id == 0)
                    {
                        Transform lists = uigrid[m_index].transform.Find(i + string.Empty);//单个章节信息
                        UIButton Button = lists.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮

                        Pve mPve = (Pve)Button.Data;
                        // Row 0 becomes playable (state 1), the other turn-plate rows locked
                        // (state 0), and all their counts restart at zero.
                        mPve.user_pve.state = i == 0 ? 1 : 0;
                        mPve.user_pve.turnplate_times = 0;
                        UILabel Label = lists.transform.Find("time/Label_1").GetComponent<UILabel>();//翻牌次数
                        Label.text = Helper.GetLocalizationValue("complete_count") + ":" + mPve.user_pve.turnplate_times + "/" + mPve.turnplate_need_times;

                        SetTurnPlateBtn(mPve, Button);
                    }
                }
            }
            SetGuandiBtn(pve, Button_fight);
            // Example: with m_index 2 and five sections, section 3 is checked next; if it has the
            // max principal id and a section id above max_pve_section_id, that max is raised by
            // one and section 3 is unlocked and selected.
            int nextIndex = m_index + 1;
            if (nextIndex < mPvePlot.Count)
            {
                PvePlot nextplot = mPvePlot[nextIndex];
                Debug.Log("pve_section_id" + nextplot.pve_section_id + "pve_section_id" + GlobalData.userInfo.max_pve_section_id);
                Debug.Log("pve_principal_id" + nextplot.pve_principal_id + "pve_principal_id" + GlobalData.userInfo.max_pve_principal_id);
                if (GlobalData.userInfo.max_pve_principal_id == nextplot.pve_principal_id && nextplot.pve_section_id > GlobalData.userInfo.max_pve_section_id)
                {
                    GlobalData.userInfo.max_pve_section_id++;
                    if (nextplot.List.Count > 0)
                    {
                        nextplot.List[0].user_pve.state = 1;
                        PveMainPage.SetHeadState(mPvePlot, Card_uigrid, mHead[nextIndex].gameObject, nextIndex, true);
                        Transform list_2 = uigrid[nextIndex].transform.Find("0");
                        if (list_2 != null)
                        {
                            UIButton Button = list_2.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
                            Pve mPve = (Pve)Button.Data;
                            mPve.user_pve.state = 1;
                            mPve.user_pve.turnplate_times = 0;
                            SetTurnPlateBtn(mPve, Button);
                            Debug.Log("STRART");
                        }
                        // Moves the view to the newly unlocked section; this changes m_index.
                        OnLoadPveItem(mHead[nextIndex].gameObject);
                    }
                }
            }
            else if (pve.pve_principal_id == GlobalData.userInfo.max_pve_principal_id)
            {
                GlobalData.userInfo.max_pve_principal_id++;
                // Principal ids are used as 1-based positions in GetPveList, so max principal 4
                // reads entry 3; the bounds and empty checks guard those reads.
                if (GlobalData.userInfo.max_pve_principal_id - 1 < PveMainPage.GetPveList.Count && PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot.Count > 0)
                {
                    GlobalData.userInfo.max_pve_section_id = PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].pve_section_id;
                    if (PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].List.Count > 0)
                    {
                        PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot[0].List[0].user_pve.state = 1;
                        // The new principal id differs from m_principal_id, so all rows are
                        // destroyed and section 0 of the new principal is built and selected.
                        Initialize(GlobalData.userInfo.max_pve_principal_id, 0, PveMainPage.GetPveList[GlobalData.userInfo.max_pve_principal_id - 1].mPvePlot);
                    }
                }
            }

            // Mission 17 not yet collected together with a cleared stage of principal 1 section 5
            // pops a tip whose action opens the mission page.
            UserMission misson = GlobalData.userMissionList.Find(p => { return p.mission_id == 17 && p.is_get == 0; });
            if (misson != null && pve.pve_principal_id == 1 && pve.pve_section_id == 5)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_65", null, OnTaskAction);
            }
            }
        else
        {
            // Non-1 result: the defence battle guide starts only for an is_def stage, when the
            // level-up page is absent or inactive, tutorial step 8 is reached and this guide type
            // is not already set.
            LevelUpPage mLevel = (LevelUpPage)(BaseUI.cachedtagUITable[Tags.levelUp]);
            if (pve.is_def == 1)
            {
                if ((mLevel == null || !mLevel.gameObject.activeInHierarchy))
                {
                    if (NewGuideMain.Instance.Complete_tutorial == 8 && NewGuideMain.Instance.mType != NewGuideMain.Type.DbattleGuide)
                    {
                        NewGuideMain.Instance.Isbool = true;
                        NewGuideMain.Instance.IsGuideIng = true;
                        NewGuideMain.Instance.mType = NewGuideMain.Type.DbattleGuide;
                        int a = m_index + 1;
                        // The path uses the 1-based section number, so m_index 0 and row 3 give
                        // "Panel_contents/PveItemUI/centre/1/uigrid1/3/D/obj".
                        string tuin = "Panel_contents/PveItemUI/centre/" + a + "/uigrid" + a + "/" + m_BtnName + "/D/obj";
                        Debug.Log(tuin);
                        NewGuideMain.Instance.gameObject.GetComponent<DbattleGuide>().Init(tuin);
                    }
                }
            }
        }
        Initialize();
        IsMoveBool = true;
    }
    /// <summary>
    /// Opens the mission page from the tip box action and initializes it.
    /// </summary>
    private void OnTaskAction(ISFSObject dt)
    {
        BaseUI missionPage = OpenFunctionPage(Tags.missionPage);
        missionPage.Initialize();
    }
    /// <summary>
    /// Sets the battle button look from the stage state: 0 is grey and disabled, 1 and 2 are normal
    /// and enabled with the zhixing marker; other states leave the button unchanged.
    /// </summary>
    private void SetGuandiBtn(Pve csv,UIButton Button_fight)
    {
        Transform Nor = Button_fight.transform.Find("Nor");
        Transform Gray = Button_fight.transform.Find("Gray");
        Transform zhixing = Button_fight.transform.Find("zhixing");
        UILabel Label = null;
        if (csv.user_pve.state == 0)
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(false);
            Button_fight.isEnabled = false;
        }
        else if (csv.user_pve.state == 1)
        {
            string start = Helper.GetLocalizationValue("perform");
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(true);
            Button_fight.isEnabled = true;
        }
        else if (csv.user_pve.state == 2)
        {
           string start = Helper.GetLocalizationValue("perform");
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("challenge");
            zhixing.gameObject.SetActive(true);
            Button_fight.isEnabled = true;
        }
    }
    /// <summary>
    /// Builds or reuses turn-plate row i of section index at y = -365 * i. The title shows the
    /// 1-based stage number and the name label is hidden. The count reads "times/need", and clicks
    /// go to OnTurnPlate.
    /// </summary>
    private void GetPve_item_2(int index, Pve csv, int i)
    {
        Transform lsit = uigrid[index].transform.Find(i + string.Empty);
        csv.id = i;
        GameObject aa = null;
        if (lsit == null)
        {
            aa = Instantiate(Resources.Load("Prefabs/UI/item/pve_item_2")) as GameObject;
        }
        else
        {
            aa = lsit.gameObject;
        }
        aa.name = i + string.Empty;
        aa.transform.parent = uigrid[index].transform;
        aa.transform.localPosition = new Vector3(0, -365 * i, 0);
        aa.transform.localScale = Vector3.one;
        aa.SetActive(true);
        
        UILabel Label = aa.transform.Find("title/Label_1").GetComponent<UILabel>();
 
        Label.text = string.Format(Helper.GetLocalizationValue("pve_item"), Helper.NumToString(i + 1));
        UILabel Label1 = aa.transform.Find("title/Label_2").GetComponent<UILabel>();
        Label1.text = csv.pve_item_name;
        Label1.gameObject.SetActive(false);
        UILabel requirement_1 = aa.transform.Find("requirement/requirement_1/Label").GetComponent<UILabel>();
        requirement_1.text = csv.cost_wheat_count + string.Empty;//情报:消耗量
        UILabel time_1 = aa.transform.Find("time/Label_1").GetComponent<UILabel>();
        time_1.text = Helper.GetLocalizationValue("complete_count") + ":" + csv.user_pve.turnplate_times + "/" + csv.turnplate_need_times; ;//翻牌次数:
        UILabel award_1 = aa.transform.Find("award/requirement_1/Label").GetComponent<UILabel>();//银币

        award_1.text = csv.reward_silver + string.Empty;
        UILabel award_2 = aa.transform.Find("award/requirement_2/Label").GetComponent<UILabel>();//经验： 

        award_2.text = csv.reward_exp + string.Empty;

        UILabel label_24 = aa.transform.Find("guanqia_intro/Label").GetComponent<UILabel>();//简介：
        label_24.text = csv.pve_item_desc;

        UIButton Button_fight = aa.transform.Find("Button_fight").GetComponent<UIButton>();
        Button_fight.Data = csv;
        UIEventListener.Get(Button_fight.gameObject).onClick = OnTurnPlate;
        SetTurnPlateBtn(csv,Button_fight);
    }
    /// <summary>
    /// Sets the turn-plate button look: state 0 is grey and disabled, 1 is normal and enabled, 2 is
    /// grey and disabled with the complete label. Unlike the battle button, a finished stage cannot
    /// be clicked again.
    /// </summary>
    public void SetTurnPlateBtn(Pve csv, UIButton Button_fight)
    {
        Transform Nor = Button_fight.transform.Find("Nor");
        Transform Gray = Button_fight.transform.Find("Gray");
        Transform zhixing = Button_fight.transform.Find("zhixing");
        UILabel Label = null;
        if (csv.user_pve.state == 0)
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("perform");
            zhixing.gameObject.gameObject.SetActive(false);
            Button_fight.isEnabled = false;
        }
        else if (csv.user_pve.state == 1)
        {
            Nor.gameObject.SetActive(true);
            Gray.gameObject.SetActive(false);
            Label = Nor.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("perform");
            zhixing.gameObject.gameObject.SetActive(true);
            Button_fight.isEnabled = true;
        }
        else if (csv.user_pve.state == 2)
        {
            Nor.gameObject.SetActive(false);
            Gray.gameObject.SetActive(true);
            Label = Gray.Find("Label").GetComponent<UILabel>();
            Label.text = Helper.GetLocalizationValue("complete");
            zhixing.gameObject.gameObject.SetActive(false);
            Button_fight.isEnabled = false;
        }
    }

    /// <summary>
    /// Attaches each server UserPve to the stage with the same principal, section and item ids
    /// across every principal; when several entries match, the last one wins. If this page is the
    /// last page, it rebuilds the current section, since passing m_index to Initialize forces the
    /// reselect.
    /// </summary>
    public void UpdatePveData(List<UserPve> userPveList)
    {
        foreach (PveData data in PveMainPage.GetPveList)
        {
            foreach (PvePlot dt in data.mPvePlot)
            {
                foreach (Pve p in dt.List)
                {
                    foreach (UserPve userPve in userPveList)
                    {
                        if (p.pve_principal_id == userPve.pve_principal_id && p.pve_section_id == userPve.pve_section_id && p.pve_item_id == userPve.pve_item_id)
                        {
                            p.user_pve = userPve;
                        }
                    }
                }
            }
        }
        if (GetLastPageTag() == Tags.pveItemUI)
        {
            Initialize(m_principal_id,m_index,mPvePlot, true);
        }
    }
    /// <summary>
    /// Turn-plate button handler. Clicks less than 0.2 seconds after the last accepted one are
    /// ignored, so clicks at 10.00 and 10.15 send once and one at 10.25 sends again. The reply goes
    /// to UpdateCompleteCount.
    /// </summary>
    public void OnTurnPlate(GameObject obj)
    {
        if (Time.time - mTime < 0.2f)
        {
            return;
        }
        // The click time is stored before the isfull check, so a click stopped by that check still
        // starts the 0.2 second guard.
        mTime = Time.time;
        if (Helper.isfull())
        {
            return;
        }
        UIButton btn = obj.GetComponent<UIButton>();
        //传参数给服务器
        Pve p = (Pve)btn.Data;
        m_BtnName = p.id + string.Empty;
        ISFSObject dt = new SFSObject();
        dt.PutUtfString("pve_uid", PveMainPage.GetPveKey(p));
        NetworkManager.Instance.SendRequest(dt, Comands.Turnplate, true, UpdateCompleteCount);
    }

    /// <summary>
    /// Handles the turn-plate reply by sync_error; newUserLv is stored whatever the code. 0 counts
    /// one turn and opens the TurnPlate page with UpdateGuan as callback. 4 shows a tip that
    /// reloads the data through UpdatePve. 5 marks the stage as fully turned. 6 refreshes wheat and
    /// opens the lack-of-food page. Other codes do nothing.
    /// </summary>
    public void UpdateCompleteCount(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        mNewUserLv = dt.GetInt("newUserLv");
        Debug.Log(sync_error);
        if (sync_error == 0)
        {
            int result = dt.GetInt("result");
            int resultValue = dt.GetInt("resultValue");
            Debug.Log(m_BtnName);
            Transform lsit = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            Debug.Log(lsit.name);
            UIButton Button_fight = lsit.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
            Pve mPve = (Pve)Button_fight.Data;
            // The count rises by one but never past the need, so with need 3 a count of 1 becomes
            // 2 and a count of 3 stays 3.
            mPve.user_pve.turnplate_times = mPve.user_pve.turnplate_times >= mPve.turnplate_need_times ? mPve.turnplate_need_times : mPve.user_pve.turnplate_times + 1;
            Debug.Log("csv.turnplate_need_times" + mPve.turnplate_need_times + "csv.user_pve.turnplate_times" + mPve.user_pve.turnplate_times);
            // Wheat is deducted locally by the stage cost rather than read from the reply.
            GlobalData.userInfo.wheat_count -= mPve.cost_wheat_count;
            // The TurnPlate page is opened only when it is not already the last page, so a second
            // reply does not open it twice.
            if (GetLastPageTag() != Tags.TurnPlateUI)
            {
                TurnPlate mTurn = (TurnPlate)OpenPage(Tags.TurnPlateUI, true);
                mTurn.OpenTurnPlate(dt, Button_fight.Data, UpdateGuan);
            }
        }
        else if (sync_error == 4)
        {
            ISFSObject disCoect = new SFSObject();
            disCoect.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            disCoect.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_60"));
            SmallUI.Instance.PopUpTipBox(disCoect, dt, UpdatePve,null,1);
        }
        else if (sync_error == 5)
        {
            Debug.Log(m_BtnName);
            Transform lsit = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            Debug.Log(lsit.name);
            UIButton Button_fight = lsit.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
            Pve mPve = (Pve)Button_fight.Data;
            // Code 5 sets the count straight to the need, so UpdateGuan finishes the stage and
            // unlocks the next row.
            mPve.user_pve.turnplate_times = mPve.turnplate_need_times;
            UpdateGuan(mPve);
        }
        else if (sync_error == 6)
        {
            if (dt.ContainsKey("wheat_count"))
            {
                GlobalData.userInfo.wheat_count = dt.GetInt("wheat_count");
                UIManager.Instance.userinfoUI.UpdateWheat();
            }
            LackOfFoodUI grain = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI, true);
            grain.Initialize(1, false);

        }

    }
    /// <summary>
    /// Reload after a sync error; it acts only when the reply carries a userpve list. The principal
    /// and index are saved, then set to -1 so Initialize both destroys the rows and reselects the
    /// section after the list is merged into GlobalData.userPveList.
    /// </summary>
    void UpdatePve(object obj)
    {
        ISFSObject dt = (ISFSObject)obj;
        if (dt.ContainsKey("userpve"))
        {
            int m_IdOne = 0;
            m_IdOne = m_principal_id;
            m_principal_id = -1;
            int m_IdTow = 0;
            m_IdTow = m_index;
            m_index = -1;
            Helper.UpdateList<UserPve>(dt, "userpve", GlobalData.userPveList);
            Initialize(m_IdOne, m_IdTow, mPvePlot);
        }
    }
    /// <summary>
    /// Turn-plate completion callback for the row named by m_BtnName in the selected section. It
    /// applies the stored level, refreshes the count label and, once the count reaches the need,
    /// sets state 2 and unlocks the next row.
    /// </summary>
    void UpdateGuan(object obj)
    {
        Transform lsit = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
        UIButton Button_fight = lsit.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
        Pve csv = (Pve)Button_fight.Data;
        Debug.Log("level" + GlobalData.userInfo.level + "newUserLv" + mNewUserLv);
        ControlFight.mControlFight.SetLevel(mNewUserLv, null);
        UILabel Label = lsit.transform.Find("time/Label_1").GetComponent<UILabel>();//翻牌次数
        Label.text = Helper.GetLocalizationValue("complete_count") + ":" + csv.user_pve.turnplate_times + "/" + csv.turnplate_need_times;
      

        if (csv.user_pve.turnplate_times >= csv.turnplate_need_times)
        {
            csv.user_pve.state = 2;
            Debug.Log("m_BtnName" + m_BtnName + "," + Button_fight.name);
            SetTurnPlateBtn(csv, Button_fight);
            // The next row is the one named one higher; the childCount check stops at the grid's
            // last row.
            int Id = int.Parse(m_BtnName) + 1;
            if (Id < uigrid[m_index].transform.childCount)
            {
                Transform list = uigrid[m_index].transform.Find(Id + string.Empty);
                UIButton Button_fights = list.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
                Pve mPve = (Pve)Button_fights.Data;
                // Only a locked next row is opened. A battle row gets one remaining attack with
                // its count holder hidden; a turn-plate row starts from zero turns.
                if (mPve.user_pve.state == 0)
                {
                    mPve.user_pve.state = 1;
                    mPve.user_pve.turnplate_times = 0;
                    if (mPve.show_id != 0)
                    {
                        mPve.user_pve.remain_attack_count = 1;
                        SetGuandiBtn(mPve, Button_fights);
                        Transform Text_Time = list.transform.Find("time");//剩余次数
                        UILabel Label_1 = Text_Time.transform.Find("Label_1").GetComponent<UILabel>();

                        Label_1.text = string.Empty + mPve.user_pve.remain_attack_count;
                        Text_Time.gameObject.SetActive(false);
                    }
                    else
                    {
                        SetTurnPlateBtn(mPve, Button_fights);
                    }
                }
                // Scrolls the section's view so the unlocked row is visible.
                mDraggablePanel[m_index].ScrollToItem(uigrid[m_index], Id, 12);
            }
        }
        Initialize();
    }
    /// <summary>
    /// Handles the attack purchase reply. 2 shows a tip; 0 and 5 update the row; any other code
    /// shows a generic tip.
    /// </summary>
    private void HandleBuyPveNum(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_message_13");
        }
        else if (sync_error == 0 ||sync_error==5)
        {
            Transform lsit = uigrid[m_index].transform.Find(m_BtnName + string.Empty);
            UIButton Button_fight = lsit.transform.Find("Button_fight").GetComponent<UIButton>();//每一个翻牌中挑战按钮
            Pve p = (Pve)Button_fight.Data;
            // A count in the reply replaces the local one; without it, code 0 adds 5 locally, e.g.
            // 0 becomes 5, and code 5 keeps the old count.
            if (dt.ContainsKey("remain_attack_count"))
            {
                p.user_pve.remain_attack_count = dt.GetInt("remain_attack_count");
            }
            else if (sync_error == 0)
            {
                p.user_pve.remain_attack_count += 5;
            }
            if (sync_error == 5)
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_sx"));
            }
            Debug.Log(m_BtnName + "id" + PveMainPage.GetPveKey(p) + "num" + p.user_pve.remain_attack_count);
           
            Transform Text_Time = lsit.transform.Find("time");//剩余次数
            UILabel Label_1 = Text_Time.transform.Find("Label_1").GetComponent<UILabel>();
            Label_1.text = string.Empty + p.user_pve.remain_attack_count;
            Text_Time.gameObject.SetActive(true);
            // The user info is rebuilt from the reply, but wheat and shiqi keep their local values
            // across the replacement.
            if (dt.ContainsKey("userinfo"))
            {
                int wheat_count = GlobalData.userInfo.wheat_count;
                int shiqi_count = GlobalData.userInfo.shiqi_count;
                ISFSObject data = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(data);
                GlobalData.userInfo.wheat_count = wheat_count;
                GlobalData.userInfo.shiqi_count = shiqi_count;
            }

            Initialize();
        }
        else if (sync_error != 5)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_message_8");
        }
    }
}
