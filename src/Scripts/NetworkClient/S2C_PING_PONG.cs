/*
 * Reads sendTick as a 64-bit value, matching C2S_PING_PONG, and triggers S2C_PING_PONG.
 */
namespace LO_ClientNetwork
{
	public class S2C_PING_PONG : IPacketHandler, IXBinaryReadable
	{
		public long sendTick;

		public void Read(XBinaryReader br)
		{
			sendTick = br.ReadInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_PING_PONG, this);
		}
	}
}
