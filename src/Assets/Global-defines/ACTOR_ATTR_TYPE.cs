/// <summary>
/// Stat indices 0 to 6; MAX, which is 7, bounds the stat table.
/// </summary>
public enum ACTOR_ATTR_TYPE
{
	ATK = 0,
	DEF = 1,
	HP = 2,
	APPLY = 3,
	CRI = 4,
	EVADE = 5,
	TURNSPEED = 6,
	MAX,
}
