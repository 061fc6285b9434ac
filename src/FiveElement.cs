/// <summary>
/// A hero's five_element, as the attribute change page names them.
/// </summary>
public enum FiveElement
{
	GOLD = 1,
	WOOD = 2,
	WATER = 3,
	FIRE = 4,
	SOIL = 5,
}
