/*
 * Record of one activity entry: a numeric id, a key, a title and content text.
 */
using UnityEngine;

public class ActivityInfo : BaseEntity
{
	public int     id; 
	public string     Key;
	public string     title;
	public string     content;

	public ActivityInfo(){
	}

	// construct
	public ActivityInfo(Sfs2X.Entities.Data.ISFSObject dt) 
	{ 
	}
}
