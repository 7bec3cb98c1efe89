namespace GlobalDefines
{
	public enum eDelaySkillType : byte
	{
		/// <summary>
		/// Byte delay-skill kind; only PRESS, value 1, is defined.
		/// </summary>
		PRESS = 1,
	}
}
