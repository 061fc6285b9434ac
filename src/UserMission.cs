/// <summary>
/// A mission of the user; mission is looked up from the mission table by mission_id.
/// </summary>
public class UserMission : BaseEntity
{
	public int id;
	public int mission_id;
	public int finish_count;
	public int total_count;
	public int is_get;

	public Mission mission;

	public override void InitData()
	{
		base.InitData();
		this.mission = (Mission)GlobalData.missionList[this.mission_id.ToString()];
	}
}
