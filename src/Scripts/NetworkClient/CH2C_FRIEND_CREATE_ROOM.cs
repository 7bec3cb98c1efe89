/*
 * Reads nErrCode, then ChatRoomIdx and FriendWid as 8-byte values. Both ids are read whatever
 * nErrCode holds, and Handle then passes the packet to client.Trigger.
 */
namespace LO_ClientNetwork
{
	public class CH2C_FRIEND_CREATE_ROOM : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;
		public ulong ChatRoomIdx;
		public ulong FriendWid;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
			ChatRoomIdx = br.ReadUInt64();
			FriendWid = br.ReadUInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_FRIEND_CREATE_ROOM, this);
		}
	}
}
