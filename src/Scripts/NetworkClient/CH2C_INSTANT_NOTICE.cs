/*
 * Reads a one-byte NoticeType, then Title and NoticeMsg as length-prefixed UTF-8 strings, in that
 * order, and triggers its CH2C id.
 */
namespace LO_ClientNetwork
{
	public class CH2C_INSTANT_NOTICE : IPacketHandler, IXBinaryReadable
	{
		public byte NoticeType;
		public string Title;
		public string NoticeMsg;

		public void Read(XBinaryReader br)
		{
			NoticeType = br.ReadByte();
			Title = br.ReadString();
			NoticeMsg = br.ReadString();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_INSTANT_NOTICE, this);
		}
	}
}
