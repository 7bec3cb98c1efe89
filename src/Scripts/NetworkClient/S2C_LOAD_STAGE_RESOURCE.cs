/*
 * Reads StageKeyString, the 8-byte FriendWid, then three JSON lists of PCEnterInfo,
 * MonsterEnterInfo and PCInfo, in that order, and triggers S2C_LOAD_STAGE_RESOURCE. Each list is a
 * separate length-prefixed string, so the order must match the sender.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_LOAD_STAGE_RESOURCE : IPacketHandler, IXBinaryReadable
	{
		public string StageKeyString;
		public ulong FriendWid;
		public List<PCEnterInfo> PCEnterInfoList;
		public List<MonsterEnterInfo> MonsterEnterInfoList;
		public List<PCInfo> FriendPCInfoList;

		public void Read(XBinaryReader br)
		{
			StageKeyString = br.ReadString();
			FriendWid = br.ReadUInt64();
			PCEnterInfoList = br.ReadObject<List<PCEnterInfo>>();
			MonsterEnterInfoList = br.ReadObject<List<MonsterEnterInfo>>();
			FriendPCInfoList = br.ReadObject<List<PCInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_LOAD_STAGE_RESOURCE, this);
		}
	}
}
