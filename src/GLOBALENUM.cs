/// <summary>
/// Shared enums.
/// </summary>
public class GLOBALENUM
{
	/// <summary>
	/// Card kinds of a reward (VictoryNew.SetItemInfo).
	/// </summary>
	public enum BagType
	{
		HeroCard = 0,
		Things = 1,
		Equip = 2,
	}

	/// <summary>
	/// Gift.type of the gift that a recharge brings.
	/// </summary>
	public enum GiftType
	{
		Sdk_Recharge = 5,
	}
}
