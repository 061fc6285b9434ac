/*
 * Drives a Unity NGUI page for five buildings, each picked by a build order. Initialize calls
 * MainInit, which fills each building's panel through SetBuildView and adds up capacity and
 * protection. If any building's stored silver was advanced locally, it sends a produceRes request,
 * and HandleProduceRes writes the server's counts back and reruns MainInit. Clicking a building
 * sets curPageIndex and opens a detail view through InitUpdateLvPage, from which the player can
 * upgrade with fragments, open the fragment rob page or change skills. Start must run before
 * InitBuildSkillInfo, because it fills the skillInfo and skillHint arrays that method reads.
 */
using System;
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

public class  BuildPage : BaseUI {

	/// <summary>
	/// Set in Awake, so it holds whichever instance woke most recently.
	/// </summary>
	public static BuildPage _instance ;
	
	public GameObject viewNature;
	/// <summary>
	/// UpdateFragments maps the four fragment items to the first four children of this grid by
	/// index, so it needs at least four children.
	/// </summary>
	public Transform chipGrid;			//碎片网格;
	
	public Animator centreAni;			//中心动画
	public Animator updateBuildLvAni;	//升级动画;
	public GameObject[] upGradeEffects;		//升级粒子特效
	/// <summary>
	/// Each entry needs children named "skillInfo" and "demandHint". InitBuildSkillInfo reads one
	/// of five skill slots per entry, so there should be no more than five entries.
	/// </summary>
	public Transform[] buildSkillLabel;		//建筑技能显示实例数组;
	public GameObject buildHeadInfo;		//头部介绍信息
	public UILabel totalSaving;		//总存储量
	public UILabel totalProtect;	//总宝护力
	/// <summary>
	/// Filled in Start in step with buildSkillLabel, with the same length and order.
	/// </summary>
	private Transform[] skillInfo;		//技能信息展示
	private Transform[] skillHint;		//技能描述提示
	public GameObject[] lightEffects ;		//场景光源特效;
	public Transform transBuild ;
	/// <summary>
	/// Set by PlusSzExp when the local experience calculation predicts a level-up, and reset in
	/// InitUpdateLvPage.
	/// </summary>
	public bool openUpGradeEffect = false;
	/// <summary>
	/// Holds the fragment id and Building chosen in OnOpenFragmentRobAction until HandleAttackItem
	/// passes them on to the rob page.
	/// </summary>
	int mfrag_id;
	Building m_cur_uc;

    /// <summary>
    /// Build order of the building in the detail view, parsed from the name of the clicked building
    /// button.
    /// </summary>
    private int curPageIndex = 1;

	/// <summary>
	/// These fields split a collected amount into at most plusCount steps. HandleCollectResource
	/// fills them and UpdateResourceRightNow reads them.
	/// </summary>
	private String plusResName = string.Empty;
	private int plusCount = 100;
	private bool startPlusRes = false;
	private int plusTotalResNum = 0;
    private int realPlusCount = 0;
    private int plusResStep = 0;
    private int lastPlusNum = 0;
	
	void Awake(){
		_instance = this ;
	}
	void Start () {
        // Caches the two child transforms of each skill label once, so InitBuildSkillInfo can
        // toggle them without searching.
        skillInfo = new Transform[buildSkillLabel.Length];
        skillHint = new Transform[buildSkillLabel.Length];
        for (int i = 0; i < buildSkillLabel.Length; i++) {
            skillInfo[i] = buildSkillLabel[i].Find("skillInfo");
            skillHint[i] = buildSkillLabel[i].Find("demandHint");
        }
	}

