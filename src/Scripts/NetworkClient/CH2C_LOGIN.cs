/*
 * Reads a 4-byte nErrCode as the whole body and triggers CH2C_LOGIN with it.
 */
namespace LO_ClientNetwork
{
	public class CH2C_LOGIN : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)CH2C.CH2C_LOGIN, this);
		}
	}
}
