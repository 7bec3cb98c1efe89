/*
 * Reads nErrCode, then a JSON list of GridPosInfo that is read whatever the code is, and triggers
 * S2C_CHANGE_GRIDPOS.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class S2C_CHANGE_GRIDPOS : IPacketHandler, IXBinaryReadable
	{
		public int nErrCode;
		public List<GridPosInfo> GridPosList;

		public void Read(XBinaryReader br)
		{
			nErrCode = br.ReadInt32();
			GridPosList = br.ReadObject<List<GridPosInfo>>();
		}

		public void Handle(NetClient client)
		{
			client.Trigger((uint)S2C.S2C_CHANGE_GRIDPOS, this);
		}
	}
}