	/// <summary>
	/// Button layout: 0 to 4 are the building buttons, 6 closes the page, 7 is the detail header
	/// and returns to the main view, 8 opens skills, 9 upgrades, and 10 to 14 collect silver. Each
	/// collect button is paired with building button i at index i + 10.
	/// </summary>
	protected override void OnEnable ()
	{
		base.OnEnable ();
		UIEventListener.Get (buttons[0]).onClick  += OnShowBuildInfo;
		UIEventListener.Get (buttons[1]).onClick  += OnShowBuildInfo;
		UIEventListener.Get (buttons[2]).onClick  += OnShowBuildInfo;
		UIEventListener.Get (buttons[3]).onClick  += OnShowBuildInfo;
		UIEventListener.Get (buttons[4]).onClick  += OnShowBuildInfo;

        UIEventListener.Get(buttons[6]).onClick += OnClosePageAction;
        UIEventListener.Get(buttons[7]).onClick += OnTurnMainPage;

        UIEventListener.Get(buttons[9]).onClick += OnUpdateBuildLv;
        UIEventListener.Get(buttons[10]).onClick += OnCollectResAction;
        UIEventListener.Get(buttons[11]).onClick += OnCollectResAction;
        UIEventListener.Get(buttons[12]).onClick += OnCollectResAction;
        UIEventListener.Get(buttons[13]).onClick += OnCollectResAction;
        UIEventListener.Get(buttons[14]).onClick += OnCollectResAction;

		// The centre animator stays off until Initialize or a click turns it on and cross-fades to
		// a state.
		centreAni.enabled = false;
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
	}
    public void SetHasNewMsg(UserInfo userInfo)
    {
        // The badge on buttons[13] shows when any of the three message flags equals 1.
        if (userInfo.has_new_msg == 1 || userInfo.has_new_msg_2==1 || userInfo.has_new_msg_3==1)
        {
            buttons[13].transform.Find("Sprite").gameObject.SetActive(true);
        }
        else
        {
            buttons[13].transform.Find("Sprite").gameObject.SetActive(false);
        }
    }
	/// <summary>
	/// With isInit true, "szzc2" is entered at normalized time 1, which jumps to its end pose.
	/// OnTurnMainPage plays the same state from 0.
	/// </summary>
	public void Initialize (bool isInit = true)
	{
		base.Initialize();
		
		if(isInit){
			centreAni.enabled = true;
			centreAni.CrossFade("szzc2",0,0,1);
		}
		
		buildHeadInfo.SetActive (true);

		LightEffectsControl(false);	//设置升级动画光源特效
		UpGradeEffectsControl(false);	//设置升级动画特效
		
		// MainInit returns true only when at least one building's silver was advanced locally. The
		// request then carries the ids of existing cottages for build orders 0 through 4.
		if(MainInit ()){
			//发送产出请求;
			ISFSObject parm = SFSObject.NewInstance ();
			ISFSArray array = SFSArray.NewInstance ();
			for (int i = 0; i < 5; i++) {
				int build_order = i ;
				UserCottage userCottage = Helper.GetUserCottageByBuildOrder (build_order);
				if (userCottage != null) {
					array.AddInt (userCottage.id);
				}
			}
			parm.PutSFSArray ("szid", array);
			
			NetworkManager.Instance.SendRequest(parm,
			                                    Comands.produceRes,
			                                    true,
			                                    HandleProduceRes);
		}
		
		// Resets the building panel to a fixed vertical position and clip offset on every call.
		Vector3 pos = transBuild.localPosition ;
		pos.y = -114 ;
		transBuild.localPosition = pos ;
		
		transBuild.GetComponent<UIPanel>().clipOffset = new Vector2 (0,83);
		
	}

    public void NewGuidePage()
    {
        centreAni.enabled = true;
        centreAni.CrossFade("szzc", 0, 0, 1);
    }
    //状态初始化; //计算产出各种资源;

    private bool MainInit()
    {
        bool needDone = false;
        int totalSilverSaving = 0;
        int totalProtect = 0;
        for (int i = 0; i < 5; i++)
        {
            int build_order = int.Parse(this.buttons[i].name);
            UILabel levelLabel = this.buttons[i].transform.Find("Lv/label").GetComponent<UILabel>();
            Transform biuldNatureView = this.buttons[i].transform.Find("nature");
            UserCottage userCottage = Helper.GetUserCottageByBuildOrder(build_order);
            Debug.Log("UC什么情况" + userCottage);
            if (userCottage != null) {
                // This checks res_1_num as it stood before the SetBuildView catch-up further down.
                // HandleProduceRes reruns this method after the server replies.
                if (userCottage.res_1_num > 0) {
                    this.buttons[i + 10].SetActive(true);
                } else {
                    this.buttons[i + 10].SetActive(false);
                }
            } else {
                this.buttons[i + 10].SetActive(false);    
            }
            int[] naResult = this.SetBuildView(biuldNatureView, userCottage, levelLabel, null);
            // naResult[0] is the building's storage capacity and naResult[1] its protection
            // percentage. Both are 0 for a building that is not activated. For example, capacities
            // 500 and 800 display as "1300".
            totalSilverSaving += naResult[0];
            totalProtect += naResult[1];
            if (naResult[2] == 1)
            {
                needDone = true;
            }
        }
        totalSaving.text = totalSilverSaving + "";
        this.totalProtect.text = totalProtect + "%";
        return needDone;
    }
	
	#region OnAction ;
	
	void OnBuildDescript(GameObject sender){
		
		InfoUI page = BaseUI.OpenPage(Tags.szInfoUI,true) as InfoUI;
	}
	
	void OnClosePageAction(GameObject sender){
		// Closes this page, reopens the previous one and reinitializes it.
		BaseUI.CloseCurrentPage(true, true);
		string lastPageTag = BaseUI.GetLastPageTag();
		BaseUI lastPage = BaseUI.OpenPreviousPage(true);
		lastPage.Initialize();
	}
	
	void OnShowBuildInfo(GameObject sender){

        chipGrid.gameObject.SetActive(true);
		HireBuild._instance.TapHeadMoveUp(  ) ;
		buildHeadInfo.SetActive (false);
		// The sender's name must parse as an integer build order, otherwise int.Parse throws a
		// FormatException.
		curPageIndex = int.Parse(sender.name) ;

		//显示详细页面修改头像
		UISprite sprCol = buttons[7].transform.Find("tu/pt").GetComponent<UISprite>();
		UISprite sprSou = (sender.transform.Find("tu/pt").GetComponent<UISprite>());
		sprCol.atlas = sprSou.atlas;
		sprCol.spriteName = sprSou.spriteName;

		buttons[7].transform.Find("tu/rt").GetComponent<UISprite>().spriteName = sender.transform.Find("tu/rt").GetComponent<UISprite>().spriteName;

		UILabel lbCol = buttons[7].transform.Find("nature/attr/lb/lb1").GetComponent<UILabel>();
		UILabel lbSou = sender.transform.Find("nature/attr/lb/lb1").GetComponent<UILabel>();
		lbCol.text = lbSou.text;
		
		InitUpdateLvPage();
		
		centreAni.enabled = true;
		centreAni.CrossFade("szzc",0,0,0);
		Debug.Log("显示详细页");
	}

