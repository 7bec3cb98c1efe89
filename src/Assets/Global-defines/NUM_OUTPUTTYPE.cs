/// <summary>
/// Number display style: NUMBER is 0, PERCENT is 1.
/// </summary>
public enum NUM_OUTPUTTYPE
{
	NUMBER = 0,
	PERCENT = 1,
}
