/*
 * Write adds no bytes, so the packet id is the whole message.
 */
namespace LO_ClientNetwork
{
	public class C2S_REQUEST_START_TURN_PLAY : IXBinaryWritable
	{
		public void Write(XBinaryWriter bw)
		{
		}
	}
}
