/*
 * Writes the stage key, the difficulty and the squad numbers as JSON, in that order, which the
 * reader must match.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class C2S_ENTER_STAGE : IXBinaryWritable
	{
		public string StageKeyString;
		public int Difficulty;
		public List<int> SelectedSquadNoList = new List<int>();

		public void Write(XBinaryWriter bw)
		{
			// BinaryWriter.Write(string) throws on null, so a missing key goes out as an empty
			// string.
			bw.Write(StageKeyString ?? string.Empty);
			bw.Write(Difficulty);
			bw.WriteObject(SelectedSquadNoList);
		}
	}
}
