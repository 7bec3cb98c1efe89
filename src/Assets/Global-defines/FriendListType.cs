/*
 * Byte friend-list kind; only Search, value 1, is defined.
 */
namespace GlobalDefines
{
	public enum FriendListType : byte
	{
		Search = 1,
	}
}
