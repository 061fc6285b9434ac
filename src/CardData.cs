/*
 * Holds the battle's morale and round settings, the card animation speeds, the five-element skill
 * ids, and a card's data row. CardData is filled by field name from a server object through
 * BaseEntity, then InitData looks up its hero row in GlobalData.csvTable by hero_id. The three HP
 * values sit in CodeData objects, and the Hp, HpMax and EquipHp properties read and write them
 * through Num.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class BattleIngConfig {
	//攻击获得的士气
	public int attack_receive_vigour = 3;
	//受击获得的士气
	public int hit_receive_vigour = 1; 
	//击杀获得的士气
	public int kill_receive_vigour = 5; 
	//施放必杀技消耗的士气
	public int release_skill_vigour = 10; 

	public int Max_Round = 30;
}

public class CardConfig {
	public static float animationSpeed = 1;
	public static float Speed = 30f;
	public static float framerate = 0.02f;
	// Five-element skill ids, 1 to 13 (RhythmConfig.wxSkillList is indexed by them).
	public enum Wx_Skill { Black_Tiger1 = 1, Black_Tiger2, Black_Tiger3, Black_Tiger4, Black_Tiger5, Black_Tiger6, Black_Tiger7,
		Black_Tiger8, Black_Tiger9, Black_Tiger10, Black_Tiger11, Black_Tiger12, Black_Tiger13 }
}

public class CardData : BaseEntity {

	public int id;						// 卡牌模版ID
	public int hero_id; 				// 神将ID
	public int level; 					// 卡牌等级
	public int group; 					// 卡牌同进退组
	public int atk;						// 卡牌的攻击力
	public int dps;

	public bool is_Def;					// 是否为防御方
	public bool is_action;				// 是否已经行动
	
	public int skill_id;
	public int vigour;

	//攻击根据列差计算
	public float distance;
	
	public CsvData hero;

	public CodeData equipHp = new CodeData();
	public CodeData hp = new CodeData();
	public CodeData hpmax = new CodeData();

	public int y;
	
	public int EquipHp{
		set{
			equipHp.Num = value;
		}get{
			return equipHp.Num;
		}
	}
	// 获取 血量
	public int HpMax {
		set {
			hpmax.Num = value;
		}
		get {
			return hpmax.Num;
		}
	}
	// 获取 血量
	public int Hp {
		set {
			hp.Num = value;
		}
		get {
			return hp.Num;
		}
	}

	public CardData() {
		
	}

	public CardData ( ISFSObject dt ) : base ( dt ){
		InitData();
	}

	public static Vector2 Init ( int _x , int _y ){
		return new Vector2 () { x = _x, y=_y };
	}

	public class Vector2 {
		public int x;
		public int y;
	}

	public override void InitData ()  {
		// The Hashtable indexer gives null for an unknown key, so a hero_id with no row leaves
		// hero null.
		hero = (CsvData)GlobalData.csvTable[hero_id.ToString()];
	}
}
