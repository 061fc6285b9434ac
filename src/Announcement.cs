/*
 * Announcement record with title, type, time, content, strategy and sort order. The ISFSObject
 * constructor hands dt to BaseEntity and then calls the inherited InitData.
 */
using UnityEngine;
 
public class Announcement : BaseEntity
{
	public int id;
	public string title;
	public int title_type;
	public string time; 
	public string content;
	public string strategy;  
	public int sort; 
 
    public Announcement ()
    {
 
    }

    public Announcement(Sfs2X.Entities.Data.ISFSObject dt) : base(dt)
    {
		InitData();
    } 
}
