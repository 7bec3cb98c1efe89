/*
 * Reads a buff's three 8-byte ids, two key strings, two bytes, a float, an int, a flag byte and a
 * JSON PCInfo in declaration order, then triggers S2C_APPLY_BUFF.
 */
namespace LO_ClientNetwork
{
	public class S2C_APPLY_BUFF : IPacketHandler, IXBinaryReadable
	{
		public ulong Aid;
		public ulong FromAid;
		public ulong BuffID;
		public string BuffTableKeyString;
		public string FromSkillKeyString;
		public byte BuffSortIndex;
		public byte AttrType;
		public float AttrValue;
		public int LeftRoundCount;
		public byte IsTransform;
		public PCInfo TransformPCInfo;

		public void Read(XBinaryReader br)
		{
			Aid = br.ReadUInt64();
			FromAid = br.ReadUInt64();
			BuffID = br.ReadUInt64();
			BuffTableKeyString = br.ReadString();
			FromSkillKeyString = br.ReadString();
			BuffSortIndex = br.ReadByte();
			AttrType = br.ReadByte();
			AttrValue = br.ReadSingle();
			LeftRoundCount = br.ReadInt32();
			IsTransform = br.ReadByte();
			// This is read whether or not IsTransform is set, so the sender must always include
			// this JSON string.
			TransformPCInfo = br.ReadObject<PCInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_APPLY_BUFF, this);
		}
	}
}
