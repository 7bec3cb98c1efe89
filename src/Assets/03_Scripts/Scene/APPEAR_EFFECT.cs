/// <summary>
/// Appearance effect kinds: NONE is 0, and __MAX__ follows as 1.
/// </summary>
public enum APPEAR_EFFECT
{
	NONE = 0,
	__MAX__,
}
