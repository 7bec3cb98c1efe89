/// <summary>
/// Six item kinds numbered 0 to 5; __MAX__ is 6, the count.
/// </summary>
public enum ITEM_TYPE
{
	CHIP = 0,
	SPCHIP = 1,
	SUBEQ = 2,
	PCITEM = 3,
	CONSUMABLE = 4,
	MATERIAL = 5,
	__MAX__,
}
