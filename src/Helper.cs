using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// The game's static helpers.
/// </summary>
public static class Helper
{
	#region csv
	/// <summary>
	/// Key columns of a table row by keyType, joined with "_": 1 "id", 2 "type_level",
	/// 3 "pve_section_id_pve_item_id", 4 "grade_level", 5 "star_level_level", 6 "level_type"
	/// (VipLevel, type 1 real, 0 trial), 8 "pve_item_id_is_def_difficulty", 9 "Key",
	/// 10 "envoy_type_envoy_lv", 11 "str", 12 "cmd".
	/// </summary>
	static readonly string[][] keyColumns = new string[][] {
		null, new string[] { "id" }, new string[] { "type", "level" }, new string[] { "pve_section_id", "pve_item_id" },
		new string[] { "grade", "level" }, new string[] { "star_level", "level" }, new string[] { "level", "type" }, null,
		new string[] { "pve_item_id", "is_def", "difficulty" }, new string[] { "Key" }, new string[] { "envoy_type", "envoy_lv" },
		new string[] { "str" }, new string[] { "cmd" } };

	/// <summary>
	/// Rows of a CSV text whose first line names the fields; each row is a Hashtable of strings.
	/// </summary>
	static List<Hashtable> CsvRows(string content)
	{
		List<Hashtable> rows = new List<Hashtable>();
		string[] lineArray = content.Split('\n');
		string[] head = lineArray[0].Trim().Split(',');
		for (int i = 1; i < lineArray.Length; i++)
		{
			string line = lineArray[i].Trim();
			if (line == string.Empty)
			{
				continue;
			}
			string[] valueArray = line.Split(',');
			Hashtable row = new Hashtable();
			for (int j = 0; j < head.Length && j < valueArray.Length; j++)
			{
				row[head[j]] = valueArray[j];
			}
			rows.Add(row);
		}
		return rows;
	}

