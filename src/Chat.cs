using UnityEngine;
using Sfs2X.Entities.Data;
/// <summary>
/// Chat message record whose fields are filled from a server object through BaseEntity. LinkDel
/// holds an optional callback.
/// </summary>
public class Chat : BaseEntity {

    public int id;
    public int uid;
    public int type;
    public int player_msg_type;
    public string username;
    public string msg;
	public string userdata;
    public UILayer layer;

    public EventDelegate.Callback LinkDel;

    public Chat()
    {

    }

    public Chat(ISFSObject dt) : base(dt)
    {

    }

}
