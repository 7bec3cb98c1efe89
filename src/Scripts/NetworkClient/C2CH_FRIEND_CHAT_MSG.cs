/*
 * Writes the room index, then the message, sending null as an empty string.
 */
namespace LO_ClientNetwork
{
	public class C2CH_FRIEND_CHAT_MSG : IXBinaryWritable
	{
		public ulong EnterChatRoomIdx;
		public string Msg;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(EnterChatRoomIdx);
			bw.Write(Msg ?? string.Empty);
		}
	}
}
