/*
 * Reads one JSON QuestInfo as the whole body and passes it on through client.Trigger.
 */
namespace LO_ClientNetwork
{
	public class S2C_QUEST_UPDATE_NTF : IPacketHandler, IXBinaryReadable
	{
		public QuestInfo UpdateQuestInfo;

		public void Read(XBinaryReader br)
		{
			UpdateQuestInfo = br.ReadObject<QuestInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_QUEST_UPDATE_NTF, this);
		}
	}
}
