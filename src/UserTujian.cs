/// <summary>
/// Collection entry of the user: a hero or an equipment once owned.
/// </summary>
public class UserTujian : BaseEntity
{
	public int id;
	public int hero_id;
	public int equip_id;
}
