/*
 * Exchange entry that points at either an Item or an Equipment, depending on type.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class ExchangeItem  : BaseEntity
{
	public ExchangeItem()
	{

	}
    /// <summary>
    /// 对应类型
    /// </summary>
    public int type;
    public enum Type { item, equip } // item_id reads item for 0, Equip otherwise
    public int exchange_type;
    public int num;
    public int level;
    public int sort_num;
    public Item item;

    public Equipment Equip;
    /// <summary>
    /// The model that matches type must be set before this is read, or the access throws
    /// NullReferenceException.
    /// </summary>
    public int item_id
    {
        get
        {
            if (type == 0)
            {
                return item.id;
            }
            else
            {
                return Equip.id;
            }
        }
    }
}
