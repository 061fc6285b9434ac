/*
 * Reward table row with twelve numbered item slots. Each slot has an id, a type, a float
 * probability and a count. The slots are followed by birth, time and gold settings.
 */
using UnityEngine;

public class Birth : BaseEntity
{
	public int     id;
	/// <summary>
	/// The slot fields repeat in the order id, type, probability, count, for slots 1 through 12.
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
	public int     item_id_5;
	public int     item_type_5;
	public float   item_prob_5;
	public int     item_num_5;
	public int     item_id_6;
	public int     item_type_6;
	public float   item_prob_6;
	public int     item_num_6;
	public int     item_id_7;
	public int     item_type_7;
	public float   item_prob_7;
	public int     item_num_7;
	public int     item_id_8;
	public int     item_type_8;
	public float   item_prob_8;
	public int     item_num_8;
	public int     item_id_9;
	public int     item_type_9;
	public float   item_prob_9;
	public int     item_num_9;
	public int     item_id_10;
	public int     item_type_10;
	public float   item_prob_10;
	public int     item_num_10;
	public int     item_id_11;
	public int     item_type_11;
	public float   item_prob_11;
	public int     item_num_11;
	public int     item_id_12;
	public int     item_type_12;
	public float   item_prob_12;
	public int     item_num_12;
	/// <summary>
	/// Two count and probability pairs, each followed later by a matching numbered birth_times
	/// field.
	/// </summary>
	public int     birth_count_1;
	public float   birth_prob_1;
	public int     birth_count_2;
	public float   birth_prob_2;
	/// <summary>
	/// Time and gold values that sit outside the numbered slots.
	/// </summary>
	public int     plus_time;
	public int 		birth_times_1;
	public int    	birth_times_2;
	public int 		reset_gold;
	public 	int		gold;
	/// <summary>
	/// The parameterless constructor is what generic loaders constrained to new() call.
	/// </summary>
	public Birth(){
	}

	// construct
	public Birth(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