	/// <summary>
	/// Rebuilds the detail view for curPageIndex. It resets effects, fills skills, configures the
	/// skill and upgrade buttons, fills the level bar and fragments, and finally unlocks clicks.
	/// </summary>
	public void InitUpdateLvPage(){
		
		LightEffectsControl(false);	//重置升级动画光源特效
		UpGradeEffectsControl(false);	//重置升级动画特效
		openUpGradeEffect = false ;
		
		InitBuildSkillInfo();//初始化建筑技能展示
		
		UserCottage userCottage = GetCurrentUserCottage();
		
		Transform btnNegLv = buttons[8].transform;
		Transform btnUpLv = buttons[9].transform;
		
		UILabel lbUpLv = btnUpLv.Find("button/Label").GetComponent<UILabel>();
		// A building that is not activated gets a disabled skill button, and the upgrade button
		// reads as activation instead.
		if(userCottage == null){
			btnNegLv.Find ("disable").gameObject.SetActive (true);
			btnNegLv.Find ("button").gameObject.SetActive (false);
			btnNegLv.GetComponent<BoxCollider>().enabled = false;
			lbUpLv.text = "建筑激活";
		}else{
			btnNegLv.Find ("disable").gameObject.SetActive (false);
			btnNegLv.Find ("button").gameObject.SetActive (true);
			btnNegLv.GetComponent<BoxCollider>().enabled = true;
			// Removing before adding keeps exactly one OnChangeSkill subscription across repeated
			// calls.
			UIEventListener.Get (buttons[8]).onClick  -= OnChangeSkill;
			UIEventListener.Get (buttons[8]).onClick  += OnChangeSkill;
			lbUpLv.text = "建筑升级";
			// OnChangeSkill reads the cottage back from this Data field.
			buttons[8].GetComponent<UIButton>().Data = userCottage;
		}
		
		Transform biuldNatureView = buttons[7].transform.Find("nature");
		UILabel levelLabel = buttons[7].transform.Find("Lv/label").GetComponent<UILabel> ();
		
		UISlider levelSlider = viewNature.transform.Find("Info/lv_bar").GetComponent<UISlider> ();
		SetBuildView(biuldNatureView,userCottage,levelLabel,levelSlider);
		
		//设置碎片
		Transform fragGrid = viewNature.transform.Find ("chipInfo/uigrid") ;
		foreach (Transform chip in chipGrid) {
			// Plain assignment replaces any earlier click handler on each chip instead of stacking
			// handlers.
			UIEventListener.Get(chip.gameObject).onClick = OnOpenFragmentRobAction ;
		}
		
		//现在开始设置数据
		
		Building building = null;
		// A building that is not activated has no cottage, so the fragment display falls back to
		// the Building config for this build order.
		if(userCottage!=null){
			building = userCottage.building ;
		}else{
			building = Helper.GetBuildingByBuildOrder(curPageIndex);
		}
			
		UpdateFragments(building);
		
		CanNotClick (false);
	}
	
	void OnChangeSkill(GameObject sender){
		Debug.Log ("打开技能页面1") ;
		UIButton btn = sender.GetComponent<UIButton>() ;
		// Relies on the cottage that InitUpdateLvPage stored in the button's Data.
		UserCottage userCottage = (UserCottage)btn.Data;
		
		BaseUI.CloseCurrentPage (false,true);
		Debug.Log ("打开技能页面2") ;
		SzSkillUI page = (SzSkillUI)BaseUI.OpenPage(Tags.szSkillUI,true);
		page.Initialize (userCottage, true);
	}
	
	void OnUpdateBuildLv(GameObject sender){
		// Clicks are locked first. Every branch that sends no request unlocks them again.
		CanNotClick (true);
		UserCottage uc = GetCurrentUserCottage();
		// A temporary cottage lets an unactivated building go through the same fragment check and
		// request. Its local changes are not stored anywhere.
		if(uc == null)
		{//当建筑未被激活时，手动增加经验，令其激活
			uc=new UserCottage();
			uc.building =Helper.GetBuildingByBuildOrder(curPageIndex);
		}
		// Upgrading needs player level 5 or above, a building level below 5, and one of each
		// required fragment.
		if(GlobalData.userInfo.level>=5)
		{
			if(uc.level<5)
			{
				if(CheckCanPlusSzExp(uc))	//如果有碎片
				{
					PlusSzExp(uc);	//增加建筑经验
				}
				else
				{
                    SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_16", null, null, null, 1, null);
					CanNotClick (false);
				}
			}
			else
			{
				SmallUI.Instance.PopUpTipBox("Tip_box_title_2","Tip_box_message_15",null,null,null,1,null);
				CanNotClick (false);
			}
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2","Tip_box_message_level_no",null,null,null,1,null);
			CanNotClick (false);
		}
		
	}
	
