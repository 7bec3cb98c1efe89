/*
 * Reads nErrCode, three unsigned resource counts and two JSON objects, PCInfo then UpdateItemInfo.
 * Every field is read whatever nErrCode holds, and Handle triggers S2C_FAST_PCRESTORE.
 */
namespace LO_ClientNetwork
{
	public class S2C_FAST_PCRESTORE : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;
		public uint Metal;
		public uint Nutrient;
		public uint Power;
		public PCInfo pcInfo;
		public UpdateItemInfo ItemInfo;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
			Metal = br.ReadUInt32();
			Nutrient = br.ReadUInt32();
			Power = br.ReadUInt32();
			pcInfo = br.ReadObject<PCInfo>();
			ItemInfo = br.ReadObject<UpdateItemInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_FAST_PCRESTORE, this);
		}
	}
}
