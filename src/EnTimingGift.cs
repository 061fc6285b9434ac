/*
 * Timed gift entry: an item, its type, count and time, a slot index and a receive flag.
 */
using UnityEngine;

public class EnTimingGift : BaseEntity
{
	public int     item;
	public int     item_type;
	public int   	 item_num;
	public int		 item_time;
	public int 		index;
	public int 		isReceive;
	public EnTimingGift(){
	}

	// construct
	public EnTimingGift(Sfs2X.Entities.Data.ISFSObject dt) : base(dt) {}
}