	//检查是否可以进行增加建筑经验
	private bool CheckCanPlusSzExp(UserCottage uc)
	{
		bool canPlus=true;
		Building building=uc.building;
		int item1=building.plus_exp_cost_item_1;	//首先获取所需碎片
		int item2=building.plus_exp_cost_item_2;
		int item3=building.plus_exp_cost_item_3;
		int item4=building.plus_exp_cost_item_4;
		
		int[] fragIds=new int[4]{item1,item2,item3,item4};
		
		for(int i=0;i<fragIds.Length;i++)	//检测并计算一共可提升多少
		{
			UserBag ub=Helper.GetUserBagByItemId(fragIds[i]);
			if(ub==null)
			{//如果没有碎片，设置数量为零
				ub=new UserBag();
				ub.item=(Item)GlobalData.ItemList[fragIds[i].ToString()];
			}
			canPlus=canPlus&&(ub.num>0);
		}

		return canPlus;
	}
	
	/// <summary>
	/// 增加建筑经验
	/// </summary>
	/// <param name="uc">Uc.</param>
	private void PlusSzExp(UserCottage uc)
	{
		Item item = null;
		Building building=uc.building;
		
		int item1=building.plus_exp_cost_item_1;	//首先获取所需碎片
		int item2=building.plus_exp_cost_item_2;
		int item3=building.plus_exp_cost_item_3;
		int item4=building.plus_exp_cost_item_4;
		
		int[] fragIds=new int[4]{item1,item2,item3,item4};
		
		for(int i=0;i<fragIds.Length;i++)
		{
			UserBag ub=Helper.GetUserBagByItemId(fragIds[i]);
			if(item == null)
			{
				item = ub.item;
			}
		}
		
		int totalExp=0;
		// Experience is added only above level 0. At level 0 the comparison runs against the
		// level-1 threshold with nothing added.
		if(uc.level > 0)
		{
			totalExp = item.effect ;
		}
		// Building configs are keyed as "type_level", so this looks up the threshold for the next
		// level.
		Building nextBuildLevel = (Building)GlobalData.BuildingList[uc.building.type+"_"+(uc.level+1)];
		//仿照服务器端计算:
		if(uc.exp + totalExp >= nextBuildLevel.upgrade_exp){
			uc.exp = uc.exp + totalExp - nextBuildLevel.upgrade_exp ;
			uc.level ++ ;
			openUpGradeEffect = true ;
		}else{
			uc.exp += totalExp;
		}
		Debug.Log("发送到服务端的建筑ID "+building.id);
		Debug.Log("当前页数 "+curPageIndex);
		//发送建筑经验更新请求
		ISFSObject so = SFSObject.NewInstance();
		// Only the building id is sent. HandleUpgradeBuilding replaces the cached cottage with the
		// server's values.
		so.PutInt ("id", building.id);
		NetworkManager.Instance.SendRequest(so, Comands.upgradeBuilding, true, HandleUpgradeBuilding);
	}
	
	private void HandleUpgradeBuilding (ISFSObject dt){
		CanNotClick (true);
		// Error 2 shows the same tip as the max-level case and error 3 the same tip as the
		// missing-fragment case. The guide's BuildActivation runs on every response before these
		// checks.
		int sync_error = dt.GetInt ("sync_error");
		((NewGuideMain.Instance).gameObject.GetComponent ("BuildingGuide") as BuildingGuide).BuildActivation ();
		if(sync_error == 2){
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2","Tip_box_message_15",null,null,null,1,null);
			CanNotClick (false);
			return;
		}else if(sync_error == 3){
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2","Tip_box_message_16",null,null,null,1,null);
			CanNotClick (false);
			return;
		}
		
		
		
		// The cached cottage is swapped for one built from the reply, which also adds a newly
		// activated building to the list. Then the upgrade animation "jzsj" and the light effects
		// play.
		if(dt.ContainsKey ("sz")){
			ISFSObject f = dt.GetSFSObject ("sz");
			UserCottage uc = GetCurrentUserCottage();
			UserCottage uc2 = new UserCottage (f);
			if(uc == null){
				GlobalData.UserCottageList.Add (uc2);
			}else{
				Debug.Log ("用户等级A为: "+ uc.level);
				GlobalData.UserCottageList.Remove (uc);
				GlobalData.UserCottageList.Add (uc2);
				Debug.Log("用户等级为: "+uc.level);
				Debug.Log("用户等级2为: "+uc2.level);
			}
			updateBuildLvAni.enabled = true;
			LightEffectsControl(true);		//设置升级动画光源特效
			updateBuildLvAni.CrossFade("jzsj", 0, 0, 0);	//播放升级动画
			
			Building building = GetCurrentUserCottage().building;
			
			int item1=building.plus_exp_cost_item_1;	//首先获取所需碎片
			int item2=building.plus_exp_cost_item_2;
			int item3=building.plus_exp_cost_item_3;
			int item4=building.plus_exp_cost_item_4;
			
			int[] fragIds=new int[4]{item1,item2,item3,item4};
			
			// Takes one of each of the four fragments off the local bag, matching the one-each
			// cost that CheckCanPlusSzExp checks.
			for(int i=0;i<fragIds.Length;i++)	//检测并减少碎片数量
			{
				UserBag ub=Helper.GetUserBagByItemId(fragIds[i]);
					ub.num--;
			}
		}
	}
	
	//获取当前页面的用户楼阁信息
	private UserCottage GetCurrentUserCottage()
	{
		UserCottage uc = Helper.GetUserCottageByBuildOrder(curPageIndex);
		return uc;
	}
		
