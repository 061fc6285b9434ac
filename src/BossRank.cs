/*
 * Ranking entry for one user: a name and a long be_dps value.
 */
using UnityEngine;
 
public class BossRank : BaseEntity
{
	public int id;
	public int user_id;
	public string user_name;
	public long be_dps;   
 
    public BossRank ()
    {
 
    }

    public BossRank(Sfs2X.Entities.Data.ISFSObject dt) : base(dt)
    {

    } 
}
