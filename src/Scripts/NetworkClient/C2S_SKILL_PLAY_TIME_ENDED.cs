/*
 * Writes PlayingSkillAid as one unsigned 8-byte value, the whole body.
 */
namespace LO_ClientNetwork
{
	public class C2S_SKILL_PLAY_TIME_ENDED : IXBinaryWritable
	{
		public ulong PlayingSkillAid;

		public void Write(XBinaryWriter bw)
		{
			bw.Write(PlayingSkillAid);
		}
	}
}
