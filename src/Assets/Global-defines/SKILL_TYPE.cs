/// <summary>
/// Skill kinds start at 1, so default(SKILL_TYPE), 0, has no name.
/// </summary>
public enum SKILL_TYPE
{
	PASSIVE = 1,
	PRACTICE = 2,
}
