/*
 * Reads no bytes; Handle only raises S2C_STAGE_RESOURCE_LOADING_STATE on the client.
 */
namespace LO_ClientNetwork
{
	public class S2C_STAGE_RESOURCE_LOADING_STATE : IPacketHandler, IXBinaryReadable
	{
		public void Read(XBinaryReader br)
		{
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_STAGE_RESOURCE_LOADING_STATE, this);
		}
	}
}
