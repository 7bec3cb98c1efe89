/*
 * Reads a 4-byte nErrCode as the entire body and triggers S2C_RECONNECT.
 */
namespace LO_ClientNetwork
{
	public class S2C_RECONNECT : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_RECONNECT, this);
		}
	}
}
