/*
 * Reads a single JSON StageClearInfo and passes the packet to client.Trigger under
 * S2C_STAGECLEAR_UPDATE.
 */
namespace LO_ClientNetwork
{
	public class S2C_STAGECLEAR_UPDATE : IPacketHandler, IXBinaryReadable
	{
		public StageClearInfo UpdateInfo;

		public void Read(XBinaryReader br)
		{
			UpdateInfo = br.ReadObject<StageClearInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_STAGECLEAR_UPDATE, this);
		}
	}
}
