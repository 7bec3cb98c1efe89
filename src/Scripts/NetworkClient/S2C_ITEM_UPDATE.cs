/*
 * Reads a one-byte UpdateType, then a JSON ItemInfo, and triggers S2C_ITEM_UPDATE with both.
 */
namespace LO_ClientNetwork
{
	public class S2C_ITEM_UPDATE : IPacketHandler, IXBinaryReadable
	{
		public byte UpdateType;
		public ItemInfo Info;

		public void Read(XBinaryReader br)
		{
			UpdateType = br.ReadByte();
			Info = br.ReadObject<ItemInfo>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_ITEM_UPDATE, this);
		}
	}
}
