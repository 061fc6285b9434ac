/// <summary>
/// Kinds of exchange list (the "type" of exchange_item_list; 0 the default list).
/// </summary>
public enum PageType
{
	AcheiveItem = 1,
}
