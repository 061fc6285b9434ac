using UnityEngine;

/// <summary>
/// Envoy definition with a name, type and level, silver bounds with three probabilities, attack
/// count and gold cost, and twenty hero slots.
/// </summary>
public class Envoy : BaseEntity
{
	public int 			id;
	public string      envoy_name;
	public int 				envoy_type;
	public int 				envoy_lv;
	public int 				silver_top;
	public int 				silver_bottom;
	/// <summary>
	/// One general probability and separate ones for npc and player targets.
	/// </summary>
	public float 			silver_prob; 
	public float 			silver_prob_npc;
	public float 			silver_prob_player;
	/// <summary>
	/// Free attack count and the gold cost per extra count.
	/// </summary>
	public int 				free_attack_count;
	public int 				count_cost_gold;
	/// <summary>
	/// Hero ids paired with levels, hero_n with hero_n_lv, for n from 1 to 20.
	/// </summary>
	public int 				hero_1;
	public int 				hero_1_lv;
	public int 				hero_2;
	public int 				hero_2_lv;
	public int 				hero_3;
	public int 				hero_3_lv;
	public int 				hero_4;
	public int 				hero_4_lv;
	public int 				hero_5;
	public int 				hero_5_lv;
	public int 				hero_6;
	public int 				hero_6_lv;
	public int 				hero_7;
	public int 				hero_7_lv;
	public int 				hero_8;
	public int 				hero_8_lv;
	public int 				hero_9;
	public int 				hero_9_lv;
	public int 				hero_10;
	public int 				hero_10_lv;

	public int 				hero_11;
	public int 				hero_11_lv;
	public int 				hero_12;
	public int 				hero_12_lv;
	public int 				hero_13;
	public int 				hero_13_lv;
	public int 				hero_14;
	public int 				hero_14_lv;
	public int 				hero_15;
	public int 				hero_15_lv;
	public int 				hero_16;
	public int 				hero_16_lv;
	public int 				hero_17;
	public int 				hero_17_lv;
	public int 				hero_18;
	public int 				hero_18_lv;
	public int 				hero_19;
	public int 				hero_19_lv;
	public int 				hero_20;
	public int 				hero_20_lv;
	/// <summary>
	/// The parameterless constructor serves new()-constrained loaders.
	/// </summary>
	public Envoy(){
	}

	// construct
	public Envoy(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
