using Sfs2X.Entities.Data;

/// <summary>
/// A player found by a friend search.
/// </summary>
public class FindFriends : BaseEntity
{
	public ISFSObject fuserinfo;
}
