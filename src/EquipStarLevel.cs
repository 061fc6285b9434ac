/*
 * Equipment row for a star level and level: required experience, intensify silver cost and
 * experience, and a sell price.
 */
using UnityEngine;

public class EquipStarLevel : BaseEntity
{
	public int     id;
	public int     star_level;
	public int   	 level;
	public int		 require_exp;
	public int    	 intensify_cost_silver;
	public int 		 sell_price;
	public int  	 intensify_exp;
	public EquipStarLevel(){
	}

	// construct
	public EquipStarLevel(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
