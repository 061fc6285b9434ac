/*
 * Holds one battle's record: a result code, the ordered rounds to replay, each side's starting
 * cards and reward lists. Init must run first because it creates every list. GetCardDataList gives
 * playback fresh CardData objects, so Hp can change without touching the starting lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class BattleCache{
	public int Result;
	public List<BattleRond> BattleList;
	public List<CardData> IntHeroList;
	public List<CardData> IntAttackList;
	public List<CardData> IntDefendList;
	public int mSilver;
	public List<int> ListCard;
	public List<int> ListBox;
	/// <summary>
	/// Resets silver and replaces every list with an empty one; Result keeps its value.
	/// </summary>
	public void Init(){
		mSilver = 0;
		ListCard = new List<int>();
		ListBox = new List<int>();
		IntAttackList = new List<CardData>();
		IntDefendList = new List<CardData>();
		IntHeroList = new List<CardData>();
		BattleList = new List<BattleRond>();
	}
	/// <summary>
	/// Builds one new CardData per entry, in order, copying eleven fields; fields not listed here,
	/// such as dps, keep their defaults.
	/// </summary>
	public static List<CardData> GetCardDataList(List<CardData> d){
		List<CardData> list = new List<CardData>();
		for (int i = 0; i < d.Count; i++) {
			CardData data = new CardData();
			data.id = d[i].id;
			data.hero_id = d[i].hero_id;
			data.atk = d[i].atk;
			data.Hp = d[i].Hp;
			data.HpMax = d[i].HpMax;
			data.is_Def = d[i].is_Def;
			data.is_action = d[i].is_action;
			data.hero = d[i].hero;
			data.level = d[i].level;
			data.skill_id = d[i].skill_id;
			data.group = d[i].group;
			list.Add(data);
		}
		return list;
	}
}
public class TargetDrop{
	public int id;
	public int heroid;
	public int hp;
	public int dps;
	public int item_id;
	public int type;
	public int num;
}
public class BattleRond:BaseEntity{
	public int id;// 攻击英雄唯一ID
	public int Type;// 技能攻击类型
	public int kill_skill_id;// 绝杀技能id
	public int Round;//回合数
	public bool Is_Kill;//是否释放了绝杀
	public List<TargetDrop> kill_targetList;
	public int skill_id;//技能id
	public int hp;//  攻击英雄剩余血量
	public int vigour;//   攻击英雄剩余怒气
	public List<TargetDrop> targetList;
	public BattleRond(){
		targetList = new List<TargetDrop>();
		kill_targetList = new List<TargetDrop>();
	}
	/// <summary>
	/// Unlike the parameterless constructor, this one does not create the two target lists itself.
	/// </summary>
	public BattleRond(ISFSObject dt):base(dt){}
}
