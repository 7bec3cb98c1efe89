/*
 * Writes SquardIndex as a 4-byte int, unlike the byte-sized one in C2S_CHANGE_GRIDPOS.
 */
namespace LO_ClientNetwork
{
	public class C2S_CHANGE_SQUAD : IXBinaryWritable
	{
		public int SquardIndex;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(SquardIndex);
		}
	}
}
