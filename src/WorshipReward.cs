/// <summary>
/// Worship reward row (prisalio_event_worship_reward), in file order: the gold for ranks
/// ranking_top..ranking_bottom.
/// </summary>
public class WorshipReward : BaseEntity
{
	public int envoy_lv;
	public int ranking_top;
	public int ranking_bottom;
	public int gold;
}
