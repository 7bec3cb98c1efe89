/*
 * Writes a single 4-byte TRID, so the body is exactly four bytes.
 */
namespace LO_ClientNetwork
{
	public class C2S_CHECK_CONNECTION : IXBinaryWritable
	{
		public int TRID;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(TRID);
		}
	}
}
