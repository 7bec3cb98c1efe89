/*
 * Reads one JSON PCInfo as the whole body and triggers S2C_CREATEPC_SUCCESS with it.
 */
namespace LO_ClientNetwork
{
	public class S2C_CREATEPC_SUCCESS : IPacketHandler, IXBinaryReadable
	{
		public PCInfo pcInfo;

		public void Read(XBinaryReader br)
		{
			pcInfo = br.ReadObject<PCInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CREATEPC_SUCCESS, this);
		}
	}
}
