/// <summary>
/// Five-element skill row (prisalio_wx_skill), keyed by id.
/// </summary>
public class WxSkill : BaseEntity
{
	public int id;
	public string name_key;
	public string desc_key;
	public string icon;
	public int level;

	public string name
	{
		get { return Helper.GetLocalizationValue(name_key); }
	}

	public string desc
	{
		get { return Helper.GetLocalizationValue(desc_key); }
	}
}
