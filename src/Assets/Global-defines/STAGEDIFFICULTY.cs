namespace GlobalDefines
{
	/// <summary>
	/// Byte difficulty; EASY, value 0, is the only member.
	/// </summary>
	public enum STAGEDIFFICULTY : byte
	{
		EASY = 0,
	}
}
