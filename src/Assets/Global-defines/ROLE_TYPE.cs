/// <summary>
/// Three roles numbered 0 to 2; __MAX__ is 3, the count.
/// </summary>
public enum ROLE_TYPE
{
	TANKER = 0,
	NUKER = 1,
	SUPPORTER = 2,
	__MAX__,
}
