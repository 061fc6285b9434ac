/// <summary>
/// Timed gift settings (prisalio_gift_timing), one row keyed "1".
/// </summary>
public class TimingGift : BaseEntity
{
	public int id;
}
