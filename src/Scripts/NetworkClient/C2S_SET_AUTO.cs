/*
 * Writes AutoStratus as one byte, so its values range from 0 to 255.
 */
namespace LO_ClientNetwork
{
	public class C2S_SET_AUTO : IXBinaryWritable
	{
		public byte AutoStratus;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(AutoStratus);
		}
	}
}
