/*
 * Writes TargetWid as the packet's only field.
 */
namespace LO_ClientNetwork
{
	public class C2CH_FRIEND_CREATE_ROOM : IXBinaryWritable
	{
		public ulong TargetWid;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(TargetWid);
		}
	}
}
