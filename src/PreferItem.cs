/// <summary>
/// A discounted shop item: num bought so far by everyone, and the count needed for each discount
/// (discount_9 is 9/10 of the price ... discount_5 half); end_time is shown as a date.
/// </summary>
public class PreferItem : BaseEntity
{
	public int id;
	public int item_id;
	public int num;
	public int discount_9;
	public int discount_8;
	public int discount_7;
	public int discount_6;
	public int discount_5;
	public string end_time;
}
