/*
 * Holds the player's faction: name, level, rank, stored and locked silver, member counts,
 * target-faction attack state, four totems, battle record and the first position holder. InitData
 * attaches the FactionLevel definition for faction_level.
 */
using System;
using Sfs2X.Entities.Data;

public class UserFaction : BaseEntity
{
    public int id;
    public String faction_name;
    public int faction_level;
    public int faction_rank;
    public int faction_store_silver;
    public int silver_interests;
    public int faction_member_num;
    public int faction_max_num;
    public int gold_member_num;
    public int target_faction_attack_time;//攻击对象被攻击次数
    public int target_faction_refresh_time;
    public int target_faction_is_get;//对象本日是否已领取目标奖励
    public int join_faction_require_level;
    public int join_faction_require_silver;

		public int target_faction_attack_times;   //对象剩余攻击次数
	    public String msg_db_prefix;
		public string faction_announcement;  //帮派公告
		public int target_faction;//目标
		public string target_faction_name; 
		public int lock_store_silver;//锁仓银子
        public int before_yesterday_store_silver;
		public int dismiss_warn_time;//解散帮派
		public float totem_1_factor;
		public float totem_2_factor;
		public float totem_3_factor;
		public float totem_4_factor;
		public int totem_1_start_time;
		public int totem_2_start_time;
		public int totem_3_start_time;
		public int totem_4_start_time;
		public int faction_battle_win_count;
		public int faction_battle_count;
		/// <summary>
		/// The win rate is stored as sent, next to the win and battle counts.
		/// </summary>
		public float faction_battle_win_rate;
		public string position_1_name;
		public int position_1_id;
		public int faction_create_time; //创建帮派时间

    /************ 扩展字段，但不持久化到数据库 ************/

    public FactionLevel factionLevel;

	/// <summary>
	/// The empty constructor leaves factionLevel null until InitData is called.
	/// </summary>
	public UserFaction()
	{
		
	}
	
	public UserFaction(ISFSObject dt)
		: base(dt)
	{			
		InitData();
	}
	
	public override void InitData()
	{
	    base.InitData();  
        // The lookup uses faction_level as a string key, so factionLevel matches the level as of
        // the last InitData call.
        this.factionLevel = (FactionLevel)GlobalData.factionLevelList[this.faction_level.ToString()];
	}
}
