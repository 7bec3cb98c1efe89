/*
 * Reads the 8-byte PCID, then a JSON SkillInfo, and triggers S2C_SKILL_LEVELUP with both.
 */
namespace LO_ClientNetwork
{
	public class S2C_SKILL_LEVELUP : IPacketHandler, IXBinaryReadable
	{
		public ulong PCID;
		public SkillInfo UpdateSkillInfo;

		public void Read(XBinaryReader br)
		{
			PCID = br.ReadUInt64();
			UpdateSkillInfo = br.ReadObject<SkillInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_SKILL_LEVELUP, this);
		}
	}
}
