using Sfs2X.Entities.Data;

/// <summary>
/// A guild member in a guild war: attacks used of the allowed count, and whether the member lost on
/// defence.
/// </summary>
public class WarsPlayer : BaseEntity
{
	public int user_id;
	public string user_name;
	public string faction_position;
	public int atk_count;
	public int atk_times;
	public int def_lose;
	public string msg;

	public WarsPlayer()
	{
	}

	public WarsPlayer(ISFSObject dt) : base(dt)
	{
	}
}
