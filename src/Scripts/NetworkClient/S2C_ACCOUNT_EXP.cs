/*
 * Reads AccountLevel, then AccountExp, as 4-byte ints, 8 bytes in all, and triggers
 * S2C_ACCOUNT_EXP with them.
 */
namespace LO_ClientNetwork
{
	public class S2C_ACCOUNT_EXP : IPacketHandler, IXBinaryReadable
	{
		public int AccountLevel;
		public int AccountExp;

		public void Read(XBinaryReader br)
		{
			AccountLevel = br.ReadInt32();
			AccountExp = br.ReadInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_ACCOUNT_EXP, this);
		}
	}
}
