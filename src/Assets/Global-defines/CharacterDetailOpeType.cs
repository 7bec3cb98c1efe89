/*
 * Byte selector for character detail: MYPC is 0, FRIEND is 1.
 */
namespace GlobalDefines
{
	public enum CharacterDetailOpeType : byte
	{
		MYPC = 0,
		FRIEND = 1,
	}
}
