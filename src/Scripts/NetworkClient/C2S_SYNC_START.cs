/*
 * Write adds nothing, so the packet id alone is sent.
 */
namespace LO_ClientNetwork
{
	public class C2S_SYNC_START : IXBinaryWritable
	{
		public void Write(XBinaryWriter bw)
		{
		}
	}
}
