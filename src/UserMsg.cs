/// <summary>
/// A message of the user: battle reports (type 0), friend requests (type 1) and system messages,
/// with the spoils and the message text (msg_key with parm_1..3).
/// </summary>
public class UserMsg : BaseEntity
{
	public int id;
	public int type;
	public string msg_key;
	public string parm_1;
	public string parm_2;
	public string parm_3;
	public int battle_result;
	public int is_do;
	public int is_put_bag;
	public int is_captured;
	public string opp_user_name;
	public int opp_user_level;
	public int opp_user_attack;
	public int opp_user_attack_top;
	public int gold_num;
	public int silver_num;
	public int feats_num;
	public int exploits_num;
	public int box_num;
	public int hero_num;
	public string frag_name;
	public int hero_1;
	public int hero_2;
	public int hero_3;
	public int hero_4;
	public int item_type_1;
	public int item_id_1;
	public int item_num_1;
	public int item_type_2;
	public int item_id_2;
	public int item_num_2;
	public int item_type_3;
	public int item_id_3;
	public int item_num_3;
	public int item_type_4;
	public int item_id_4;
	public int item_num_4;
	public int item_type_5;
	public int item_id_5;
	public int item_num_5;
}
