/*
 * Battle menu entry with normal and disabled strings, pictures and atlases, a tag, a sort order,
 * the required player level, an activity key and an open flag.
 */
using UnityEngine;

public class BattleConfig : BaseEntity
{
	public int     id; 
	public string   nor_str_1;
	public string   dis_str_1;
	public string   str_2;
	public int 	    require_player_level;
	public int 	    sort;
	public string   picture_1 ;
	public string   picture_2;
	public string   tag;
	public string 	atlas_nor;
	public string 	atlas_dis;
	public string 	activity_key;
	public bool     is_open;

	public BattleConfig(){
	}

	// construct
	public BattleConfig(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
