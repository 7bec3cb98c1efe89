/// <summary>
/// Four currency kinds numbered 0 to 3, with CASH last.
/// </summary>
public enum CURRENCY_TYPE
{
	METAL = 0,
	NUTRIENT = 1,
	POWER = 2,
	CASH = 3,
}
