/*
 * Reads Aid, FromAid and BuffID as 8-byte values, then the IsTransform byte, 25 bytes in all, and
 * triggers S2C_REMOVE_BUFF.
 */
namespace LO_ClientNetwork
{
	public class S2C_REMOVE_BUFF : IPacketHandler, IXBinaryReadable
	{
		public ulong Aid;
		public ulong FromAid;
		public ulong BuffID;
		public byte IsTransform;

		public void Read(XBinaryReader br)
		{
			Aid = br.ReadUInt64();
			FromAid = br.ReadUInt64();
			BuffID = br.ReadUInt64();
			IsTransform = br.ReadByte();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_REMOVE_BUFF, this);
		}
	}
}
