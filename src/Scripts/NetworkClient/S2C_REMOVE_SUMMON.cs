/*
 * Reads one 8-byte SummonActorID and triggers S2C_REMOVE_SUMMON with it.
 */
namespace LO_ClientNetwork
{
	public class S2C_REMOVE_SUMMON : IPacketHandler, IXBinaryReadable
	{
		public ulong SummonActorID;

		public void Read(XBinaryReader br)
		{
			SummonActorID = br.ReadUInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_REMOVE_SUMMON, this);
		}
	}
}
