public enum PC_LEVEL_UP_NOTICE
{
	/// <summary>
	/// Explicit value 9, so it keeps its number if members are added before it.
	/// </summary>
	LAST = 9,
}
