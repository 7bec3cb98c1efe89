/*
 * Reads TargetGridPos, the IsNotRemove byte and a JSON list of AttackTargetInfo, in that order,
 * then triggers S2C_ATTACK_TARGET.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_ATTACK_TARGET : IPacketHandler, IXBinaryReadable
	{
		public int TargetGridPos;
		public byte IsNotRemove;
		public List<AttackTargetInfo> AttackTargetList;

		public void Read(XBinaryReader br)
		{
			TargetGridPos = br.ReadInt32();
			IsNotRemove = br.ReadByte();
			AttackTargetList = br.ReadObject<List<AttackTargetInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_ATTACK_TARGET, this);
		}
	}
}
