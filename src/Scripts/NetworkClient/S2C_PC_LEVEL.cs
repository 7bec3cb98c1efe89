/*
 * Reads the 8-byte PCID, then CurrentLevel and MaxEnchantCount as 4-byte ints, 16 bytes in all,
 * and triggers S2C_PC_LEVEL.
 */
namespace LO_ClientNetwork
{
	public class S2C_PC_LEVEL : IPacketHandler, IXBinaryReadable
	{
		public ulong PCID;
		public int CurrentLevel;
		public int MaxEnchantCount;

		public void Read(XBinaryReader br)
		{
			PCID = br.ReadUInt64();
			CurrentLevel = br.ReadInt32();
			MaxEnchantCount = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_PC_LEVEL, this);
		}
	}
}
