/// <summary>
/// World boss settings (prisalio_world_config), one row keyed "1".
/// </summary>
public class WorldConfig : BaseEntity
{
	public int id;
	public int get_times;

	/// <summary>
	/// Attacks a player has on the boss each day.
	/// </summary>
	public int Get_max_times()
	{
		return get_times;
	}
}
