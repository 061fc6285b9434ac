/// <summary>
/// Gift row (prisalio_gift), keyed by id. Each thing_N is a reward of thing_N_type with its id and
/// count.
/// </summary>
public class Gift : BaseEntity
{
	public int id;
	public int type;
	public int condition;
	public string icon;
	public int gold_num;
	public int silver_num;
	public int wheat_num;
	public int shiqi_num;
	public int thing_1_type;
	public int thing_1_id;
	public int thing_1_num;
	public int thing_2_type;
	public int thing_2_id;
	public int thing_2_num;
	public int thing_3_type;
	public int thing_3_id;
	public int thing_3_num;
	public int thing_4_type;
	public int thing_4_id;
	public int thing_4_num;
}
