/*
 * Reads nErrCode, SquadIndex and LeftChangeSquadCount as three 4-byte ints, 12 bytes in all, then
 * triggers S2C_CHANGE_SQUAD.
 */
namespace LO_ClientNetwork
{
	public class S2C_CHANGE_SQUAD : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;
		public int SquadIndex;
		public int LeftChangeSquadCount;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
			SquadIndex = br.ReadInt32();
			LeftChangeSquadCount = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CHANGE_SQUAD, this);
		}
	}
}
