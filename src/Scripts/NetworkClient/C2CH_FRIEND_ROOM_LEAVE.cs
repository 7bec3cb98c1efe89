/*
 * Writes EnterChatRoomIdx as the only field.
 */
namespace LO_ClientNetwork
{
	public class C2CH_FRIEND_ROOM_LEAVE : IXBinaryWritable
	{
		public ulong EnterChatRoomIdx;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(EnterChatRoomIdx);
		}
	}
}
