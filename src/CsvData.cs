/*
 * Hero data row with stats, skill slots, drop probabilities, recruit flags, fragment settings and
 * an auction price. It can be built from a CSV Hashtable, from a server object or empty. Its name,
 * nickname and info are resolved through localization.
 */
using UnityEngine;
using System.Collections;

public class CsvData : BaseEntity
{
	public int id; 
	public string name_key;
	public string nickname_key;
	public string portrait;
	public string card;
	public int grade;
	public int five_element;
	public string info_key;
	/// <summary>
	/// Base stats, with float growth values further down.
	/// </summary>
	public int base_ap;
	public int base_dp;
	public int round;
	/// <summary>
	/// Four skill id slots.
	/// </summary>
	public int set_skill_id_1;
	public int set_skill_id_2;
	public int set_skill_id_3;
	public int set_skill_id_4;
	public float upgrade_plus_ap;
	public float upgrade_plus_dp;
	/// <summary>
	/// Float probabilities; silver uses the min and max bounds below.
	/// </summary>
	public float dead_card_prob;
	public float dead_silver_prob;
	public float dead_box_prob;
	public int is_new_player_hero;
	public int max_level;
	public int min_silver;
	public int max_silver;
	public int is_recommend;
	public int is_recommend_num;
	public int has_frag;
	/// <summary>
	/// Fragment settings, next to the has_frag flag.
	/// </summary>
	public int compound_lv;
	public int require_frag_num;
	public int max_frag_num;
	public float jinnang_frag_prob;
	public int auction_gold;

	/// <summary>
	/// Needed for generic CSV loading under the new() constraint.
	/// </summary>
	public CsvData(){
	}

	/// <summary>
	/// Fills the record from a CSV row Hashtable through the BaseEntity constructor.
	/// </summary>
	public CsvData(Hashtable hashtable) :base(hashtable) { 
	}

	// construct
	public CsvData(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
 
	/// <summary>
	/// Each of the three text properties looks its key up again on every read.
	/// </summary>
	public string name{
		get{
			return Helper.GetLocalizationValue(name_key);
		}
	}

	public string nickname{
		get{
			return Helper.GetLocalizationValue(nickname_key);
		}
	}

	public string info{
		get{
			return Helper.GetLocalizationValue(info_key);
		}
	}
}
