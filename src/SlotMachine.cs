/// <summary>
/// Slot machine row (prisalio_slotmachine), keyed by id: the cost to open and ten prizes with their
/// counts.
/// </summary>
public class SlotMachine : BaseEntity
{
	public int id;
	public int open_gold;
	public int open_key;
	public int item_1;
	public int item_1_num;
	public int item_2;
	public int item_2_num;
	public int item_3;
	public int item_3_num;
	public int item_4;
	public int item_4_num;
	public int item_5;
	public int item_5_num;
	public int item_6;
	public int item_6_num;
	public int item_7;
	public int item_7_num;
	public int item_8;
	public int item_8_num;
	public int item_9;
	public int item_9_num;
	public int item_10;
	public int item_10_num;
}