	/// <summary>
	/// Returns from the detail view to the overview. It plays "szzc2" from its start and
	/// reinitializes without the intro jump.
	/// </summary>
	void OnTurnMainPage(GameObject sender){
		HireBuild._instance.TapHeadMoveDown( ) ;
		buildHeadInfo.SetActive (true);
		Debug.Log("返回到建筑主页");
		centreAni.enabled = true;
		centreAni.CrossFade("szzc2",0,0,0);
		Initialize(false);	//返回主页
	}

	#endregion
	
	#region 加载页面数据;
	//产出计算直接取自表格的值
	//将建筑的产出设置为"?"

	int[] SetBuildView(Transform natureTrans,UserCottage uc,UILabel labelLv,UISlider sliderLv)
	{
		int[] needDone=new int[3]{0,0,0};
		
		UILabel richestNumLabel	= natureTrans.Find("rate/numb1"		).GetComponent<UILabel>();			//富可敌国
		UILabel realityNumLabel	= natureTrans.Find("rate/numb2"		).GetComponent<UILabel>();			//现实
		UILabel outputNumLabel	= natureTrans.Find("yield/numb"		).GetComponent<UILabel>();			//产出
		UILabel saveNumLabel	= natureTrans.Find("savings/numb1"	).GetComponent<UILabel>();			//存储
		UILabel lockedNumLabel	= natureTrans.Find("savings/numb2"	).GetComponent<UILabel>();			//冻结
		UILabel armorNumLabel	= natureTrans.Find("protect/numb1"	).GetComponent<UILabel>();			//怪物
		UILabel evilNumLabel	= natureTrans.Find("protect/numb2"	).GetComponent<UILabel>();			//天灾
		UILabel attrLostLabel	= natureTrans.Find("attr/numb1"		).GetComponent<UILabel>();			//属性损耗
		UILabel attrTaintLabel	= natureTrans.Find("attr/numb2"		).GetComponent<UILabel>();			//属性净化
		if(uc!=null)
		{
			int[] skills=new int[5]{uc.cottage_skill_1,uc.cottage_skill_2,uc.cottage_skill_3,uc.cottage_skill_4,uc.cottage_skill_5};
			
			Building bt=uc.building;
			// Levels below 5 show progress toward the next level. For example, exp 45 against an
			// upgrade_exp of 60 gives 0.75, shown as "75%". Level 5 or above shows a full bar.
			if(uc.level<5)
			{
				labelLv.text=uc.level.ToString();

				Building nextBuildLevel = (Building)GlobalData.BuildingList[uc.type+"_"+(uc.level+1)];
				if(sliderLv!=null)
				{
					float lvProgress=(uc.exp*1f)/(nextBuildLevel.upgrade_exp * 1f);
					sliderLv.value=lvProgress;
					UILabel lb=(sliderLv.transform.Find("Label").GetComponent<UILabel>());
					lb.text=((int)(lvProgress*100))+"%";
				}
			}else
			{
				if(sliderLv!=null)
				{
					sliderLv.value=1;
					UILabel lb=(sliderLv.transform.Find("Label").GetComponent<UILabel>());
					lb.text=100+"%";
				}
				labelLv.text=	5.ToString();
			}
			
			// Entries 0 and 1 are displayed. Entry 2 is the amount added per production cycle
			// further down.
			int[] produceResTemp=Helper.GetCottageResProduceRate(skills,1,bt);
			richestNumLabel.text=produceResTemp[0]+"";
			realityNumLabel.text=produceResTemp[1]+"";
			Debug.Log("建筑速率  "+produceResTemp+Helper.GetLocalizationValue("Silver")+"/"+(bt.produce_resource_1_time/60)+Helper.GetLocalizationValue("minute"));
			
			outputNumLabel.text=uc.res_1_num.ToString();
			
			// silverStore[2] is the capacity: it is returned and also caps res_1_num.
			int[] silverStore=Helper.GetCottageResStoreNum(skills,1,bt);
			saveNumLabel.text=silverStore[0].ToString();
			lockedNumLabel.text=silverStore[1].ToString();
			
			needDone[0]=silverStore[2];
			
			float[] defendFactors=Helper.GetCottageFinalProtectFactor(skills,bt);
			armorNumLabel.text=Mathf.RoundToInt(defendFactors[0]*100)+"%";
			evilNumLabel.text=Mathf.RoundToInt(defendFactors[1]*100)+"%";

			needDone[1]=Mathf.RoundToInt(defendFactors[2]*100);
			
			attrLostLabel.text=Mathf.RoundToInt(bt.plus_five_element_value*100)+"%";
			
			int[] attCs=new int[5];
			attCs[0]=uc.cottage_skill_1;
			attCs[1]=uc.cottage_skill_2;
			attCs[2]=uc.cottage_skill_3;
			attCs[3]=uc.cottage_skill_4;
			attCs[4]=uc.cottage_skill_5;	
			
			float attRate=GetAttrSkill(attCs);
			attrTaintLabel.text=Mathf.RoundToInt(attRate*100)+"%";
			
			// Catches production up only while below capacity. Example: cycle 600 s, start 1000,
			// now 2500. That is 1500 s elapsed, so 2 cycles add 2 × rate. The start moves to 2500
			// − (1500 − 1200) = 2200, so the 300 leftover seconds carry into the next cycle. The
			// total is clamped to the capacity.
			if(uc.res_1_num<silverStore[2])	//生产计算
			{
				int cur_time = Helper.GetCurrentTime() ;
				int start_time = uc.res_1_start_time;
				if(cur_time - start_time >= uc.building.produce_resource_1_time){
					int build_num = (cur_time - start_time) / uc.building.produce_resource_1_time  ;
					int add_res = build_num * produceResTemp[2];
					uc.res_1_start_time = cur_time - (cur_time - start_time  - build_num * uc.building.produce_resource_1_time);
					uc.res_1_num = Mathf.Clamp(uc.res_1_num+add_res , 0 , silverStore [2]);
					needDone[2]=1;
				}
			}
		}else
		{
			// An unactivated building shows level 0, an empty bar and "?" for its production
			// values.
			labelLv.text="0";
			if(sliderLv!=null)
			{
				float lvProgress=0;
				sliderLv.value=lvProgress;
				UILabel lb=(sliderLv.transform.Find("Label").GetComponent<UILabel>());
				lb.text=((int)(lvProgress*100))+"%";
			}
			outputNumLabel	.text="?";saveNumLabel	.text="?";lockedNumLabel	.text="?";armorNumLabel	.text="?";
			evilNumLabel	.text="?";richestNumLabel	.text="?";realityNumLabel	.text="?";attrLostLabel	.text="0%";
			attrTaintLabel	.text="0%";
		}

		return needDone;
	}
	//获取建筑相关的加速
	public static float GetAttrSkill(int[] attCs)
	{
		float rate=0;
		for(int i=0;i<attCs.Length;i++)
		{
			if(attCs[i]!=0)
			{
				CottageSkill sc=(CottageSkill)GlobalData.CottageSkillList[attCs[i].ToString()];
				if(sc.category != 0)
				{
					rate+=sc.parm1;
				}
			}
		}
		return rate;
	}

