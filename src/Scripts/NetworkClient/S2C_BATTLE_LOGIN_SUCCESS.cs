/*
 * Reads no bytes; Handle only raises S2C_BATTLE_LOGIN_SUCCESS through client.Trigger.
 */
namespace LO_ClientNetwork
{
	public class S2C_BATTLE_LOGIN_SUCCESS : IPacketHandler, IXBinaryReadable
	{
		public void Read(XBinaryReader br)
		{
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_BATTLE_LOGIN_SUCCESS, this);
		}
	}
}
