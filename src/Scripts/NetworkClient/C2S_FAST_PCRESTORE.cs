/*
 * Writes the 8-byte PCID, then PCKeyString, sending a null key as an empty string.
 */
namespace LO_ClientNetwork
{
	public class C2S_FAST_PCRESTORE : IXBinaryWritable
	{
		public ulong PCID;
		public string PCKeyString;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(PCID);
			bw.Write(PCKeyString ?? string.Empty);
		}
	}
}