	private void HandleProduceRes(ISFSObject dt)
	{
		// Errors 2 and 3 return silently and change nothing.
		int sync_error = dt.GetInt ("sync_error");
		if(sync_error == 2){
			return ;	//该种建筑不存在
		}else if(sync_error == 3){
			return ;	//建筑配配置表上不存在
		}
		ISFSArray res = dt.GetSFSArray ("result");
		for(int i=0; i<res.Size (); i++){
			ISFSObject f = res.GetSFSObject (i) ;
			int szid = f.GetInt ("szid");
			int starttime = f.GetInt ("starttime");
			int resnum = f.GetInt ("resnum");	//szid	int	产出资源的建筑id
				//starttime	int	资源产量起止时间，这里的时间要转换成秒级别的unix时间戳
				//resnum	int	送回冻结资源量
			UserCottage userCottage = Helper.GetUserCottageById(szid);
			if(userCottage!=null){
				// Server values overwrite the local catch-up for each returned building id. Ids
				// with no cached cottage are skipped.
				userCottage.res_1_start_time = starttime ;
				userCottage.res_1_num = resnum ;
			}
		}
		// The return value is ignored here, so refreshing the labels does not send another
		// produceRes request.
		MainInit ();
	}
	#endregion

	#region  加载碎片
	/// <summary>
	/// 用于更新当前页建筑碎片
	/// </summary>
	public void UpdateFragments(){
		// Picks the building the same way InitUpdateLvPage does, falling back to config when the
		// building has not been activated.
		UserCottage userCottage = GetCurrentUserCottage();
		Building building = null;
		if(userCottage!=null){
			building = userCottage.building ;
		}else{
			building = Helper.GetBuildingByBuildOrder(curPageIndex);
		}
		UpdateFragments (building);
	}
	/// <summary>
	/// 用建筑id用于更新当前页建筑碎片（此处当新手引导时，防止InitUpdateLvPage()异步不能初始化建筑信息，
	/// 故新设一个ID参数，有利于新手引导时更新碎片状态）
	/// </summary>
	public void UpdateFragments(Building building){
		int item1=building.plus_exp_cost_item_1;	//首先获取所需碎片
		int item2=building.plus_exp_cost_item_2;
		int item3=building.plus_exp_cost_item_3;
		int item4=building.plus_exp_cost_item_4;
		
		int[] fragIds=new int[4]{item1,item2,item3,item4};

		
		for(int i=0;i<fragIds.Length;i++)
		{
			UserBag ub=Helper.GetUserBagByItemId(fragIds[i]);
			if(ub==null)
			{//加载碎片信息
				ub=new UserBag();
				ub.item=(Item)GlobalData.ItemList[fragIds[i].ToString()];
			}

			UpdateFrag(chipGrid.GetChild(i),ub,building);
		}
	}
	
