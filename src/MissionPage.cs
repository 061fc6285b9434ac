/*
 * Runs a mission screen with a daily tab, a main-mission tab and a popup for liveness gift bags,
 * drawing rows from the shared GlobalData tables. Selecting a tab sets curTab and always sends a
 * mission-list request. HandleMissionList then merges the "usermission" data and redraws only the
 * page that curTab names. The claim buttons send reward requests. Their handlers write the
 * returned bag entries and currency totals back into GlobalData, queue delayed toasts through
 * HintText, and redraw. A mission claim ends by re-selecting the current tab, which requests the
 * list again. The buttons array is used by fixed index, so each handler depends on the serialized
 * order of its entries.
 */
using UnityEngine;
using System.Collections;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Requests;
using System;
using Sfs2X.Logging;

public class MissionPage : BaseUI 
{
	/// <summary>
	/// Values stored in curTab. None is the field's default until OnSelectTabAction runs. While
	/// curTab is None, HandleMissionList and HandleGetMissionAward redraw no page.
	/// </summary>
	public enum MissionTab : byte
	{
		None = 0,
		DailyMission = 1,
		MainMission = 2,
	}
		/// <summary>
		/// Row prefabs, handed to Helper.GetNewItem together with the matching row list.
		/// </summary>
		public GameObject mainMissionItemPrefab, dailyMissionItemPrefab;
		public GameObject mainMissionPage, dailyMissionPage, liBaoPage;
		/// <summary>
		/// Passed as the fourth argument of Helper.GetNewItem when main-mission rows are built.
		/// Daily rows pass a temporary clone of their grid in that position instead.
		/// </summary>
		public Transform normalTarget;
		/// <summary>
		/// Decides which mission type HandleMissionList draws (0 for main, 1 for daily) and which
		/// tab button the claim handler re-selects to refresh.
		/// </summary>
		MissionTab curTab;
		/// <summary>
		/// Row pools given to Helper.GetNewItem. The main pool is seeded in OnEnable from the
		/// grid's existing children, and the daily pool starts empty.
		/// </summary>
		List<Transform> mainMissionItemList = new List<Transform>();
		List<Transform> dailyMissionItemList = new List<Transform>();
		/// <summary>
		/// Seconds between queued reward toasts. Two bag items followed by a gold gain are shown
		/// after 0 s, 1 s and 2 s.
		/// </summary>
		float hintWaitTime = 1f;

	/// <summary>
	/// Tracks which of the three gift buttons (buttons 8 to 10) is highlighted.
	/// OnSelectLivenessGiftBagAction assigns GiftOne to GiftThree.
	/// </summary>
	public enum LivenessGiftTab : byte
	{
		None = 0,
		GiftOne = 1,
		GiftTwo = 2,
		GiftThree = 3,
		GiftFour = 4,
	}

		LivenessGiftTab curLivenessGiftTab = LivenessGiftTab.GiftOne;

		/// <summary>
		/// Binds click handlers by index: 0 and 1 switch tabs, 2 returns to the main page, 3 to 5
		/// open the gift popup, 6 claims the shown gift, 7 closes the popup, and 8 to 10 pick which
		/// gift to show.
		/// </summary>
		protected override void OnEnable ()
		{
			base.OnEnable ();
			UIEventListener.Get(buttons[0]).onClick += OnSelectTabAction;
			UIEventListener.Get(buttons[1]).onClick += OnSelectTabAction;
			UIEventListener.Get(buttons[2]).onClick += OnReturnAction;
			UIEventListener.Get(buttons[3]).onClick += OnGiftBagAction;
			UIEventListener.Get(buttons[4]).onClick += OnGiftBagAction;
			UIEventListener.Get(buttons[5]).onClick += OnGiftBagAction;
			UIEventListener.Get(buttons[6]).onClick += OnGetGiftBagAwardAction;
			UIEventListener.Get(buttons[7]).onClick += OnCloseLiBaoPageAction;
			UIEventListener.Get(buttons[8]).onClick += OnSelectLivenessGiftBagAction;
			UIEventListener.Get(buttons[9]).onClick += OnSelectLivenessGiftBagAction;
			UIEventListener.Get(buttons[10]).onClick += OnSelectLivenessGiftBagAction;
			// Seeds the pool only while it is empty, so enabling the page again does not add the
			// same grid children a second time. The seeded rows start hidden until a mission list
			// reuses them.
			if (mainMissionItemList.Count == 0) {
				// This path must match the page hierarchy. The daily page is searched with the
				// same path in UpdateDailyMissionPage.
				Transform targetParent = mainMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");
				foreach (Transform t in targetParent) {
					t.gameObject.SetActive(false);
					mainMissionItemList.Add(t);
				}
			}
		}

		/// <summary>
		/// Stopping coroutines cancels any HintText toasts still waiting, so queued reward messages
		/// do not appear after the page is hidden.
		/// </summary>
		protected override void OnDisable ()
		{
			base.OnDisable ();
			StopAllCoroutines();
		}

		/// <summary>
		/// Opens on the main-mission tab by simulating a click on buttons[1], which also triggers
		/// the first mission-list request. It then hides the gift popup.
		/// </summary>
		public override void Initialize ()
		{
			base.Initialize ();
			OnSelectTabAction(buttons[1]);
			liBaoPage.SetActive(false);
		}

		/// <summary>
		/// Shows the "Big" image on the chosen tab and the "Small" image on the other, and switches
		/// the visible page. A sender that is neither tab button leaves curTab and the images
		/// unchanged. This method is also the refresh path after claims and after closing the
		/// popup, because it ends by requesting the mission list.
		/// </summary>
		void OnSelectTabAction(GameObject sender)
		{
			GameObject img1B = buttons[0].transform.Find("Big").gameObject;
			GameObject img1S = buttons[0].transform.Find("Small").gameObject;
			GameObject img2B = buttons[1].transform.Find("Big").gameObject;
			GameObject img2S = buttons[1].transform.Find("Small").gameObject;
			if (sender == buttons[0])
			{
				curTab = MissionTab.DailyMission;
				img1B.SetActive(true);
				img1S.SetActive(false);
				img2B.SetActive(false);
				img2S.SetActive(true);
				mainMissionPage.SetActive(false);
				dailyMissionPage.SetActive(true);
			}
			else if (sender == buttons[1])
			{
				curTab = MissionTab.MainMission;
				img1B.SetActive(false);
				img1S.SetActive(true);
				img2B.SetActive(true);
				img2S.SetActive(false);
				mainMissionPage.SetActive(true);
				dailyMissionPage.SetActive(false);
			}
			// Asks for missions with istimelimit set to false. The reply goes to
			// HandleMissionList, and Helper supplies a cache time for this command.
			ISFSObject sfsobject = new SFSObject();
			sfsobject.PutBool("istimelimit", false);
			NetworkManager.Instance.SendRequest(sfsobject,Comands.missionList,true,new NetworkManager.OnLoadDataFinish(HandleMissionList), Helper.GetCacheTime(Comands.missionList), true);
		}

