/*
 * Check-in reward row with four item slots.
 */
using UnityEngine;

public class CheckIn : BaseEntity
{
	public int     id;
	/// <summary>
	/// Each slot has an id, a type, a float probability and a count, for slots 1 through 4.
	/// </summary>
	public int     item_id_1;
	public int     item_type_1;
	public float   item_prob_1;
	public int     item_num_1;
	public int     item_id_2;
	public int     item_type_2;
	public float   item_prob_2;
	public int     item_num_2;
	public int     item_id_3;
	public int     item_type_3;
	public float   item_prob_3;
	public int     item_num_3;
	public int     item_id_4;
	public int     item_type_4;
	public float   item_prob_4;
	public int     item_num_4;


	public CheckIn(){
	}

	// construct
	public CheckIn(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
