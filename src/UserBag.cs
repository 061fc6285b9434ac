/*
 * Holds one inventory row of a user. It is built from an SFS object through BaseEntity, and
 * InitData links it to its Item definition in GlobalData.ItemList by item_id. CopyFrom copies
 * every field except temp_num and shares the same Item reference.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class UserBag : BaseEntity
{
    public int id;
    public int user_id;
    public int item_id;
    public int num;
    public string name;
    public int state;
    public int cottage_id;
    public int temp_num;

    public Item item;

    public UserBag()
    {

    }

    public UserBag(ISFSObject dt)
		: base(dt)
	{
        InitData();
    }

    public override void InitData()
    {
        base.InitData();
        this.item = (Item)GlobalData.ItemList[this.item_id.ToString()];
    }

    public void CopyFrom(UserBag ub)
    {
        this.id = ub.id;
        this.user_id=ub.user_id;
	    this.item_id=ub.item_id;
	    this.num=ub.num;
	    this.name=ub.name;
	    this.state=ub.state;
	    this.cottage_id=ub.cottage_id;
        this.item = ub.item;
    }
}
