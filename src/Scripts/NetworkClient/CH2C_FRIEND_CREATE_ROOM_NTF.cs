/*
 * Reads no bytes; Handle only hands the empty packet to client.Trigger.
 */
namespace LO_ClientNetwork
{
	public class CH2C_FRIEND_CREATE_ROOM_NTF : IPacketHandler, IXBinaryReadable
	{
		public void Read(XBinaryReader br)
		{
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_FRIEND_CREATE_ROOM_NTF, this);
		}
	}
}
