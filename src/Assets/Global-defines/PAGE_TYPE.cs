/*
 * Byte page type; PAGE_TYPE_THIRD, value 3, is the only member.
 */
namespace GlobalDefines
{
	public enum PAGE_TYPE : byte
	{
		PAGE_TYPE_THIRD = 3,
	}
}
