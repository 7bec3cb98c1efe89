/*
 * Writes ProgressValue as a 4-byte signed int, the whole body.
 */
namespace LO_ClientNetwork
{
	public class C2S_STAGE_RESOURCE_LOADING_STATE : IXBinaryWritable
	{
		public int ProgressValue;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(ProgressValue);
		}
	}
}
