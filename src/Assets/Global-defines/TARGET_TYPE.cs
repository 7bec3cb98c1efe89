/// <summary>
/// Six target kinds numbered 0 to 5, from SELF to SUMMON.
/// </summary>
public enum TARGET_TYPE
{
	SELF = 0,
	OUR = 1,
	OUR_GRID = 2,
	ENEMY = 3,
	ENEMY_GRID = 4,
	SUMMON = 5,
}