		void OnReturnAction(GameObject sender)
		{
			// Opens the main page through the base class, then initializes it, since the result is
			// cast and used straight away.
			MainPageUI mp = OpenFunctionPage(Tags.mainPage) as MainPageUI;
			mp.Initialize();
		}

		/// <summary>
		/// Buttons 3 to 5 all open the same popup, and it always starts with gift 1 selected
		/// because UpdateLiveNessBagPage ends by selecting buttons[8].
		/// </summary>
		void OnGiftBagAction(GameObject sender)
		{
			liBaoPage.SetActive(true);
			UpdateLiveNessBagPage();
		}

		/// <summary>
		/// After hiding the popup, this moves to the daily tab whatever tab was active before, and
		/// requests the list again.
		/// </summary>
		void OnCloseLiBaoPageAction(GameObject sender)
		{
			liBaoPage.SetActive(false);
			//重置一下菜单页
			OnSelectTabAction(buttons[0]);
		}

		/// <summary>
		/// Refreshes the icons on gift buttons 8 to 10, which map to gift ids 1 to 3 (i - 7). For a
		/// type 0 gift whose liveness condition is met, the last character of gift.icon is replaced
		/// by 2 if the gift is unclaimed or by 3 if it is claimed. An icon named "box1" therefore
		/// becomes "box2" or "box3". Gifts that do not qualify keep their base icon.
		/// </summary>
		void UpdateLiveNessBagPage ()
		{
			for(int i = 8; i <= 10; i++)
			{
				UISprite icon = buttons[i].transform.Find("Background").GetComponent<UISprite>();
				int gift_id = i - 7;
				Gift gift = (Gift)GlobalData.giftList[gift_id.ToString()];
				if(gift != null && gift.type == 0 && GlobalData.userInfo.liveness_count >= gift.condition)
				{
					int nums = 0;
					// The loop stops at the first claimed record, so nums is only ever 0 or 1 and
					// works as a flag.
					foreach(UserGift ug in GlobalData.userGiftList)
					{
						if(ug.gift_id == gift.id && ug.is_get == 1)
						{
							nums++;
							break;
						}
					}
					string ss = gift.icon.Substring(0, gift.icon.Length - 1);
					if(nums > 0)
					{
						icon.spriteName = ss+3;
					}
					else
					{
						icon.spriteName = ss+2;
					}
				}
				else
				{
					icon.spriteName = gift.icon;
				}
			}
			// Reselects gift 1 so the shared detail panel matches the refreshed icons.
			OnSelectLivenessGiftBagAction(buttons[8]);
		}

		/// <summary>
		/// Fills the single popup detail panel for one gift. Renaming the panel to the gift id
		/// matters: OnGetGiftBagAwardAction parses that id from the claim button's parent name, so
		/// the button must stay a direct child of this transform.
		/// </summary>
		void UpdateLiBaoItem (Gift libao_item, Transform libaoTrans)
		{
			libaoTrans.name = libao_item.id.ToString();
			bool has_gold = false;
			bool has_silver = false;
			bool has_wheat = false;
			bool has_shiqi = false;
			if(libao_item.gold_num > 0)
			{
				has_gold = true;
			}
			if(libao_item.silver_num > 0)
			{
				has_silver = true;
			}
			if(libao_item.wheat_num > 0)
			{
				has_wheat = true;
			}
			if(libao_item.shiqi_num > 0)
			{
				has_shiqi = true;
			}
			Transform awardTrans1 = libaoTrans.Find("award_1");
			Transform awardTrans2 = libaoTrans.Find("award_2");
			// Each call shows the first remaining currency in the order gold, silver, wheat,
			// shiqi, then clears that flag. Two calls therefore fill two slots. If silver and
			// shiqi are set, award_1 shows silver and award_2 shows shiqi. If only one currency is
			// present, award_2 keeps its previous icon and text.
			SetMoneyAward(ref has_gold,ref has_silver,ref has_wheat,ref has_shiqi, awardTrans1, libao_item);
			SetMoneyAward(ref has_gold,ref has_silver,ref has_wheat,ref has_shiqi, awardTrans2, libao_item);
			Transform targetTrans = libaoTrans.Find("items");
			foreach(Transform tss in targetTrans)
			{
				tss.gameObject.SetActive(false);
			}
			// A gift has four fixed item slots, equ_1 to equ_4, all hidden first. A slot is shown
			// only when its id is above 0, and the count badge appears only when the quantity is
			// above 1.
			int[] idArr = new int[4];
			int[] numArr = new int[4];
			idArr[0] = libao_item.thing_1_id;
			idArr[1] = libao_item.thing_2_id;
			idArr[2] = libao_item.thing_3_id;
			idArr[3] = libao_item.thing_4_id;
			numArr[0] = libao_item.thing_1_num;
			numArr[1] = libao_item.thing_2_num;
			numArr[2] = libao_item.thing_3_num;
			numArr[3] = libao_item.thing_4_num;
			for(int i = 0;i < idArr.Length; i++)
			{
				if(idArr[i] > 0)
				{
					Transform t = targetTrans.Find("equ_" + (i + 1));
					t.gameObject.SetActive(true);
					UISprite icon = t.Find("icon").GetComponent<UISprite>();
					UILabel Label1 = t.Find("Label").GetComponent<UILabel>();
					UILabel Label2 = t.Find("numer").GetComponent<UILabel>();
					// Assumes every positive item id exists in GlobalData.ItemList.
					Item item = (Item)GlobalData.ItemList[idArr[i].ToString()];
					icon.spriteName = item.icon;
					Label1.text = item.name;
					Label2.text = numArr[i].ToString();

					bool show = numArr[i] > 1 ? true : false;
					t.Find("background").gameObject.SetActive(show);
					Label2.gameObject.SetActive(show);
				}
			}
			Transform btnTrans = libaoTrans.Find("Button");
			BoxCollider boxc = btnTrans.GetComponent<BoxCollider>();
			Transform normal = btnTrans.Find("normal");
			Transform disable = btnTrans.Find("disable");
			// Both button states are hidden and the collider re-enabled before the branch chooses
			// one, so state left from the previously shown gift cannot carry over.
			normal.gameObject.SetActive(false);
			disable.gameObject.SetActive(false);
			boxc.enabled = true;
			// The gift is claimable only when it is type 0, the liveness condition is met and no
			// claimed record exists. A claimed gift shows the disabled state with mission_page_12.
			// Every other case shows the disabled state with mission_page_6 and no collider, so
			// clicks are ignored.
			if(libao_item.type == 0 && GlobalData.userInfo.liveness_count >= libao_item.condition)
			{
				int nums = 0;
				foreach(UserGift ug in GlobalData.userGiftList)
				{
					if(ug.gift_id == libao_item.id && ug.is_get == 1)
					{
						nums++;
						break;
					}
				}
				if(nums > 0)
				{
					boxc.enabled = false;
					disable.gameObject.SetActive(true);
					UILabel label = disable.Find("Label").GetComponent<UILabel>();
					label.text = Helper.GetLocalizationValue("mission_page_12");
				}
				else
				{
					normal.gameObject.SetActive(true);
					UILabel label = normal.Find("Label").GetComponent<UILabel>();
					label.text = Helper.GetLocalizationValue("mission_page_6");
				}
			}
			else
			{
				boxc.enabled = false;
				disable.gameObject.SetActive(true);
				UILabel label = disable.Find("Label").GetComponent<UILabel>();
				label.text = Helper.GetLocalizationValue("mission_page_6");
			}
		}

