/// <summary>
/// Hero level row per grade (prisalio_starlevel), keyed "grade_level".
/// </summary>
public class StarLevel : BaseEntity
{
	public int id;
	public int grade;
	public int level;
	public int require_exp;
	public int intensify_cost_silver;
	public int inherit_cost_silver;
	public int sell_price;
	public int get_faction_contribution;
	public int intensify_totem_min;
	public int intensify_totem_max;
}
