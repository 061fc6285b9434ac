/// <summary>
/// Progress of a mission worked out on the client.
/// </summary>
public class MissionFinish
{
	public int isFinish;
	public int finishCount;
	public int totalCount;
}
