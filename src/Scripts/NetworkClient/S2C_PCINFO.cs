/*
 * Reads a single JSON PCInfo and triggers S2C_PCINFO with the filled packet.
 */
namespace LO_ClientNetwork
{
	public class S2C_PCINFO : IPacketHandler, IXBinaryReadable
	{
		public PCInfo PCInfo;

		public void Read(XBinaryReader br)
		{
			PCInfo = br.ReadObject<PCInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_PCINFO, this);
		}
	}
}
