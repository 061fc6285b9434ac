/// <summary>
/// Sworn-hero settings (prisalio_sworn_config), one row keyed "1". exchange_num lists the affinity
/// each exchange needs, e.g. "100|150|200"; later exchanges need the last.
/// </summary>
public class SwornConfig : BaseEntity
{
	public int id;
	public int get_times;
	public int add_times;
	public int change_gold;
	public int cost_gold;
	public int max_exchange_times;
	public int max_hero;
	public int value;
	public int wait_time;
	public string exchange_num;

	public int GetExchange_num(int exchange_times)
	{
		string[] nums = exchange_num.Split('|');
		return int.Parse(nums[exchange_times < nums.Length ? exchange_times : nums.Length - 1]);
	}
}
