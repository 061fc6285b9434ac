/// <summary>
/// Item ids the game treats apart.
/// </summary>
public enum SystemItems
{
	Fighting_Itemsystem = 9,
}
