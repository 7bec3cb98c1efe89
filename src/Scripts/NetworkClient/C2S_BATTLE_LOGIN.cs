/*
 * Writes InstantKey (null as an empty string), WID, FriendWID and FriendSquadIndex, in that order.
 */
namespace LO_ClientNetwork
{
	public class C2S_BATTLE_LOGIN : IXBinaryWritable
	{
		public string InstantKey;
		public ulong WID;
		public ulong FriendWID;
		public int FriendSquadIndex;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(InstantKey ?? string.Empty);
			bw.Write(WID);
			bw.Write(FriendWID);
			bw.Write(FriendSquadIndex);
		}
	}
}
