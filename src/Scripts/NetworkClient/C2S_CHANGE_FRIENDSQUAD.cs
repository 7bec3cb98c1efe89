/*
 * Empty packet body: Write adds no bytes, so the id alone is sent.
 */
namespace LO_ClientNetwork
{
	public class C2S_CHANGE_FRIENDSQUAD : IXBinaryWritable
	{
		public void Write(XBinaryWriter bw)
		{
		}
	}
}
