/// <summary>
/// Item row (prisalio_item), keyed by id. An item sells for gold when gold is set, else for
/// silver_num; buy_max_num (0 = no limit) caps the buys of a day. preferitem and discount are set
/// on the shop's discounted items.
/// </summary>
public class Item : BaseEntity
{
	public enum PropertyType
	{
		RecruitScroll = 17,
		WeaponScroll = 18,
		Horse = 19,
	}

	public int id;
	public string name_key;
	public string desc_key;
	public string icon;
	public int property_type;
	public int effect;
	public int gold;
	public int silver_num;
	public int is_sell;
	public int ui_order;
	public int buy_max_num;
	public int max_diejia_num;
	public int feats_num;
	public int max_feats_num;

	public PreferItem preferitem;
	public int discount;

	public string name
	{
		get { return Helper.GetLocalizationValue(name_key); }
	}

	public string desc
	{
		get { return Helper.GetLocalizationValue(desc_key); }
	}

	public bool IsGoldSell
	{
		get { return gold != 0; }
	}

	/// <summary>
	/// Price of one, in gold or silver as IsGoldSell says.
	/// </summary>
	public int Price
	{
		get { return IsGoldSell ? gold : silver_num; }
	}

	public int Buy_Max_Num
	{
		get { return buy_max_num; }
	}

	/// <summary>
	/// Bought today (GlobalData.BuyNumList, cleared at the day's change).
	/// </summary>
	public int Buy_Min_Num
	{
		get
		{
			BuyNum bn = GlobalData.BuyNumList.Find(p => p.item_id == id);
			return bn == null ? 0 : bn.today_buynum;
		}
	}
}
