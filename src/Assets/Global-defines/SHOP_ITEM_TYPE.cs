/// <summary>
/// Shop item kinds; only DURATION, value 1, is defined.
/// </summary>
public enum SHOP_ITEM_TYPE
{
	DURATION = 1,
}
