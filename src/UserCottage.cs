/*
 * Holds one user cottage row: type, level, experience, five skill slots with lock flags, and two
 * resource timers with counts and totals. InitData resolves the matching Building definition from
 * the type and level.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class UserCottage:BaseEntity
{
    //田宅槽位数，只有仓库可以超过4个
    public const int maxFragCount = 4;
    public const int maxLevel = 5;
    public const int SearchFragSilverCount = 1;
    public const int MaxRobFragPlayerCount = 7;
	
	public int id;
	public int user_id;
	public int type;
	public int level;
	public int exp;
	public int cottage_skill_1;
	public int cottage_skill_2;
	public int cottage_skill_3;
	public int cottage_skill_4;
	public int cottage_skill_5;
	public int res_1_start_time;
	public int res_1_end_time;
	public int res_2_start_time;
	public int res_2_end_time;
	public int is_skill_1_lock;
	public int is_skill_2_lock;
	public int is_skill_3_lock;
	public int is_skill_4_lock;
	public int is_skill_5_lock;
	public int building_space_id;
    public int res_1_num;
    public int res_2_num;
	public int res_1_total_num;
	public int res_2_total_num;
    public int last_clear_time;//上次清理时间，用于保存仓库背包时，记录时间，每天保存一次
    
    /************ 扩展字段，但不持久化到数据库 ************/
    
    public Building building;
    
    public UserCottage(){
    
    }
    
    public UserCottage(ISFSObject dt)
		: base(dt)
	{
        InitData();
    }
    
    public override void InitData()
    {
        base.InitData();  
        
        // The key joins type and level, so type 3 at level 2 gives "3_2". The building reflects
        // the level at the time InitData ran.
        building = (Building)GlobalData.BuildingList[this.type+"_"+ this.level];
    }
}
