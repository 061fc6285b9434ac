/*
 * Serves as the shared base for UI pages: timed refresh, widget depth stacking, filling hero,
 * equipment and bag slots from game data, and a static stack of open pages. OpenPage finds a page
 * by tag in two static Hashtables or under the main UI panel, instantiates it when none is found,
 * and pushes the tag onto pageTagList. ClosePage and CloseCurrentPage deactivate pages and can
 * drop their tags, OpenFunctionPage empties the whole stack before opening a page, and
 * OpenPreviousPage reopens the last tag on the stack or falls back to the main page. The slot
 * fillers locate children by fixed names, and a Find that misses a required child throws. Data
 * rows come from GlobalData tables keyed by ids turned into strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseUI : BaseMono
{
    /// <summary>
    /// When true, both OnEnable and OnDisable clear the click handlers of every object in buttons
    /// through UnRegisterEvent.
    /// </summary>
    public bool isDelCall = true;
    
    /// <summary>
    /// Enables the timed RefreshUI call in Update; when false, timer does not advance.
    /// </summary>
    public bool isRefresh;

	public	UILabel[]	labels;
	public  UISprite[] 	sprites;
	/// <summary>
	/// The GameObjects whose UIEventListener onClick handlers UnRegisterEvent sets to null; null
	/// entries are skipped.
	/// </summary>
	public	GameObject[]	buttons;
	
	/// <summary>
	/// Initialize shows the shared user-info panel only when this is true and hides it otherwise.
	/// </summary>
	public	bool	hasUserInfo;
	public	bool	hasFunctions;
    /// <summary>
    /// Initialize shows and initializes the PvP functions panel when this is true; its
    /// snap-to-tween-end step is checked only when hasUserInfo is false.
    /// </summary>
    public  bool PvpFunctions;
	
	protected	float			timer;
	/// <summary>
	/// Seconds between RefreshUI calls while isRefresh is set.
	/// </summary>
	protected	float			updatePeriod = 1.0f;
	
	protected 	Transform		thisTrans;
	/// <summary>
	/// Static, so one main-panel transform is shared by every page; Awake overwrites it and
	/// GetuiParent fills it lazily.
	/// </summary>
	protected static	Transform		uiParent;
    /// <summary>
    /// Ordered stack of open page tags; the last entry is treated as the current page and
    /// duplicates are never added.
    /// </summary>
    public static List<string> pageTagList = new List<string>();
    /// <summary>
    /// Tag-to-page map for pages opened with isAdd; ClosePage removes an entry when isRemove is
    /// set.
    /// </summary>
    public static Hashtable tagToUITable = new Hashtable();
    /// <summary>
    /// Tag-to-page cache that GetUIByTag checks first; entries are added when a page is opened with
    /// isAdd and are never removed here, so a closed page is reactivated rather than instantiated
    /// again.
    /// </summary>
    public static Hashtable cachedtagUITable = new Hashtable();
	

    /// <summary>
    /// Stored as a byte; SetButtonState treats any value other than Normal or Select as Disable.
    /// </summary>
    public enum ButtonState : byte
    {
        Normal = 0,
        Select,
        Disable
    }

	protected virtual void Awake()
	{	
        thisTrans = this.transform;

        // If no object carries the main panel tag, the static uiParent keeps its earlier value.
        GameObject uiParentObj = GameObject.FindGameObjectWithTag(Tags.mainUIPanel);
        if (uiParentObj != null)
        {
            uiParent = uiParentObj.transform;
        }
	}

    /// <summary>
    /// Lazily finds the main panel on first use; if no tagged object exists, the .transform access
    /// throws.
    /// </summary>
    private static Transform GetuiParent()
    {
        if (uiParent == null)
        {
            uiParent = GameObject.FindGameObjectWithTag(Tags.mainUIPanel).transform;
        }
        return uiParent;
    }

    protected virtual void OnEnable()
	{
		if(isDelCall)
		{
			UnRegisterEvent();
		}
	}
	
	protected virtual void OnDisable()
	{
		if(isDelCall)
		{
			UnRegisterEvent();
		}
        // Every page deactivation unloads unused assets and forces a full garbage collection, so
        // closing pages has a per-frame cost.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}
	
	protected virtual void Update()
	{
		if(isRefresh){
			// The frame that fires RefreshUI does not add deltaTime. With updatePeriod 1.0 and 0.3
			// s frames, timer goes 0.3, 0.6, 0.9, 1.2, and the refresh fires on the fifth frame.
			if(timer >= updatePeriod)
			{
				timer = 0;

				RefreshUI();
			}else{
				timer+=Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Empty hook that subclasses override; Update calls it every updatePeriod seconds while
	/// isRefresh is true.
	/// </summary>
	protected virtual void RefreshUI()
	{}
	
	public virtual void Initialize()
	{
		bool[]	PosChange = new bool[2] { false,false };
	
		// If the shared panel is currently hidden, it is snapped to its tween's end position
		// before activation, so it shows in place instead of sliding in.
		if( hasUserInfo )
		{
			if( !UIManager.Instance.userinfoUI.gameObject.activeInHierarchy )
			{
				UIManager.Instance.userinfoUI.transform.localPosition = UIManager.Instance.userinfoUI.mTweenPosition.to;

				PosChange[0] = true;
			}
		}
        else if (PvpFunctions == true)
        {
            if (!UIManager.Instance.PvpFunctionsUI.gameObject.activeInHierarchy)
            {
                UIManager.Instance.PvpFunctionsUI.transform.localPosition = UIManager.Instance.PvpFunctionsUI.mTweenPosition.to;

                PosChange[1] = true;
            }
        }

		// The shared panels are switched to match this page's flags, and each panel is initialized
		// only when it is shown. functionsUI has no Initialize call here.
		UIManager.Instance.userinfoUI.gameObject.SetActive(hasUserInfo);
		if( hasUserInfo )
		{
			UIManager.Instance.userinfoUI.Initialize();
		}
		
		UIManager.Instance.functionsUI.gameObject.SetActive(hasFunctions);

        UIManager.Instance.PvpFunctionsUI.gameObject.SetActive(PvpFunctions);
        if (PvpFunctions == true)
        {
            UIManager.Instance.PvpFunctionsUI.Initialize();
        }
		
	}

    IEnumerator ResetPvpFunctions(float time)
    {
        yield return CommAnimation.WaitForSeconds(time+1.0f);
        UIManager.Instance.PvpFunctionsUI.transform.localPosition = new Vector3
            (UIManager.Instance.PvpFunctionsUI.transform.localPosition.x,
            UIManager.Instance.PvpFunctionsUI.transform.localPosition.y,
            UIManager.Instance.PvpFunctionsUI.transform.localPosition.z + 1.0f);
    }

    IEnumerator ResetPanel(float time)
    {
        yield return CommAnimation.WaitForSeconds(time+1.0f);

        UIManager.Instance.userinfoUI.transform.localPosition = new Vector3
            (UIManager.Instance.userinfoUI.transform.localPosition.x, 
            UIManager.Instance.userinfoUI.transform.localPosition.y, 
            UIManager.Instance.userinfoUI.transform.localPosition.z + 1.0f);
    }
	
	/// <summary>
	/// Scans child UIWidgets, inactive ones included, and returns the highest depth, or
	/// int.MinValue if there are none.
	/// </summary>
	public int GetMaxDepth()
	{
		Component[] widgets = thisTrans.GetComponentsInChildren(typeof(UIWidget),true);
		int	maxDepth = int.MinValue;
		foreach(UIWidget w in widgets)
		{
			if(w.depth > maxDepth){
				maxDepth = w.depth;
			}		
		}
		return maxDepth;
	}
	
	/// <summary>
	/// Same scan as GetMaxDepth() but rooted at the given transform instead of this page.
	/// </summary>
	public int GetMaxDepth(Transform trans)
	{
		Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget),true);
		int	maxDepth = int.MinValue;
		foreach(UIWidget w in widgets)
		{
			if(w.depth > maxDepth){
				maxDepth = w.depth;
			}		
		}
		return maxDepth;
	}
	
	/// <summary>
	/// Returns the lowest depth among all child UIWidgets, inactive ones included, or int.MaxValue
	/// when there are none.
	/// </summary>
	public int GetMinDepth()
	{
		Component[] widgets = this.transform.GetComponentsInChildren(typeof(UIWidget),true);
		int	minDepth = int.MaxValue;
		foreach(UIWidget w in widgets)
		{
			if(w.depth < minDepth){
				minDepth = w.depth;
			}		
		}
		return minDepth;
	}
	
	public int GetMinDepth(Transform trans)
	{
		Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget),true);
		int	minDepth = int.MaxValue;
		foreach(UIWidget w in widgets)
		{
			if(w.depth < minDepth){
				minDepth = w.depth;
			}		
		}
		return minDepth;
	}
	
	/// <summary>
	/// Shifts the depth of every child UIWidget, inactive ones included, by the same amount, so the
	/// relative order inside the page is kept.
	/// </summary>
	public void PlusAllWidgetsDepth(int plusdepth)
	{
		Component[] widgets = this.transform.GetComponentsInChildren(typeof(UIWidget),true);
		foreach(UIWidget w in widgets)
		{
			w.depth += plusdepth;
		}
	}
	
	public void PlusAllWidgetsDepth(Transform trans ,int plusdepth)
	{
		Component[] widgets = trans.GetComponentsInChildren(typeof(UIWidget),true);
		foreach(UIWidget w in widgets)
		{
			w.depth += plusdepth;
		}
	}

	
	/// <summary>
	/// Lifts openUI so its lowest widget sits one above previousUI's highest. For example, previous
	/// max 10 and open min 3 give plusDepth 8, so the open page's widgets start at depth 11. Both
	/// pages must contain a UIWidget, otherwise the MinValue or MaxValue sentinels enter the sum.
	/// </summary>
	public static void SetCoverUIDepth(BaseUI previousUI, BaseUI openUI)
	{
		int	maxDepth = previousUI.GetMaxDepth();
		int minDepth = openUI.GetMinDepth();	
		int plusDepth = maxDepth+1-minDepth;
		
		openUI.PlusAllWidgetsDepth(plusDepth);
	}
	
	/// <summary>
	/// First hides every child whose name starts with "star_", then shows star_1 through
	/// star_grade. Grade 3 shows star_1, star_2 and star_3, and grade 0 or below shows none. Each
	/// star_i up to grade must exist, because Find returns null and the SetActive call would throw.
	/// </summary>
	public static void SetHeroStarLevel(int grade, Transform stars)
	{
		stars.gameObject.SetActive(true);
		foreach(Transform t in stars)
		{
			if(t.name.StartsWith("star_"))
			{
				t.gameObject.SetActive(false);
			}
		}
		
		for(int i=1; i<=grade; i++)
		{
			stars.Find("star_"+i).gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// type 1 selects the card_nature_ sprite names and type 2 selects the second naming set. Any
	/// other type, or an element outside the six compared values, returns an empty string.
	/// </summary>
	protected string GetHeroFiveElementIconName(int five_element, int type=1)
	{
		string	name = string.Empty;
		
		if(five_element == (int)HeroFiveElement.Gold)
		{
			if (type == 1)
			{
				name = "card_nature_gold";
			}
			else if (type == 2)
			{
				name = "herosys_79";
			}
		}
		else if(five_element == (int)HeroFiveElement.Wood)
		{
			if (type == 1)
			{
				name = "card_nature_wood";
			}
			else if (type == 2)
			{
				name = "herosys_86";
			}
		}
		else if(five_element == (int)HeroFiveElement.Water)
		{
			if (type == 1)
			{
				name = "card_nature_water";
			}
			else if (type == 2)
			{
				name = "herosys_87";
			}
		}
		else if(five_element == (int)HeroFiveElement.Fire)
		{
			if (type == 1)
			{
				name = "card_nature_fire";
			}
			else if (type == 2)
			{
				name = "herosys_84";
			}
		}
		else if(five_element == (int)(HeroFiveElement.Earth))
		{
			if (type == 1)
			{
				name = "card_nature_earth";
			}
			else if (type == 2)
			{
				name = "herosys_85";
			}
		}
		else if(five_element == (int)(HeroFiveElement.Diamond))
		{
			 if (type == 1)
			 {
				 name = "card_nature_all";
			 }
			 else if (type == 2)
			 {
				 name = "herosys_90";
			 }
		}
		
		return name;
	}
	
	/// <summary>
	/// Appends the grade number, so grade 4 gives "card_frame_4".
	/// </summary>
	protected	string	GetHeroGradeFrameName(int heroGrade)
	{
		string	name = "card_frame_";

		return name+heroGrade;	
	}
	
	/// <summary>
	/// Returns an empty string for any element value not matched below.
	/// </summary>
	protected string GetHeroFiveElementFrameName(int five_element)
	{
		string	name = "bag_propertyballframe_";
		string	frameName = string.Empty;
		
		if(five_element == (int)HeroFiveElement.Gold)
		{
			frameName = name+"gold";
		}
		else if(five_element == (int)HeroFiveElement.Wood)
		{
			frameName = name+"wood";
		}
		else if(five_element == (int)HeroFiveElement.Water)
		{
			frameName = name+"water";
		}
		else if(five_element == (int)HeroFiveElement.Fire)
		{
			frameName = name+"fire";
		}
		else if(five_element == (int)(HeroFiveElement.Earth))
		{
			frameName = name+"earth";
		}
		else if(five_element == (int)(HeroFiveElement.Diamond))
		{
			frameName = name+"all";
		}
		
		return frameName;
	}
	
	protected	void	SetHeroFiveElementIcon(UserHero uh, UISprite five_element_sprite, int type=1)
	{
		five_element_sprite.spriteName = GetHeroFiveElementIconName(uh.hero.five_element, type);
	}
	
	/// <summary>
	/// Unlike the UserHero overload, this one also activates the sprite's GameObject.
	/// </summary>
	protected	void	SetHeroFiveElementIcon(CsvData csv, UISprite five_element_sprite, int type=1)
	{
		five_element_sprite.gameObject.SetActive(true);
		five_element_sprite.spriteName = GetHeroFiveElementIconName(csv.five_element, type);
	}
	
	protected	void	SetHeroFiveElementFrame(UserHero uh, UISprite five_element_frame)
	{
		five_element_frame.gameObject.SetActive(true);
		five_element_frame.spriteName = GetHeroFiveElementFrameName(uh.hero.five_element);
	}
	
	/// <summary>
	/// Fills a hero slot from the named children of heroTrans. "portrait" and "frame" are required.
	/// "halo", "five_elem", "Label", "lv", "stars", "newstars", "star_frame", "yishangzheng",
	/// "LabelSell", "setskill", "chipNum" and "chipTag" are each filled only when present.
	/// </summary>
	protected void UpdateHeroItems(Transform heroTrans, UserHero uh, bool isSelected = false, bool displaySkill = false, bool isFrag = false, int fragNum = 0, string name = "")
	{
		heroTrans.gameObject.SetActive(true);
		
		Transform	haloTrans = heroTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		UISprite	cardSp = heroTrans.Find("portrait").GetComponent<UISprite>();
		cardSp.spriteName = uh.hero.portrait;
		
		UIButton	btn = heroTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = uh.id;
		}
		
		Transform	five_elem = heroTrans.Find("five_elem");
		if(five_elem != null)
		{
			five_elem.gameObject.SetActive(true);
			UISprite five_elem_sprite = five_elem.GetComponent<UISprite>();
			SetHeroFiveElementIcon(uh, five_elem_sprite);
		}
		
		Transform	name_trans = heroTrans.Find("Label");
		UILabel		nameLabel = null;
		if(name_trans != null)
		{
			nameLabel = name_trans.GetComponent<UILabel>();
			nameLabel.text = uh.hero.name;
		}
		
		Transform	lv_trans = heroTrans.Find("lv");
		if(lv_trans != null)
		{
			UILabel  lv_label = lv_trans.GetComponent<UILabel>();
			// The width is forced to 100 before the "Lv." text is set.
			lv_label.width = 100;
			lv_label.text = "Lv."+uh.level;
		}
		
		Transform	stars_trans = heroTrans.Find("stars");
		if (stars_trans != null)
		{
			SetHeroStarLevel(uh.hero.grade, stars_trans);
		}
		
		Transform	newstars_trans = heroTrans.Find("newstars");
		if (newstars_trans != null)
		{
			UILabel levelLabel = newstars_trans.Find("Label").GetComponent<UILabel>();
			levelLabel.text = uh.hero.grade.ToString();
		}
		
		UISprite	cardFrameSp = heroTrans.Find("frame").GetComponent<UISprite>();
		string card_frame_name = "card_frame_" + uh.hero.grade;
		cardFrameSp.spriteName = card_frame_name;
		
		Transform	star_frame = heroTrans.Find("star_frame");
		if (star_frame != null)
		{
			star_frame.GetComponent<UISprite>().spriteName = "battle_7_" + uh.hero.grade;
		}
		
        //伙伴类型
		Transform yishangzheng_trans = heroTrans.Find("yishangzheng");
		if (yishangzheng_trans != null)
		{
			UISprite	yishangzheng_sprite = yishangzheng_trans.GetComponent<UISprite>();
			// Only types 1, 2 and 4 show a tag, each with its own sprite; every other type hides
			// the tag object.
			if(uh.type == 1 || uh.type == 2 || uh.type == 4)//阵上伙伴
			{
				yishangzheng_trans.gameObject.SetActive(true);
				
				if(uh.type == 1)//主角
				{
					yishangzheng_sprite.spriteName = "tag_6_2";
				}
				else if(uh.type == 2)//协同主角
				{
					yishangzheng_sprite.spriteName = "tag_6_3";
				}
				else if(uh.type == 4)//额外伙伴
				{
					yishangzheng_sprite.spriteName = "tag_6_1";
				}
			}
			else
			{
				yishangzheng_trans.gameObject.SetActive(false);
			}
		}
		
		Transform	labelSell_trans = heroTrans.Find("LabelSell");
		if (labelSell_trans != null)
		{
			// With displaySkill, the name label is swapped for the hero's element skill name and
			// level. Hashtable lookups return null for a missing key, so an unknown wx_skill_id
			// falls back to the localized text.
			if (displaySkill )
			{
				labelSell_trans.gameObject.SetActive(true);
				if (nameLabel != null)
				{
					nameLabel.gameObject.SetActive(false);
				}
				
				UILabel labelSell = labelSell_trans.GetComponent<UILabel>();
				WxSkill skill = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];
				if (skill != null)
				{
					labelSell.text = skill.name + " Lv." + skill.level;
				}
				else
				{
					labelSell.text = Helper.GetLocalizationValue("bag_hero_txt_3");
				}
			}
			else
			{
				if(nameLabel != null)
				{
					nameLabel.gameObject.SetActive(true);
				}
				labelSell_trans.gameObject.SetActive(false);
			}
		}
		else
		{
			if(nameLabel != null)
			{
				nameLabel.gameObject.SetActive(true);
			}
		}
		
		Transform	setSkill_trans = heroTrans.Find("setskill");
		if (setSkill_trans != null)
		{
			// Expects children skill1 to skill4, each with "name" and "skillInfo" labels. A slot
			// whose id is 0 or less is blanked, and any other id is read from SetSkilList.
			int[]	skil_ids = new int [4] {uh.hero.set_skill_id_1, uh.hero.set_skill_id_2, uh.hero.set_skill_id_3, uh.hero.set_skill_id_4};
			for(int i=0; i<skil_ids.Length; i++)
			{
				Transform	skill_trans = setSkill_trans.Find("skill"+(i+1));
				UILabel		skillName = skill_trans.Find("name").GetComponent<UILabel>();
				UILabel		skillInfo = skill_trans.Find("skillInfo").GetComponent<UILabel>();
				if(skil_ids[i] > 0)
				{
					SetSkil	skill = (SetSkil)GlobalData.SetSkilList[skil_ids[i].ToString()];
					skillName.text = skill.name;
					skillInfo.text = skill.desc;
				}
				else
				{
					skillName.text = string.Empty;
					skillInfo.text = string.Empty;
				}
			}
		}
		
		Transform	chipNum = heroTrans.Find("chipNum");
		if (chipNum != null)
		{
			// chipNum is hidden first, so it shows only when a chipTag child exists and isFrag is
			// true. For example, fragNum 5 shows "X5", and the element icon is hidden in that
			// case.
			chipNum.gameObject.SetActive(false);
		}
		
		Transform	chipTag = heroTrans.Find("chipTag");
		if (chipTag != null)
		{
			chipTag.gameObject.SetActive(isFrag);
			if (isFrag && five_elem != null)
			{
				five_elem.gameObject.SetActive(false);
			}
			
			if (isFrag && chipNum != null)
			{
				chipNum.gameObject.SetActive(true);
				chipNum.GetComponent<UILabel>().text = "X"+fragNum;
			}
				
		}
	}
	
	/// <summary>
	/// A lighter version for heroes not yet owned. It fills the slot from the static CsvData row,
	/// shows a fixed "Lv.1" and has no tag, skill or fragment handling.
	/// </summary>
	protected void UpdateHeroItems(Transform heroTrans, CsvData hero, bool isSelected = false)
	{
		heroTrans.gameObject.SetActive(true);
		
		Transform	haloTrans = heroTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		UISprite	cardSp = heroTrans.Find("portrait").GetComponent<UISprite>();
		cardSp.spriteName = hero.portrait;
		
		UIButton	btn = heroTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = hero.id;
		}
		
		Transform	five_elem = heroTrans.Find("five_elem");
		if(five_elem != null)
		{
			five_elem.gameObject.SetActive(true);
			UISprite five_elem_sprite = five_elem.GetComponent<UISprite>();
			SetHeroFiveElementIcon(hero, five_elem_sprite);
		}
		
		Transform	name_trans = heroTrans.Find("Label");
		if(name_trans != null)
		{
			UILabel		nameLabel = name_trans.GetComponent<UILabel>();
			nameLabel.text = hero.name;
		}
		
		Transform	lv_trans = heroTrans.Find("lv");
		if(lv_trans != null)
		{
			UILabel  lv_label = lv_trans.GetComponent<UILabel>();
			lv_label.width = 100;
			lv_label.text = "Lv.1";
		}
		
		Transform	stars_trans = heroTrans.Find("stars");
		if (stars_trans != null)
		{
			SetHeroStarLevel(hero.grade, stars_trans);
		}
		
		Transform	newstars_trans = heroTrans.Find("newstars");
		if (newstars_trans != null)
		{
			// Unlike the UserHero overload, this one also activates the newstars object.
			newstars_trans.gameObject.SetActive(true);
			UILabel levelLabel = newstars_trans.Find("Label").GetComponent<UILabel>();
			levelLabel.text = hero.grade.ToString();
		}
		
		UISprite	cardFrameSp = heroTrans.Find("frame").GetComponent<UISprite>();
		string card_frame_name = "card_frame_" + hero.grade;
		cardFrameSp.spriteName = card_frame_name;
		
		Transform	star_frame = heroTrans.Find("star_frame");
		if (star_frame != null)
		{
			star_frame.GetComponent<UISprite>().spriteName = "battle_7_" + hero.grade;
		}
	}
	
	/// <summary>
	/// Fills an equipment slot much like UpdateHeroItems. "icon" and "frame" are required, stars,
	/// frames and the "newstars" label use the equipment's star_level, and the "yizhuangbei" tag
	/// shows which holder ids are set.
	/// </summary>
	protected	void	UpdateEquipItems(Transform equipTrans, UserEquipment ue, bool isSelected = false, bool isFrag = false, int fragNum = 0, string name = "")
	{
		equipTrans.gameObject.SetActive(true);
		
		UIButton	btn = equipTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = ue.id;
		}
		
		Equipment	equip = ue.equipment;
		
		Transform	haloTrans = equipTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		Transform	name_trans = equipTrans.Find("Label");
		if(name_trans != null)
		{
			UILabel	nameLabel = name_trans.GetComponent<UILabel>();
			nameLabel.text = equip.name;
		}
		
		Transform	lv_trans = equipTrans.Find("lv");
		if(lv_trans != null)
		{
			UILabel  lv_label = lv_trans.GetComponent<UILabel>();
			lv_label.width = 100;
			lv_label.text = "Lv."+ue.level;
		}
		
		UISprite	icon_sprite = equipTrans.Find("icon").GetComponent<UISprite>();
		icon_sprite.spriteName = equip.icon;
		
		Transform	stars_trans = equipTrans.Find("stars");
		if (stars_trans != null)
		{
			SetHeroStarLevel(equip.star_level, stars_trans);
		}
			
		Transform	newstars_trans = equipTrans.Find("newstars");
		if (newstars_trans != null)
		{
			UILabel levelLabel = newstars_trans.Find("Label").GetComponent<UILabel>();
			levelLabel.text = ue.equipment.star_level.ToString();
		}
		
		UISprite	cardFrameSp = equipTrans.Find("frame").GetComponent<UISprite>();
		cardFrameSp.spriteName = "card_frame_" + ue.equipment.star_level;
		
		Transform	star_frame = equipTrans.Find("star_frame");
		if (star_frame != null)
		{
			star_frame.GetComponent<UISprite>().spriteName = "battle_7_" + equip.star_level;
		}
		
		Transform yizhuangbei_trans = equipTrans.Find("yizhuangbei");
		if (yizhuangbei_trans != null)
		{
			UISprite	yishangzheng_sprite = yizhuangbei_trans.GetComponent<UISprite>();
			// The tag is shown when either holder id is positive. hero_id alone gives tag_9_2,
			// hero_id_1 alone gives tag_9_3, and both give tag_9_1.
			if(ue.hero_id > 0 || ue.hero_id_1 > 0)
			{
				yizhuangbei_trans.gameObject.SetActive(true);
				
				if(ue.hero_id > 0 && ue.hero_id_1 <= 0)//主角一
				{
					yishangzheng_sprite.spriteName = "tag_9_2";
				}
				else if(ue.hero_id <= 0 && ue.hero_id_1 > 0)//主角二
				{
					yishangzheng_sprite.spriteName = "tag_9_3";
				}
				else if(ue.hero_id > 0 && ue.hero_id_1 > 0)//共同装备
				{
					yishangzheng_sprite.spriteName = "tag_9_1";
				}
			}
			else
			{
				yizhuangbei_trans.gameObject.SetActive(false);
			}
		}
		
		Transform	setSkill_trans = equipTrans.Find("setskill");
		if (setSkill_trans != null)
		{
			//hero_1-4 代表套装英雄ID
			int[] hero_ids = new int[4] {equip.hero_1, equip.hero_2, equip.hero_3, equip.hero_4};
			// Each of the four set-hero ids maps to a child named skill1 to skill4. A slot with id
			// 0 or less is hidden, and any other id has its hero read from csvTable.
			for(int i=0, imax = hero_ids.Length; i<imax; i++)
			{
				Transform	hero_trans = setSkill_trans.Find("skill"+(i+1));
				UILabel		heroName = hero_trans.Find("HeroObject").GetComponent<UILabel>();
				UILabel		skillName = hero_trans.Find("skillName").GetComponent<UILabel>();
				
				// skillName is cleared first and only written again when a skill matches.
				skillName.text = string.Empty;
				if(hero_ids[i] > 0)
				{
					hero_trans.gameObject.SetActive(true);
					
					CsvData hero = (CsvData)GlobalData.csvTable[hero_ids[i].ToString()];
					heroName.text = hero.name;
					
					//set_skill_id_1-4 代表英雄技能编号
					int[]	skil_ids = new int[4] {hero.set_skill_id_1, hero.set_skill_id_2, hero.set_skill_id_3, hero.set_skill_id_4};
					
					// Scans the hero's four set skills and stops at the first whose trigger this
					// equipment meets. An Equipment trigger needs condition_1 or condition_2 to
					// equal the equipment id, and a StarLevels trigger needs star_level at least
					// condition_1. For example, star 4 with condition 3 matches and prints
					// "[name]".
					for(int j=0, jmax=skil_ids.Length; j<jmax; j++)
					{
						if(skil_ids[j] > 0)
						{
							SetSkil	skill = (SetSkil)GlobalData.SetSkilList[skil_ids[j].ToString()];
							
							int trigger_type = skill.trigger_type;
							//4-装备 5-指定装备星级
							if(trigger_type == (int)ETriggerType.Equipment)
							{
								if(skill.condition_1 == ue.equipment.id || skill.condition_2 == ue.equipment.id)
								{
									skillName.text = "["+skill.name+"]";
									break;
								}
							}
							else if(trigger_type == (int)ETriggerType.StarLevels)
							{
								if(ue.equipment.star_level >= skill.condition_1)
								{
									skillName.text = "["+skill.name+"]";
									break;
								}
							}
						}
					}
				}
				else
				{
					hero_trans.gameObject.SetActive(false);
				}
			}
		}
		
		Transform	chipNum = equipTrans.Find("chipNum");
		if (chipNum != null)
		{
			chipNum.gameObject.SetActive(false);
		}
		
		Transform	chipTag = equipTrans.Find("chipTag");
		if (chipTag != null)
		{
			chipTag.gameObject.SetActive(isFrag);

			if (isFrag && chipNum != null)
			{
				chipNum.gameObject.SetActive(true);
				chipNum.GetComponent<UILabel>().text = "X"+fragNum;
			}		
		}
	}
	
	/// <summary>
	/// Preview version for an Equipment row without an owned instance: level is fixed at "Lv.1",
	/// and the "Label", "icon" and "frame" children are all required.
	/// </summary>
	protected	void	UpdateEquipItems(Transform equipTrans, Equipment equip, bool isSelected = false)
	{
		equipTrans.gameObject.SetActive(true);
		
		UIButton	btn = equipTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = equip.id;
		}
		
		Transform	haloTrans = equipTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		UILabel	nameLabel = equipTrans.Find("Label").GetComponent<UILabel>();
		nameLabel.text = equip.name;
		
		Transform	lv_trans = equipTrans.Find("lv");
		if(lv_trans != null)
		{
			UILabel  lv_label = lv_trans.GetComponent<UILabel>();
			lv_label.text = "Lv.1";
		}
		
		UISprite	icon_sprite = equipTrans.Find("icon").GetComponent<UISprite>();
		icon_sprite.spriteName = equip.icon;
		
		Transform	stars_trans = equipTrans.Find("stars");
		if (stars_trans != null)
		{
			SetHeroStarLevel(equip.star_level, stars_trans);
		}
			
		Transform	newstars_trans = equipTrans.Find("newstars");
		if (newstars_trans != null)
		{
			newstars_trans.gameObject.SetActive(true);
			UILabel levelLabel = newstars_trans.Find("Label").GetComponent<UILabel>();
			levelLabel.text = equip.star_level.ToString();
		}
		
		UISprite	cardFrameSp = equipTrans.Find("frame").GetComponent<UISprite>();
		cardFrameSp.spriteName = "card_frame_" + equip.star_level;
		
		Transform	star_frame = equipTrans.Find("star_frame");
		if (star_frame != null)
		{
			star_frame.GetComponent<UISprite>().spriteName = "battle_7_" + equip.star_level;
		}
	}
	
	/// <summary>
	/// Fills a bag slot. "number" and "portrait" must exist, and the count label is hidden when num
	/// is 1 or less, so a single item shows no count.
	/// </summary>
	protected void UpdateBagItem(Transform itemTrans, UserBag ub, bool isSelected = false)
	{
		itemTrans.gameObject.SetActive(true);

		Item	item = ub.item;
		
		UIButton	btn = itemTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = ub.id;
		}
		
		Transform	haloTrans = itemTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		Transform	name_trans = itemTrans.Find("Label");
		if(name_trans != null)
		{
			UILabel nameLabel = name_trans.GetComponent<UILabel>();
			nameLabel.text = item.name;
		}
		
		UILabel numLabel = itemTrans.Find("number").GetComponent<UILabel>();
		numLabel.text = ub.num.ToString();
		
		
		UISprite icon_sprite = itemTrans.Find("portrait").GetComponent<UISprite>();
		icon_sprite.spriteName = item.icon;
		// MakePixelPerfect resizes the sprite to the native size of the newly set sprite.
		icon_sprite.MakePixelPerfect();
		
		GameObject numberTrans = itemTrans.Find("number").gameObject;
		numberTrans.SetActive(ub.num > 1);
		
		Transform	info_trans = itemTrans.Find("Info");
		if(info_trans != null)
		{
			UILabel	infoLabel = info_trans.GetComponent<UILabel>();
			infoLabel.text = item.desc;
		}
	}
	
	/// <summary>
	/// Takes an Item with an explicit count instead of a UserBag. "Label" is required here, and
	/// there is no "Info" description.
	/// </summary>
	protected void UpdateBagItem(Transform itemTrans, Item it, int num, bool isSelected = false)
	{
		itemTrans.gameObject.SetActive(true);

		UIButton btn = itemTrans.GetComponent<UIButton>();
		if(btn != null)
		{
			btn.Data = it.id;
		}
		
		Transform	haloTrans = itemTrans.Find("halo");
		
		if(haloTrans != null)
		{
			haloTrans.gameObject.SetActive(isSelected);
		}
		
		UILabel nameLabel = itemTrans.Find("Label").GetComponent<UILabel>();
		nameLabel.text = it.name;
		
		UILabel numLabel = itemTrans.Find("number").GetComponent<UILabel>();
		numLabel.text = num.ToString();
		
		UISprite icon_sprite = itemTrans.Find("portrait").GetComponent<UISprite>();
		icon_sprite.spriteName = it.icon;
		icon_sprite.MakePixelPerfect();
		
		GameObject numberTrans = itemTrans.Find("number").gameObject;
		numberTrans.SetActive(num > 1);
	}

    /// <summary>
    /// Maps 1 to 6 to the same sprite names that GetHeroFiveElementIconName returns for type 2, in
    /// the same order, and returns null for anything else.
    /// </summary>
    public static string getfive_element(int five_element)
    {
        switch (five_element)
        {
            case 1:
                return "herosys_79";

            case 2:
                return "herosys_86";

            case 3:
                return "herosys_87";

            case 4:
                return "herosys_84";

            case 5:
                return "herosys_85";

            case 6:
                return "herosys_90";
        }
        return null;
    }


    /// <summary>
    /// Grades 1 to 5 map to the background colour names that UpdateHeroCardInfo builds inline, and
    /// any other value returns null.
    /// </summary>
    public static string getfive_bgStar(int star)
    {
        switch (star)
        {
            case 1:
                return "BgStar_white";

            case 2:
                return "BgStar_green";

            case 3:
                return "BgStar_blue";

            case 4:
                return "BgStar_purple";

            case 5:
                return "BgStar_orange";
        }
        return null;
    }
	
	
	/// <summary>
	/// Loads the texture from Resources/Card. A zero cardScale means 256x256, otherwise x and y are
	/// truncated to pixel sizes, and localScale is reset to one so only the widget size sets the
	/// on-screen size.
	/// </summary>
	public static void UpdateCard(string cardname, UITexture card, Vector3 cardScale)
	{
        card.mainTexture = Resources.Load("Card/" + cardname) as Texture ;
        if (cardScale == Vector3.zero)
        {
            card.width = 256;
            card.height = 256;
        }
        else
        {
            card.width = (int)cardScale.x;
            card.height = (int)cardScale.y;
        }
        card.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Same as UpdateCard but with a full Resources path, and a zero scale keeps the texture's
	/// native size through MakePixelPerfect.
	/// </summary>
	public static void UpdateBuild(string Path, UITexture build, Vector3 buildScale)
	{
		build.mainTexture = Resources.Load(Path) as Texture ;
		if (buildScale == Vector3.zero)
		{
			build.MakePixelPerfect();
		}
		else
		{
			build.width = (int)buildScale.x;
			build.height = (int)buildScale.y;
		}
		build.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// labels must have at least six entries, with index 0 unused here and 1 to 5 set to name, atk,
	/// hp, level and exp. sprites[0] takes the element icon. cardFrames is indexed by grade minus
	/// 1, so grade 1 uses entry 0.
	/// </summary>
	protected void UpdateHeroCardInfo(UserHero uh, UITexture card, UITexture card_frame, Vector3 cardScale, Transform stars, UISlider lv_bar, UILabel[] labels, UISprite[] sprites, Vector3 starsFactor)
	{
		CsvData hero = uh.hero;
		
		UpdateCard(hero.card, card, cardScale);
	
		card_frame.mainTexture = UIManager.Instance.cardFrames[hero.grade - 1];
		
		labels[1].text = hero.name;
	
		SetHeroFiveElementIcon(uh, sprites[0], 2);
		
		int atk = 0;
		int hp = 0;
		// Fills atk and hp through the ref arguments using the player's current line-up.
		Helper.GetUserHeroProperties(ref atk, ref hp, uh, 2, GlobalData.userInfo.cur_line_up);
		labels[2].text = atk.ToString();
		labels[3].text = hp.ToString();
	
		SetHeroStarLevel(hero.grade, stars);
		
		// StarBg is looked up as a sibling of the stars object. Grades outside 1 to 5 leave the
		// name as the bare prefix "BgStar_".
		Transform BgStarTF = stars.parent.Find("StarBg");
		if(BgStarTF != null)
		{
		   	UITexture BgStar = BgStarTF.GetComponent<UITexture>();
		
		    string path = "BgStar_";
			string BgStarSpriteName = path;
		    if (hero.grade  == 1)
		    {
		        BgStarSpriteName += "white";
		    }
		    else if (hero.grade  == 2)
		    {
		        BgStarSpriteName += "green";
		    }
		    else if (hero.grade  == 3)
		    {
		        BgStarSpriteName += "blue";
		    }
		    else if (hero.grade  == 4)
		    {
		        BgStarSpriteName += "purple";
		    }
		    else if (hero.grade  == 5)
		    {
		        BgStarSpriteName += "orange";
		    }
		
		    BgStar.mainTexture = Resources.Load<Texture>("Card/" + BgStarSpriteName);
		}
		
		// A level of 0 or less is written back into the UserHero as 1, so the caller's object is
		// changed.
		if(uh.level <= 0)
		{
			uh.level = 1 ;
		}
		
		labels[4].text = uh.level.ToString();
		StarLevel  sl = null;
		// Keys are "grade_level" and point at the next level's row, or at the max level once
		// capped. For example, grade 3 at level 7 below max 60 reads "3_8", and at level 60 reads
		// "3_60".
		if(uh.level < hero.max_level)
		{
			sl = (StarLevel)GlobalData.starLevelList[hero.grade+"_"+(uh.level+1)];
		}
		else
		{
			sl = (StarLevel)GlobalData.starLevelList[hero.grade+"_"+hero.max_level];
		}
		
		if(labels[5] != null)
		{
			labels[5].text = uh.exp+"/"+sl.require_exp;
		}
		
		if(lv_bar != null)
		{
			// The bar shows the fraction of exp needed for that level. For example, 50 out of 200
			// gives 0.25, and full_1 moves to x = 24 + 0.25 × 211 = 76.75.
			lv_bar.value = (uh.exp*1.0f)/(sl.require_exp*1.0f);
			Transform	full_trans = lv_bar.transform.Find("full_1");
			if(full_trans != null)
			{
				full_trans.localPosition = new Vector3(24+lv_bar.value*211, -63, 0);
			}
		}
	}
	
	/// <summary>
	/// Returns false if either hero is null or hero_1 has no element skill. The out values are
	/// filled in order, so five_lv_1 and five_id_2 are set only when hero_1 has a skill, and
	/// five_lv_2 only when hero_2 does too.
	/// </summary>
	protected bool CheckCanWxSkillInherit(ref int five_id_1, ref int five_lv_1, ref int five_id_2, ref int five_lv_2, UserHero hero_1, UserHero hero_2)
	{
		bool isPossible = true;
		
		isPossible &= (hero_1 != null && hero_2 != null);
		
		if(!isPossible)
		{
			return isPossible;
		}
		
		five_id_1 = hero_1.wx_skill_id;
		isPossible &= (five_id_1 > 0);
		
		if(isPossible)
		{
			WxSkill skill_1 = (WxSkill)GlobalData.WxSkilList[five_id_1.ToString()];
			five_lv_1 = skill_1.level;
			five_id_2 = hero_2.wx_skill_id;
			if (five_id_2 > 0)
			{
				WxSkill skill_2 = (WxSkill)GlobalData.WxSkilList[five_id_2.ToString()];
				five_lv_2 = skill_2.level;
				// Only skills with the same name are restricted. For those, the source level must
				// be at least the target's and the target must not already be level 5. For
				// example, 3 to 3 passes, 2 to 3 fails and 5 to 5 fails, while skills with
				// different names always pass.
				if(skill_1.name == skill_2.name)
				{	
					isPossible &= (five_lv_1>= five_lv_2 && five_lv_2 != 5);
				}
			}
		}
		
		return isPossible;
	}
	#region window change methods
	/// <summary>
	/// Gets the last page tag.
	/// </summary>
	/// <returns>The last page tag.</returns>
	public static string GetLastPageTag()
	{
        if (pageTagList.Count > 0)
        {
            return pageTagList[pageTagList.Count - 1];
        }
        return string.Empty;
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException when the stack is empty.
	/// </summary>
	public static void RemoveLastPageTag()
	{
		pageTagList.RemoveAt(pageTagList.Count - 1);
	}

	public static void RemovePageTag(string t)
	{
		pageTagList.Remove(t);
	}

    public static void AddPageTag(string currentPageTag)
	{
        // A tag that is already present keeps its old position, so reopening a page does not move
        // it to the top.
        if (!pageTagList.Contains(currentPageTag))
        {
            pageTagList.Add(currentPageTag);
        }
	}

	/// <summary>
	/// Checks cachedtagUITable, then tagToUITable, then a direct child of the main panel named by
	/// the tag, and returns null when all three miss. Hashtable lookups return null for missing
	/// keys.
	/// </summary>
	public static BaseUI GetUIByTag(string t)
	{
        BaseUI page = (BaseUI)cachedtagUITable[t];
        if (page == null)
        {
            page = (BaseUI)tagToUITable[t];
            if (page == null)
            {
                Transform pageTransform = GetuiParent().Find(t);

                if (pageTransform != null)
                {
                    page = pageTransform.GetComponent<BaseUI>();
                }
            }
        }
        return page;
	}

	/// <summary>
	/// Acts only when the stack is non-empty. With isRemove, the closed tag is popped and the next
	/// tag down becomes current.
	/// </summary>
	public static void CloseCurrentPage(bool isRemove = false, bool isDestroy = true)
	{
        string lastPageTag = GetLastPageTag();

        if (lastPageTag != string.Empty)
        {
            ClosePage(lastPageTag, isRemove, isDestroy);
        }

	}

    public static void ClosePage(string t, bool isRemove, bool isDestroy = false)
    {
        BaseUI page = GetUIByTag(t);
        isDestroy = false;
        if (page != null)
        {
            // The main page is only deactivated; other pages go through the destroy switch.
            if (t != Tags.mainPage)
            {
                if (isDestroy == false)
                {
                    page.gameObject.SetActive(false);
                }
                else
                {
                    UnityEngine.Object.Destroy(page.gameObject);
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
            }
            else
            {
                page.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.Log("This is not a baseui, try other method to close it!");
        }

        // Removal drops the tag from the stack and from tagToUITable, but the page stays in
        // cachedtagUITable for reuse.
        if (isRemove)
        {
            tagToUITable.Remove(t);
            RemovePageTag(t);
        }
    }

	public static BaseUI OpenPreviousPage(bool isInitialize = true)
	{
        string previousPageTag = GetLastPageTag();

        // Reactivates without pushing again, since the tag is already last. An empty stack makes
        // OpenPage return null, which leads to the main-page fallback.
        BaseUI page = OpenPage(previousPageTag, false);
        if (page == null)
        {
            // The fallback clears the whole stack through OpenFunctionPage and is always
            // initialized, whatever isInitialize says.
            page = (MainPageUI)OpenFunctionPage(Tags.mainPage);
            page.Initialize();
        }
        else
        {
            if (isInitialize)
            {
                page.Initialize();
            }
        }

        return page;
	}

	public static BaseUI OpenPage(string t, bool isAdd = true)
	{
        if (t == string.Empty)
        {
            return null;
        }

        BaseUI page = GetUIByTag(t);
        GameObject pageObject = null;
        if (page == null)
        {
            // Only a tag not found by GetUIByTag is instantiated, under the main panel.
            pageObject = Helper.InstantiateGameObjectByTag(t, GetuiParent());
			page = pageObject.GetComponent<BaseUI>();
        }


        if (page != null)
        {
			if (isAdd && !cachedtagUITable.ContainsKey (t))
			{
				cachedtagUITable.Add (t, page);
			}
			page.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("there is no this ui!");
        }

        // isAdd false, as used by OpenPreviousPage, opens the page without touching the tables or
        // the stack.
        if (isAdd)
        {
            if (!tagToUITable.ContainsKey(t))
            {
                tagToUITable.Add(t, page);
            }

            AddPageTag(t);
        }

        // Opening any page clears the battle-in-progress flag when a fight controller exists.
        if (ControlFight.mControlFight != null) 
		{
            ControlFight.mControlFight.Is_BattleIng = false;
        }
        return page;
	}

	public static BaseUI OpenFunctionPage(string t)
	{
        BaseUI page = null;

        // The count is read once before the loop, and each CloseCurrentPage(true, …) pops one tag.
        // With 3 tags, 3 passes close and remove them all, so t becomes the only entry.
        int k = pageTagList.Count;
        for (int j = 0; j < k; j++)
        {
            CloseCurrentPage(true, Config.IsDestroy);
        }

        if (ControlFight.mControlFight != null)
        {
            ControlFight.mControlFight.Is_BattleIng = false;

			// Hides the fight camera object when it is active in the hierarchy.
			if(ControlFight.mTileAni.mCamera.activeInHierarchy)
			{
				ControlFight.mTileAni.mCamera.gameObject.SetActive(false);
			}
        }

        page = OpenPage(t, true);

        // The social page is also stored on UIManager; the cast expects that tag's page to be a
        // SocialPage.
        if (t == Tags.SocialPage)
        {
            UIManager.Instance.socialPage = (SocialPage)page;
        }

        return page;
	}

    /// <summary>
    /// Virtual, so subclasses can clear more handlers; the base version nulls onClick for each
    /// non-null entry in buttons.
    /// </summary>
    protected virtual void UnRegisterEvent()
	{
		foreach(GameObject btnObj in buttons)
		{
			if(btnObj != null)
			{
				UIEventListener.Get(btnObj).onClick = null;
			}
		}
	}
	
	#endregion
	
	protected void CanNotClick(bool isCan)
	{
		// Passing true shows SmallUI's cannotClick object and false hides it. Nothing happens when
		// SmallUI or that object is absent.
		if(SmallUI.Instance != null && SmallUI.Instance.cannotClick != null)
		{
			SmallUI.Instance.cannotClick.SetActive(isCan);
		}
	}
	
	/// <summary>
	/// Covers five elements with card_nature_ names. Diamond and any other value return an empty
	/// string, unlike GetHeroFiveElementIconName, which maps Diamond to card_nature_all.
	/// </summary>
	protected string  GetPropertyBallFiveElementSpriteName(int five_elem)
	{
		string	path = string.Empty;
		string	name = "card_nature_";
		if(five_elem == (int)HeroFiveElement.Gold)
		{
			path = name+"gold";
		}
		else if(five_elem == (int)HeroFiveElement.Wood)
		{
			path = name+"wood";
		}
		else if(five_elem == (int)HeroFiveElement.Water)
		{
			path = name+"water";
		}
		else if(five_elem == (int)HeroFiveElement.Fire)
		{
			path = name+"fire";
		}
		else if(five_elem == (int)HeroFiveElement.Earth)
		{
			path = name+"earth";
		}
		
		return path;
	}
	
	protected void SetButtonState(GameObject star, ButtonState bs)
	{
		if (star != null)
		{
			// The button must have "normal", "select" and "disable" children, and exactly one of
			// them is left active.
			GameObject	starNormal = star.transform.Find("normal").gameObject;
			GameObject  starSelect = star.transform.Find("select").gameObject;
            GameObject  starDisable = star.transform.Find("disable").gameObject;
			
			// The collider is re-enabled in every state, Disable included, so the state only
			// changes what is shown.
			BoxCollider box = star.GetComponent<BoxCollider>() ;
			if(box != null)
			{
				box.enabled = true;
			}
			
			if (bs == ButtonState.Normal)//normal
			{
				starNormal.SetActive (true);
				starSelect.SetActive (false);
                starDisable.SetActive(false);
			}
			else if(bs == ButtonState.Select) //select
			{
				starNormal.SetActive (false);
				starSelect.SetActive (true);
                starDisable.SetActive(false);
			}
            else //Disable
            {
                starNormal.SetActive(false);
                starSelect.SetActive(false);
                starDisable.SetActive(true);
            }
		}
		else
		{
            Debug.LogError("parm is error!");
		}
	}
	
	/// <summary>
	/// Needs "normal" and "disable" children and shows exactly one of them; a null button is
	/// ignored without logging.
	/// </summary>
	protected void UpdateHeroFuncButtonState(GameObject button, bool isNormal)
	{
		if(button != null)
		{
			GameObject	normal = button.transform.Find("normal").gameObject;
			GameObject	disable = button.transform.Find("disable").gameObject;
			
			if(isNormal)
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
	}
}
