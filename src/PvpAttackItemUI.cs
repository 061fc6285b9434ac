/*
 * Drives the attack page for one battle type, where a tab bar switches between an opponent list,
 * an exchange panel and a ranking panel. Initialize restarts a countdown Timer, picks the Pvp
 * settings for the type and either redraws cached opponents or sends a load_attack_top request
 * whose reply lands in HandleAttackItem. HandleAttackItem stores the opponents and their heroes,
 * updates the player's totals in GlobalData and fills eight fixed grid slots through showItemList.
 * Clicking an opponent starts a fight through ControlFight, and CallFight runs Initialize again
 * when that fight calls back.
 */
using UnityEngine;

public class PvpAttackItemUI : BaseUI 
{
	public UILabel user_attack_top;
	public UILabel ranking;
	public Transform uigrid;
	public UIButton mbtnBack;
	
	/// <summary>
	/// Countdown shown on the refresh label, taken from the reply's time field and lowered by
	/// TimeDel; a won fight resets it to zero.
	/// </summary>
	public int m_time;
	
	public UIButton mRefresh;
	public UILabel mRefreshLabel;
	
	public UIButton[] mBtnTab;
	
	
	public System.Collections.Generic.List<PveInfo> ItemList = new System.Collections.Generic.List<PveInfo>();
	public System.Collections.Generic.List<UserHero> HeroList = new System.Collections.Generic.List<UserHero>();
	private Pvp mPvp;
	
	public UILabel mLabel_3;
	
	public UIScrollView mPanel;
	
	
	
	public UISprite[] OnDown; 
	public UISprite[] OnDownfont;
	public UISprite[] OnUp; 
	public UISprite[] OnUpfont;
	public GameObject[] TabGame;
	
	/// <summary>
	/// Index of the selected tab; it must be valid for OnDown, OnDownfont, OnUp, OnUpfont and
	/// TabGame, because SetBtnState indexes all five.
	/// </summary>
	private int m_index;
	
	/// <summary>
	/// The opponent button last clicked; CallFight reads its Data, so OnPvpItem must set it before
	/// the fight callback runs.
	/// </summary>
	private UIButton mbtn;
	public ControlFight.BattleType mType;
	
	
	
	private bool IsRefresh;
	
	public PvpRank mPvpRank;
	
	public ExchangeUI mPvpExchangeItemUI;
	
	
	private UIItemAnimation mAnimation;
	
	
	
	private Timer mTimer;
	
	/// <summary>
	/// Keeps the pvp_tip argument of the last Initialize so the reply handler knows to clear
	/// is_first_go_pvp.
	/// </summary>
	private bool mPvp_tip;
	
	
	/// <summary>
	/// Interval and duration are set only on a UIItemAnimation created here, not on one already on
	/// the grid.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		UIEventListener.Get (mbtnBack.gameObject).onClick = OnClickBack;
		
