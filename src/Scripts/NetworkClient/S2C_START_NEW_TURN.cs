/*
 * Reads the CurrentRound and IsSkillSelectTurn bytes, then TurnList and DisplayTurnList as JSON.
 * Both lists share one element type, so swapping their read order would still parse but would mix
 * them up.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_START_NEW_TURN : IPacketHandler, IXBinaryReadable
	{
		public byte CurrentRound;
		public byte IsSkillSelectTurn;
		public List<TurnInfo> TurnList;
		public List<TurnInfo> DisplayTurnList;

		public void Read(XBinaryReader br)
		{
			CurrentRound = br.ReadByte();
			IsSkillSelectTurn = br.ReadByte();
			TurnList = br.ReadObject<List<TurnInfo>>();
			DisplayTurnList = br.ReadObject<List<TurnInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_START_NEW_TURN, this);
		}
	}
}
