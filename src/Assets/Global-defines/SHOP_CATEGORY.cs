/// <summary>
/// Eight shop categories numbered 0 to 7, with CASH first.
/// </summary>
public enum SHOP_CATEGORY
{
	CASH = 0,
	BUNDLE = 1,
	EVENT = 2,
	RESOURCE = 3,
	TICKET = 4,
	MATERIAL = 5,
	SLOT = 6,
	GACHA = 7,
}