		mAnimation = uigrid.gameObject.GetComponent<UIItemAnimation> ();
		if (mAnimation == null) {
			mAnimation = uigrid.gameObject.AddComponent<UIItemAnimation> ();
			mAnimation.interval = 0.1f;
			mAnimation.duration = 0.2f;
		}
		if (mPvpExchangeItemUI == null) {
			mPvpExchangeItemUI = this.gameObject.GetComponent<ExchangeUI> ();
		}
		foreach (UIButton btn in mBtnTab) {
			UIEventListener.Get (btn.gameObject).onClick = OnTab;	
		}
	}
	
	
	
	
	
	
	
	
	public void OnTab (GameObject obj)
	{
		// Tab buttons must be named by their index, e.g. a button named 2 opens the ranking tab;
		// int.Parse throws on any other name.
		int index = int.Parse (obj.name);
		
		// Clicking the tab already shown does nothing, so its panel isn't reloaded.
		if (m_index == index) {	
			return;	
		}
		SetBtnState (false, m_index);
		m_index = index;
		SetBtnState (true, m_index);
		// Tab 0 reruns Initialize, which also resets m_index to 0 and redraws every tab button.
		if (index == 0) {
			Initialize (mType);
		} else if (index == 1) {
			mPvpExchangeItemUI.Initialize ();
		} else if (index == 2) {
			mPvpRank.Initialize (mType);
			
		}
	}
	
	public void SetBtnState (bool IsBool, int index)
	{
		OnDown [index].gameObject.SetActive (IsBool);
		OnDownfont [index].gameObject.SetActive (IsBool);
		OnUp [index].gameObject.SetActive (!IsBool);
		OnUpfont [index].gameObject.SetActive (!IsBool);
		TabGame [index].gameObject.SetActive (IsBool);
	}
	
	protected void OnClickBack (GameObject sender)
	{
		CloseCurrentPage (true, Config.IsDestroy);
		OpenPreviousPage (true);
	}
	
	
	/// <summary>
	/// Isbool only matters when no opponents are loaded, sending the load through OnClickRefresh;
	/// pvp_tip only adds is_first_go_pvp to Pvp requests.
	/// </summary>
	public void Initialize (ControlFight.BattleType type, bool Isbool = false, bool pvp_tip = false)
	{ 
		base.Initialize ();
		mPvp_tip = pvp_tip;
		// The previous Timer is destroyed before a new one is added, so repeated calls don't pile
		// up timers calling TimeDel.
		if (mTimer != null) {
			DestroyObject (mTimer);
			mTimer = null;
		}
		mPvpRank.enabled = true;
		mTimer = gameObject.AddComponent<Timer> ();
		mTimer.StartTimer (this.gameObject, TimeDel);
		
		
		mType = type;
		m_index = 0;
		
		GameConfig v1 = (GameConfig)GlobalData.gameConfigList ["Pvp_Max_Num"];
		
		// The Pvp settings are looked up again when the battle type changes.
		if (mPvp == null || mPvp.id != (int)mType) {
			mPvp = (Pvp)GlobalData.PvpList [((int)mType).ToString ()];	
		}
		
		
		// Selects tab 0 and deselects the rest; the length of OnDown sets how many tabs are
		// walked.
		for (int i = 0; i < OnDown.Length; i++) {
			if (i != m_index) {
				SetBtnState (false, i);
			} else {
				SetBtnState (true, i);
			}
		}
		
		IsRefresh = false;
		// With opponents already loaded, non-Pvp types redraw from memory, while Pvp always asks
		// the server with refresh set.
		if (ItemList.Count > 0) {
			
			
			if (mType != ControlFight.BattleType.Pvp) {
				user_attack_top.text = GlobalData.userInfo.silver_count + "";
				ranking.text = GlobalData.userInfo.plunder_silver + "";
				showItemList ();
				base.Initialize ();
			} else {
				
				Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject ();
				sfsObject.PutInt ("type", (int)mType);
				sfsObject.PutInt ("refresh", 1);
				sfsObject.PutInt ("index", v1.Value);
				if (mType == ControlFight.BattleType.Pvp && pvp_tip) {
					sfsObject.PutInt ("is_first_go_pvp", 0);
				}
				NetworkManager.Instance.SendRequest (sfsObject, "load_attack_top", true, HandleAttackItem);
			}
		} else {
			uigrid.transform.gameObject.SetActive (false);
			if (Isbool) {
				OnClickRefresh (null);
			} else {
				Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject ();
				sfsObject.PutInt ("type", (int)mType);
				sfsObject.PutInt ("index", v1.Value);
				if (mType == ControlFight.BattleType.Pvp) {
					sfsObject.PutInt ("refresh", 1);
					if (pvp_tip) {
						sfsObject.PutInt ("is_first_go_pvp", 0);
					}
				}
				NetworkManager.Instance.SendRequest (sfsObject, "load_attack_top", true, HandleAttackItem);
			
			}
		}
	}
	
	
	
	/// <summary>
	/// Nothing changes while the refresh label is inactive in the hierarchy. At zero or below the
	/// label shows the localized refresh text, otherwise the number; only for Pvp is the refresh
	/// button enabled or disabled with it.
	/// </summary>
	private void SetTime (int time)
	{
		if (mRefreshLabel.gameObject.activeInHierarchy) {
			if (time <= 0) {
				if (mType == ControlFight.BattleType.Pvp) {
					mRefresh.isEnabled = true;
				}
				
				mRefreshLabel.text = Helper.GetLocalizationValue ("refresh");
			} else {
				if (mType == ControlFight.BattleType.Pvp) {
					mRefresh.isEnabled = false;
				}
				mRefreshLabel.text = time + "";
			}
		}
	}
	
	/// <summary>
	/// ItemList is cleared before the error check, so a failed reply leaves the list empty and the
	/// next Initialize takes the empty-list path.
	/// </summary>
	private void HandleAttackItem (Sfs2X.Entities.Data.ISFSObject dt)
	{
		int sync_error = dt.GetInt ("sync_error");
		ItemList.Clear ();
		Debug.Log (dt.GetDump ());
		if (sync_error == 0) {
			Debug.Log ("mPvp_tip" + mPvp_tip);
			if (mPvp_tip) {
				GlobalData.userInfo.is_first_go_pvp = 0;
			}
			m_time = dt.GetInt ("time");
			SetTime (m_time);
			
			Sfs2X.Entities.Data.ISFSArray v1 = dt.GetSFSArray ("item_list");
			int count = v1.Size () > ((GameConfig)GlobalData.gameConfigList ["Pvp_Max_Num"]).Value ? ((GameConfig)GlobalData.gameConfigList ["Pvp_Max_Num"]).Value : v1.Size ();
			System.Collections.Generic.List<PveInfo> list = new System.Collections.Generic.List<PveInfo> ();
			// Every entry of item_list becomes a PveInfo; the order is set by the sort below.
			for (int i = 0; i < v1.Size (); i++) {
				Sfs2X.Entities.Data.ISFSObject it = v1.GetSFSObject (i);
				PveInfo info = new PveInfo (it);
				list.Add (info);
				
			}
			ItemList = list;
			Debug.Log ("【Count:】" + list.Count);
			if (mType == ControlFight.BattleType.Pvp) {
				GlobalData.userInfo.exploits = dt.GetInt ("exploits");
				GlobalData.userInfo.attack_top = dt.GetInt ("attack_top");
				// Picks the type 1 reward whose ranking_top to ranking_bottom range holds the
				// player's rank, e.g. rank 15 matches a row from 11 to 20; with no match 10 is
				// shown.
				PvpReward attack_top = GlobalData.pvpRewardList.Find (p => p.type == 1 && GlobalData.userInfo.attack_top >= p.ranking_top && GlobalData.userInfo.attack_top <= p.ranking_bottom);
				if (attack_top != null) {
					mLabel_3.text = attack_top.reward_value + "";
				} else {
                    		mLabel_3.text = "10";
				}
				// Pvp opponents are listed by rank ascending, e.g. ranks 7, 3, 12 show as 3, 7,
				// 12.
				ItemList.Sort ((PveInfo x, PveInfo y) => {
					return x.attack_top.CompareTo (y.attack_top);  
				});
				user_attack_top.text = GlobalData.userInfo.exploits + "";
				ranking.text = GlobalData.userInfo.attack_top + "";
			} else {
				// Other types list opponents by silver_count, highest first.
				ItemList.Sort ((PveInfo x, PveInfo y) => {
					return y.silver_count.CompareTo (x.silver_count);  
				});
				
				GlobalData.userInfo.silver_count = dt.GetInt ("silver_count");
				GlobalData.userInfo.plunder_top = dt.GetInt ("plunder_top");
				GlobalData.userInfo.plunder_silver = dt.GetInt ("plunder_silver");
				PvpReward plunder_top = GlobalData.pvpRewardList.Find (p => p.type == 2 && GlobalData.userInfo.plunder_top >= p.ranking_top && GlobalData.userInfo.plunder_top <= p.ranking_bottom);
				if (plunder_top != null) {
					mLabel_3.text = string.Format (Helper.GetLocalizationValue ("jiefujipin_convert_3"), plunder_top.reward_value);
				} else {
                    		mLabel_3.text = string.Format (Helper.GetLocalizationValue ("jiefujipin_convert_3"), 10);
				}
				user_attack_top.text = GlobalData.userInfo.silver_count + "";
				ranking.text = GlobalData.userInfo.plunder_silver + "";
			}
			Debug.Log (dt.GetDump ());
			Helper.UpdateList (dt, "hero_list", HeroList);
			Debug.Log (HeroList.Count);
			uigrid.transform.gameObject.SetActive (true);
			showItemList ();// show item
			// The grid animation plays only when at least one opponent came back.
			if (ItemList.Count > 0) {	
				IsRefresh = false;
				base.Initialize ();
				mAnimation.PlayAnimation ();
			}
		} else if (sync_error == 2) {
			
			UIToast.Create (Helper.GetLocalizationValue ("pvp_nolevel"));
			
		} else if (sync_error == 3) {
			Sfs2X.Entities.Data.ISFSObject tip_box = new Sfs2X.Entities.Data.SFSObject ();
			tip_box.PutUtfString ("title", Helper.GetLocalizationValue ("Tip_box_title_7"));
			tip_box.PutUtfString ("message", Helper.GetLocalizationValue ("Tip_box_message_27"));
			SmallUI.Instance.PopUpTipBox (tip_box, null, null, null, 1);
		}
		
		
		
		
	}
	
	//展示数据
	private void showItemList ()
	{
		// Eight slots named 0 to 7 must already exist under the grid, since Find's result is used
		// without a null check; opponents past the eighth are not shown.
		for (int i = 0; i < 8; i++) {
			Transform uitrans = uigrid.Find (i + "");
			GameObject item = uitrans.gameObject;
			if (i >= ItemList.Count) {
				item.gameObject.SetActive (false);
			} else {
				PveInfo data = ItemList [i];
				item.transform.parent = uigrid;
				item.transform.localPosition = new Vector3 (0, -240 * i, 0);
				item.SetActive (true);
				UIButton btn = item.transform.Find ("Button").GetComponent<UIButton> ();
				btn.Data = data;
				UIEventListener.Get (btn.gameObject).onClick = OnPvpItem;
				// A max_be_attack_count of 0 means no limit; otherwise an opponent already
				// attacked that many times gets a disabled button.
				if (mPvp.max_be_attack_count != 0 && data.attack_count >= mPvp.max_be_attack_count) {
					btn.isEnabled = false;
				} else {
					btn.isEnabled = true;
				}
				UILabel rank = item.transform.Find ("rank").GetComponent<UILabel> ();
				UILabel notice = item.transform.Find ("notice").GetComponent<UILabel> ();
				if (mType == ControlFight.BattleType.Pvp) {
					
					rank.text = data.attack_top.ToString ();
					PvpReward attack_top = GlobalData.pvpRewardList.Find (p => p.type == 1 && data.attack_top >= p.ranking_top && data.attack_top <= p.ranking_bottom);
					if (attack_top != null) {
						notice.text = string.Format (Helper.GetLocalizationValue ("gongchengbazhai_4"), attack_top.reward_value);
					} else {
                            		notice.text = string.Format (Helper.GetLocalizationValue ("gongchengbazhai_4"), 10);
					}
				} else {
					rank.text = data.attack_top.ToString ();
					UISprite tag = item.transform.Find ("tag").GetComponent<UISprite> ();
					// Type 3 rewards are matched with ranking_bottom as the lower silver bound and
					// ranking_top as the upper one; with no match a fixed sprite is used.
					PvpReward plunder_top = GlobalData.pvpRewardList.Find (p => p.type == 3 && data.silver_count >= p.ranking_bottom && data.silver_count <= p.ranking_top);
					if (plunder_top != null) {
						tag.spriteName = plunder_top.reward_str_key;
					} else {
						tag.spriteName = "jiefujipin_yprx";
					}
					
					// Three or more attacks only changes the button colour through
					// Helper.SetBtnColor; whether it is enabled stays as set above.
					if (data.attack_count >= 3) {
						Helper.SetBtnColor (btn, false);
					} else {
						Helper.SetBtnColor (btn, true);
					}
                    
				}
				
				UILabel user_name = item.transform.Find ("title/name").GetComponent<UILabel> ();
				user_name.text = data.user_name;
				
				UILabel level = item.transform.Find ("title/lv").GetComponent<UILabel> ();
				level.text = "Lv." + data.level;
				
				int userid = data.id;
				System.Collections.Generic.List<UserHero> heros = HeroList.FindAll (p => p.user_id == userid);
				
				// Shows up to three of the opponent's heroes, matched by user_id, and hides the
				// unused icon slots.
				for (int j = 0; j < 3; j++) {
					Transform hero_icon = item.transform.Find ("heros/" + j);
					if (j < heros.Count) {
						Helper.UpdateHero (hero_icon, heros [j].hero);
					} else {
						hero_icon.gameObject.SetActive (false);
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Called by the Timer started in Initialize. Subtracts the rounded time argument, e.g. 5 with
	/// 1.4 becomes 4, and clamps at 0 so the label never shows a negative value.
	/// </summary>
	private void TimeDel (float time)
	{
		if (m_time > 0) {
			m_time -= (int)Mathf.Round (time);
			
		}
		if (m_time <= 0) {
			m_time = 0;
			
		}
		
		SetTime (m_time);
	}
	
	
	
	protected void OnPvpItem (GameObject sender)
	{
		// A shiqi_count below this type's cost opens the shortage page instead of a fight.
		if (GlobalData.userInfo.shiqi_count < mPvp.shiqi_count) {
			LackOfFoodUI lackOfFoodUI = (LackOfFoodUI)OpenPage (Tags.lackOfFoodUI, true);
			lackOfFoodUI.Initialize (4, false);
			return;
		}		
		UIButton btn = sender.GetComponent<UIButton> ();
		mbtn = btn;
		PveInfo info = (PveInfo)btn.Data;
		
		ControlFight.mControlFight.OnFight (mType, info, CallFight);
		
		
	}
	
	public void CallFight (object obj)
	{
		PveInfo info = (PveInfo)mbtn.Data;
		Debug.Log ("data.attack_count" + info.attack_count + "mPvp.max_be_attack_count" + mPvp.max_be_attack_count);
		// Applies the same attack limit rule as showItemList to the clicked button.
		if (mPvp.max_be_attack_count != 0 && info.attack_count >= mPvp.max_be_attack_count) {
			mbtn.isEnabled = false;
		} else {
			mbtn.isEnabled = true;
		}
		int win = (int)obj;
		// A result of 1 clears the countdown, so refresh shows as available at once.
		if (win == 1) {
			m_time = 0;
		}
		// With Isbool true an empty list loads through OnClickRefresh; a loaded Pvp list is
		// requested again, a loaded non-Pvp list is redrawn from memory.
		Initialize (mType, true, false);
	}
	
	/// <summary>
	/// Always asks for a refreshed list, sending Pvp_Max_Num as index; the reply goes to
	/// HandleAttackItem.
	/// </summary>
	public void OnClickRefresh (GameObject sender)
	{
		Sfs2X.Entities.Data.ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject ();
		
		sfsObject.PutInt ("type", (int)mType);
		GameConfig v1 = (GameConfig)GlobalData.gameConfigList ["Pvp_Max_Num"];
		sfsObject.PutInt ("index", v1.Value);
		sfsObject.PutInt ("refresh", 1);
		
		NetworkManager.Instance.SendRequest (sfsObject, "load_attack_top", true, HandleAttackItem);
	}
	
	/// <summary>
	/// Leaves this page for the separate exchange page.
	/// </summary>
	protected void OnClickExchange (GameObject sender)
	{
		CloseCurrentPage (false, Config.IsDestroy);
		OpenPage (Tags.pvpExchangeItemUI, true);
	}
}
