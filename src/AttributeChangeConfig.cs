/*
 * Configuration row of requirements and costs, keyed by id, with every value a public field and no
 * logic. Fragment ids come in four numbered slots for each of five element prefixes: gold, wood,
 * water, fire and earth. Two count blocks repeat that same five-by-four layout, one under the
 * star_1 prefix and one under the star_2 prefix. Item requirements sit beside them, split the same
 * way by star_1 and star_2.
 */
using UnityEngine;

public class AttributeChangeConfig : BaseEntity
{
	public int id;
	/// <summary>
	/// Two star thresholds; the fields below that carry the same star_1 or star_2 prefix belong to
	/// them by name.
	/// </summary>
	public int require_star_1;
	public int require_star_2;
	public int require_item_1_type;
	public int require_item_1_id;
	/// <summary>
	/// Item counts for the two required item slots, given once for each of the two star prefixes.
	/// </summary>
	public int star_1_require_item_1_num;
	public int star_1_require_item_2_num;
	public int star_2_require_item_1_num;
	public int star_2_require_item_2_num;
	/// <summary>
	/// Four fragment id slots per element, in the order gold, wood, water, fire, earth.
	/// </summary>
	public int gold_hero_frag_1_id;
	public int gold_hero_frag_2_id;
	public int gold_hero_frag_3_id;
	public int gold_hero_frag_4_id;
	public int wood_hero_frag_1_id;
	public int wood_hero_frag_2_id;
	public int wood_hero_frag_3_id;
	public int wood_hero_frag_4_id;
	public int water_hero_frag_1_id;
	public int water_hero_frag_2_id;
	public int water_hero_frag_3_id;
	public int water_hero_frag_4_id;
	public int fire_hero_frag_1_id;
	public int fire_hero_frag_2_id;
	public int fire_hero_frag_3_id;
	public int fire_hero_frag_4_id;
	public int earth_hero_frag_1_id;
	public int earth_hero_frag_2_id;
	public int earth_hero_frag_3_id;
	public int earth_hero_frag_4_id;
	/// <summary>
	/// Counts for the star_1 prefix, laid out in the same element and slot order as the id fields
	/// above.
	/// </summary>
	public int star_1_gold_hero_frag_1_num;
	public int star_1_gold_hero_frag_2_num;
	public int star_1_gold_hero_frag_3_num;
	public int star_1_gold_hero_frag_4_num;
	public int star_1_wood_hero_frag_1_num;
	public int star_1_wood_hero_frag_2_num;
	public int star_1_wood_hero_frag_3_num;
	public int star_1_wood_hero_frag_4_num;
	public int star_1_water_hero_frag_1_num;
	public int star_1_water_hero_frag_2_num;
	public int star_1_water_hero_frag_3_num;
	public int star_1_water_hero_frag_4_num;
	public int star_1_fire_hero_frag_1_num;
	public int star_1_fire_hero_frag_2_num;
	public int star_1_fire_hero_frag_3_num;
	public int star_1_fire_hero_frag_4_num;
	public int star_1_earth_hero_frag_1_num;
	public int star_1_earth_hero_frag_2_num;
	public int star_1_earth_hero_frag_3_num;
	public int star_1_earth_hero_frag_4_num;
	/// <summary>
	/// Counts for the star_2 prefix, in that same element and slot order.
	/// </summary>
	public int star_2_gold_hero_frag_1_num;
	public int star_2_gold_hero_frag_2_num;
	public int star_2_gold_hero_frag_3_num;
	public int star_2_gold_hero_frag_4_num;
	public int star_2_wood_hero_frag_1_num;
	public int star_2_wood_hero_frag_2_num;
	public int star_2_wood_hero_frag_3_num;
	public int star_2_wood_hero_frag_4_num;
	public int star_2_water_hero_frag_1_num;
	public int star_2_water_hero_frag_2_num;
	public int star_2_water_hero_frag_3_num;
	public int star_2_water_hero_frag_4_num;
	public int star_2_fire_hero_frag_1_num;
	public int star_2_fire_hero_frag_2_num;
	public int star_2_fire_hero_frag_3_num;
	public int star_2_fire_hero_frag_4_num;
	public int star_2_earth_hero_frag_1_num;
	public int star_2_earth_hero_frag_2_num;
	public int star_2_earth_hero_frag_3_num;
	public int star_2_earth_hero_frag_4_num;
	/// <summary>
	/// The only float in the record; the rest are ints.
	/// </summary>
	public float prob;
	/// <summary>
	/// Five numbered id slots sharing the require_item_2 prefix.
	/// </summary>
	public int require_item_2_id_1;
	public int require_item_2_id_2;
	public int require_item_2_id_3;
	public int require_item_2_id_4;
	public int require_item_2_id_5;

	/// <summary>
	/// Generic loaders constrained to new(), such as BaseMono's CSV loader, need this parameterless
	/// constructor. The ISFSObject constructor below does not chain to base(dt) and has an empty
	/// body, so dt sets no field.
	/// </summary>
	public AttributeChangeConfig(){
	}

	// construct
	public AttributeChangeConfig(Sfs2X.Entities.Data.ISFSObject dt) 
	{ 

	}

}
