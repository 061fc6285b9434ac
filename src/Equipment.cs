/// <summary>
/// Equipment row (prisalio_equipment), keyed by id. type 0 weapon, 1 armour.
/// </summary>
public class Equipment : BaseEntity
{
	public int id;
	public string name_key;
	public string desc_key;
	public string icon;
	public int type;
	public int star_level;
	public int max_level;
	public int base_ap;
	public int base_dp;
	/// <summary>
	/// Gain per level above 1: level 5 with base_ap 100 and 2.5 per level gives 100 + 4 * 2.5 =
	/// 110.
	/// </summary>
	public float upgrade_plus_ap;
	public float upgrade_plus_dp;
	public int hero_1;
	public int hero_2;
	public int hero_3;
	public int hero_4;
	public int require_frag_num;
	public int feats_num;
	public int max_feats_num;

	/// <summary>
	/// An unlocalised key is shown as the key itself.
	/// </summary>
	public string name
	{
		get { return Helper.GetLocalizationValue(name_key); }
	}

	public string desc
	{
		get { return Helper.GetLocalizationValue(desc_key); }
	}
}