	void UpdateFrag(Transform fragTrans,UserBag ub,Building b){
		//记录当前碎片的信息
		UIButton button = fragTrans.GetComponent<UIButton>() ;

		// The Data holds [item id, building], which OnOpenFragmentRobAction unpacks in that order.
		ArrayList dArray = new ArrayList();
		dArray.Add(ub.item.id);
		dArray.Add(b);
		button.Data = dArray;
		
		//隐藏两个对象
		Transform normalTrans = fragTrans.Find ("normal");
		Transform disableTrans = fragTrans.Find ("disable");
		normalTrans.gameObject.SetActive (false);
		disableTrans.gameObject.SetActive (false);
		Transform bt = null;
		// A count of 0 or less shows the "disable" variant, otherwise the "normal" one. Both are
		// hidden first, so only one is ever visible.
		if(ub.num <=0){
			disableTrans.gameObject.SetActive (true);
			bt = disableTrans;
		}else{
			normalTrans.gameObject.SetActive (true);
			bt = normalTrans ;
		}
		UISprite icon = bt.Find("icon").GetComponent<UISprite>();
		UILabel num = bt.Find("numb").GetComponent<UILabel>();
		String szType = "chip_" ;
		// Building types 1 to 5 add a segment to the sprite name. Other types get no segment.
		if(b.type == 5){//鱼翼
			szType += "juyi_";
		}else if(b.type == 1){//青龙
			szType += "qinglong_";
		}else if(b.type == 2){//白虎
			szType += "baihu_";
		}else if(b.type == 3){//朱雀
			szType += "zhuque_";
		}else if(b.type == 4){//玄武
			szType += "xuanwu_";
		}
		
		// Appends the chip's position counted from 1, so type 1 at the third child gives
		// "chip_qinglong_3". Each name match appends a digit, so chip names must be unique.
		for(int i=0;i<chipGrid.childCount;i++){
			if(fragTrans.name == chipGrid.GetChild (i).name){
				szType +=(i+1) ;
			}
		}
		icon.spriteName =  szType;
		// Counts above the stack limit show the limit with a trailing "...". For example, max 99
		// and num 120 shows "99...".
		if(ub.num > ub.item.max_diejia_num){
			num.text = ub.item.max_diejia_num +"...";
		}else{
			num.text = ub.num +"";
		}
	}
	void OnOpenFragmentRobAction(GameObject sender){
		// Fragment robbing shares the player level 5 gate with upgrading.
		if(GlobalData.userInfo.level>=5)
		{
			UIButton button = sender.GetComponent<UIButton>() ;
			ArrayList dArray = (ArrayList)button.Data;
			int fragId = (int)dArray[0] ;
			Building building = (Building)dArray[1];

			mfrag_id = fragId ;
			m_cur_uc = building ;
			ISFSObject so = SFSObject.NewInstance();
			// The server receives the fragment's location from SzRobFragsUI.GetLocation rather
			// than the item id.
			so.PutInt ("frag_id", SzRobFragsUI.GetLocation(building , fragId)); 
			so.PutInt("type",building.type);
            // After the guide ends, the request carries the cache arguments from
            // Helper.GetCacheTime. During the guide it is sent without them.
            if (NewGuideMain.Instance.IsGuideEnd)
            {//正常模式
                NetworkManager.Instance.SendRequest(so, Comands.loadRobFrag, true, HandleAttackItem, Helper.GetCacheTime(Comands.loadRobFrag, 10), true);
            }
            else
            {//新手引导模式
                NetworkManager.Instance.SendRequest(so, Comands.loadRobFrag, true, HandleAttackItem);
            }
		}
		else
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2","Tip_box_message_level_no",null,null,null,1,null);
		}
		
	}
	
	void HandleAttackItem(ISFSObject dt){
		int sync_error = dt.GetInt ("sync_error");//返回码
		// Only a zero code opens the rob page. Any other code does nothing.
		if(sync_error == 0){
			BaseUI.CloseCurrentPage(false,false);
			SzRobFragsUI page = (SzRobFragsUI)BaseUI.OpenPage(Tags.robFragsPage,true);
			page.Initialize (dt,mfrag_id,m_cur_uc,null);
		}
	}
	#endregion
	
	#region 加载碎片展示信息
	//初始化建筑技能信息;
	public void InitBuildSkillInfo()
	{
		UserCottage userCottage = GetCurrentUserCottage();
		// isOpen is always true, so a skill id above 0 shows skillInfo and any other id shows the
		// demandHint child.
		bool isOpen = true;
		int[] skills=new int[5];
		//赋值技能;
		if(userCottage == null){
			for(int k=0;k < skills.Length;k++)
			{
				skills[k]=0;
			}
		}else{
			skills[0]=userCottage.cottage_skill_1;
			skills[1]=userCottage.cottage_skill_2;
			skills[2]=userCottage.cottage_skill_3;
			skills[3]=userCottage.cottage_skill_4;
			skills[4]=userCottage.cottage_skill_5;
		}
		
		for(int i = 0; i < buildSkillLabel.Length; i ++)
		{
			if(skills[i] > 0){
				skillInfo[i].gameObject.SetActive(isOpen);
				skillHint[i].gameObject.SetActive(!isOpen);
				CottageSkill cs=(CottageSkill)GlobalData.CottageSkillList[skills[i].ToString()];
				UILabel skillName = skillInfo[i].Find("name").GetComponent<UILabel>();
				skillName.text = cs.name;

                UILabel skillIn = skillInfo[i].Find("info").GetComponent<UILabel>();
				skillIn.text = Helper.GetLocalizationValue(cs.desc);
            }else{
                skillInfo[i].gameObject.SetActive(!isOpen);
                skillHint[i].gameObject.SetActive(isOpen);
            }
		}
		
	}
	
	#endregion
	
	#region 收取银锭
	void OnCollectResAction(GameObject sender){
		Debug.Log("开始收资源");
		int build_order = 0;
		// Collect buttons must be named by the build order of their building.
		build_order = int.Parse( sender.transform.name);
		UserCottage userCottage = Helper.GetUserCottageByBuildOrder(build_order);
		if(userCottage !=null){
			
				int cur_time  = Helper.GetCurrentTime() ;
				int start_time = userCottage.res_1_start_time;
					// Uses the same cycle catch-up as SetBuildView, so silver produced since the
					// last refresh is included before collecting.
					if(cur_time - start_time >= userCottage.building.produce_resource_1_time){
						int[] skills=new int[5]{userCottage.cottage_skill_1,userCottage.cottage_skill_2,userCottage.cottage_skill_3,
							userCottage.cottage_skill_4,userCottage.cottage_skill_5};
						Building bt = userCottage.building;
						int maxCollect = Helper.GetCottageResStoreNum(skills,1,bt)[2];
						int produceRate = Helper.GetCottageResProduceRate(skills,1,bt)[2];
						int build_num = (cur_time - start_time) / userCottage.building.produce_resource_1_time  ;
						int add_res = build_num * produceRate;
						userCottage.res_1_start_time = cur_time - (cur_time - start_time  - build_num * userCottage.building.produce_resource_1_time);
						userCottage.res_1_num = Mathf.Clamp(userCottage.res_1_num+add_res , 0 , maxCollect);

					}
				// Updates locally before the request: the count goes up, the stored silver moves
				// into res_1_total_num and is zeroed. HandleCollectResource later overwrites the
				// count and the total with server values.
				if(userCottage.res_1_num >0){	//更新用户冻结银票
						GlobalData.userInfo.collect_sz_res_count++;
						userCottage.res_1_total_num += userCottage.res_1_num;
						userCottage.res_1_num = 0 ;
					ISFSObject parm = SFSObject.NewInstance();
					parm.PutInt("id",userCottage.id);
					NetworkManager.Instance.SendRequest(parm,
					                                    Comands.collectBuildingRes,
					                                    true,
					                                    HandleCollectResource);
				
				}//if(userCottage.res_1_num >0)
		}// if(userCottage !=null)
	}
	private void HandleCollectResource(ISFSObject dt){
		int sync_error = dt.GetInt ("sync_error");
		// Errors 2 and 3 show a toast and leave the optimistic local changes as they are.
		if(sync_error == 2){
			UIToast.Create (Helper.GetLocalizationValue("Tip_box_message_17"));
			return ;	//该种建筑不存在
		}else if(sync_error == 3){
			UIToast.Create (Helper.GetLocalizationValue("Tip_box_message_18"));
			return ;	//建筑配配置表上不存在
		}
		int cc = dt.GetInt ("cc");	//今日领取成功银票次数
		GlobalData.userInfo.collect_sz_res_count = cc ;
		plusTotalResNum = dt.GetInt ("resnum");	//领取的银锭数（领取之后国库会 相应增加）
		
		// Splits the collected amount into at most plusCount steps. Example: 250 gives 100 steps
		// of 2 with a last step of 250 − 99 × 2 = 52. Example: 40 gives 40 steps of 1 with a last
		// step of 1. Zero gives no steps.
		if(plusTotalResNum<=plusCount){
			realPlusCount=plusTotalResNum;
		}else{
			realPlusCount=plusCount;
		}
		plusResStep=realPlusCount>0?plusTotalResNum/realPlusCount:0;
		lastPlusNum=plusTotalResNum-(realPlusCount-1)*plusResStep;
		plusResName = "Silver";

		int szid = dt.GetInt ("szid");	//	收取资源的建筑id
		UserCottage userCottage = Helper.GetUserCottageById(szid);
		if(userCottage!=null){
			int totalnum = dt.GetInt ("totalnum");	//冻结资源总共获得的数量
			userCottage.res_1_total_num = totalnum ;
		}
		UIToast.Create ("获取"+dt.GetInt ("resnum")+"银锭");
		// The page is refreshed before silver_count is raised by the collected amount.
		Initialize (false);
		GlobalData.userInfo.silver_count += dt.GetInt ("resnum");
	}
	
	/// <summary>
	/// 无条件快速变更数据;
	/// </summary>
	private void UpdateResourceRightNow(){
		// Acts only while a split from HandleCollectResource is pending. It clears the split,
		// writes a value through Helper.SetResourceCount and reinitializes with the intro
		// animation.
		if(realPlusCount>0){
			realPlusCount=0;
			int dataValue=(realPlusCount-1)*plusResStep+lastPlusNum;
			Helper.SetResourceCount(plusResName,dataValue);
			Initialize(true);
		}
		// Stops the resource effects on the user info UI whenever a UIManager exists, even when
		// nothing was pending.
		if(UIManager.Instance != null){
			UIManager.Instance.userinfoUI.StopAllResEffect () ;
		}
	}
	#endregion
	#region 修饰动作;
	/// <summary>
	/// Turns every scene light effect on or off together.
	/// </summary>
	void LightEffectsControl(bool isOpen) {
		Debug.Log("初始化了光源特效" + isOpen);
		
		for(int i=0;i<lightEffects.Length;i++) {
			lightEffects[i].SetActive(isOpen);
		}
	}
	
	/** 升级光源特效控制器  **/
	public void UpGradeEffectsControl(bool isOpen){
		Debug.Log("重置升级光源特效" + isOpen);
		for(int i=0;i<upGradeEffects.Length;i++) {
			upGradeEffects[i].SetActive(isOpen);
		}
	}

	#endregion
	
}