	static void FillTable<T>(string content, Hashtable myHashtable, int keyType) where T : BaseEntity, new()
	{
		string[] columns = keyColumns[keyType] ?? keyColumns[1];
		foreach (Hashtable row in CsvRows(content))
		{
			string[] parts = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++)
			{
				parts[i] = (string)row[columns[i]];
			}
			T bean = new T();
			bean.HashtableToBean(row);
			myHashtable[string.Join("_", parts)] = bean;
		}
	}

	/// <summary>
	/// Parses a table shipped as a TextAsset into myHashtable, keyed by keyType.
	/// </summary>
	public static void LoadCsv<T>(TextAsset asset, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
	{
		FillTable<T>(asset.text, myHashtable, keyType);
	}

	/// <summary>
	/// Loads a downloaded table (ResUpdate's cache) into myHashtable, keyed by keyType.
	/// </summary>
	public static IEnumerator LoadCsvYield<T>(string file, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
	{
		myHashtable.Clear();
		FillTable<T>(ResUpdate.Load(file), myHashtable, keyType);
		yield return null;
	}

	/// <summary>
	/// Loads a downloaded table into a list, in the file's row order.
	/// </summary>
	public static IEnumerator LoadCsvYield<T>(string file, List<T> list) where T : BaseEntity, new()
	{
		list.Clear();
		foreach (Hashtable row in CsvRows(ResUpdate.Load(file)))
		{
			T bean = new T();
			bean.HashtableToBean(row);
			list.Add(bean);
		}
		yield return null;
	}

	/// <summary>
	/// Loads the downloaded localisation table into dict.
	/// </summary>
	public static IEnumerator LoadCsvYield(string file, Dictionary<string, string[]> dict)
	{
		LoadCSVTODictionary(ResUpdate.Load(file), dict);
		yield return null;
	}

	/// <summary>
	/// Localisation CSV ("KEY,&lt;language&gt;,..." then "key,text,...") into dict: key to its texts,
	/// one per language column. The last column keeps any commas of its text.
	/// </summary>
	public static void LoadCSVTODictionary(string text, Dictionary<string, string[]> dict)
	{
		string[] lineArray = text.Split('\n');
		int count = lineArray[0].Trim().Split(',').Length;
		for (int i = 1; i < lineArray.Length; i++)
		{
			string[] valueArray = lineArray[i].TrimEnd('\r').Split(new char[] { ',' }, count);
			if (valueArray.Length < 2 || valueArray[0] == string.Empty)
			{
				continue;
			}
			string[] texts = new string[valueArray.Length - 1];
			System.Array.Copy(valueArray, 1, texts, 0, texts.Length);
			dict[valueArray[0]] = texts;
		}
	}

	/// <summary>
	/// Merges the rows that a reply holds under key (an object of parallel column arrays) into
	/// list: a row whose id matches an element already in the list refills that element, any
	/// other row is added. InitData runs on each row.
	/// </summary>
	public static void UpdateList<T>(ISFSObject dt, string key, List<T> list) where T : BaseEntity, new()
	{
		if (!dt.ContainsKey(key))
		{
			return;
		}
		ISFSArray rows = GlobalData.SFSObjToArr(dt.GetSFSObject(key));
		FieldInfo id = typeof(T).GetField("id");
		int count = list.Count;
		for (int i = 0; i < rows.Size(); i++)
		{
			ISFSObject row = rows.GetSFSObject(i);
			T bean = new T();
			bean.ISFSObjectToBean(row);
			int at = id != null && row.ContainsKey("id") ? list.FindIndex(0, count, x => id.GetValue(x).Equals(id.GetValue(bean))) : -1;
			if (at >= 0)
			{
				bean = list[at];
				bean.ISFSObjectToBean(row);
			}
			else
			{
				list.Add(bean);
			}
			bean.InitData();
		}
	}
	#endregion

	#region localization
	/// <summary>
	/// Text of key in the first language of GlobalData.localizationDict; the key itself when it
	/// has none.
	/// </summary>
	public static string GetLocalizationValue(string key)
	{
		string[] texts;
		if (key != null && GlobalData.localizationDict.TryGetValue(key, out texts) && texts.Length > 0)
		{
			return texts[0];
		}
		return key;
	}
	#endregion

	#region time
	/// <summary>
	/// Now in seconds on the server's clock: the local clock shifted by the time_diff that the
	/// last server_t gave.
	/// </summary>
	public static int GetCurrentTime()
	{
		return (int)((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000) + GlobalData.time_diff;
	}

	/// <summary>
	/// Today's midnight (local calendar day) in server seconds; bySyncTime takes the day of the
	/// last time the server sent (sync_time) instead of now.
	/// </summary>
	public static int GetNowadayZeroDate(bool bySyncTime = false)
	{
		int now = bySyncTime ? GlobalData.sync_time : GetCurrentTime();
		DateTime local = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(now - GlobalData.time_diff).ToLocalTime();
		return now - (int)local.TimeOfDay.TotalSeconds;
	}

	/// <summary>
	/// Seconds as "hh:mm:ss" (negative counts as 0).
	/// </summary>
	public static string TimeToString(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// Seconds as "mm:ss" under an hour, else "hh:mm:ss".
	/// </summary>
	public static string GetFormatTime(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		return seconds < 3600 ? string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60) : TimeToString(seconds);
	}

	/// <summary>
	/// Seconds a reply of cmd may be served from the cache (prisalio_cache_time), else def.
	/// </summary>
	public static int GetCacheTime(string cmd, int def = 0)
	{
		CacheData c = GlobalData.CacheData[cmd] as CacheData;
		return c != null ? c.cachetime : def;
	}
	#endregion

	#region lookups
	public static UserHero GetUserHeroById(int id, List<UserHero> list)
	{
		return list.Find(p => p.id == id);
	}

	public static void UpdateUserHeroById(UserHero uh, List<UserHero> list)
	{
		UserHero old = GetUserHeroById(uh.id, list);
		if (old != null)
		{
			old.CopyFrom(uh);
		}
	}

	public static void DeleteUserHeroById(int id, List<UserHero> list)
	{
		list.RemoveAll(p => p.id == id);
	}

	/// <summary>
	/// Heroes whose type is one of types (0 bag, 1 and 2 a line-up, 4 both line-ups).
	/// </summary>
	public static List<UserHero> GetUserHeroListByType(params int[] types)
	{
		return GlobalData.UserHeroList.FindAll(p => Array.IndexOf(types, p.type) >= 0);
	}

	public static List<UserHero> GetUserHeroListByLineup(int lineUp)
	{
		return GetUserHeroListByType(lineUp, 4);
	}

	public static List<UserHero> GetUserHeroListByGrade(int grade, List<UserHero> list)
	{
		return list.FindAll(p => p.hero.grade == grade);
	}

	public static UserHero GetUserHeroByLineUpAndBattleOrder(int lineUp, int battleOrder)
	{
		return GetUserHeroListByLineup(lineUp).Find(p => (lineUp == 1 ? p.battle_order_1 : p.battle_order_2) == battleOrder);
	}

	/// <summary>
	/// Heroes whose five-element skill has this name, at level lv: the level's label (grade_N) as
	/// the skill page passes it, or "全部" for any level.
	/// </summary>
	public static List<UserHero> GetUserHeroListBySkillNameAndLevel(string name, string lv)
	{
		return GlobalData.UserHeroList.FindAll(p =>
		{
			WxSkill s = GlobalData.WxSkilList[p.wx_skill_id.ToString()] as WxSkill;
			return s != null && s.name == name && (lv == "全部" || GetLocalizationValue("grade_" + s.level) == lv);
		});
	}

	public static bool CheckHasHeroByGrade(int grade, List<UserHero> list)
	{
		return list.Exists(p => p.hero.grade >= grade);
	}

	/// <summary>
	/// Up to max elements of list in random order.
	/// </summary>
	public static List<T> rndUserHero<T>(List<T> list, int max)
	{
		List<T> rest = new List<T>(list);
		List<T> res = new List<T>();
		while (res.Count < max && rest.Count > 0)
		{
			int i = UnityEngine.Random.Range(0, rest.Count);
			res.Add(rest[i]);
			rest.RemoveAt(i);
		}
		return res;
	}

	public static UserEquipment GetUserEquipmentById(int id)
	{
		return GlobalData.userEquipmentList.Find(p => p.id == id);
	}

	public static void DeleteUserEquipmentById(int id, List<UserEquipment> list)
	{
		list.RemoveAll(p => p.id == id);
	}

	/// <summary>
	/// Drops from list the equipment worn in line-up lineUp (1: hero_id, 2: hero_id_1, 4: either).
	/// </summary>
	public static void DeleteBeEquipedUserEquipment(int lineUp, List<UserEquipment> list)
	{
		list.RemoveAll(p => (lineUp != 2 && p.hero_id != 0) || (lineUp != 1 && p.hero_id_1 != 0));
	}

	/// <summary>
	/// Equipment of type (0 weapon, 1 armour).
	/// </summary>
	public static List<UserEquipment> GetUserEquipListByType(int type)
	{
		return GlobalData.userEquipmentList.FindAll(p => p.equipment.type == type);
	}

	public static List<UserEquipment> GetUserEquipListByStarLevelAndType(int type, int starLevel)
	{
		return GlobalData.userEquipmentList.FindAll(p => p.equipment.type == type && p.equipment.star_level == starLevel);
	}

	public static bool CheckHasEquipByGrade(int grade, List<UserEquipment> list)
	{
		return list.Exists(p => p.equipment.star_level >= grade);
	}

	/// <summary>
	/// Experience a hero or an equipment gives when consumed to strengthen another: equipment its
	/// row's intensify_exp, a hero the experience of its level (StarLevel.require_exp), plus the
	/// experience either has gathered.
	/// </summary>
	public static int GetIntensifyExp(UserHero uh)
	{
		StarLevel s = GlobalData.starLevelList[uh.hero.grade + "_" + uh.level] as StarLevel;
		return (s != null ? s.require_exp : 0) + uh.exp;
	}

	public static int GetIntensifyExp(UserEquipment ue)
	{
		EquipStarLevel s = GlobalData.equipStarLevelList[ue.equipment.star_level + "_" + ue.level] as EquipStarLevel;
		return (s != null ? s.intensify_exp : 0) + ue.exp;
	}

	public static UserBag GetUserBagById(int id)
	{
		return GlobalData.userBagList.Find(p => p.id == id);
	}

	public static UserBag GetUserBagByItemId(int itemId)
	{
		return GlobalData.userBagList.Find(p => p.item_id == itemId);
	}

	public static List<UserBag> GetUserBagListByItemId(int itemId)
	{
		return GlobalData.userBagList.FindAll(p => p.item_id == itemId);
	}

	/// <summary>
	/// The bag entry of the item with this (localised) name.
	/// </summary>
	public static UserBag GetUserBagByName(string name)
	{
		return GlobalData.userBagList.Find(p => p.item != null && p.item.name == name);
	}

	public static UserCottage GetUserCottageById(int id)
	{
		return GlobalData.UserCottageList.Find(p => p.id == id);
	}

	public static UserCottage GetUserCottageByType(int type)
	{
		return GlobalData.UserCottageList.Find(p => p.type == type);
	}

	public static UserCottage GetUserCottageByBuildOrder(int buildOrder)
	{
		return GlobalData.UserCottageList.Find(p => p.building != null && p.building.build_order == buildOrder);
	}

	/// <summary>
	/// The first level of the building at this place of the estate.
	/// </summary>
	public static Building GetBuildingByBuildOrder(int buildOrder)
	{
		Building res = null;
		foreach (Building b in GlobalData.BuildingList.Values)
		{
			if (b.build_order == buildOrder && (res == null || b.level < res.level))
			{
				res = b;
			}
		}
		return res;
	}

	/// <summary>
	/// The icon of a building type.
	/// </summary>
	public static string GetShanzhaiById(int type)
	{
		Building b = GlobalData.BuildingList[type + "_1"] as Building;
		return b != null ? b.icon : string.Empty;
	}

	public static UserHire GetUserHireByGrade(int grade)
	{
		return GlobalData.userHireList.Find(p => p.grade == grade);
	}

	public static List<UserPve> GetUserPveListByState(int state)
	{
		return GlobalData.userPveList.FindAll(p => p.state == state);
	}

	public static UserMission GetUserMissionById(int id)
	{
		return GlobalData.userMissionList.Find(p => p.id == id);
	}

	/// <summary>
	/// Missions of type (0 main, 1 daily).
	/// </summary>
	public static List<UserMission> GetUserMissionByType(int type)
	{
		return GlobalData.userMissionList.FindAll(p => p.mission != null && p.mission.type == type);
	}

	public static UserMsg GetUserMsgById(int id)
	{
		return GlobalData.userMsgList.Find(p => p.id == id);
	}

	public static UserGift GetUserGiftByGiftId(int giftId)
	{
		return GlobalData.userGiftList.Find(p => p.gift_id == giftId);
	}

	public static List<UserGift> GetUserGiftListByType(int type)
	{
		return GlobalData.userGiftList.FindAll(p => p.type == type);
	}
	#endregion

	#region power
	static int setSkillLineUp;
	static Dictionary<int, int> setSkillCount = new Dictionary<int, int>();

	/// <summary>
	/// Each set skill in force raises a hero's attack and defence by a tenth.
	/// </summary>
	const float SetSkillPlus = 0.1f;

	/// <summary>
	/// Counts, for each hero of line-up lineUp, its set skills in force there; GetUserHeroProperties
	/// of that line-up applies them.
	/// </summary>
	public static void UpdateSetSkillPlusFactor(int lineUp)
	{
		setSkillLineUp = lineUp;
		setSkillCount.Clear();
		foreach (UserHero uh in GetUserHeroListByLineup(lineUp))
		{
			int n = 0;
			foreach (int id in new int[] { uh.hero.set_skill_id_1, uh.hero.set_skill_id_2, uh.hero.set_skill_id_3, uh.hero.set_skill_id_4 })
			{
				SetSkil s = GlobalData.SetSkilList[id.ToString()] as SetSkil;
				if (s != null && UserHero.CheckSetSkillIsTrigger(uh, s, lineUp))
				{
					n++;
				}
			}
			setSkillCount[uh.id] = n;
		}
	}

	/// <summary>
	/// Attack and defence of a hero: its row's base plus the gain of each level above 1; type 2
	/// (in line-up lineUp) adds the equipment it wears there and its set skills in force.
	/// </summary>
	public static void GetUserHeroProperties(ref int ap, ref int dp, UserHero uh, int type, int lineUp)
	{
		float a = uh.hero.base_ap + (uh.level - 1) * uh.hero.upgrade_plus_ap;
		float d = uh.hero.base_dp + (uh.level - 1) * uh.hero.upgrade_plus_dp;
		if (type == 2)
		{
			foreach (int id in lineUp == 1 ? new int[] { uh.equitment_1, uh.equitment_2 } : new int[] { uh.equitment_3, uh.equitment_4 })
			{
				UserEquipment ue = GetUserEquipmentById(id);
				if (id != 0 && ue != null)
				{
					int ea = 0, ed = 0;
					GetUserEquipmentProperties(ref ea, ref ed, ue);
					a += ea;
					d += ed;
				}
			}
			int n;
			if (setSkillLineUp == lineUp && setSkillCount.TryGetValue(uh.id, out n))
			{
				a *= 1 + n * SetSkillPlus;
				d *= 1 + n * SetSkillPlus;
			}
		}
		ap = (int)a;
		dp = (int)d;
	}

	public static void GetUserEquipmentProperties(ref int ap, ref int dp, UserEquipment ue)
	{
		ap = (int)(ue.equipment.base_ap + (ue.level - 1) * ue.equipment.upgrade_plus_ap);
		dp = (int)(ue.equipment.base_dp + (ue.level - 1) * ue.equipment.upgrade_plus_dp);
	}

	/// <summary>
	/// The attack of the player's current line-up, as a fight request reports it.
	/// </summary>
	public static int getfinalAp()
	{
		return GlobalData.userInfo.GetAPandDP[0];
	}

	/// <summary>
	/// Sprite of a five element (card_nature_gold ... card_nature_all).
	/// </summary>
	public static string GetHeroFiveElement(int fiveElement)
	{
		return "card_nature_" + RestrainUI.RestrainType(fiveElement);
	}
	#endregion

	#region resources
	/// <summary>
	/// Whether the player has num of resource type (1 silver, 2 gold).
	/// </summary>
	public static bool CheckResourceIsEnough(int type, int num)
	{
		UserInfo u = GlobalData.userInfo;
		return (type == 1 ? u.silver_count : type == 2 ? u.gold_count : 0) >= num;
	}

	/// <summary>
	/// Adds count (negative: spends) to the resource named name ("Gold", "Silver", "Wheat",
	/// "Morale"); the header bar shows the change.
	/// </summary>
	public static void SetResourceCount(string name, int count)
	{
		UserInfo u = GlobalData.userInfo;
		if (name == "Gold") u.gold_count += count;
		else if (name == "Silver") u.silver_count += count;
		else if (name == "Wheat") u.wheat_count += count;
		else if (name == "Morale") u.shiqi_count += count;
		if (UIManager.Instance != null && UIManager.Instance.userinfoUI != null)
		{
			if (!UIManager.Instance.userinfoUI.changeResList.Contains(name))
			{
				UIManager.Instance.userinfoUI.changeResList.Add(name);
			}
			UIManager.Instance.userinfoUI.Initialize();
		}
	}

	/// <summary>
	/// Whether the hero bag or the equipment bag lacks room for need more (sizes from the
	/// data_config rows Hero_Bag_Max and Equip_Bag_Max); says which one is full.
	/// </summary>
	public static bool isfull(int need = 1)
	{
		GameConfig hero = GlobalData.gameConfigList["Hero_Bag_Max"] as GameConfig;
		GameConfig equip = GlobalData.gameConfigList["Equip_Bag_Max"] as GameConfig;
		string msg = null;
		if (hero != null && GlobalData.UserHeroList.Count + need > hero.Value)
		{
			msg = "mission_page_11";
		}
		else if (equip != null && GlobalData.userEquipmentList.Count + need > equip.Value)
		{
			msg = "bag_equipsoul_txt_4";
		}
		if (msg != null)
		{
			UIToast.Create(GetLocalizationValue(msg));
		}
		return msg != null;
	}

	/// <summary>
	/// Not enough gold: offers to recharge.
	/// </summary>
	public static void NoGold()
	{
		SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_28", null, OnGoToRechargeAction);
	}

	/// <summary>
	/// 1 when the player has a VIP level in force (real, or a trial one not yet run out), else 0.
	/// </summary>
	public static int GetVipDiscount()
	{
		UserInfo u = GlobalData.userInfo;
		return u.vip_lv > 0 || (u.experience_vip_lv > 0 && u.experience_vip_time > GetCurrentTime()) ? 1 : 0;
	}
	#endregion

	#region cottage
	/// <summary>
	/// Sum of parm1 of the cottage skills among skills of this type (1 production, 2 protection).
	/// </summary>
	static float CottageSkillPlus(int[] skills, int type)
	{
		float plus = 0;
		foreach (int id in skills)
		{
			CottageSkill s = GlobalData.CottageSkillList[id.ToString()] as CottageSkill;
			if (s != null && s.type == type)
			{
				plus += s.parm1;
			}
		}
		return plus;
	}

	/// <summary>
	/// Production of resource res (1, 2) in one period: the table's amount, the skills' extra,
	/// and the total.
	/// </summary>
	public static int[] GetCottageResProduceRate(int[] skills, int res, Building bt)
	{
		int num = res == 1 ? bt.produce_resource_1_num : bt.produce_resource_2_num;
		int plus = Mathf.RoundToInt(num * CottageSkillPlus(skills, 1));
		return new int[] { num, plus, num + plus };
	}

	/// <summary>
	/// Protection factors: the building's, the skills' extra, and the total (at most 1).
	/// </summary>
	public static float[] GetCottageFinalProtectFactor(int[] skills, Building bt)
	{
		float plus = CottageSkillPlus(skills, 2);
		return new float[] { bt.protect_factor, plus, Mathf.Min(1f, bt.protect_factor + plus) };
	}

	/// <summary>
	/// The amount of a stored resource that others cannot take.
	/// </summary>
	public static int GetCottageprotect(int[] skills, int res, Building bt)
	{
		return Mathf.RoundToInt(bt.max_store_res_num * GetCottageFinalProtectFactor(skills, bt)[2]);
	}

	/// <summary>
	/// Storage of resource res: the store, the protected part of it, and the most it holds.
	/// </summary>
	public static int[] GetCottageResStoreNum(int[] skills, int res, Building bt)
	{
		return new int[] { bt.max_store_res_num, GetCottageprotect(skills, res, bt), bt.max_store_res_num };
	}
	#endregion

	#region gifts
	/// <summary>
	/// Number of level gifts that the player's level reached and that are not taken.
	/// </summary>
	public static int IsLevelGif()
	{
		return GetUserGiftListByType(1).FindAll(p => p.is_get == 0 && p.gift != null && GlobalData.userInfo.level >= p.gift.condition).Count;
	}

	/// <summary>
	/// Whether today's sign-in is done.
	/// </summary>
	public static bool IsSignInGif()
	{
		return GlobalData.userInfo.last_sign_in_time >= GetNowadayZeroDate();
	}

	/// <summary>
	/// Whether a free VIP bag up to the player's VIP level is not taken.
	/// </summary>
	public static bool IsVipGif()
	{
		UserInfo u = GlobalData.userInfo;
		for (int i = 0; i <= u.vip_lv && i < 10; i++)
		{
			if ((int)typeof(UserInfo).GetField("free_vipbag_" + i + "_is_get").GetValue(u) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The nine timed gifts of the timed gift row (item_N, item_type_N, item_num_N, item_time_N).
	/// </summary>
	public static List<EnTimingGift> GetTimingGift()
	{
		List<EnTimingGift> list = new List<EnTimingGift>();
		TimingGift tg = GlobalData.timingGift;
		for (int i = 1; i <= 9; i++)
		{
			EnTimingGift g = new EnTimingGift();
			g.item = TimingGiftField(tg, "item_" + i);
			g.item_type = TimingGiftField(tg, "item_type_" + i);
			g.item_num = TimingGiftField(tg, "item_num_" + i);
			g.item_time = TimingGiftField(tg, "item_time_" + i);
			g.index = i - 1;
			list.Add(g);
		}
		return list;
	}

	static int TimingGiftField(TimingGift tg, string name)
	{
		return (int)typeof(TimingGift).GetField(name).GetValue(tg);
	}

	/// <summary>
	/// Taken flags of the nine timed gifts (is_get_1 ... is_get_9 of the reply's giftobj).
	/// </summary>
	public static int[] isgettiminggift(ISFSObject giftobj)
	{
		int[] list = new int[9];
		for (int i = 0; i < 9; i++)
		{
			list[i] = giftobj.ContainsKey("is_get_" + (i + 1)) ? giftobj.GetInt("is_get_" + (i + 1)) : 0;
		}
		return list;
	}

	/// <summary>
	/// "name num," for a reward of a message (type 0 hero, 1 item, 2 equipment).
	/// </summary>
	public static string GetYclsMsgReward(int id, int type, int num)
	{
		string name = type == 0 ? ((CsvData)GlobalData.csvTable[id.ToString()]).name
			: type == 1 ? ((Item)GlobalData.ItemList[id.ToString()]).name : ((Equipment)GlobalData.equipmentList[id.ToString()]).name;
		return name + " " + num + ",";
	}
	#endregion

	#region shop
	/// <summary>
	/// Kinds of Item.property_type that the shop's tabs sort by (HERO_FRA is the hero fragment,
	/// BagItemCate.Heroshard).
	/// </summary>
	public enum ItemType
	{
		HORN = 20,
		NOVICE_HORN = 21,
		PRESENT_HORN = 22,
		EQUIPMENT = 23,
		HERO_FATE = 24,
		HERO_MATERIAL = 25,
		RETINUE = 26,
		RETINUE_FRAGMENT = 27,
		SKILL = 28,
		SKILL_FRA = 29,
		HERO_FRA = 17,
		NOVICE_GIFT_PACKAGE = 31,
	}

	/// <summary>
	/// Takes the discounted items of a reply (preferitem) into GlobalData.ShopList and returns
	/// their items, each with its offer and the discount reached (9 ... 5 tenths, 10 none).
	/// </summary>
	public static List<Item> InitShopList(ISFSObject dt)
	{
		List<Item> items = new List<Item>();
		if (!dt.ContainsKey("preferitem"))
		{
			return items;
		}
		GlobalData.ShopList.Clear();
		UpdateList<PreferItem>(dt, "preferitem", GlobalData.ShopList);
		foreach (PreferItem p in GlobalData.ShopList)
		{
			Item item = GlobalData.ItemList[p.item_id.ToString()] as Item;
			if (item == null)
			{
				continue;
			}
			item.preferitem = p;
			item.discount = 10;
			int[] need = new int[] { p.discount_9, p.discount_8, p.discount_7, p.discount_6, p.discount_5 };
			for (int i = 0; i < need.Length; i++)
			{
				if (need[i] != 0 && p.num >= need[i])
				{
					item.discount = 9 - i;
				}
			}
			items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// Reply of buy_item: the bought items into the bag, the money and today's count updated, then
	/// end; sync_error 2 is too little money.
	/// </summary>
	public static void HandleBuyItem(ISFSObject dt, Item item, int num, Action end)
	{
		int sync_error = dt.GetInt("sync_error");
		if (sync_error == 2)
		{
			if (item.IsGoldSell) NoGold();
			else SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27");
			return;
		}
		if (sync_error != 0)
		{
			return;
		}
		UpdateList<UserBag>(dt, "userbag", GlobalData.userBagList);
		if (dt.ContainsKey("gold_count") || dt.ContainsKey("silver_count"))
		{
			GlobalData.userInfo.gold_count = dt.ContainsKey("gold_count") ? dt.GetInt("gold_count") : GlobalData.userInfo.gold_count;
			GlobalData.userInfo.silver_count = dt.ContainsKey("silver_count") ? dt.GetInt("silver_count") : GlobalData.userInfo.silver_count;
		}
		else
		{
			SetResourceCount(item.IsGoldSell ? "Gold" : "Silver", -item.Price * num);
		}
		BuyNum bn = GlobalData.BuyNumList.Find(p => p.item_id == item.id);
		if (bn == null)
		{
			bn = new BuyNum();
			bn.item_id = item.id;
			GlobalData.BuyNumList.Add(bn);
		}
		bn.today_buynum += num;
		bn.last_buytime = GetCurrentTime();
		UIToast.Create(GetLocalizationValue("buy_item_success"));
		if (end != null)
		{
			end();
		}
	}

	/// <summary>
	/// Opens the recharge page over the current one.
	/// </summary>
	public static void OnGoToRechargeAction(ISFSObject dt)
	{
		PayScene page = (PayScene)BaseUI.OpenPage(Tags.pay, true);
		page.Initialize();
	}
	#endregion

	#region ui
	static void SetSprite(Transform t, string path, string name)
	{
		Transform c = t.Find(path);
		if (c != null)
		{
			c.GetComponent<UISprite>().spriteName = name;
		}
	}

	static void SetLabel(Transform t, string path, string text)
	{
		Transform c = t.Find(path);
		if (c != null)
		{
			c.gameObject.SetActive(text != null);
			c.GetComponent<UILabel>().text = text;
		}
	}

	/// <summary>
	/// Fills a hero icon (portrait, frame, five element; level above 0 on lv; stars if
	/// isUpdateStar).
	/// </summary>
	public static void UpdateHero(Transform t, CsvData hero, int level = 0, bool isUpdateStar = true)
	{
		t.gameObject.SetActive(true);
		SetSprite(t, "portrait", hero.portrait);
		SetSprite(t, "frame", "card_frame_" + hero.grade);
		SetSprite(t, "five_elem", GetHeroFiveElement(hero.five_element));
		SetLabel(t, "lv", level > 0 ? "Lv." + level : null);
		Transform stars = t.Find("stars");
		if (stars != null)
		{
			stars.gameObject.SetActive(isUpdateStar);
			if (isUpdateStar) BaseUI.SetHeroStarLevel(hero.grade, stars);
		}
	}

	/// <summary>
	/// Fills an item icon (icon; a count above 0 on num).
	/// </summary>
	public static void UpdateItem(Transform t, Item item, int num = 0)
	{
		t.gameObject.SetActive(true);
		SetSprite(t, "icon", item.icon);
		SetLabel(t, "num", num > 0 ? num.ToString() : null);
	}

	/// <summary>
	/// Fills an equipment icon (icon, frame; stars if isUpdateStar; level above 0 on lv).
	/// </summary>
	public static void UpdateEquip(Transform t, Equipment equip, bool isUpdateStar = true, int level = 0)
	{
		t.gameObject.SetActive(true);
		SetSprite(t, "icon", equip.icon);
		SetSprite(t, "frame", "card_frame_" + equip.star_level);
		SetLabel(t, "lv", level > 0 ? "Lv." + level : null);
		Transform stars = t.Find("stars");
		if (stars != null)
		{
			stars.gameObject.SetActive(isUpdateStar);
			if (isUpdateStar) BaseUI.SetHeroStarLevel(equip.star_level, stars);
		}
	}

	/// <summary>
	/// Shows what show_id of show_type (0 hero, 1 item, 2 equipment) on an icon with the children
	/// Hero, Item and Equip.
	/// </summary>
	public static void UpdateIcon(GameObject icon, int show_type, int show_id)
	{
		VictoryNew.UpdateItemInfo(icon.transform, show_id, show_type);
	}

	/// <summary>
	/// Redraws every widget under root (after an animation moved them).
	/// </summary>
	public static void UpdateAllSprites(Transform root)
	{
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>(true))
		{
			w.enabled = false;
			w.enabled = true;
		}
	}

	/// <summary>
	/// Hides the rows of grid (named by their index) from count on.
	/// </summary>
	public static void HideSurplusItem(GameObject grid, int count)
	{
		foreach (Transform t in grid.transform)
		{
			int i;
			if (int.TryParse(t.name, out i) && i >= count)
			{
				t.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Greys a button's widgets (or gives them their colour back); its clicks stay as they are.
	/// </summary>
	public static void SetBtnColor(UIButton btn, bool isNormal)
	{
		foreach (UIWidget w in btn.GetComponentsInChildren<UIWidget>(true))
		{
			w.color = isNormal ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}

	/// <summary>
	/// A row named name under parent, placed as target: an inactive one of the pool, else a new
	/// one from prefab added to the pool.
	/// </summary>
	public static Transform GetNewItem(List<Transform> pool, GameObject prefab, Transform parent, Transform target, string name)
	{
		Transform item = pool.Find(p => p != null && !p.gameObject.activeSelf);
		if (item == null)
		{
			item = Instantiate(prefab, parent, target, name).transform;
			pool.Add(item);
		}
		Place(item, parent, target, name);
		item.gameObject.SetActive(true);
		return item;
	}

	/// <summary>
	/// A copy of prefab named name under parent, placed as target.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent, Transform target, string name)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Place(go.transform, parent, target, name);
		go.SetActive(true);
		return go;
	}

	static void Place(Transform t, Transform parent, Transform target, string name)
	{
		t.name = name;
		t.parent = parent;
		t.localPosition = target.localPosition;
		t.localEulerAngles = target.localEulerAngles;
		t.localScale = target.localScale;
	}

	/// <summary>
	/// The page prefab of tag (Resources "Prefabs/New Folder/" + tag), named tag, under parent.
	/// </summary>
	public static GameObject InstantiateGameObjectByTag(string tag, Transform parent)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/New Folder/" + tag));
		go.name = tag;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
	#endregion

	#region misc
	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string md5(string text)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Display length: a character outside ASCII counts 2.
	/// </summary>
	public static int GetLength(string text)
	{
		int len = 0;
		foreach (char c in text)
		{
			len += c > 127 ? 2 : 1;
		}
		return len;
	}

	/// <summary>
	/// Whether an account name is 4 to 12 letters, digits or underscores (LoginRegisterController's limits).
	/// </summary>
	public static bool CheckUserName(string name)
	{
		return Regex.IsMatch(name, "^[A-Za-z0-9_]{" + LoginRegisterController.minLength + "," + LoginRegisterController.maxLength + "}$");
	}

	public static string NumToString(int num)
	{
		return num.ToString();
	}

	/// <summary>
	/// The address of a host name (an address stays as it is; a name that does not resolve too).
	/// </summary>
	public static string GetDnsToUrl(string host)
	{
		System.Net.IPAddress ip;
		if (System.Net.IPAddress.TryParse(host, out ip))
		{
			return host;
		}
		try
		{
			foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(host))
			{
				if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
				{
					return a.ToString();
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log("GetDnsToUrl " + host + ": " + e.Message);
		}
		return host;
	}

	/// <summary>
	/// The asset bundles' folder of this platform.
	/// </summary>
	public static string GetAssetBundleSecondDir()
	{
		if (Application.platform == RuntimePlatform.Android) return "Android/";
		if (Application.platform == RuntimePlatform.IPhonePlayer) return "IOS/";
		return "PC/";
	}

	/// <summary>
	/// The back key asks whether to leave the game.
	/// </summary>
	public static void OnBack()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && SmallUI.Instance != null)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_exit", null, OnCloseGame);
		}
	}

	/// <summary>
	/// Logs out and disconnects sfs, then goes back to the login scene.
	/// </summary>
	public static void SendLoguotRequest(SmartFox sfs)
	{
		if (sfs != null && sfs.IsConnected)
		{
			sfs.Send(new LogoutRequest());
			sfs.Disconnect();
		}
		SmartFoxConnection.Connection = null;
		CrashlLog.s_bInit = false;
		Application.LoadLevel("LoginRegister");
	}

	public static void OnCloseGame(ISFSObject dt)
	{
		if (SmartFoxConnection.IsInitialized && SmartFoxConnection.Connection.IsConnected)
		{
			SmartFoxConnection.Connection.Disconnect();
		}
		Application.Quit();
	}

	public static void Exit()
	{
		OnCloseGame(null);
	}

	/// <summary>
	/// Forgets the player's data and the pages kept from a previous login.
	/// </summary>
	public static void ClearInitData()
	{
		GlobalData.userInfo = null;
		GlobalData.myUserFaction = null;
		GlobalData.ycls = null;
		GlobalData.friendsCount = 0;
		GlobalData.noticeMsgList.Clear();
		GlobalData.UserHeroList.Clear();
		GlobalData.UserCottageList.Clear();
		GlobalData.userBagList.Clear();
		GlobalData.userHireList.Clear();
		GlobalData.userPveList.Clear();
		GlobalData.userPvpList.Clear();
		GlobalData.userEquipmentList.Clear();
		GlobalData.userMsgList.Clear();
		GlobalData.userTujianList.Clear();
		GlobalData.ShopList.Clear();
		GlobalData.userMissionList.Clear();
		GlobalData.userGiftList.Clear();
		GlobalData.BuyNumList.Clear();
		GlobalData.AnnouncementList.Clear();
		GlobalData.userFactionTotemList.Clear();
		BaseUI.pageTagList.Clear();
		BaseUI.tagToUITable.Clear();
		BaseUI.cachedtagUITable.Clear();
	}
	#endregion
}
