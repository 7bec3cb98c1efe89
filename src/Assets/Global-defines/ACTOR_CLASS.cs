/// <summary>
/// Three actor classes from 0; __MAX__ is 3, the count.
/// </summary>
public enum ACTOR_CLASS
{
	TROOPER = 0,
	ARMORED = 1,
	MOBILITY = 2,
	__MAX__,
}
