/*
 * Building definition with level, experience and resource production pairs. It also holds
 * skill-switch costs, experience item costs, a five-element bonus, storage limits and RGB ints.
 * The display name is resolved through localization.
 */
using UnityEngine;

public class Building : BaseEntity{

	public int id;
	public string name_key;
	public string icon;
	public int type;
	public int level; 
	public int upgrade_exp;
	/// <summary>
	/// The costs and produced resources are string keys, each paired with int amounts; the produced
	/// resources also carry a time.
	/// </summary>
	public string switch_skill_cost_1;
	public int switch_skill_cost_1_num;
	public string switch_skill_cost_2;
	public int switch_skill_cost_2_num;
	public string produce_resource_1;
	public int produce_resource_1_num;
	public int produce_resource_1_time;
	public string produce_resource_2;
	public int produce_resource_2_num;
	public int produce_resource_2_time;
	public int plus_exp_cost_item_1;
	public int plus_exp_cost_item_2;
	public int plus_exp_cost_item_3;
	public int plus_exp_cost_item_4;
	public int plus_five_element;
	public float plus_five_element_value;
	public string info_key;
	public int build_order;
	public int lock_sz_skill_item;
	public int max_store_res_num;
	public float protect_factor;
	/// <summary>
	/// The color is split into three separate int fields.
	/// </summary>
	public int R;
	public int G;
	public int B;
	public Building ()
	{
 
	}

	public Building(Sfs2X.Entities.Data.ISFSObject dt) : base(dt)
	{
	} 

	/// <summary>
	/// Looks name_key up on every read and caches nothing, so it follows the current localization.
	/// </summary>
	public string name {
		get {
			return Helper.GetLocalizationValue (name_key); 
		}
	}
}
