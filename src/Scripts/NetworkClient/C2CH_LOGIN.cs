/*
 * Writes Wid, FriendWid and the IsAfterCreateRoom byte in that order; the reader must expect this
 * order.
 */
namespace LO_ClientNetwork
{
	public class C2CH_LOGIN : IXBinaryWritable
	{
		public ulong Wid;
		public ulong FriendWid;
		public byte IsAfterCreateRoom;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(Wid);
			bw.Write(FriendWid);
			bw.Write(IsAfterCreateRoom);
		}
	}
}
