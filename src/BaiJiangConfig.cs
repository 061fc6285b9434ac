/*
 * Requirement record with two star thresholds, a five-elements string, a level, two typed item
 * costs, a float probability and two more item counts.
 */
using UnityEngine;

public class BaiJiangConfig : BaseEntity
{
	public int id;
	public int require_star_1;
	public int require_star_2;
	public string require_five_elements;
	public int require_level;
	public int require_item_1_type;
	public int require_item_1_id;
	public int require_item_1_num;
	public int require_item_2_type;
	public int require_item_2_id;
	public int require_item_2_num;
	public float baijiang_prob;
	public int require_item_3_num;
	public int require_item_4_num;


	public BaiJiangConfig ()
	{
		
	}
	/// <summary>
	/// Passes the server object to the BaseEntity constructor.
	/// </summary>
	public BaiJiangConfig(Sfs2X.Entities.Data.ISFSObject dt) : base(dt)
		{}
}
