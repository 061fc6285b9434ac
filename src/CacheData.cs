/*
 * Cache rule per command: a cache time and a delete flag.
 */
using UnityEngine;

public class CacheData : BaseEntity
{
	public int     id;
	public int 		 cmd;
	public int 		 cachetime;
	public int 		 isdel;
 
	public CacheData(){
	}

	// construct
	public CacheData(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
