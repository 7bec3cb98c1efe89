namespace GlobalDefines
{
	public enum ChangeNickName : byte
	{
		Change = 1,
		EmoticonIncludeError = 12,
		Invalid_Nickname = 13,
		Same_Nickname = 14,
	}
}
