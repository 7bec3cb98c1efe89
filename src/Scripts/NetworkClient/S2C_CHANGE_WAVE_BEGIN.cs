/*
 * Reads NextWaveStep, the IsApplyOpenUI byte, OpenUI_ActorID and three JSON objects, in order,
 * then triggers S2C_CHANGE_WAVE_BEGIN.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_CHANGE_WAVE_BEGIN : IPacketHandler, IXBinaryReadable
	{
		public int NextWaveStep;
		public byte IsApplyOpenUI;
		public ulong OpenUI_ActorID;
		public List<PCExpAndLevelupInfo> pcExpAndLevelupList;
		public List<PCSkillExpAndLevelupInfo> SkillExpAndLevelupList;
		public GiveRewardInfo ClearRewardInfo;

		public void Read(XBinaryReader br)
		{
			NextWaveStep = br.ReadInt32();
			IsApplyOpenUI = br.ReadByte();
			// This is read even when IsApplyOpenUI is zero, because the JSON fields that follow it
			// come after it in the stream.
			OpenUI_ActorID = br.ReadUInt64();
			pcExpAndLevelupList = br.ReadObject<List<PCExpAndLevelupInfo>>();
			SkillExpAndLevelupList = br.ReadObject<List<PCSkillExpAndLevelupInfo>>();
			ClearRewardInfo = br.ReadObject<GiveRewardInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CHANGE_WAVE_BEGIN, this);
		}
	}
}
