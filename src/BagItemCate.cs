/// <summary>
/// Item.property_type of the item bag's categories.
/// </summary>
public enum BagItemCate
{
	Wineguess = 2,
	HeroWineguess = 3,
	Equipskill = 4,
	Equipidentify = 5,
	Equipstone = 6,
	Stonestuff = 7,
	WoodAndstone = 8,
	Biography100 = 9,
	Heroshard = 17,
}
