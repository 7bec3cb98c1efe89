/*
 * Reads one 8-byte TargetPCID as the whole body and triggers S2C_SKILL_SELECT_FAIL.
 */
namespace LO_ClientNetwork
{
	public class S2C_SKILL_SELECT_FAIL : IPacketHandler, IXBinaryReadable
	{
		public ulong TargetPCID;

		public void Read(XBinaryReader br)
		{
			TargetPCID = br.ReadUInt64();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_SKILL_SELECT_FAIL, this);
		}
	}
}
