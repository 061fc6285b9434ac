/// <summary>
/// VIP level row (prisalio_vip_level), keyed "level_type": type 1 the real level, 0 the trial one.
/// </summary>
public class VipLevel : BaseEntity
{
	public int id;
	public int level;
	public int type;
	public int gold;
	public int max_free_recruit_count;
	public int max_friends_count;
	public int vipbag_id;
	public int vipbag_gold;
	public string content_key;
}
