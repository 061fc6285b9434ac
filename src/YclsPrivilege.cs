/// <summary>
/// Ladder privilege row (prisalio_ycls_privilege), keyed by id: effect is a fraction (0.15 shows as
/// 15%).
/// </summary>
public class YclsPrivilege : BaseEntity
{
	public int id;
	public int effect_type;
	public float effect;
	public int expend_star;
}
