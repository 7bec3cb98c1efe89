/*
 * Skill record of uint exp, key string and byte level.
 */
namespace LO_ClientNetwork
{
    public class SkillInfo
    {
        public uint SkillExp;
        public string SkillKeyString;
        public byte SkillLevel;
    }
}
