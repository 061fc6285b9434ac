using Sfs2X.Entities.Data;

/// <summary>
/// Ladder state of the user: stages, stars and the privileges bought (ycls_privilege_N are
/// fractions).
/// </summary>
public class UserYcls : BaseEntity
{
	public int ycls_type;
	public int ycls_star;
	public int battle_num;
	public int ycls_attack_id;
	public int ycls_attack_max_id;
	public int ycls_defense_id;
	public int ycls_defense_max_id;
	public int ycls_current_privilege_0;
	public int ycls_current_privilege_1;
	public int ycls_current_privilege_2;
	public float ycls_privilege_0;
	public float ycls_privilege_1;
	public float ycls_privilege_2;
	public float ycls_privilege_3;
	public float ycls_privilege_4;
	public float ycls_privilege_5;
	public float ycls_privilege_6;
	public float ycls_privilege_7;

	public UserYcls()
	{
	}

	public UserYcls(ISFSObject dt) : base(dt)
	{
	}
}
