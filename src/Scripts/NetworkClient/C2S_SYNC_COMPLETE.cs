/*
 * Writes the single byte IsSkipNewturn, so the body is one byte long.
 */
namespace LO_ClientNetwork
{
	public class C2S_SYNC_COMPLETE : IXBinaryWritable
	{
		public byte IsSkipNewturn;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(IsSkipNewturn);
		}
	}
}
