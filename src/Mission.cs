/// <summary>
/// Mission row (prisalio_mission), keyed by id. type 0 main, 1 daily; type_1 chooses the check and
/// parm_1..3 its targets.
/// </summary>
public class Mission : BaseEntity
{
	public int id;
	public string name_key;
	public string desc_key;
	public int type;
	public int type_1;
	public int parm_1;
	public int parm_2;
	public int parm_3;
	public int gold_num;
	public int silver_num;
	public int wheat_num;
	public int shiqi_num;
	public int liveness_num;
	public int item_1;
	public int item_1_num;
	public int item_2;
	public int item_2_num;
	public int item_3;
	public int item_3_num;
	public int item_4;
	public int item_4_num;

	public string name
	{
		get { return Helper.GetLocalizationValue(name_key); }
	}

	public string desc
	{
		get { return Helper.GetLocalizationValue(desc_key); }
	}
}
