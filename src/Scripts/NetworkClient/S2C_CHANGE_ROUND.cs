/*
 * Reads only a JSON list of GridPosInfo, the same element type C2S_CHANGE_GRIDPOS sends, and
 * triggers S2C_CHANGE_ROUND.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_CHANGE_ROUND : IPacketHandler, IXBinaryReadable
	{
		public List<GridPosInfo> GridPosList;

		public void Read(XBinaryReader br)
		{
			GridPosList = br.ReadObject<List<GridPosInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CHANGE_ROUND, this);
		}
	}
}
