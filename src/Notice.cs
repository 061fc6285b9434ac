/// <summary>
/// Notice ticker row (prisalio_notice), keyed by id.
/// </summary>
public class Notice : BaseEntity
{
	public int id;
	public string msg_key;
}
