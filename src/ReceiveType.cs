/// <summary>
/// What ReceiveItem shows for a used item: the card types of ReceiveItem.Initialize.
/// </summary>
public enum ReceiveType
{
	ToBagHero = 0,
	ToBagFragment = 1,
	ToBagEquipment = 2,
	ToOtherHero = 3,
	ToOtherHeroShard = 4,
	ToOtherEquip = 5,
	ToOtherEquipShard = 6,
	ToBagHeroShard = 7,
	ToBagEquipmentShard = 8,
}
