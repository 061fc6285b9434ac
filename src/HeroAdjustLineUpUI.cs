/*
 * Shows the player's hero lineups on two tabs. One tab lists the current lineup's heroes so that
 * two of them can swap battle positions. The other sums up every lineup and lets the player change
 * which one is current. Cards and buttons are renamed to hero ids and lineup numbers when drawn,
 * and the click handlers parse those names back, so a tab must be drawn before its buttons are
 * clicked. The shared state is curTabPage, which stops a shown tab from redrawing, and
 * selectedUserHero, the first hero of a pending swap.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class HeroAdjustLineUpUI : BaseUI
{
	/// <summary>
	/// One card per hero. UpdateAdjustLineUpPage fills card i with the i-th hero in battle order,
	/// so there must be at least as many cards as the lineup holds heroes.
	/// </summary>
	public Transform[] heroTransforms;
	/// <summary>
	/// Entry i shows lineup i + 1; UpdateQuickSwitchPage passes that number in.
	/// </summary>
	public Transform[] lineUpTransforms;
	public GameObject adjustLineUpPage;
	public GameObject QuickSwitchPage;
	
	public enum TabPage : byte
	{
		None,
		AdjustLineUp,
		QuickSwitch
	}
	
	private TabPage curTabPage;
	/// <summary>
	/// Null means no hero is chosen. A non-null value is the hero that OnChangePosAction swaps with
	/// the clicked card.
	/// </summary>
	private UserHero selectedUserHero;

	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		// buttons[0] and buttons[1] are the two tabs, and buttons[2] returns to the previous page.
		UIEventListener.Get (buttons [0]).onClick += OnSelectTabAction;
		UIEventListener.Get (buttons [1]).onClick += OnSelectTabAction;
		UIEventListener.Get (buttons [2]).onClick += OnReturnAction;
		
		foreach (Transform ht in heroTransforms) {
			UIEventListener.Get (ht.gameObject).onClick += OnSelectHeroAction;
			
			// Each card's Button child starts a swap. Its parent's name, set to the hero id while
			// drawing, identifies the target.
			GameObject bt = ht.Find ("Button").gameObject;
			UIEventListener.Get (bt).onClick += OnChangePosAction;
		}
		
		foreach( Transform lt  in lineUpTransforms) {
			GameObject bt = lt.Find("Button").gameObject;
			// The parent's name is set to the lineup number by UpdateLineUp and is read back by
			// OnSwitchCurLineUpAction.
			UIEventListener.Get(bt).onClick += OnSwitchCurLineUpAction;
		}
		
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		// Resetting to None lets the next Initialize redraw its tab even if that tab was the last
		// one shown.
		curTabPage = TabPage.None;
	}
	
	protected override void UnRegisterEvent ()
	{
		base.UnRegisterEvent ();
		
		foreach (Transform ht in heroTransforms) {
			UIEventListener.Get (ht.gameObject).onClick = null;
			
			GameObject bt = ht.Find ("Button").gameObject;
			UIEventListener.Get (bt).onClick = null;
		}
		foreach(Transform lt in lineUpTransforms) {
			GameObject bt = lt.Find("Button").gameObject;
			UIEventListener.Get(bt).onClick = null;
		}
	}
	
	public void Initialize ()
	{
		// With no argument, the first tab opens.
		Initialize (0);
	}

	public void Initialize (int index)
	{
		base.Initialize ();
		
		// The selection is cleared before drawing so no card keeps a halo or swap mask from an
		// earlier visit.
		selectedUserHero = null;
		// The tab is opened through the same handler a click uses. Index 0 or 1 picks a tab; any
		// other button matches neither branch and nothing is drawn.
		OnSelectTabAction (buttons [index]);
	}
	
	private void OnSelectTabAction (GameObject sender)
	{
		GameObject bg1 = buttons[0].transform.Find("Background_big").gameObject;
		GameObject spword1 = buttons[0].transform.Find("Sprite _word_big").gameObject;
		GameObject bg1_1 = buttons[0].transform.Find("Background_small").gameObject;
		GameObject spword1_1 = buttons[0].transform.Find("Sprite _word_small").gameObject;
		
		GameObject bg2 = buttons[1].transform.Find("Background_big").gameObject;
		GameObject spword2 = buttons[1].transform.Find("Sprite _word_big").gameObject;
		GameObject bg2_2 = buttons[1].transform.Find("Background_small").gameObject;
		GameObject spword2_2 = buttons[1].transform.Find("Sprite _word_small").gameObject;
		
		if (sender == buttons [0]) {
			// The guard skips the redraw when this tab is already active.
			if (curTabPage != TabPage.AdjustLineUp) {
				curTabPage = TabPage.AdjustLineUp;
				// The active tab shows its big background and word, and the other tab shows its
				// small ones.
				bg1.SetActive(true);
				
				spword1.SetActive(true);
				bg1_1.SetActive(false);
				
				spword1_1.SetActive(false);
				bg2.SetActive(false);
				
				spword2.SetActive(false);
				bg2_2.SetActive(true);
				
				spword2_2.SetActive(true);
				adjustLineUpPage.SetActive (true);
				QuickSwitchPage.SetActive (false);
				UpdateAdjustLineUpPage (true);
			}
		} else if (sender == buttons [1]) {
			if (curTabPage != TabPage.QuickSwitch) {
				curTabPage = TabPage.QuickSwitch;
				bg1.SetActive(false);
				spword1.SetActive(false);
				bg1_1.SetActive(true);
				spword1_1.SetActive(true);
				bg2.SetActive(true);
				spword2.SetActive(true);
				bg2_2.SetActive(false);
				spword2_2.SetActive(false);
				adjustLineUpPage.SetActive (false);
				QuickSwitchPage.SetActive (true);
				
				UpdateQuickSwitchPage();
			}
		}
	}

	private void UpdateAdjustLineUpPage (bool updateSetskillFactor = true)
	{
		int lineUp = GlobalData.userInfo.cur_line_up;
		
		List<UserHero> userHeros = Helper.GetUserHeroListByLineup (lineUp);
		UserHeroBattleOrderComparer comparer = new UserHeroBattleOrderComparer ();
		// Sorting by battle order makes the card order match the positions.
		userHeros.Sort (comparer);
		
		foreach( Transform trans in heroTransforms )
		{
			// Every card is hidden first, so cards beyond the hero count stay hidden.
			trans.gameObject.SetActive(false);
		}
		// The set skill factor is recomputed only when the tab opens. Selection and swap redraws
		// pass false.
		if( updateSetskillFactor )
		{
			Helper.UpdateSetSkillPlusFactor(lineUp);
		}
		
		for( int i = 0; i < userHeros.Count; ++i)
		{
			Transform trans = heroTransforms[i];
			UserHero uh = userHeros[i];
			UpdateAdjustLineUpHeroItem(trans, uh);
		}
	}
	
	private void UpdateAdjustLineUpHeroItem(Transform heroTrans, UserHero uh)
	{
		heroTrans.name = uh.id.ToString ();
		heroTrans.gameObject.SetActive(true);
		bool isSelected = false;
		if (uh == selectedUserHero) {
			isSelected = true;
		}
		
		GameObject halo = heroTrans.Find("halo").gameObject;
		halo.SetActive(isSelected);
		
		GameObject clickMask = heroTrans.Find("Button").gameObject;
		// While a hero is selected, every other card shows its Button, whose click swaps that
		// card's hero with the selected one. With no selection no Button is active, so
		// OnChangePosAction never runs with a null selectedUserHero.
		if (selectedUserHero == null || selectedUserHero == uh) {
			clickMask.SetActive(false);
		} else {
			clickMask.SetActive(true);
		}
		
		Transform hero = heroTrans.Find ("hero");
		UpdateHeroItem( hero, uh, 1);
		
		UILabel name = heroTrans.Find ("Label").GetComponent<UILabel> ();
		name.text = uh.hero.name;
		
		UILabel apValue = heroTrans.Find ("ap/Label").GetComponent<UILabel> ();
		UILabel dpValue = heroTrans.Find ("dp/Label").GetComponent<UILabel> ();
		int ap = 0;
		int dp = 0;
		// Attack and defence come back through the ref arguments, computed in mode 2 for the
		// current lineup.
		Helper.GetUserHeroProperties (ref ap, ref dp, uh,2, GlobalData.userInfo.cur_line_up );
		apValue.text = ap.ToString ();
		dpValue.text = dp.ToString ();
		
		UILabel skillIntro = heroTrans.Find ("skill_intro/Label").GetComponent<UILabel> ();
		// An id of zero or less means no skill. The label is cleared so a reused card does not
		// keep another hero's text.
		if (uh.wx_skill_id > 0) {
			// Skills are keyed by the id's string form.
			WxSkill wxSkill = (WxSkill) GlobalData.WxSkilList [uh.wx_skill_id.ToString ()];
			skillIntro.text = wxSkill.name + ":" + wxSkill.desc;
		} else {
			skillIntro.text = string.Empty;
		}
	}

	/// <summary>
	/// Updates the hero item.
	/// </summary>
	/// <param name="uh">Uh.</param>
	/// <param name="type">1:standard 2:mini</param>
	private void UpdateHeroItem(Transform heroTrans, UserHero uh, int type = 1)
	{
		heroTrans.gameObject.SetActive (true);
		UISprite portrait = heroTrans.Find ("portrait").GetComponent<UISprite> ();
		portrait.spriteName = uh.hero.portrait;
		
		UISprite fiveElement = heroTrans.Find ("five_element").GetComponent<UISprite> ();
		SetHeroFiveElementIcon (uh, fiveElement, 1);
		
		UILabel lv = heroTrans.Find ("lv").GetComponent<UILabel> ();
		lv.text = "Lv." + uh.level;
		
		UISprite frame = heroTrans.Find ("frame").GetComponent<UISprite> ();
		// The frame sprite name is built from the grade, so grade 3 gives "card_frame_3".
		frame.spriteName = "card_frame_" + uh.hero.grade;
	}

	private void UpdateQuickSwitchPage ()
	{
		int cur_line_up = GlobalData.userInfo.cur_line_up;
		// Lineup numbers start at 1: index 0 draws lineup 1.
		for (int i = 0; i < lineUpTransforms.Length; i++) {
			Transform lineUpTrans = lineUpTransforms[i];
			
			UpdateLineUp (lineUpTrans, i + 1, cur_line_up, true);
		}
	}
	
	private void UpdateLineUp (Transform lineUpTrans, int lineUp, int cur_line_up, bool updateSetskillFactor = true)
	{
		lineUpTrans.name = lineUp.ToString ();
		List<UserHero> userHeros = Helper.GetUserHeroListByLineup (lineUp);
		
		UserHeroBattleOrderComparer comparer = new UserHeroBattleOrderComparer ();
		userHeros.Sort (comparer);
		
		if( updateSetskillFactor ){
			Helper.UpdateSetSkillPlusFactor(lineUp);
		}
		
		UILabel hpValue = lineUpTrans.Find ("Label").GetComponent<UILabel> ();
		Level lvConfig = (Level)GlobalData.LevelList [((UserInfo)GlobalData.userInfo).level.ToString ()];
		// The label shows heroes used over slots open, e.g. 3 heroes with 5 open slots gives
		// "3/5".
		string num = userHeros.Count + "/" + lvConfig.open_battle_space_num;
		hpValue.text = num;
		
		UILabel apValue = lineUpTrans.Find ("ap/Label").GetComponent<UILabel> ();
		UILabel dpValue = lineUpTrans.Find ("dp/Label").GetComponent<UILabel> ();
		
		int ap = 0;
		int dp = 0;
		// The panel totals add up each hero's values, computed for this panel's lineup rather than
		// the current one.
		foreach(UserHero uh in userHeros) {
			int a = 0;
			int d = 0;
			// Each hero's properties are computed against the lineup this panel shows.
			Helper.GetUserHeroProperties (ref a, ref d, uh,2, lineUp);
			ap += a;
			dp += d;
		}
		apValue.text = ap.ToString ();
		dpValue.text = dp.ToString ();
		
		UISprite background = lineUpTrans.Find ("Button/Background").GetComponent<UISprite> ();
		GameObject label = lineUpTrans.Find ("Button/Label").gameObject;
		GameObject label1 = lineUpTrans.Find ("Button/Label1").gameObject;
		
		// The current lineup's button gets sprite other_26 and Label1. The others get other_2 and
		// Label, the same styling OnSwitchCurLineUpAction applies.
		if (lineUp == cur_line_up) {
			background.spriteName = "other_26";
			label.SetActive(false);
			label1.SetActive(true);
		} else {
			background.spriteName = "other_2";
			label.SetActive(true);
			label1.SetActive(false);
		}
		
		Transform hero = lineUpTrans.Find ("heros");
		// All mini portraits are hidden, then the first Count are filled in battle order.
		foreach(Transform heroTrans in hero)
		{
			heroTrans.gameObject.SetActive(false);
		}
		
		for (int i = 0; i < userHeros.Count; i++) {
			Transform heroTrans = hero.GetChild(i);
			UserHero uh = userHeros[i];
			UpdateHeroItem(heroTrans, uh, 2);
		}
		
		Level cfg = (Level)GlobalData.LevelList [((UserInfo)GlobalData.userInfo).level.ToString ()];
		int count = 0;
		
		Transform bases = lineUpTrans.Find("bases");
		// Slots below the hero count show no button, slots below the open count show plus, and the
		// rest show lock. With 3 heroes, 5 open and a maximum of 6, slots 0–2 are bare, 3–4 show
		// plus and 5 is locked.
		for (int j = count; j < cfg.max_battle_space_num; ++j) {
			Transform baseTrans = bases.GetChild(j);
			if (j < userHeros.Count) {
				baseTrans.Find ("plus_button").gameObject.SetActive(false);
				baseTrans.Find ("lock_button").gameObject.SetActive(false);
			} else if (j < cfg.open_battle_space_num) {
				baseTrans.Find ("plus_button").gameObject.SetActive(true);
				baseTrans.Find ("lock_button").gameObject.SetActive(false);
			} else {
				baseTrans.Find ("plus_button").gameObject.SetActive(false);
				baseTrans.Find ("lock_button").gameObject.SetActive(true);
			}	
		}
	}
	
	private void OnReturnAction (GameObject sender)  //点击返回按钮
    {
		// This page closes and the previous one reopens. If that page is a HeroLineUpUI, the hero
		// at battle order 1 of the current lineup is preselected before it is initialized.
		CloseCurrentPage (true, Config.IsDestroy);
		BaseUI ui = OpenPreviousPage (true);
		HeroLineUpUI heroLineUpUI = ui.GetComponent<HeroLineUpUI> ();
		
		if (heroLineUpUI != null) {
			int battle_order = 1;
			UserHero uh = Helper.GetUserHeroByLineUpAndBattleOrder(GlobalData.userInfo.cur_line_up, battle_order);
			heroLineUpUI.selectedHero = uh;
			heroLineUpUI.Initialize ();
		}
    }
	
	//点击英雄头像时
	private void OnSelectHeroAction (GameObject sender) {
		// The card name holds the hero id, set in UpdateAdjustLineUpHeroItem.
		int id = int.Parse (sender.name);
		UserHero uh = Helper.GetUserHeroById (id, GlobalData.UserHeroList);
		
		//如果点击 已选中的 = 选中角色 则取消选中
		if (selectedUserHero == uh) {
			selectedUserHero = null;
		} else {   //否则已该点击的为选中角色
			selectedUserHero = uh;
		}
		
		// The redraw passes false so only halos and swap masks change, without recomputing the
		// skill factor.
		UpdateAdjustLineUpPage (false);
	}
	
	// 点击阵位按钮时
	private void OnChangePosAction ( GameObject sender )
	{
		int id = int.Parse( sender.transform.parent.name );    //得到佣兵Id
		
		UserHero targetUH = Helper.GetUserHeroById( id, GlobalData.UserHeroList );  //根据佣兵Id 得到目标佣兵
		// Lineup 1 swaps battle_order_1. Any other current lineup swaps battle_order_2.
		if( GlobalData.userInfo.cur_line_up == 1 )   //阵容1时
		{
			int tmp = targetUH.battle_order_1;
			targetUH.battle_order_1 = selectedUserHero.battle_order_1;
			selectedUserHero.battle_order_1 = tmp;
		}
		else		//阵容2
		{
			int tmp = targetUH.battle_order_2;
			targetUH.battle_order_2 = selectedUserHero.battle_order_2;
			selectedUserHero.battle_order_2 = tmp;
		}
		
		int id_1 = selectedUserHero.id;
		int id_2 = targetUH.id;
		
		// The selection is cleared after the swap, so the next card click starts a new pair.
		selectedUserHero = null;
		UpdateAdjustLineUpPage (false);
		
		 // The request carries both hero ids and the lineup. It is sent after the local swap and
		 // redraw, so the new order shows before any reply.
		 ISFSObject outData = SFSObject.NewInstance();
		 outData.PutInt("id_1",id_1);
		 outData.PutInt("id_2",id_2);
		 outData.PutInt("lineup",GlobalData.userInfo.cur_line_up);
		NetworkManager.Instance.SendRequest(outData, Comands.transPosition, true);
	}
	
	private void OnSwitchCurLineUpAction( GameObject sender )
	{
		UserInfo userInfo = GlobalData.userInfo;
		
		int line_up = int.Parse( sender.transform.parent.name ) ;
		// Clicking the current lineup does nothing. Otherwise the current lineup toggles between 1
		// and 2, which selects the clicked one when there are two lineups.
		if( line_up != userInfo.cur_line_up )
		{
			if( userInfo.cur_line_up == 1 )
			{
				userInfo.cur_line_up = 2;
			}
			else
			{
				userInfo.cur_line_up = 1;
			}
			
			// Only the button styling is refreshed here. Hero portraits and totals stay as drawn.
			foreach( Transform lineUpTrans in lineUpTransforms )
			{
				UISprite background = lineUpTrans.Find ("Button/Background").GetComponent<UISprite> ();
				GameObject label = lineUpTrans.Find ("Button/Label").gameObject;
				GameObject label1 = lineUpTrans.Find ("Button/Label1").gameObject;
				
				if (int.Parse(lineUpTrans.name) == userInfo.cur_line_up) {
					background.spriteName = "other_26";
					label.SetActive(false);
					label1.SetActive(true);
				} else {
					background.spriteName = "other_2";
					label.SetActive(true);
					label1.SetActive(false);
				}	
			}
		}
	}

}
