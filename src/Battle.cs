/*
 * Battle record holding an id, attack and plunder caps, exploits, an item id and charity.
 */
using UnityEngine;

public class Battle : BaseEntity
{
	public int     	id; 
	public int 		attack_top;
	public int 		exploits;
	public int 		item_id;
	public int 		plunder_top;
	public int 		charity ;
	public Battle(){
	}

	// construct
	public Battle(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
