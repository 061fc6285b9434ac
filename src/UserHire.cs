/// <summary>
/// Recruit state of the user per grade; hire is the recruit row of that grade.
/// </summary>
public class UserHire : BaseEntity
{
	public int id;
	public int grade;
	public int is_active;
	public int is_first;

	public Hire hire;

	public override void InitData()
	{
		base.InitData();
		this.hire = (Hire)GlobalData.HireList[this.grade.ToString()];
	}
}
