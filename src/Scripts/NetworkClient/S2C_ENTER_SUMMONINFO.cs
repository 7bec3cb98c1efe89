/*
 * Reads the 8-byte ParentActorAID, SkillKeyString, the IsSkip byte and a JSON list of
 * SummonEnterInfo, in that order. The list is read even when IsSkip is set, and Handle then
 * triggers S2C_ENTER_SUMMONINFO.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_ENTER_SUMMONINFO : IPacketHandler, IXBinaryReadable
	{
		public ulong ParentActorAID;
		public string SkillKeyString;
		public byte IsSkip;
		public List<SummonEnterInfo> EnterInfoList;

		public void Read(XBinaryReader br)
		{
			ParentActorAID = br.ReadUInt64();
			SkillKeyString = br.ReadString();
			IsSkip = br.ReadByte();
			EnterInfoList = br.ReadObject<List<SummonEnterInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_ENTER_SUMMONINFO, this);
		}
	}
}
