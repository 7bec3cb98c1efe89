/*
 * Reads an 8-byte Wid, then a length-prefixed UTF-8 Msg. Handle passes the filled object to
 * client.Trigger under its CH2C id.
 */
namespace LO_ClientNetwork
{
	public class CH2C_FRIEND_CHAT_MSG_NTF : IPacketHandler, IXBinaryReadable
	{
		public ulong Wid;
		public string Msg;

		public void Read(XBinaryReader br)
		{
			Wid = br.ReadUInt64();
			Msg = br.ReadString();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_FRIEND_CHAT_MSG_NTF, this);
		}
	}
}
