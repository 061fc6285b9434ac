/// <summary>
/// Guild level row (prisalio_faction_level), keyed by the level.
/// </summary>
public class FactionLevel : BaseEntity
{
	public int id;
}
