/*
 * Reads eight fields in declaration order, 35 bytes in all: 4 for Trid, 8 each for the two ids, 2
 * for HP, 4 each for Damage, DamageType and BuffEffectType, and 1 for IsCri.
 */
namespace LO_ClientNetwork
{
	public class S2C_HP : IPacketHandler, IXBinaryReadable
	{
		public int Trid;
		public ulong Aid;
		public ulong Aid_Doer;
		public ushort HP;
		public int Damage;
		public int DamageType;
		public byte IsCri;
		public int BuffEffectType;

		public void Read(XBinaryReader br)
		{
			Trid = br.ReadInt32();
			Aid = br.ReadUInt64();
			Aid_Doer = br.ReadUInt64();
			HP = br.ReadUInt16();
			Damage = br.ReadInt32();
			DamageType = br.ReadInt32();
			IsCri = br.ReadByte();
			BuffEffectType = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_HP, this);
		}
	}
}
