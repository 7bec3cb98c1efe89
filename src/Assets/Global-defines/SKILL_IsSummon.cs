/// <summary>
/// Summon flag for a skill: NONE is 0, SUMMON is 1.
/// </summary>
public enum SKILL_IsSummon
{
	NONE = 0,
	SUMMON = 1,
}
