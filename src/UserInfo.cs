/*
 * Holds a player's account state as flat fields (currencies, counters, timers and per-bag claim
 * flags) and derives combat totals from it. GetAPandDP passes the current line-up to
 * GetAUserPandDP. That method refreshes the set-skill factors through Helper and then adds up the
 * attack and defence of each hero in that line-up.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// The player's own data (GlobalData.userInfo) or another player's, as the server sends it.
/// </summary>
public class UserInfo : BaseEntity
{
	public int id;
	public string user_name;
	public string player_uid;
	public int level;
	public int exp;
	public int vip_lv;
	public int experience_vip_lv;
	public int experience_vip_time;
	public int gold_count;
	public int silver_count;
	public int wheat_count;
	public int shiqi_count;
	public int feats_num;
	public int exploits;
	public int expendamount;
	public int recharge_num;
	public int recharge_gold_num;
	public int is_first_recharge;
	public int ap;
	public int dp;
	/// <summary>
	/// Selects the line-up that GetAPandDP sums. UserHeroBattleOrderComparer also reads this value
	/// on GlobalData.userInfo to choose between battle_order_1 and battle_order_2.
	/// </summary>
	public int cur_line_up;
	public int attack_count;
	public int attack_win_count;
	public int attack_top;
	public int defense_count;
	public int defense_win_count;
	public int plunder_silver;
	public int plunder_top;
	public int bosshp;
	public string meleetime;
	public int liveness_count;
	public int collect_sz_res_count;
	public int d_hire_count;
	public int steal_friend_res_count;
	public int siegecraft_lite_count;
	public int use_herojinnag_count;
	public int free_revive_count;
	public int free_fragment_is_get;
	public int free_recruit_is_get;
	public int free_slotmachine_count;
	public int free_special_bag_is_get;
	public int timinggift_is_get;
	public int sworn_attack_count;
	public int sworn_attack_time;
	public int world_attack_count;
	public int ycls_attack_count;
	public int max_pve_principal_id;
	public int max_pve_section_id;
	public int complete_tutorial;
	public int complete_step;
	public int is_first_go_pvp;
	public int has_new_msg;
	public int has_new_msg_2;
	public int has_new_msg_3;
	public int faction_id;
	public int faction_position;
	public int faction_contribution;
	public int faction_store_silver;
	public int last_plus_time;
	public int last_buytime;
	public int last_doujiu_time;
	public int last_setauction_time;
	public int last_sign_in_time;
	public int last_get_sigin_in_gift_id;
	public int special_item_1_count;
	public int special_item_2_count;
	public int special_item_3_count;
	public int special_item_4_count;
	public int special_item_5_count;
	public int special_item_6_count;
	public int special_item_7_count;
	public int special_item_8_count;
	public int special_item_9_count;
	public int special_item_10_count;
	public int vipbag_0_is_get;
	public int vipbag_1_is_get;
	public int vipbag_2_is_get;
	public int vipbag_3_is_get;
	public int vipbag_4_is_get;
	public int vipbag_5_is_get;
	public int vipbag_6_is_get;
	public int vipbag_7_is_get;
	public int vipbag_8_is_get;
	public int vipbag_9_is_get;
	public int free_vipbag_0_is_get;
	public int free_vipbag_1_is_get;
	public int free_vipbag_2_is_get;
	public int free_vipbag_3_is_get;
	public int free_vipbag_4_is_get;
	public int free_vipbag_5_is_get;
	public int free_vipbag_6_is_get;
	public int free_vipbag_7_is_get;
	public int free_vipbag_8_is_get;
	public int free_vipbag_9_is_get;

	public UserInfo()
	{
	}

	public UserInfo(ISFSObject dt) : base(dt)
	{
	}

	/// <summary>
	/// Attack and defence of the current line-up.
	/// </summary>
	public int[] GetAPandDP
	{
		// Nothing is cached: every read reads cur_line_up at that moment and redoes the whole sum
		// through Helper.
		get { return GetAUserPandDP(cur_line_up); }
	}

	/// <summary>
	/// Attack and defence of line-up lineUp: the sum over its heroes, set skills included.
	/// </summary>
	public int[] GetAUserPandDP(int lineUp)
	{
		// Index 0 is attack and index 1 is defence; a line-up with no heroes returns {0, 0}.
		int[] apdp = new int[2];
		// Runs once, before any GetUserHeroProperties call in the loop below.
		Helper.UpdateSetSkillPlusFactor(lineUp);
		foreach (UserHero uh in Helper.GetUserHeroListByLineup(lineUp))
		{
			// ap and dp start at 0 for each hero because they are passed by ref, so every hero
			// adds only its own values.
			int ap = 0;
			int dp = 0;
			Helper.GetUserHeroProperties(ref ap, ref dp, uh, 2, lineUp);
			// For example, heroes giving (100, 50) and (80, 40) add up to {180, 90}.
			apdp[0] += ap;
			apdp[1] += dp;
		}
		return apdp;
	}
}
