/*
 * Reads EnterChatRoomIdx, then EnterUserWid, both 8 bytes, and triggers CH2C_FRIEND_ROOM_ENTER_NTF
 * with them.
 */
namespace LO_ClientNetwork
{
	public class CH2C_FRIEND_ROOM_ENTER_NTF : IPacketHandler, IXBinaryReadable
	{
		public ulong EnterChatRoomIdx;
		public ulong EnterUserWid;

		public void Read(XBinaryReader br)
		{
			EnterChatRoomIdx = br.ReadUInt64();
			EnterUserWid = br.ReadUInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_FRIEND_ROOM_ENTER_NTF, this);
		}
	}
}
