/// <summary>
/// Timed gift settings (prisalio_gift_timing), one row keyed "1": gift N is item_N of item_type_N
/// (0 hero, 1 item, 2 equipment), item_num_N of it, claimable item_time_N seconds after the opening.
/// </summary>
public class TimingGift : BaseEntity
{
	public int id;
	public int item_1, item_type_1, item_num_1, item_time_1;
	public int item_2, item_type_2, item_num_2, item_time_2;
	public int item_3, item_type_3, item_num_3, item_time_3;
	public int item_4, item_type_4, item_num_4, item_time_4;
	public int item_5, item_type_5, item_num_5, item_time_5;
	public int item_6, item_type_6, item_num_6, item_time_6;
	public int item_7, item_type_7, item_num_7, item_time_7;
	public int item_8, item_type_8, item_num_8, item_time_8;
	public int item_9, item_type_9, item_num_9, item_time_9;
}
