/// <summary>
/// sync_error values of a use_item reply.
/// </summary>
public enum HttpCode
{
	HTTP_ERROR_CODE_HAVE_NO_ITEM = 2,
	HTTP_ERROR_CODE_NOT_ENOUGH_WOOD = 3,
	HTTP_ERROR_CODE_NOT_ENOUGH_ORE = 4,
	HTTP_ERROR_CODE_HERO_FULL = 5,
	HTTP_ERROR_THIS_ITEM_CANNOT_DIRECT_USED = 6,
}
