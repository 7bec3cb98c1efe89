/*
 * Packet body that writes nothing, so only the packet id sent with it carries meaning.
 */
namespace LO_ClientNetwork
{
	public class C2S_BATTLE_LOGOUT : IXBinaryWritable
	{
		public void Write(XBinaryWriter bw)
		{
		}
	}
}
