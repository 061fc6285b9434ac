/// <summary>
/// Fight mode row (prisalio_pvp), keyed by the mode number.
/// </summary>
public class Pvp : BaseEntity
{
	public int id;
	public int shiqi_count;
	public int max_be_attack_count;
}
