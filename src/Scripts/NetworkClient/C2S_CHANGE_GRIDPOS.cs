/*
 * Writes SquardIndex as one byte, then ChangeGridPosList as one JSON string; the list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class C2S_CHANGE_GRIDPOS : IXBinaryWritable
	{
		public byte SquardIndex;
		public List<GridPosInfo> ChangeGridPosList = new List<GridPosInfo>();

		public void Write(XBinaryWriter bw)
		{
			bw.Write(SquardIndex);
			bw.WriteObject(ChangeGridPosList);
		}
	}
}
