/// <summary>
/// Campaign stage row (prisalio_pve, in file order) and ladder stage row (prisalio_ycls_pve, keyed
/// "pve_item_id_is_def_difficulty"). hero_1..20 are the enemy heroes; a stage with
/// is_specific_reward gives the specific_* rewards.
/// </summary>
public class Pve : BaseEntity
{
	public int id;
	public int pve_principal_id;
	public int pve_section_id;
	public int pve_item_id;
	public string pve_item_name;
	public string pve_item_desc;
	public int show_id;
	public int show_type;
	public int difficulty;
	public int is_def;
	public int is_privilege;
	public int def_value;
	public int cost_wheat_count;
	public int free_count_cost_gold;
	public int revive_cost_gold;
	public int reward_exp;
	public int reward_silver;
	public int reward_star;
	public int turnplate_need_times;
	public int hero_1;
	public int hero_2;
	public int hero_3;
	public int hero_4;
	public int hero_5;
	public int hero_6;
	public int hero_7;
	public int hero_8;
	public int hero_9;
	public int hero_10;
	public int hero_11;
	public int hero_12;
	public int hero_13;
	public int hero_14;
	public int hero_15;
	public int hero_16;
	public int hero_17;
	public int hero_18;
	public int hero_19;
	public int hero_20;
	public int is_specific_reward;
	public int specific_gold;
	public int specific_silver;
	public int specific_type_1;
	public int specific_item_1;
	public int specific_num_1;
	public int specific_type_2;
	public int specific_item_2;
	public int specific_num_2;
	public int specific_type_3;
	public int specific_item_3;
	public int specific_num_3;
	public int specific_type_4;
	public int specific_item_4;
	public int specific_num_4;
	public int specific_type_5;
	public int specific_item_5;
	public int specific_num_5;

	UserPve userPve;

	/// <summary>
	/// The user's state of this stage, from GlobalData.userPveList; a stage the user has no
	/// record of gets a locked one.
	/// </summary>
	public UserPve user_pve
	{
		get
		{
			if (userPve == null)
			{
				userPve = GlobalData.userPveList.Find(p => p.pve_principal_id == pve_principal_id && p.pve_section_id == pve_section_id && p.pve_item_id == pve_item_id);
			}
			if (userPve == null)
			{
				userPve = new UserPve();
				userPve.pve_principal_id = pve_principal_id;
				userPve.pve_section_id = pve_section_id;
				userPve.pve_item_id = pve_item_id;
			}
			return userPve;
		}
		set
		{
			userPve = value;
		}
	}
}
