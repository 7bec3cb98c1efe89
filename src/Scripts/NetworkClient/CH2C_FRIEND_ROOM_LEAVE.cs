/*
 * Reads one 8-byte LeaveChatRoomIdx and passes the packet to client.Trigger under
 * CH2C_FRIEND_ROOM_LEAVE.
 */
namespace LO_ClientNetwork
{
	public class CH2C_FRIEND_ROOM_LEAVE : IPacketHandler, IXBinaryReadable
	{
		public ulong LeaveChatRoomIdx;

		public void Read(XBinaryReader br)
		{
			LeaveChatRoomIdx = br.ReadUInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_FRIEND_ROOM_LEAVE, this);
		}
	}
}
