/// <summary>
/// Recharge price row (prisalio_pay), in file order.
/// </summary>
public class Pay : BaseEntity
{
	public int id;
	public string product_id;
	public string icon;
	public int price;
	public int gold_num;
	public int gold_f;
	public int gold_g;
}
