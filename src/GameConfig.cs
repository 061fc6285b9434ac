/// <summary>
/// Named setting (prisalio_data_config), keyed by Key.
/// </summary>
public class GameConfig : BaseEntity
{
	public string Key;
	public int Value;
}
