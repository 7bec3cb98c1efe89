/// <summary>
/// Off effects: only NONE at 0, with __MAX__ following at 1.
/// </summary>
public enum OFF_EFFECT
{
	NONE = 0,
	__MAX__,
}
