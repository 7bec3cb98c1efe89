/*
 * Reads CurrMetal, CurrNutrient and CurrPower as three unsigned 4-byte values, 12 bytes in all,
 * then triggers S2C_ENTER_STAGE_SUCCESS.
 */
namespace LO_ClientNetwork
{
	public class S2C_ENTER_STAGE_SUCCESS : IPacketHandler, IXBinaryReadable
	{
		public uint CurrMetal;
		public uint CurrNutrient;
		public uint CurrPower;

		public void Read(XBinaryReader br)
		{
			CurrMetal = br.ReadUInt32();
			CurrNutrient = br.ReadUInt32();
			CurrPower = br.ReadUInt32();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_ENTER_STAGE_SUCCESS, this);
		}
	}
}