		/// <summary>
		/// Sends the claim only when Helper.isfull() returns false. The gift id comes from the
		/// panel name set in UpdateLiBaoItem.
		/// </summary>
		void OnGetGiftBagAwardAction(GameObject sender)
		{
			if(!Helper.isfull())
			{
				int id = int.Parse(sender.transform.parent.name);
				ISFSObject sfsobject = new SFSObject();
				sfsobject.PutInt("id", id);
				NetworkManager.Instance.SendRequest(sfsobject,Comands.getGiftAward,true,new NetworkManager.OnLoadDataFinish(HandleGetLivenessAward));
			}
		}

		/// <summary>
		/// Codes 2 to 7 in sync_error each show a toast and return before any local data changes.
		/// Any other value is applied: the gift is marked claimed, items, heroes and equipment are
		/// merged in, the four currency totals are overwritten, and the popup is redrawn.
		/// </summary>
		void HandleGetLivenessAward(ISFSObject dt)
		{
			int sync_error = dt.GetInt("sync_error");
			if(sync_error == 2)
			{
				UIToast.Create(Helper.GetLocalizationValue("mission_page_13"));
				return;
			}
			if(sync_error == 3)
			{
				UIToast.Create(Helper.GetLocalizationValue("mission_page_12"));
				return;
			}
			if(sync_error == 4)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
				return;
			}
			if(sync_error == 5)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
				return;
			}
			if(sync_error == 6)
			{
				UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
				return;
			}
			if(sync_error == 7)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_44"));
				return;
			}
			int id = dt.GetInt("gift_id");
			// Only the first record for this gift id is marked. If the list holds no record for
			// it, nothing is marked, and the popup still shows the gift as claimable.
			foreach(UserGift ut in GlobalData.userGiftList)
			{
				if(ut.gift_id == id)
				{
					ut.is_get = 1;
					break;
				}
			}
			ISFSArray itemarray = dt.GetSFSArray("items");
			for(int i = 0; i < itemarray.Size(); i++)
			{
				ISFSObject item = itemarray.GetSFSObject(i);
				UserBag ub = new UserBag(item);
				UserBag curUB = null;
				// Bag entries merge by id: an existing entry takes the new values through
				// CopyFrom, and an unknown id is appended.
				foreach(UserBag ub2 in GlobalData.userBagList)
				{
					if(ub2.id == ub.id)
					{
						curUB = ub2;
						ub2.CopyFrom(ub);
						break;
					}
				}
				if(curUB == null)
				{
					GlobalData.userBagList.Add(ub);
				}
			}
			// Heroes and equipment are appended with no duplicate check, so the reply is expected
			// to contain only new entries.
			ISFSArray herosarray = dt.GetSFSArray("heros");
			for(int j = 0; j < herosarray.Size(); j++)
			{
				ISFSObject perhero = herosarray.GetSFSObject(j);
				UserHero uh = new UserHero(perhero);
				GlobalData.UserHeroList.Add(uh);
			}
			ISFSArray equisarray = dt.GetSFSArray("equips");
			for(int k = 0; k < equisarray.Size(); k++)
			{
				ISFSObject equip = equisarray.GetSFSObject(k);
				UserEquipment ue = new UserEquipment(equip);
				GlobalData.userEquipmentList.Add(ue);
			}
			// Here nums holds absolute totals in the order gold, silver, wheat, shiqi. They
			// replace the stored values rather than being added to them.
			int[] newNums = dt.GetIntArray("nums");
			int gold = newNums[0];
			int silver = newNums[1];
			int wheat = newNums[2];
			int shiqi = newNums[3];
			GlobalData.userInfo.gold_count = gold;
			GlobalData.userInfo.silver_count = silver;
			GlobalData.userInfo.wheat_count = wheat;
			GlobalData.userInfo.shiqi_count = shiqi;
			UpdateLiveNessBagPage();
		}

		/// <summary>
		/// Merges the "usermission" data into GlobalData.userMissionList, then filters by mission
		/// type: 1 for the daily tab, 0 for the main tab.
		/// </summary>
		void HandleMissionList(ISFSObject dt)
		{
			Helper.UpdateList<UserMission>(dt,"usermission",GlobalData.userMissionList);
			if(curTab == MissionTab.DailyMission)
			{
				List<UserMission> missionList = Helper.GetUserMissionByType(1);
				UpdateDailyMissionPage(missionList);
			}
			else if(curTab == MissionTab.MainMission)
			{
				List<UserMission> missionList = Helper.GetUserMissionByType(0);
				UpdateMainMissionPage(missionList);
			}
		}

		/// <summary>
		/// Builds progress for one mission from its type and type_1, with parm_1 usually the target
		/// count. Reached targets report parm_1/parm_1, and unreached ones report the current
		/// count. With parm_1 = 10, level 7 gives isFinish 0 and 7/10, while level 12 gives 1 and
		/// 10/10. Unmatched type or type_1 values return the MissionFinish with its default fields.
		/// </summary>
		MissionFinish CheckMissionIsFinish (Mission m, UserInfo userinfo)
		{
			MissionFinish mf = new MissionFinish();
			int type = m.type;
			int type_1 = m.type_1;
			if(type == 0)//主线任务
			{
				if(type_1 == 0)//英雄升级
				{
					if(userinfo.level >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.level;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 1)//升级装备
				{
					// Here parm_2 selects the collection and parm_3 the minimum level. With 0,
					// heroes are counted by their own level. With 1 or 2, equipment of type 0 or
					// type 1 is counted.
					int count = 0;
					if(m.parm_2 == 0)//武器
					{
						foreach(UserHero uh in GlobalData.UserHeroList)
						{
							if(uh.level >= m.parm_3)
								count++;
						}
					}
					else if(m.parm_2 == 1)//防具
					{
						foreach(UserEquipment ue in GlobalData.userEquipmentList)
						{
							if(ue.equipment.type == 0 && ue.level >= m.parm_3)
								count++;
						}
					}
					else if(m.parm_2 == 2)//饰品
					{
						foreach(UserEquipment ue in GlobalData.userEquipmentList)
						{
							if(ue.equipment.type == 1 && ue.level >= m.parm_3)
								count++;
						}
					}
					if(count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 2)//五行技能
				{
					int count = 0;
					foreach(UserHero uh in GlobalData.UserHeroList)
					{
						// Heroes whose wx_skill_id has no table entry are skipped by the null
						// check.
						WxSkill ws = (WxSkill)GlobalData.WxSkilList[uh.wx_skill_id.ToString()];
						if(ws != null && ws.level >= m.parm_2)
							count++;
					}
					if(count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 3)//家园生产
				{
					int count = 0;
					foreach(UserCottage uc in GlobalData.UserCottageList)
					{
						if(uc.level >= m.parm_2)
						{
							count++;
						}
					}
					if(count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 4)//攻克副本
				{
					// If the PVE table has a chapter parm_1 + 1, the mission is done once
					// max_pve_principal_id passes parm_1. With parm_1 = 3 and a chapter 4, a
					// maximum of 4 or more completes it. Without a next chapter, the user needs a
					// state 2 record for section 5, item 5 of chapter parm_1.
					bool hasNext = false;
					foreach(Pve p in GlobalData.PveTable)
					{
						if(p.pve_principal_id == m.parm_1 + 1)
						{
							hasNext = true;
							break;
						}
					}
					if(hasNext)
					{
						if(userinfo.max_pve_principal_id > m.parm_1)
						{
							mf.isFinish = 1;
							mf.finishCount = 1;
							mf.totalCount = 1;
						}
						else
						{
							mf.isFinish = 0;
							mf.finishCount = 0;
							mf.totalCount = 1;
						}
					}
					else
					{
						bool isPass = false;
						foreach(UserPve up in GlobalData.userPveList)
						{
							if(up.state == 2 && up.pve_principal_id == m.parm_1 && up.pve_section_id == 5 && up.pve_item_id == 5)
							{
								isPass = true;
								break;
							}
						}
						if(isPass)
						{
							mf.isFinish = 1;
							mf.finishCount = 1;
							mf.totalCount = 1;
						}
						else
						{
							mf.isFinish = 0;
							mf.finishCount = 0;
							mf.totalCount = 1;
						}
					}
				}
				else if(type_1 == 5)//战斗胜利
				{
					if(userinfo.attack_count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.attack_count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 6)//指定图鉴完成
				{
					int count = 0;
					// Values 1 and 2 in parm_1 match collected equipment ids and 0 matches hero
					// ids. One match is enough, so progress is only 0/1 or 1/1.
					if(m.parm_1 == 1 || m.parm_1 == 2)//装备是否收集
					{
						foreach(UserTujian ut in GlobalData.userTujianList)
						{
							if(ut.equip_id > 0 && ut.equip_id == m.parm_2)
							{
								count++;
								break;
							}
						}
					}
					else if(m.parm_1 == 0)
					{
						foreach(UserTujian ut in GlobalData.userTujianList)
						{
							if(ut.hero_id > 0 && ut.hero_id == m.parm_2)
							{
								count++;
								break;
							}
						}
					}
					if(count > 0)
					{
						mf.isFinish = 1;
						mf.finishCount = 1;
						mf.totalCount = 1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = 0;
						mf.totalCount = 1;
					}
				}
				else if(type_1 == 7)//图鉴品级完成
				{
					// Here parm_3 selects what is counted: 0 counts heroes whose csv grade equals
					// parm_2, and 1 or 2 count equipment of type 0 or type 1 whose star level
					// equals parm_2. The total is then compared with parm_1.
					int count = 0;
					if(m.parm_3 == 0)
					{
						foreach(UserTujian ut in GlobalData.userTujianList)
						{
							if(ut.hero_id > 0)
							{
								CsvData cs = (CsvData)GlobalData.csvTable[ut.hero_id.ToString()];
								if(cs.grade == m.parm_2)
									count++;
							}
						}
					}
					else if(m.parm_3 == 1)
					{
						foreach(UserTujian ut in GlobalData.userTujianList)
						{
							if(ut.equip_id > 0)
							{
								Equipment eq = (Equipment)GlobalData.equipmentList[ut.equip_id.ToString()];
								if(eq.type == 0 && eq.star_level == m.parm_2)
									count++;
							}
						}
					}
					else if(m.parm_3 == 2)
					{
						foreach(UserTujian ut in GlobalData.userTujianList)
						{
							if(ut.equip_id > 0)
							{
								Equipment eq = (Equipment)GlobalData.equipmentList[ut.equip_id.ToString()];
								if(eq.type == 1 && eq.star_level == m.parm_2)
									count++;
							}
						}
					}
					if(count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 8)//添加好友
				{
					if(GlobalData.friendsCount >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = GlobalData.friendsCount;
						mf.totalCount = m.parm_1;
					}
				}
			}
			else if(type == 1)//日常任务
			{
				if(type_1 == 9)//从凶兽处获得白银
				{
					// Each daily branch compares one counter on userinfo with parm_1 and caps the
					// reported progress at parm_1.
					if(userinfo.plunder_silver >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.plunder_silver;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 10)//攻城
				{
					if(userinfo.siegecraft_lite_count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.siegecraft_lite_count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 11)//采集圣坛次数
				{
					if(userinfo.collect_sz_res_count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.collect_sz_res_count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 12)//好友偷取次数
				{
					if(userinfo.steal_friend_res_count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.steal_friend_res_count;
						mf.totalCount = m.parm_1;
					}
				}
				else if(type_1 == 13)//招募
				{
					Debug.Log(userinfo.d_hire_count);
					if(userinfo.d_hire_count >= m.parm_1)
					{
						mf.isFinish = 1;
						mf.finishCount = m.parm_1;
						mf.totalCount = m.parm_1;
					}
					else
					{
						mf.isFinish = 0;
						mf.finishCount = userinfo.d_hire_count;
						mf.totalCount = m.parm_1;
					}
				}
			}
			return mf;
		}

		/// <summary>
		/// Hides every grid child first, so rows for missions no longer in the list stay hidden. It
		/// then gets or creates one row per mission, keyed by the mission id string, fills it, and
		/// re-sorts the grid. Afterwards it refreshes the liveness bar and chest icons.
		/// </summary>
		void UpdateDailyMissionPage(List<UserMission> missionList)
		{
			Transform targetParent = dailyMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");
			foreach(Transform t in targetParent)
			{
				t.gameObject.SetActive(false);
			}
			foreach(UserMission um in missionList)
			{
				// The whole grid is cloned only to serve as the fourth GetNewItem argument, and
				// the clone is destroyed right after that call returns.
				Transform temp = GameObject.Instantiate(targetParent) as Transform;
				temp.localPosition = Vector3.zero;
				temp.localEulerAngles = Vector3.zero;
				temp.localScale = Vector3.one;
				Transform itemTrans = Helper.GetNewItem(dailyMissionItemList,dailyMissionItemPrefab,targetParent,temp,um.id.ToString());
				MonoBehaviour.Destroy(temp.gameObject);
				UpdateDailyMissionItem(itemTrans,um);
			}
			UIGrid grid = targetParent.GetComponent<UIGrid>();
			// The custom sort is set before Reposition, so the newly activated rows are ordered by
			// it.
			grid.onCustomSort = GridSortFunctions.NumComPareFunc;
			grid.Reposition();
			Transform mission2_trans = dailyMissionPage.transform.Find("huoyuedu");
			UILabel label_count = mission2_trans.Find("Label").GetComponent<UILabel>();
			label_count.text = GlobalData.userInfo.liveness_count.ToString();
			Transform mission2_items = mission2_trans.Find("items");
			UISlider mission2_bar = mission2_trans.Find("Progress Bar").GetComponent<UISlider>();
			// A liveness of 35 gives a slider value of 0.35.
			mission2_bar.value = GlobalData.userInfo.liveness_count * 1f / 100f; //人为写死最大活跃值为100
			// Child i stands for gift id i + 1 and displays that gift's liveness condition. Chests
			// start closed. Once the condition is met the open chest appears, glowing with icon
			// suffix 2 while unclaimed (is_get 0), or with suffix 3 and no glow once claimed.
			for(int i = 0; i < mission2_items.childCount; i++)
			{
				Transform t = mission2_items.GetChild(i);
				UILabel nums = t.Find("Label").GetComponent<UILabel>();
				GameObject openhaveg = t.Find("open").gameObject;
				GameObject closehaveg = t.Find("close").gameObject;
				closehaveg.SetActive(true);
				openhaveg.SetActive(false);
				int gift_id = i + 1; //礼包从id 1开始
				Gift gift = (Gift)GlobalData.giftList[gift_id.ToString()];
				nums.text = gift.condition.ToString();
				if(GlobalData.userInfo.liveness_count >= gift.condition)
				{
					closehaveg.SetActive(false);
					openhaveg.SetActive(true);
					UISprite icon = openhaveg.transform.Find("icon").GetComponent<UISprite>();
					GameObject bgguang = openhaveg.transform.Find("baoxiang_guang").gameObject;
					// This expects a user gift record to exist for every gift whose condition is
					// met.
					UserGift ug = Helper.GetUserGiftByGiftId(gift_id);
					string ss = ug.gift.icon.Substring(0, ug.gift.icon.Length - 1);
					if(ug.is_get == 0)
					{
						bgguang.SetActive(true);
						icon.spriteName = ss+2;
					}
					else
					{
						bgguang.SetActive(false);
						icon.spriteName = ss+3;
					}
				}
			}
		}

		/// <summary>
		/// Works like the daily page but passes normalTarget to GetNewItem and has no liveness
		/// panel.
		/// </summary>
		void UpdateMainMissionPage (List<UserMission> missionList)
		{
			Transform targetParent = mainMissionPage.transform.Find("boxs/adjust1scrollview/uigrid");
			foreach(Transform t in targetParent)
			{
				t.gameObject.SetActive(false);
			}
			foreach(UserMission um in missionList)
			{
				Transform itemTrans = Helper.GetNewItem(mainMissionItemList,mainMissionItemPrefab,targetParent,normalTarget,um.id.ToString());
				UpdateMainMissionItem(itemTrans,um);
			}
			UIGrid grid = targetParent.GetComponent<UIGrid>();
			grid.onCustomSort = GridSortFunctions.NumComPareFunc;
			grid.Reposition();
		}

		/// <summary>
		/// Daily rows show the mission description as raw text, have a single currency slot and
		/// show the mission's liveness points.
		/// </summary>
		void UpdateDailyMissionItem (Transform itemTrans, UserMission um)
		{
			itemTrans.gameObject.SetActive(true);
			UILabel title = itemTrans.Find("title/Label").GetComponent<UILabel>();
			title.text = um.mission.name;
			UILabel desc = itemTrans.Find("Label").GetComponent<UILabel>();
			desc.text = um.mission.desc;

			UISlider bar = itemTrans.Find("Progress Bar").GetComponent<UISlider>();
			UILabel process = bar.transform.Find("Label").GetComponent<UILabel>();
			process.text = "完成度：" + um.finish_count + "/" + um.total_count;
			// Multiplying by 1f makes the division floating point, so 3 and 5 give 0.6 instead of
			// integer 0.
			bar.value = um.finish_count * 1f / um.total_count * 1f;

			bool has_gold = false;
			bool has_silver = false;
			bool has_wheat = false;
			bool has_shiqi = false;
			if(um.mission.gold_num > 0)
			{
				has_gold = true;
			}
			if(um.mission.silver_num > 0)
			{
				has_silver = true;
			}
			if(um.mission.wheat_num > 0)
			{
				has_wheat = true;
			}
			if(um.mission.shiqi_num > 0)
			{
				has_shiqi = true;
			}
			Transform awardTrans = itemTrans.Find("award");
			// With one slot, only the highest-priority currency (gold, then silver, wheat, shiqi)
			// is shown.
			SetMoneyAward(ref has_gold,ref has_silver,ref has_wheat,ref has_shiqi, awardTrans, um);

			UILabel Label_huoyudu = itemTrans.Find ("Label_huoyuedu_number").GetComponent<UILabel>();
			Label_huoyudu.text = um.mission.liveness_num.ToString ();

			Transform itemsTrans = itemTrans.Find("items");
			foreach(Transform tss in itemsTrans)
			{
				tss.gameObject.SetActive(false);
			}
			int[] idArr = new int[4];
			int[] numArr = new int[4];
			idArr[0] = um.mission.item_1;
			idArr[1] = um.mission.item_2;
			idArr[2] = um.mission.item_3;
			idArr[3] = um.mission.item_4;
			numArr[0] = um.mission.item_1_num;
			numArr[1] = um.mission.item_2_num;
			numArr[2] = um.mission.item_3_num;
			numArr[3] = um.mission.item_4_num;
			for(int i = 0;i < idArr.Length; i++)
			{
				if(idArr[i] > 0)
				{
					Transform t = itemsTrans.Find("equ_" + (i + 1));
					t.gameObject.SetActive(true);
					UISprite icon = t.Find("icon").GetComponent<UISprite>();
					UILabel Label1 = t.Find("Label").GetComponent<UILabel>();
					UILabel Label2 = t.Find("numer").GetComponent<UILabel>();

					Item item = (Item)GlobalData.ItemList[idArr[i].ToString()];
					icon.spriteName = item.icon;
					Label1.text = item.name;
					Label2.text = numArr[i].ToString();
					// The quantity badge and number appear only for quantities above 1.
					t.Find("Child").gameObject.SetActive(numArr[i] > 1);
					Label2.gameObject.SetActive(numArr[i] > 1);
				}
			}
			GameObject btn = itemTrans.Find("Button").gameObject;
			// Assigning with = instead of += keeps a pooled row from gathering one handler per
			// redraw.
			UIEventListener.Get(btn).onClick = OnGetMissionAwardAction;
			BoxCollider boxc = btn.GetComponent<BoxCollider>();
			Transform normal = btn.transform.Find("normal");
			Transform disable = btn.transform.Find("disable");
			normal.gameObject.SetActive(false);
			disable.gameObject.SetActive(false);
			// The normal label is preset before the branch so the claimable state has its text. An
			// unfinished mission shows the disabled state with mission_page_6, and a claimed
			// mission shows the disabled state with mission_page_12. Only a finished, unclaimed
			// mission turns the collider on.
			UILabel label = normal.Find("Label").GetComponent<UILabel>();
			label.text = Helper.GetLocalizationValue("mission_page_6");
			if(um.finish_count < um.total_count)
			{
				boxc.enabled = false;
				disable.gameObject.SetActive(true);
				label = disable.Find("Label").GetComponent<UILabel>();
				label.text = Helper.GetLocalizationValue("mission_page_6");
			}
			else if(um.is_get == 1)
			{
				boxc.enabled = false;
				disable.gameObject.SetActive(true);
				label = disable.Find("Label").GetComponent<UILabel>();
				label.text = Helper.GetLocalizationValue("mission_page_12");
			}
			else
			{
				boxc.enabled = true;
				normal.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Same layout as daily rows, except the description is passed through localization and
		/// there are two currency slots instead of one. There is also no liveness label.
		/// </summary>
		void UpdateMainMissionItem (Transform itemTrans, UserMission um)
		{
			itemTrans.gameObject.SetActive(true);
			UILabel title = itemTrans.Find("title/Label").GetComponent<UILabel>();
			title.text = um.mission.name;
			UILabel desc = itemTrans.Find("Label").GetComponent<UILabel>();
			desc.text = Helper.GetLocalizationValue(um.mission.desc);
			
			UISlider bar = itemTrans.Find("Progress Bar").GetComponent<UISlider>();
			UILabel process = bar.transform.Find("Label").GetComponent<UILabel>();
			process.text = "完成度：" + um.finish_count + "/" + um.total_count;
			bar.value = um.finish_count * 1f / um.total_count * 1f;
			
			bool has_gold = false;
			bool has_silver = false;
			bool has_wheat = false;
			bool has_shiqi = false;
			if(um.mission.gold_num > 0)
			{
				has_gold = true;
			}
			if(um.mission.silver_num > 0)
			{
				has_silver = true;
			}
			if(um.mission.wheat_num > 0)
			{
				has_wheat = true;
			}
			if(um.mission.shiqi_num > 0)
			{
				has_shiqi = true;
			}
			Transform awardTrans1 = itemTrans.Find("award_1");
			Transform awardTrans2 = itemTrans.Find("award_2");
			SetMoneyAward(ref has_gold,ref has_silver,ref has_wheat,ref has_shiqi, awardTrans1, um);
			// This test runs after the first call has cleared one flag, so award_2 is hidden
			// unless a second currency remains. For a mission with gold only, all flags are false
			// here and award_2 is hidden.
			awardTrans2.gameObject.SetActive(has_gold || has_silver || has_wheat || has_shiqi);
			SetMoneyAward(ref has_gold,ref has_silver,ref has_wheat,ref has_shiqi, awardTrans2, um);

			Transform itemsTrans = itemTrans.Find("items");
			foreach(Transform tss in itemsTrans)
			{
				tss.gameObject.SetActive(false);
			}
			int[] idArr = new int[4];
			int[] numArr = new int[4];
			idArr[0] = um.mission.item_1;
			idArr[1] = um.mission.item_2;
			idArr[2] = um.mission.item_3;
			idArr[3] = um.mission.item_4;
			numArr[0] = um.mission.item_1_num;
			numArr[1] = um.mission.item_2_num;
			numArr[2] = um.mission.item_3_num;
			numArr[3] = um.mission.item_4_num;
			for(int i = 0;i < idArr.Length; i++)
			{
				if(idArr[i] > 0)
				{
					Transform t = itemsTrans.Find("equ_" + (i + 1));
					t.gameObject.SetActive(true);
					UISprite icon = t.Find("icon").GetComponent<UISprite>();
					UILabel Label1 = t.Find("Label").GetComponent<UILabel>();
					UILabel Label2 = t.Find("numer").GetComponent<UILabel>();
					
					Item item = (Item)GlobalData.ItemList[idArr[i].ToString()];
					if(item == null)
					{
						Debug.Log(idArr[i]);
					}
					icon.spriteName = item.icon;
					Label1.text = item.name;
					Label2.text = numArr[i].ToString();
					t.Find("Child").gameObject.SetActive(numArr[i] > 1);
					Label2.gameObject.SetActive(numArr[i] > 1);
				}
			}
			GameObject btn = itemTrans.Find("Button").gameObject;
			UIEventListener.Get(btn).onClick = OnGetMissionAwardAction;
			BoxCollider boxc = btn.GetComponent<BoxCollider>();
			Transform normal = btn.transform.Find("normal");
			Transform disable = btn.transform.Find("disable");
			normal.gameObject.SetActive(false);
			disable.gameObject.SetActive(false);
			UILabel label = normal.Find("Label").GetComponent<UILabel>();
			label.text = Helper.GetLocalizationValue("mission_page_6");
			if(um.finish_count < um.total_count)
			{
				boxc.enabled = false;
				disable.gameObject.SetActive(true);
				label = disable.Find("Label").GetComponent<UILabel>();
				label.text = Helper.GetLocalizationValue("mission_page_6");
			}
			else if(um.is_get == 1)
			{
				boxc.enabled = false;
				disable.gameObject.SetActive(true);
				label = disable.Find("Label").GetComponent<UILabel>();
				label.text = Helper.GetLocalizationValue("mission_page_12");
			}
			else
			{
				boxc.enabled = true;
				normal.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Fills one currency slot from the first set flag in priority order and clears it through
		/// ref, so the next call moves on to the next currency. When no flag is set, the icon and
		/// label keep their old content and only the sprite is resized.
		/// </summary>
		void SetMoneyAward(ref bool has_gold, ref bool has_silver, ref bool has_wheat, ref bool has_shiqi, Transform awardTrans, UserMission um)
		{
			UISprite icon = awardTrans.Find("icon").GetComponent<UISprite>();
			UILabel num = awardTrans.Find("Label").GetComponent<UILabel>();
			if(has_gold)
			{
				has_gold = false;
				icon.spriteName = "money_hire_gold";
				num.text = um.mission.gold_num.ToString();
			}
			else if(has_silver)
			{
				has_silver = false;
				icon.spriteName = "money_hire_sliver";
				num.text = um.mission.silver_num.ToString();
			}
			else if(has_wheat)
			{
				has_wheat = false;
				icon.spriteName = "money_3";
				num.text = um.mission.wheat_num.ToString();
			}
			else if(has_shiqi)
			{
				has_shiqi = false;
				icon.spriteName = "money_4";
				num.text = um.mission.shiqi_num.ToString();
				Debug.Log(um.mission.shiqi_num);
			}
			icon.MakePixelPerfect();
		}

		/// <summary>
		/// Same priority and flag-clearing rule as the mission overload, reading the amounts from a
		/// gift.
		/// </summary>
		void SetMoneyAward(ref bool has_gold, ref bool has_silver, ref bool has_wheat, ref bool has_shiqi, Transform awardTrans, Gift bagItem)
		{
			UISprite icon = awardTrans.Find("icon").GetComponent<UISprite>();
			UILabel num = awardTrans.Find("Label").GetComponent<UILabel>();
			if(has_gold)
			{
				has_gold = false;
				icon.spriteName = "money_hire_gold";
				num.text = bagItem.gold_num.ToString();
			}
			else if(has_silver)
			{
				has_silver = false;
				icon.spriteName = "money_hire_sliver";
				num.text = bagItem.silver_num.ToString();
			}
			else if(has_wheat)
			{
				has_wheat = false;
				icon.spriteName = "money_3";
				num.text = bagItem.wheat_num.ToString();
			}
			else if(has_shiqi)
			{
				has_shiqi = false;
				icon.spriteName = "money_4";
				num.text = bagItem.shiqi_num.ToString();
			}
			icon.MakePixelPerfect();
		}

		/// <summary>
		/// Sends only when Helper.isfull(1) returns false. The row's name must be the user mission
		/// id given to GetNewItem, because it is parsed from the button's parent. The id is used
		/// both as sent and to look up the mission_id for "m_id".
		/// </summary>
		void OnGetMissionAwardAction(GameObject sender)
		{
			if(!Helper.isfull(1))
			{
				int id = int.Parse(sender.transform.parent.name);
				ISFSObject sfsobject = new SFSObject();
				sfsobject.PutInt("id", id);
				sfsobject.PutInt("m_id", Helper.GetUserMissionById(id).mission_id);
				NetworkManager.Instance.SendRequest(sfsobject,Comands.getMissionAward,true,new NetworkManager.OnLoadDataFinish(HandleGetMissionAward));
			}
		}

		/// <summary>
		/// For sync_error 2 the current tab is re-selected so the list reloads, with no toast.
		/// Codes 3 to 5 show a toast and return. Otherwise, gains are computed against the stored
		/// totals before those totals are overwritten, and this order is needed for the toast
		/// amounts. Updated gift records are copied in, and the tab is refreshed.
		/// </summary>
		void HandleGetMissionAward(ISFSObject dt)
		{
			int sync_error = dt.GetInt("sync_error");
			if(sync_error == 2)
			{
				if(curTab == MissionTab.MainMission)
				{
					OnSelectTabAction(buttons[1]);
				}
				else if(curTab == MissionTab.DailyMission)
				{
					OnSelectTabAction(buttons[0]);
				}
				return;
			}
			if(sync_error == 3)
			{
				UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
				return;
			}
			if(sync_error == 4)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_42"));
				return;
			}
			if(sync_error == 5)
			{
				UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_41"));
				return;
			}
			// The delay grows by hintWaitTime after each queued toast, so rewards appear one after
			// another instead of all at once.
			float startWait = 0f;
			ISFSArray itemarray = dt.GetSFSArray("items");
			for(int i = 0; i < itemarray.Size(); i++)
			{
				ISFSObject item = itemarray.GetSFSObject(i);
				UserBag ub = new UserBag(item);
				UserBag curUB = null;
				// A new bag entry keeps old at 0 and its toast shows the full count. An entry
				// going from 4 to 7 shows "*3".
				int old = 0;
				foreach(UserBag ub2 in GlobalData.userBagList)
				{
					if(ub2.id == ub.id)
					{
						old = ub2.num;
						curUB = ub2;
						ub2.CopyFrom(ub);
						break;
					}
				}
				if(curUB == null)
				{
					GlobalData.userBagList.Add(ub);
				}

				StartCoroutine("HintText",new ArrayList(){Helper.GetLocalizationValue("pve_reward") + "["+Helper.GetLocalizationValue(ub.name)+"]*" + (ub.num - old),startWait});
				startWait += hintWaitTime;
			}
			// In this reply nums has a fifth entry, the liveness total, which the gift reply does
			// not use.
			int[] newNums = dt.GetIntArray("nums");
			int gold = newNums[0];
			int silver = newNums[1];
			int wheat = newNums[2];
			int shiqi = newNums[3];
			int liveness = newNums[4];
			int gold_add = gold - GlobalData.userInfo.gold_count;
			if(gold_add > 0)
			{
				StartCoroutine("HintText",new ArrayList(){string.Format(Helper.GetLocalizationValue("hero_bag_4"),gold_add),startWait});
				startWait += hintWaitTime;
			}
			int silver_add = silver - GlobalData.userInfo.silver_count;
			if(silver_add > 0)
			{
				StartCoroutine("HintText",new ArrayList(){string.Format(Helper.GetLocalizationValue("hero_bag_1"),silver_add),startWait});
				startWait += hintWaitTime;
			}
			int wheat_add = wheat - GlobalData.userInfo.wheat_count;
			if(wheat_add > 0)
			{
				StartCoroutine("HintText",new ArrayList(){string.Format(Helper.GetLocalizationValue("hero_bag_3"),wheat_add),startWait});
				startWait += hintWaitTime;
			}
			int shiqi_add = shiqi - GlobalData.userInfo.shiqi_count;
			if(shiqi_add > 0)
			{
				StartCoroutine("HintText",new ArrayList(){string.Format(Helper.GetLocalizationValue("hero_bag_5"),shiqi_add),startWait});
				startWait += hintWaitTime;
			}

			int livenass_add = liveness - GlobalData.userInfo.liveness_count;
			if(livenass_add > 0)
			{
				StartCoroutine("HintText",new ArrayList(){Helper.GetLocalizationValue("mission_page_9") + ":" + livenass_add,startWait});
				startWait += hintWaitTime;
			}
			// Stored totals are replaced only after every gain above has been measured.
			GlobalData.userInfo.gold_count = gold;
			GlobalData.userInfo.silver_count = silver;
			GlobalData.userInfo.wheat_count = wheat;
			GlobalData.userInfo.shiqi_count = shiqi;
			GlobalData.userInfo.liveness_count = liveness;

			//更新我的礼包
			if(dt.ContainsKey("lg"))
			{
				// Only gifts that already have a local record are updated. Entries for unknown
				// gift ids are dropped.
				ISFSArray lgArray = dt.GetSFSArray("lg");
				for(int i = 0;i < lgArray.Size();i++)
				{
					ISFSObject item = lgArray.GetSFSObject(i);
					UserGift ug = new UserGift(item);
					if(ug != null)
					{
						UserGift oldug = Helper.GetUserGiftByGiftId(ug.gift_id);
						if(oldug != null)
						{
							oldug.CopyFrom(ug);
						}
					}
				}
			}
			// Re-selecting the tab requests the mission list again, so the claimed row redraws
			// from server data.
			if(curTab == MissionTab.MainMission)
			{
				OnSelectTabAction(buttons[1]);
			}
			else if(curTab == MissionTab.DailyMission)
			{
				OnSelectTabAction(buttons[0]);
			}
		}

		/// <summary>
		/// Expects a string at index 0 and a boxed float delay at index 1. Callers start it by name
		/// with the string overload of StartCoroutine, and those runs are cancelled by
		/// StopAllCoroutines in OnDisable.
		/// </summary>
		IEnumerator HintText(ArrayList list)
		{
			string str = (string)list[0];
			float t = (float)list[1];
			yield return new WaitForSeconds(t);
			UIToast.Create(str);
		}

		/// <summary>
		/// Buttons are matched by name rather than by reference, so buttons 8 to 10 need distinct
		/// names. The matched button gets frame_1 and the others lose it. A sender matching none of
		/// them leaves id at 0, and gift "0" is then looked up. The result is drawn into the first
		/// child of the popup grid, one panel shared by all three gifts.
		/// </summary>
		void OnSelectLivenessGiftBagAction(GameObject sender)
		{
			for(int i = 8;i <= 10;i++)
			{
				if(buttons[i].name == sender.name)
				{
					buttons[i].transform.Find("frame_1").gameObject.SetActive(true);
				}
				else
				{
					buttons[i].transform.Find("frame_1").gameObject.SetActive(false);
				}
			}
			int id = 0;
			if(sender.name == buttons[8].name)
			{
				curLivenessGiftTab = LivenessGiftTab.GiftOne;
				id = 1;
			}
			else if(sender.name == buttons[9].name)
			{
				curLivenessGiftTab = LivenessGiftTab.GiftTwo;
				id = 2;
			}
			else if(sender.name == buttons[10].name)
			{
				curLivenessGiftTab = LivenessGiftTab.GiftThree;
				id = 3;
			}
			Gift item = (Gift)GlobalData.giftList[id.ToString()];
			Transform libaoTrans = liBaoPage.transform.Find("scrollview/uigrid").GetChild(0);
			UpdateLiBaoItem(item,libaoTrans);
		}
}
