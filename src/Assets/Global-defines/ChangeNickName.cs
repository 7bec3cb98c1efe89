/*
 * Byte result codes for a nickname change; the values aren't contiguous.
 */
namespace GlobalDefines
{
	public enum ChangeNickName : byte
	{
		Change = 1,
		EmoticonIncludeError = 7,
		Invalid_Nickname = 8,
		Same_Nickname = 9,
	}
}
