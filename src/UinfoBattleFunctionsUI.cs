/*
 * Shows the player's battle lineup in a grid of hero slots and totals its attack or defense.
 * heroSpaces holds the slot transforms, and OnEnable wires each slot's plus, info and lock
 * buttons. UpdateBattleHeroSpace reads the current lineup (1 or 2) from GlobalData.userInfo. It
 * places the lineup's heroes by battle order, marks the remaining slots the level opens as
 * addable, shows up to two locked slots and hides the rest, then sums hero stats.
 * OnSwitchLineUpAction flips the lineup and redraws; the add and info handlers are empty for
 * subclasses to override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UinfoBattleFunctionsUI : BaseUI
{
	protected GameObject switch_line_up_btn;
	protected UILabel totalAP_lbl;
	protected UILabel totalDP_lbl;
	/// <summary>
	/// Both totals are reset to zero and summed again on every UpdateBattleHeroSpace call.
	/// </summary>
	protected int totalAP;
	protected int totalDP;

	/// <summary>
	/// Fifteen slot transforms, assigned from outside this class. Each slot needs plus_button,
	/// info_button and lock_button children, and OnEnable and UnRegisterEvent walk every entry.
	/// </summary>
	public Transform[] heroSpaces = new Transform[15];

	protected override void Awake()
	{
		base.Awake ();

		Transform contents = thisTrans.Find("Contents/LineUp");
		switch_line_up_btn = contents.Find("SwitchLineUpButton").gameObject;
		totalAP_lbl = contents.Find("TotalAp/Label").GetComponent<UILabel>();
		totalDP_lbl = contents.Find("TotalDp/Label").GetComponent<UILabel>();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		UIEventListener.Get (switch_line_up_btn).onClick += OnSwitchLineUpAction;

		foreach (Transform heroSpace in heroSpaces) 
		{
			GameObject add_btn = heroSpace.Find("plus_button").gameObject;
			UIEventListener.Get (add_btn).onClick += OnAddHeroAction;

			GameObject heroInfo_btn = heroSpace.Find("info_button").gameObject;
			UIEventListener.Get (heroInfo_btn).onClick += OnHeroInfoAction;

			GameObject lock_btn = heroSpace.Find("lock_button").gameObject;
			UIEventListener.Get (lock_btn).onClick+=OnClickLockSpaceAction;
		}
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	protected override void UnRegisterEvent ()
	{
		base.UnRegisterEvent ();

		UIEventListener.Get (switch_line_up_btn).onClick = null;

		foreach (Transform heroSpace in heroSpaces) 
		{
			GameObject add_btn = heroSpace.Find("plus_button").gameObject;
			UIEventListener.Get (add_btn).onClick = null;

			GameObject heroInfo_btn = heroSpace.Find("info_button").gameObject;
			UIEventListener.Get (heroInfo_btn).onClick = null;

			GameObject lock_btn = heroSpace.Find("lock_button").gameObject;
			UIEventListener.Get (lock_btn).onClick = null;
		}
	}

	protected void UpdateBattleHeroSpace()
	{
		int cur_line_up = GlobalData.userInfo.cur_line_up;
		// A lineup of 0 counts as unset and is written back as 1 in the global user info.
		if(cur_line_up==0)
		{
			cur_line_up = 1;
			GlobalData.userInfo.cur_line_up  = 1;
		}

		UISprite switchBg = switch_line_up_btn.transform.Find ("Background").GetComponent<UISprite>();
		if(cur_line_up == 1)
		{
			switchBg.spriteName = "mainpage_word_gongjizhengrong";
		}else
		{
			switchBg.spriteName = "mainpage_word_fangyuzhengrong";
		}

		// Heroes are placed by battle order, and index grows by one per hero. The later passes
		// continue from index, so they follow on right after the heroes only when the heroes hold
		// orders 1 to n.
		List<UserHero> battleHeroList = Helper.GetUserHeroListByLineup (cur_line_up);
		int index = 0;

		foreach (UserHero uh in battleHeroList) 
		{
			UpdateHeroItemInfo(uh, ref index, 0);
		}
		
		Level levelData = (Level)GlobalData.LevelList [GlobalData.userInfo.level.ToString ()];
		// Slots the level opens beyond the heroes become plus slots. For example, a level opening
		// 5 slots with 3 heroes makes slots 3 and 4 addable.
		int openHeroSpaceCount = levelData.open_battle_space_num - battleHeroList.Count; 
		if (openHeroSpaceCount > 0) 
		{
			int start = index;
			for (int i = start;i < start + openHeroSpaceCount;i++)
			{
				UpdateHeroItemInfo(null, ref index, 1);
			}
		}
		// The same variable is reused for the number of slots above the level's limit, 15 minus
		// the open count.
		openHeroSpaceCount = heroSpaces.Length - levelData.open_battle_space_num;
		if(openHeroSpaceCount>0)
		{
			int start = index;
			Level nextMaxLevelData = (Level)GlobalData.LevelList[levelData.max_level.ToString()];
			for(int i=start;i<heroSpaces.Length;i++)
			{
				// Only the first slot past the open ones can show a lock, plus the next slot when
				// the level opens exactly 2. A lock appears only if the max_level entry opens more
				// slots than start; all other slots are hidden. With 2 open and 2 heroes, slots 2
				// and 3 may show locks and slots 4 to 14 are hidden.
				if(i==start||(i==start+1&&levelData.open_battle_space_num==2))
				{
					if(nextMaxLevelData.open_battle_space_num>start)
					{
						UpdateHeroItemInfo(null, ref index, 2);
					}else{
						heroSpaces[i].gameObject.SetActive(false);
					}
				}else{
					heroSpaces[i].gameObject.SetActive(false);
				}
			}
		}

		UISprite icon = totalDP_lbl.transform.parent.Find ("Sprite").GetComponent<UISprite> ();
		// This label shows the slot usage as "heroes/open", for example "3/5", not an attack
		// value.
		totalAP_lbl.text = battleHeroList.Count + "/" + levelData.open_battle_space_num;

		totalAP = 0;
		totalDP = 0;

		Helper.UpdateSetSkillPlusFactor (cur_line_up);
		foreach (UserHero uh in battleHeroList) 
		{
			int heroAp = 0;
			int heroDp = 0;
			// The helper fills heroAp and heroDp through ref for this hero under the current
			// lineup.
			Helper.GetUserHeroProperties(ref heroAp, ref heroDp, uh, 2, cur_line_up);
			totalAP+= heroAp;
			totalDP+= heroDp;

		}

		// Lineup 1 shows the attack total with AttackIcon, and any other lineup shows the defense
		// total. Both go into the DP label.
		if(cur_line_up==1)
		{
			icon.spriteName = "AttackIcon";
			totalDP_lbl.text = totalAP.ToString();
		}else{
			icon.spriteName = "DefenseIcon";
			totalDP_lbl.text = totalDP.ToString();
		}
		icon.MakePixelPerfect ();
	}

	/// <summary>
	/// Type 0 puts hero uh in the slot at its battle order minus one (orders are 1-based) for the
	/// current lineup. Type 1 makes the slot at index addable, and type 2 locks it. All three
	/// buttons are hidden first, then the one for the type is shown, and index always advances.
	/// </summary>
	private void UpdateHeroItemInfo(UserHero uh,ref int index,int type)
	{
		int cur_line_up = GlobalData.userInfo.cur_line_up;
		List<UserHero> battleHeroList = Helper.GetUserHeroListByLineup (cur_line_up);
		Transform heroItem = null;
		if(type!=0) 
		{
			heroItem = heroSpaces[index];
		}else
		{
			if(GlobalData.userInfo.cur_line_up==1)
			{
				heroItem = heroSpaces[uh.battle_order_1-1];
			}else
			{
				heroItem = heroSpaces[uh.battle_order_2-1];
			}
		}
		heroItem.gameObject.SetActive (true);
		GameObject add_btn = heroItem.Find("plus_button").gameObject;
		GameObject heroInfo_btn = heroItem.Find("info_button").gameObject;
		GameObject lock_btn = heroItem.Find("lock_button").gameObject;

		heroInfo_btn.SetActive (false);
		add_btn.SetActive (false);
		lock_btn.SetActive (false);

		if(type==0)
		{
			heroInfo_btn.SetActive (true);
			UISprite portrait = heroInfo_btn.transform.Find("portrait").GetComponent<UISprite>();
			portrait.spriteName = uh.hero.portrait;
			UISprite fiveEImg = heroInfo_btn.transform.Find("five_element").GetComponent<UISprite>();

			SetHeroFiveElementIcon(uh,fiveEImg,1);

			UISprite frame = heroInfo_btn.transform.Find("frame").GetComponent<UISprite>();			
			// The frame sprite is picked by grade; grade 3 gives "card_frame_3".
			frame.spriteName = "card_frame_" + uh.hero.grade;

			UIButton heroBtn = heroInfo_btn.GetComponent<UIButton>();
			// The hero's id is stored on the button so an info handler can find the hero.
			heroBtn.Data = uh.id;
		}
		else if(type==1)
		{
			add_btn.SetActive (true);
		}
		else if(type==2)
		{
			lock_btn.SetActive (true);
		}

		index++;
	}

	protected virtual void OnAddHeroAction(GameObject sender)
	{
	}

	protected virtual void OnHeroInfoAction(GameObject sender)
	{
	}

	protected virtual void OnClickLockSpaceAction(GameObject sender)
	{
		// Searches all levels for the lowest one that opens one more slot than the current level.
		// It looks for two more when the level opens 2 and the clicked slot's parent is named
		// hero_4, and max_level is the starting bound. For example, with 3 open and levels 10 and
		// 11 both opening 4, the toast shows 10.
		Level levelData = (Level)GlobalData.LevelList [GlobalData.userInfo.level.ToString ()]; 
		int numOpen = levelData.open_battle_space_num;

		int openHeroLevel = levelData.max_level;
		foreach (System.Collections.DictionaryEntry lv in GlobalData.LevelList)
		{
			Level nextEntity = (Level)lv.Value;
			if(numOpen==2&&sender.transform.parent.name=="hero_4")
			{
				if(nextEntity.open_battle_space_num == numOpen+2 && nextEntity.level<openHeroLevel)
					openHeroLevel = nextEntity.level; 
			}else{
				if(nextEntity.open_battle_space_num == numOpen+1 && nextEntity.level<openHeroLevel)
					openHeroLevel = nextEntity.level; 
			}
		}
		UIToast.Create(string.Format(Helper.GetLocalizationValue("Sz_open_level"),openHeroLevel));
	}

	protected virtual void OnSwitchLineUpAction(GameObject sender)
	{
		UserInfo userInfo = GlobalData.userInfo;
		// Lineup 1 becomes 2, and any other value becomes 1.
		if (userInfo.cur_line_up == 1)
		{
			userInfo.cur_line_up = 2;
		}
		else{
			userInfo.cur_line_up = 1;
		}
		UpdateBattleHeroSpace ();
	}
}
