/*
 * Writes sendTick as 8 bytes, the same type S2C_PING_PONG reads.
 */
namespace LO_ClientNetwork
{
	public class C2S_PING_PONG : IXBinaryWritable
	{
		public long sendTick;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(sendTick);
		}
	}
}
