/*
 * Drives a two-part picker: a centered strip of level-1 skills on top and, below it, a wrapped
 * grid of the player's heroes that carry the centered skill, four per row. Initialize chooses the
 * mode, then UpdateSkillSelectionPage rebuilds the strip. Centering a skill calls
 * OnSelectSkillNameAction, which fills the grid through Display, GetHeroData and OnInitializeItem.
 * A level selector narrows the grid to one skill level, and tapping a hero sets lastSelectedHero,
 * which enables the action button. In AddInheritHero mode, GetHeroData also drops heroes that
 * cannot take part in the chosen inheritance type, and the confirm button sends the pick back to
 * the inherit page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WxSkillHeroSelectionUI : BaseUI
{
    #region vars
	/// <summary>
	/// Passed as the instance count to UIResetWrapContent.ReGenerateContents when the hero grid is
	/// rebuilt.
	/// </summary>
	private const int maxInstanceCount = 3;  

    public GameObject item_row_prefab;
    public GameObject skillNameItemPrefab;
    public Transform skillNameParent;
    public Transform skillHeroParent; 
    public GameObject selectLevelObj;

    public GameObject addInheritHeroPlugins;

    /// <summary>
    /// Holds the current skill and its strip and level objects. Because it is a struct held in a
    /// field, assigning its members updates the field in place; copying it to a local first would
    /// not.
    /// </summary>
    protected struct SelectedWxSkill
    {
        public WxSkill wxskill;
        public GameObject lastSelectedObj;
        public GameObject lastSelectedLevel;

        public SelectedWxSkill(WxSkill s,GameObject obj,GameObject lsl)
        {
            wxskill = s;
            lastSelectedObj = obj;
            lastSelectedLevel = lsl;
        }
    }
    /// <summary>
    /// Starts with a new WxSkill, so wxskill.id can be read in InstantiateAllSkillItems before any
    /// skill has been centered.
    /// </summary>
    protected SelectedWxSkill selecteWxSkill = new SelectedWxSkill(new WxSkill(), null,null); 
    /// <summary>
    /// Static, so it is shared by every instance; it is set to the first skill's id each time the
    /// strip is filled.
    /// </summary>
    public static int Id;  
    protected UserHero lastSelectedHero = null;
    protected Transform lastSelectedItem = null;  
    protected GameObject lastCenteredObj = null;

    protected SubPage curSubPage;
    public enum SubPage : byte  
    {
        Normal = 0,
        AddInheritHero,  
    }
    protected Transform firstItem = null;
    /// <summary>
    /// FirstAlign uses this as its second choice for auto-selection when it is not null.
    /// </summary>
    protected Transform isFirstHasItem = null; 
    /// <summary>
    /// InstantiateAllSkillItems sets this and the first FirstAlign call clears it, so
    /// auto-selection runs once per rebuild of the strip.
    /// </summary>
    protected bool firstAlign = false;

    /// <summary>
    /// Rows of four, rounded up: 9 heroes give CeilToInt(2.25) = 3 rows. A null dataList gives 0.
    /// </summary>
    public int RowCount
    {
        get
        {
            int num = 0; 
            if (dataList != null)
            {
                num = Mathf.CeilToInt(dataList.Count * 1f / 4f);
            }
            return num;
        }
    }
    protected List<UserHero> dataList = null;

     
    /// <summary>
    /// In AddInheritHero mode these two heroes are kept so they can be returned to the inherit
    /// page, and GetHeroData excludes them from the grid.
    /// </summary>
    protected UserHero inheritHero = null;      
    protected UserHero beInheritHero = null;    
    /// <summary>
    /// 1 and 2 pick the inheritance rule used by InstantiateAllSkillItems, GetHeroData and
    /// OnAddOrReplaceAction. Other values apply neither rule.
    /// </summary>
    protected int inheritType = 0;              
    protected Transform sameNameItem = null;   
    #endregion

    #region button event
    /// <summary>
    /// Button slots: 0 inherit, 1 close level selector, 2–6 level buttons, 7 return, 8 add or
    /// replace.
    /// </summary>
    protected override void OnEnable()
	{
		base.OnEnable();   
        

        UIEventListener.Get(buttons[0]).onClick += OnInheritAction; 
        UIEventListener.Get(buttons[1]).onClick += OnCancelSelectLevelAction;

        // OnSelectSkillLevelAction reads each level button's GameObject name as the level string.
        for (int i = 2; i <= 6; i++)
		{
			UIEventListener.Get(buttons[i]).onClick += OnSelectSkillLevelAction; 
		}

        UIEventListener.Get(buttons[7]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[8]).onClick += OnAddOrReplaceAction;

        skillNameParent.GetComponent<UICenterOnChild>().onFinished = OnCenterFinish;     
    }

    /// <summary>
    /// Records the centered object, so a later onCenter call for that same object is ignored by
    /// OnSelectSkillNameAction.
    /// </summary>
    private void OnCenterFinish()
    {
        GameObject centerObj = skillNameParent.GetComponent<UICenterOnChild>().centeredObject;
        if (centerObj != lastCenteredObj)
        {
            lastCenteredObj = centerObj; 
        }
    }

	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	/// <summary>
	/// Detaches the delegates this class assigned to the centering and wrap components.
	/// </summary>
	protected override void UnRegisterEvent()
	{
        base.UnRegisterEvent();
        skillNameParent.GetComponent<UICenterOnChild>().onCenter = null; 
        skillHeroParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
    }
    
    /// <summary>
    /// Grid rows are filled in reverse of realIndex. With 10 heroes, RowCount is 3. realIndex 1
    /// gives begin 8 and end 11, clipped to top 9, so slots "1" and "2" show heroes 8 and 9.
    /// realIndex 3 gives heroes 0 to 3.
    /// </summary>
    private void OnInitializeItem(GameObject go,int wrapIndex,int realIndex)
    { 
        int begin = (this.RowCount - realIndex) * 4;
        int end = (this.RowCount - realIndex) * 4 + 3;

        int top = dataList.Count - 1; 
        int bottom = end > top ? top : end;

        // All slots are hidden first, so a partly filled row shows only its occupied slots.
        foreach (Transform item in go.transform)
        {
            item.gameObject.SetActive(false); 
        }

        int m = 0;
        for (int j = begin; j <= bottom; j++)
        {
            m++;
            UserHero userhero = dataList[j];
            // Slots are found by child name, counting from "1" in the order the heroes are placed.
            Transform trans = go.transform.Find(m.ToString());
            bool isSelect = (lastSelectedHero != null && lastSelectedHero == userhero) ? true : false; 
            UpdateHeroItems(trans,userhero, isSelect);

            // The handler is cleared before adding, so a row object reused for other data keeps a
            // single OnSelectAction subscription.
            UIEventListener.Get(trans.gameObject).onClick = null;
            UIEventListener.Get(trans.gameObject).onClick += OnSelectAction; 
        }

    }

    /// <summary>
    /// Normal mode shows the inherit button. Any other mode shows the add-inherit controls, narrows
    /// the description label and stores the two heroes and the type.
    /// </summary>
    public void Initialize(SubPage sp = SubPage.Normal,UserHero uh_1 = null, UserHero uh_2 = null, int type = 0 )
    {
        curSubPage = sp; 

        if (sp == SubPage.Normal)
        {
            buttons[0].SetActive(true);
            addInheritHeroPlugins.SetActive(false);
            labels[0].width = 550;
        }
        else 
        {
            buttons[0].SetActive(false); 
            addInheritHeroPlugins.SetActive(true);
            labels[0].width = 410;  


            inheritHero = uh_1;
            beInheritHero = uh_2;
            inheritType = type;

            UISprite sp_1 = buttons[8].transform.Find("normal/Label").GetComponent<UISprite>();
            UISprite sp_2 = buttons[8].transform.Find("disable/Label_1").GetComponent<UISprite>();
            // One sprite name is used only for type 1 with no inheritHero yet; every other case
            // uses the other name.
            if (type == 1 && inheritHero == null)
            {
                sp_1.spriteName = "bag_word_tianjia";
                sp_2.spriteName = "bag_word_tianjia";
            }
            else 
            {
                sp_1.spriteName = "bag_word_tihuan";
                sp_2.spriteName = "bag_word_tihuan";
            }

        }
        UpdateSkillSelectionPage();
    }
    /// <summary>
    /// 更新技能选择页面
    /// </summary>
    public void UpdateSkillSelectionPage()
    {
        // Clears the labels, the level selector, the selected skill and the last centered object
        // before the strip is rebuilt.
        labels[0].text = string.Empty;
        labels[1].text = string.Empty;
        selectLevelObj.SetActive(false);
        selecteWxSkill = new SelectedWxSkill(new WxSkill(),null,null);
        lastCenteredObj = null;  

        skillHeroParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;

        // Skill items are only hidden so GetOneInactiveObj can reuse them. Hero rows are destroyed
        // and are regenerated by Display.
        foreach (Transform item1 in skillNameParent)
        {
            item1.gameObject.SetActive(false);
        }  
        foreach (Transform item2 in skillHeroParent)
        {
            NGUITools.Destroy(item2.gameObject);
        }
        foreach (Transform item3 in skillHeroParent)
        {
            NGUITools.Destroy(item3.gameObject);
        }

        //刷新战友切换按钮状态
        if (curSubPage == SubPage.Normal)
        {
            UpdateHeroFuncButtonState(buttons[0], (lastSelectedHero == null) ? false : true);
        }
        else
        {
            UpdateHeroFuncButtonState(buttons[8], (lastSelectedHero == null) ? false : true);
        }
        FillWxSkillName();

        skillNameParent.GetComponent<UIWrapContent>().init();

        UICenterOnChild centerChild = skillNameParent.GetComponent<UICenterOnChild>();
        // Assigned only when empty, so repeated rebuilds do not replace an onCenter handler that
        // is already set.
        if (centerChild.onCenter == null)
            centerChild.onCenter = OnSelectSkillNameAction;  
        // If an object is already centered, centering runs again on the rebuilt strip.
        if (skillNameParent.GetComponent<UICenterOnChild>().centeredObject != null)
        {
            skillNameParent.GetComponent<UICenterOnChild>().Recenter();
        } 
    }
    /// <summary>
    /// 填充技能名称
    /// </summary> 
    private void FillWxSkillName()
    {
        //开始填充
        ArrayList wxskillList = new ArrayList(15);

        // Keeps only level-1 entries and skips any already in the list. Each skill then appears
        // once in the strip, and its other levels are reached through the level selector.
        foreach (DictionaryEntry item in GlobalData.WxSkilList)
        {
            WxSkill wxs = (WxSkill)item.Value;
            if (wxs.level == 1)
            {
                if (!wxskillList.Contains(wxs))
                {
                    wxskillList.Add(wxs);
                }  
            }
        }

        InstantiateAllSkillItems(wxskillList);
    }
    protected virtual void InstantiateAllSkillItems(ArrayList wxskillList)
    {
        // Requires a non-empty list: indexing 0 on an empty ArrayList throws.
        WxSkill first = (WxSkill)wxskillList[0]; 
        Id = first.id; //显示技能的id
        bool isFirstHas = true;
        Transform trans_this_first = null;
        foreach (WxSkill item in wxskillList)
        {
            GameObject go = GetOneInactiveObj(skillNameParent);
            if (go == null)
            {
                go = NGUITools.AddChild(skillNameParent.gameObject, skillNameItemPrefab);
            }

            // Stores the id as a string. OnSelectSkillNameAction uses it as the key into
            // GlobalData.WxSkilList.
            go.GetComponent<UIButton>().Data = item.id.ToString();
            go.SetActive(true);

            // The item whose id is 46 becomes firstItem, the last fallback in FirstAlign and the
            // target of SelectFirstSkill.
            if (item.id == 46)
            { 
                firstItem = go.transform;
            }

            List<UserHero> currentlist = Helper.GetUserHeroListBySkillNameAndLevel(item.name, "全部");
            if (isFirstHas && currentlist.Count > 0)
            {
                isFirstHas = false;
                trans_this_first = go.transform;
            }

            //进入继承前一部分条件
            if (curSubPage == SubPage.AddInheritHero)
            {   
                // For type 1 the strip remembers the item named like beInheritHero's skill; for
                // type 2, like inheritHero's. FirstAlign centers that item first.
                if (inheritType == 1)   //继承名称
                {
                    WxSkill beWxSkill = null;
                    if (beInheritHero != null)
                    {
                        beWxSkill = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
                    }
                    if (beWxSkill != null && beWxSkill.name == item.name)
                    {
                        sameNameItem = go.transform;
                    }
                }
                else if (inheritType == 2)  //继承战斧类型
                {
                    WxSkill inhWxSkill = null;
                    if (inheritHero != null)
                    {
                        inhWxSkill = (WxSkill)GlobalData.WxSkilList[inheritHero.wx_skill_id.ToString()];
                    }
                    if (inhWxSkill != null && inhWxSkill.name == item.name)
                    {
                        sameNameItem = go.transform;
                    }
                }
            }

            Transform trans_on = go.transform.Find("on");
            Transform trans_off = go.transform.Find("off");

            UISprite sp_on = trans_on.Find("SkillIcon/Icon").GetComponent<UISprite>();
            sp_on.spriteName = item.icon;
            UISprite sp_off = trans_off.Find("SkillIcon/Icon").GetComponent<UISprite>();
            sp_off.spriteName = item.icon; 

            // Only the item matching the current selection shows its "on" state; every other item
            // shows "off".
            if (selecteWxSkill.wxskill.id != item.id)
            {
                trans_on.gameObject.SetActive(false);
                trans_off.gameObject.SetActive(true);
            }
            else
            {
                trans_on.gameObject.SetActive(true);
                trans_off.gameObject.SetActive(false);
            }  
        }

        // Resets the strip's scroll view, clip offset and position so it starts at the beginning
        // after a rebuild.
        skillNameParent.parent.GetComponent<UIScrollView>().ResetPosition(); 
        skillNameParent.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        skillNameParent.parent.localPosition = Vector3.zero;
        firstAlign = true; 
    }
    #endregion
    
    #region click listener
    /// <summary>
    /// 进入后,点击第一个技能
    /// </summary>
    public void SelectFirstSkill()
    {
        // Does nothing unless the strip contained the item with id 46.
        if (firstItem != null)
        {
            firstItem.GetComponent<UICenterOnClick>().manualClick();
        }
    }
    /// <summary>
    /// 选择技能(不含等级)
    /// </summary>
    /// <param name="selectedObj"></param>
    private void OnSelectSkillNameAction(GameObject selectedObj)
    {
        // Ignores null and the object already handled, so a repeat centering callback does not
        // reload the grid.
        if (selectedObj != null && selectedObj != lastCenteredObj)
        {
            lastCenteredObj = selectedObj;
 
            // Turns every strip item off before the chosen one is turned on.
            foreach (Transform item in skillNameParent)
            {
                Transform trans_on = item.Find("on");
                Transform trans_off = item.Find("off");
                trans_on.gameObject.SetActive(false);
                trans_off.gameObject.SetActive(true);
            }

            var button = selectedObj.GetComponent<UIButton>();
            selecteWxSkill.wxskill = (WxSkill)GlobalData.WxSkilList[(string)button.Data];
            selecteWxSkill.lastSelectedObj = selectedObj;
            // Clearing the level means UpdateSelectLevelObj marks no level button as selected for
            // the new skill.
            selecteWxSkill.lastSelectedLevel = null;

            Transform trans_on_1 = selectedObj.transform.Find("on");
            Transform trans_off_1 = selectedObj.transform.Find("off");
            trans_on_1.gameObject.SetActive(true);
            trans_off_1.gameObject.SetActive(false);
            
            labels[0].text = selecteWxSkill.wxskill.desc;  
            labels[1].text = selecteWxSkill.wxskill.name;

            // The literal "全部" is the level argument passed down to
            // Helper.GetUserHeroListBySkillNameAndLevel.
            Display("全部");

            FirstAlign();
            //武器继承 新手引导  
            if (NewGuideMain.Instance.Complete_tutorial == 7 && NewGuideMain.Instance.Complete_Step == 4)
            {   
                NewGuideMain.Instance.GetComponent<InheriteGuide>().Next();
            }
        }
    }
    /// <summary>
    /// Runs once after each strip rebuild. After the guide ends, the priority is: the same-name
    /// item in AddInheritHero mode, then isFirstHasItem, then firstItem. During the guide it always
    /// selects the first skill.
    /// </summary>
    protected virtual void FirstAlign()
    {
        if (firstAlign)
        {
            firstAlign = false;

            if (NewGuideMain.Instance.IsGuideEnd)    //引导完成之后
            {   
                if (curSubPage == SubPage.AddInheritHero && sameNameItem != null)
                {  
                    sameNameItem.GetComponent<UICenterOnClick>().manualClick();  
                }
                else if (isFirstHasItem != null)
                {
                    isFirstHasItem.GetComponent<UICenterOnClick>().manualClick(); 
                }
                else if (firstItem != null)
                {
                    firstItem.GetComponent<UICenterOnClick>().manualClick();  
                }
            
            }
            else   
            {
                //触发引导
                SelectFirstSkill();
            }
        }
    }
    /// <summary>
    /// Outside AddInheritHero mode, returns Helper's list unchanged. In that mode it collects
    /// removals into a separate list and removes them afterwards, so resultList is not changed
    /// while being iterated.
    /// </summary>
    protected virtual List<UserHero> GetHeroData(string lv)
    {
        List<UserHero> resultList = new List<UserHero>();
        resultList = Helper.GetUserHeroListBySkillNameAndLevel(selecteWxSkill.wxskill.name, lv);

        if (curSubPage == SubPage.AddInheritHero)
        {
            List<UserHero> removeList = new List<UserHero>();
            if (inheritType == 1)    //继承名称
            {

                foreach (UserHero item1 in resultList)
                {
                    // Both inheritance types drop the two heroes already chosen on the inherit
                    // page.
                    if ((beInheritHero != null && item1.id == beInheritHero.id) || (inheritHero != null && item1.id == inheritHero.id))
                    {
                        removeList.Add(item1);
                    }
                }
            }
            else if (inheritType == 2)   //继承战斧类型
            {
                foreach (UserHero item2 in resultList)
                {
                    if ((inheritHero != null && item2.id == inheritHero.id) || (beInheritHero != null && item2.id == beInheritHero.id))
                    {
                        removeList.Add(item2);
                    }
                }
            }

            foreach (UserHero item in resultList)
            {
                // Heroes of type 1, 2 or 4 are dropped in both inheritance modes.
                if (item.type == 1 || item.type == 2 || item.type == 4)    //不满足继承的
                {
                    removeList.Add(item);
                }
                else
                {
                    if (inheritType == 1)   //继承名称
                    {
                        // Type 1: heroes without a skill are dropped. For a same-name skill, a
                        // hero is dropped if its level is below beInheritHero's, and all are
                        // dropped when beInheritHero is at level 5. Example: beInheritHero at
                        // level 3 drops a level-2 hero and keeps a level-4 one.
                        if (item.wx_skill_id <= 0) //啥都不穿的
                        {
                            removeList.Add(item);
                        }
                        else if (beInheritHero != null && beInheritHero.wx_skill_id > 0)
                        {
                            WxSkill curItemWxSkill = (WxSkill)GlobalData.WxSkilList[item.wx_skill_id.ToString()];
                            WxSkill beInhWxSkill = (WxSkill)GlobalData.WxSkilList[beInheritHero.wx_skill_id.ToString()];
                            if (curItemWxSkill.name == beInhWxSkill.name)//同名称
                            {
                                if (curItemWxSkill.level < beInhWxSkill.level)
                                {
                                    removeList.Add(item);
                                }
                                else
                                {
                                    if (beInhWxSkill.level == 5)
                                    {
                                        removeList.Add(item);
                                    }
                                }
                            }
                        }
                    }
                    else if (inheritType == 2)   //继承战斧类型
                    {
                        // Type 2 applies only when both heroes carry a skill. A same-name hero is
                        // dropped if its level exceeds inheritHero's or is 5. Example: inheritHero
                        // at level 3 drops a level-4 hero and keeps a level-2 one.
                        if (inheritHero != null && inheritHero.wx_skill_id > 0 && item.wx_skill_id > 0)
                        {
                            WxSkill inhWxSkill = (WxSkill)GlobalData.WxSkilList[inheritHero.wx_skill_id.ToString()];
                            WxSkill curItemWxSkill = (WxSkill)GlobalData.WxSkilList[item.wx_skill_id.ToString()];
                            if (inhWxSkill.name == curItemWxSkill.name) //同名称
                            {
                                if (inhWxSkill.level < curItemWxSkill.level)
                                {
                                    removeList.Add(item);
                                }
                                else
                                {
                                    if (curItemWxSkill.level == 5)
                                    {
                                        removeList.Add(item);
                                    }
                                }
                            }
                        }  
                    }
                } 
            }

            // A hero added to removeList twice is removed once; the second List.Remove finds
            // nothing and returns false.
            foreach (UserHero item in removeList)
            {
                resultList.Remove(item);
            }
        }

        return resultList;
    }
    /// <summary>
    /// Accepted only when the button is in its normal state. If no skill matches both name_key and
    /// level, wxskill keeps its previous value while the label still shows the requested level.
    /// </summary>
    private void OnSelectSkillLevelAction(GameObject sender)
    {
        if (CheckButtonCanClick(sender))
        {
            string lv = sender.name;
            labels[1].text = "Lv" + lv + selecteWxSkill.wxskill.name;
            //根据名称和等级筛选
            foreach (DictionaryEntry item in GlobalData.WxSkilList)
            {
                WxSkill wx = (WxSkill)item.Value;
                if (wx.name_key == selecteWxSkill.wxskill.name_key && wx.level.ToString() == lv)
                {
                    selecteWxSkill.wxskill = wx;
                    break;
                }
            }
            selecteWxSkill.lastSelectedLevel = sender;
            labels[0].text = selecteWxSkill.wxskill.desc;

            // The localized "grade_" plus level text is the level argument for the hero query.
            Display(Helper.GetLocalizationValue("grade_" + lv));
            selectLevelObj.SetActive(false); 
        }
    }
    /// <summary>
    /// 武器继承
    /// </summary>
    /// <param name="sender"></param>
    private void OnInheritAction(GameObject sender)
    {
        // Acts only while the button shows its "normal" child, which UpdateHeroFuncButtonState
        // toggles according to lastSelectedHero.
        if (sender.transform.Find("normal").gameObject.activeInHierarchy)
        {
            InheriteUI iu = (InheriteUI)BaseUI.OpenFunctionPage(Tags.inheritPage);
            iu.Initialize(null, lastSelectedHero);
        }
    }
	/// <summary>
	/// 选择某个战友
	/// </summary>
	/// <param name="sender"></param> 
	private void OnSelectAction(GameObject sender)
	{
		// Clicking the hero that is already selected does nothing.
		if (lastSelectedItem == null || (lastSelectedItem != null && lastSelectedItem != sender.transform))
		{   
            var button = sender.GetComponent<UIButton>();
            // Expects Data to hold a boxed int hero id; unboxing any other type throws.
            int id = (int)button.Data;
            UserHero item = Helper.GetUserHeroById(id, GlobalData.UserHeroList);
            if (lastSelectedItem != null)
            {
                lastSelectedItem.Find("halo").gameObject.SetActive(false);
            }
            lastSelectedItem = sender.transform;
            lastSelectedItem.Find("halo").gameObject.SetActive(true);
            lastSelectedHero = item; 

			//刷新战友切换按钮状态
			if (curSubPage == SubPage.Normal)
			{
				UpdateHeroFuncButtonState(buttons[0], (lastSelectedHero == null) ? false : true);
			}
			else
			{
				UpdateHeroFuncButtonState(buttons[8], (lastSelectedHero == null) ? false : true);
			}
		}
	}
    /// <summary>
    /// True only when "normal" is active and both "disable" and "select" are inactive. A null
    /// button gives false.
    /// </summary>
    private bool CheckButtonCanClick(GameObject button)
    {
        bool canClick = false;
        if (button != null)
        {
            GameObject normal = button.transform.Find("normal").gameObject;
            GameObject disable = button.transform.Find("disable").gameObject;
            GameObject select = button.transform.Find("select").gameObject;
            if (normal.activeInHierarchy && !disable.activeInHierarchy && !select.activeInHierarchy)
            {
                canClick = true;
            }
        }
        return canClick;
    }
    #endregion

    #region helper func
    /// <summary>
    /// 显示战友数据
    /// </summary> 
    private void Display(string lv)
    {
        // Clears the hero selection first, so the action button is shown disabled until a hero in
        // the new grid is tapped.
        lastSelectedHero = null; 
        lastSelectedItem = null;
        skillHeroParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        //刷新按钮状态
        if (curSubPage == SubPage.Normal)
        {
            UpdateHeroFuncButtonState(buttons[0], (lastSelectedHero == null) ? false : true);
        }
        else
        {
            UpdateHeroFuncButtonState(buttons[8], (lastSelectedHero == null) ? false : true);
        }

        dataList = GetHeroData(lv);
        // The grid gets RowCount rows backed by maxInstanceCount row objects, each filled by
        // OnInitializeItem.
        UIResetWrapContent.ReGenerateContents<UserHero>(skillHeroParent, item_row_prefab, dataList,maxInstanceCount, RowCount, OnInitializeItem); 
    }
     
    /// <summary>
    /// 打开选择经验选择界面
    /// </summary>
    /// <param name="sender"></param>
    public void OnOpenSelectLevelAction(GameObject sender)
    {     
        UpdateSelectLevelObj();
    }

    /// <summary>
    /// 更新LV显示
    /// </summary>
    private void UpdateSelectLevelObj()
    {
        // For each level 1 to 5, runs the full GetHeroData filter. Levels with no hero are
        // disabled, and the level stored in lastSelectedLevel is shown as selected.
        selectLevelObj.SetActive(true);
        Transform levelRoot = selectLevelObj.transform.Find("GradeButtom");

        //计算某类型的战友的等级情况
        for (int i = 1; i <= 5; i++)
        {
            GameObject star = levelRoot.Find(i.ToString()).gameObject;
            List<UserHero> currentlist = GetHeroData(Helper.GetLocalizationValue("grade_" + i));
            if (currentlist.Count > 0)
            {
                if (selecteWxSkill.lastSelectedLevel == star)
                {
                    UpdateSelectLevelButtonState(star, ButtonState.Select);
                }
                else
                {
                    UpdateSelectLevelButtonState(star, ButtonState.Normal);
                }
            }
            else
            {
                UpdateSelectLevelButtonState(star, ButtonState.Disable);
            }
        }
    }
    /// <summary>
    /// 关闭选择经验选择界面
    /// </summary>
    /// <param name="sender"></param>
    private void OnCancelSelectLevelAction(GameObject sender)
    {
        selectLevelObj.SetActive(false);  
    }
    /// <summary>
    /// Exactly one of the three state children is left active. A null star only logs an error.
    /// </summary>
    private void UpdateSelectLevelButtonState(GameObject star, ButtonState bs)
    {
        if (star != null)
        {
            GameObject normal = star.transform.Find("normal").gameObject;
            GameObject select = star.transform.Find("select").gameObject;
            GameObject disable = star.transform.Find("disable").gameObject;
            if (bs == ButtonState.Normal)
            {
                normal.SetActive(true);
                select.SetActive(false);
                disable.SetActive(false);
            }
            else if (bs == ButtonState.Select)
            {
                normal.SetActive(false);
                select.SetActive(true);
                disable.SetActive(false);
            }
            else
            {
                normal.SetActive(false);
                select.SetActive(false);
                disable.SetActive(true);
            }
        }
        else
        {
            Debug.LogError("parm is error!");
        }
    }
    /// <summary>
    /// Returns the first child that is inactive in the hierarchy, or null when parent is null or
    /// every child is active; the caller then instantiates a new item.
    /// </summary>
    private GameObject GetOneInactiveObj(Transform parent)
    {
        GameObject go = null; 
        if (parent != null)
        {
            foreach (Transform item in parent)
            {
                if (!item.gameObject.activeInHierarchy)
                {
                    go = item.gameObject;
                    break;
                }
            }
        }
        return go; 
    } 

    /// <summary>
    /// Returns to the inherit page with both heroes unchanged.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        InheriteUI iu = (InheriteUI)OpenPreviousPage(true);
        iu.Initialize(inheritHero,beInheritHero);
    }
    private void OnAddOrReplaceAction(GameObject sender)
    {
        if (lastSelectedHero != null)
        {
            //继承类型 ：1 -- 名称 ；2 -- 战斧类型
            //切换页面
            CloseCurrentPage(true, Config.IsDestroy);
            InheriteUI iu = (InheriteUI)OpenFunctionPage(Tags.inheritPage);
            // Type 1 replaces inheritHero and type 2 replaces beInheritHero. Any other type
            // reopens the page with both heroes unchanged.
            if (inheritType == 1)   //继承类型 ：1 -- 名称 
            {
                inheritHero = lastSelectedHero;
            }
            else if (inheritType == 2)  //继承类型 ：2 -- 战斧类型
            {
                beInheritHero = lastSelectedHero;
            }
            iu.Initialize(inheritHero, beInheritHero);
        }
    }
    #endregion
}
