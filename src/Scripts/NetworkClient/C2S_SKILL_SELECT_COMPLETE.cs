/*
 * Sends SkillSelectList as one JSON string; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
	public class C2S_SKILL_SELECT_COMPLETE : IXBinaryWritable
	{
		public List<SkillSelectInfo> SkillSelectList = new List<SkillSelectInfo>();

		public void Write(XBinaryWriter bw)
		{
			bw.WriteObject(SkillSelectList);
		}
	}
}
