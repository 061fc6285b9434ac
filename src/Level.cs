/// <summary>
/// Player level row (prisalio_level), keyed by the level.
/// </summary>
public class Level : BaseEntity
{
	public int id;
	public int level;
	public int require_exp;
	public int max_level;
	public int open_battle_space_num;
	public int max_battle_space_num;
	public int max_gold_num;
	public int max_silver_num;
	public int max_wheat_count;
	public int max_shiqi_count;
	public int plus_wheat_time;
	public int plus_shiqi_time;
	public string new_function_1;
	public string new_function_2;
}
