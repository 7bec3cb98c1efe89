/*
 * Reads the IsSuccess byte, the unsigned TotalExp, a JSON list of MissionInfo and a JSON
 * GiveRewardInfo, in that order. All four are read whatever IsSuccess holds, and Handle then
 * triggers S2C_STAGE_CLEAR.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_STAGE_CLEAR : IPacketHandler, IXBinaryReadable
	{
		public byte IsSuccess;
		public uint TotalExp;
		public List<MissionInfo> MissionInfoList;
		public GiveRewardInfo StageClearRewardInfo;

		public void Read(XBinaryReader br)
		{
			IsSuccess = br.ReadByte();
			TotalExp = br.ReadUInt32();
			MissionInfoList = br.ReadObject<List<MissionInfo>>();
			StageClearRewardInfo = br.ReadObject<GiveRewardInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_STAGE_CLEAR, this);
		}
	}
}
