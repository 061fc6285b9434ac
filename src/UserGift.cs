/*
 * Holds one gift record of the user. InitData links it to its Gift in GlobalData.giftList by
 * gift_id, and CopyFrom copies every field and shares that Gift.
 */
using Sfs2X.Entities.Data;

public class UserGift : BaseEntity
{
	public int id;
	public int user_id;
	public int gift_id;
	public int is_get;
	public int type;			//type=1  充值返利（平台没有发过来，客户端自己构造）, type=2 活动奖励  type=3 vip 奖励

	public Gift gift;
	
	public UserGift()
	{
		
	}
	
	public UserGift(ISFSObject dt)
		: base(dt)
	{			
		InitData();
	}
	
	public override void InitData()
	{
        base.InitData();
        this.gift = (Gift)GlobalData.giftList[this.gift_id.ToString()];
	}

	public void CopyFrom(UserGift ug)
	{
		this.id = ug.id;
		this.user_id = ug.user_id;
		this.gift_id = ug.gift_id;
		this.is_get = ug.is_get;
		this.type = ug.type;
		this.gift = ug.gift;
	}
}
