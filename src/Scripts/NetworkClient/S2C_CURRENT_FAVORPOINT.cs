/*
 * Reads ActorID, an unsigned CurrentFavorPoint and a signed OffSet that may be negative, 16 bytes
 * in all, then triggers its id.
 */
namespace LO_ClientNetwork
{
	public class S2C_CURRENT_FAVORPOINT : IPacketHandler, IXBinaryReadable
	{
		public ulong ActorID;
		public uint CurrentFavorPoint;
		public int OffSet;

		public void Read(XBinaryReader br)
		{
			ActorID = br.ReadUInt64();
			CurrentFavorPoint = br.ReadUInt32();
			OffSet = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CURRENT_FAVORPOINT, this);
		}
	}
}
