/// <summary>
/// Fight record of the user, kept as the load reply gives it.
/// </summary>
public class UserPvp : BaseEntity
{
	public int id;
}
