/*
 * Wraps a friend entry that holds raw SFS objects for the friend's profile and cottages, plus
 * steal and capture flags. The SFS constructor passes the data to BaseEntity and runs the
 * inherited InitData.
 */
using Sfs2X.Entities.Data;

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

    public UserFriends(ISFSObject dt) : base(dt)
	{
        InitData();
    }
}
