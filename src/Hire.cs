/// <summary>
/// Recruit row (prisalio_hire), keyed by the recruit grade.
/// </summary>
public class Hire : BaseEntity
{
	public int id;
	public int cost_silver;
	public int start_star_level;
	public int end_star_level;
}
