/// <summary>
/// Set (combo) skill row (prisalio_set_skill), keyed by id. trigger_type: 1 heroes condition_1..3
/// in the line-up, 2 a line-up hero of grade condition_1 or more, 4 equipment condition_1 (weapon)
/// / condition_2 (armour) worn, 5 worn equipment of star level condition_1 or more.
/// </summary>
public class SetSkil : BaseEntity
{
	public int id;
	public string name_key;
	public string desc_key;
	public int trigger_type;
	public int condition_1;
	public int condition_2;
	public int condition_3;

	public string name
	{
		get { return Helper.GetLocalizationValue(name_key); }
	}

	public string desc
	{
		get { return Helper.GetLocalizationValue(desc_key); }
	}
}
