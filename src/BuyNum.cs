/*
 * Purchase counter for one item: today's count and the time of the last buy.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class BuyNum : BaseEntity {
	
	public int id;
	public int item_id;
	public int today_buynum;
	public int last_buytime;
	public BuyNum(){
	}
	
	public BuyNum(ISFSObject dt) : base(dt){}
	/// <summary>
	/// A static field, so all BuyNum instances share one value.
	/// </summary>
	public static int new_time = 0;
}
