using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// A hero of the user; hero is its row of the hero table (csvTable) by hero_id. type 0 is in the
/// bag, 1 in line-up 1, 2 in line-up 2, 4 in both. Line-up 1 uses battle_order_1 and
/// equitment_1/2 (weapon, armour: UserEquipment ids), line-up 2 battle_order_2 and equitment_3/4.
/// </summary>
public class UserHero : BaseEntity
{
	public int id;
	public int user_id;
	public int hero_id;
	public int level;
	public int exp;
	public int type;
	public int battle_order_1;
	public int battle_order_2;
	public int equitment_1;
	public int equitment_2;
	public int equitment_3;
	public int equitment_4;
	public int wx_skill_id;

	public CsvData hero;

	public UserHero()
	{
	}

	public UserHero(ISFSObject dt) : base(dt)
	{
		InitData();
	}

	public override void InitData()
	{
		base.InitData();
		this.hero = (CsvData)GlobalData.csvTable[this.hero_id.ToString()];
	}

	public void CopyFrom(UserHero uh)
	{
		this.id = uh.id;
		this.user_id = uh.user_id;
		this.hero_id = uh.hero_id;
		this.level = uh.level;
		this.exp = uh.exp;
		this.type = uh.type;
		this.battle_order_1 = uh.battle_order_1;
		this.battle_order_2 = uh.battle_order_2;
		this.equitment_1 = uh.equitment_1;
		this.equitment_2 = uh.equitment_2;
		this.equitment_3 = uh.equitment_3;
		this.equitment_4 = uh.equitment_4;
		this.wx_skill_id = uh.wx_skill_id;
		this.hero = uh.hero;
	}

	/// <summary>
	/// Whether the set skill s of uh is in force in line-up lineUp (see SetSkil.trigger_type).
	/// </summary>
	public static bool CheckSetSkillIsTrigger(UserHero uh, SetSkil s, int lineUp)
	{
		List<UserHero> heros = GlobalData.UserHeroList.FindAll(h => h.type == lineUp || h.type == 4);
		int[] equipIds = lineUp == 1 ? new int[] { uh.equitment_1, uh.equitment_2 } : new int[] { uh.equitment_3, uh.equitment_4 };
		List<UserEquipment> equips = GlobalData.userEquipmentList.FindAll(e => e.id != 0 && Array.IndexOf(equipIds, e.id) >= 0);
		int[] conditions = new int[] { s.condition_1, s.condition_2, s.condition_3 };
		if (s.trigger_type == 1)
		{
			// Each hero named stands in the line-up, by id or by the same name.
			foreach (int condition in conditions)
			{
				CsvData csv = (CsvData)GlobalData.csvTable[condition.ToString()];
				if (condition > 0 && !heros.Exists(h => h.hero_id == condition || (csv != null && h.hero != null && h.hero.name_key == csv.name_key)))
				{
					return false;
				}
			}
			return true;
		}
		if (s.trigger_type == 2)
		{
			return heros.Exists(h => h != uh && h.hero != null && h.hero.grade >= s.condition_1);
		}
		if (s.trigger_type == 4)
		{
			// condition_1 is a weapon, condition_2 an armour; each one set must be worn.
			for (int i = 0; i < 2; i++)
			{
				int condition = conditions[i];
				if (condition > 0 && !equips.Exists(e => e.equipment_id == condition))
				{
					return false;
				}
			}
			return conditions[0] > 0 || conditions[1] > 0;
		}
		if (s.trigger_type == 5)
		{
			return equips.Exists(e => e.equipment != null && e.equipment.star_level >= s.condition_1);
		}
		return false;
	}
}
