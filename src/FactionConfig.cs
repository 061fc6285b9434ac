/// <summary>
/// Guild settings (prisalio_faction_config), one row keyed "1".
/// </summary>
public class FactionConfig : BaseEntity
{
	public int id;
	public int faction_totem_f_time;
	public int free_faction_battle_count;
	public int refresh_faction_list_cost_gold;
}
