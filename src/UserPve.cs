/// <summary>
/// State of a campaign stage for the user: state 0 locked, 1 open, 2 cleared.
/// </summary>
public class UserPve : BaseEntity
{
	public enum PVE_STATE
	{
		PVE_STATE_OPEN = 1,
	}

	public int id;
	public int pve_principal_id;
	public int pve_section_id;
	public int pve_item_id;
	public int state;
	public int remain_attack_count;
	public int turnplate_times;
}
