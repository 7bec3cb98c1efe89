/*
 * Write is empty, so this packet has a zero-length body.
 */
namespace LO_ClientNetwork
{
	public class C2S_ROUND_CHANGE_ENDED : IXBinaryWritable
	{
		public void Write(XBinaryWriter bw)
		{
		}
	}
}
