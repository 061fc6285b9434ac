using Sfs2X.Entities.Data;

/// <summary>
/// Friend record for display.
/// </summary>
public class UserFriends : BaseEntity
{
    //好友用户基本信息，前端界面显示
    public ISFSObject fuserinfo;
    //是否已偷过好友的田产
    public bool isSteal;
    //是否已掠夺好友的田产
    public int is_captured;
    public ISFSObject cottagesList;

    public UserFriends()
    {

    }

    /// <summary>
    /// The argument is not passed to the base class here, so fields come only from what InitData
    /// sets.
    /// </summary>
    public UserFriends(ISFSObject dt)
	{
        InitData();
    }
}
