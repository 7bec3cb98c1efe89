/*
 * Before and after exp and level for one skill key, plus a separate uint OffsetExp; byte levels
 * top out at 255.
 */
namespace LO_ClientNetwork
{
    public class SkillLevelupInfo
    {
        public uint AfterExp;
        public byte AfterLevel;
        public uint BeforeExp;
        public byte BeforeLevel;
        public uint OffsetExp;
        public string SkillKeyString;
    }
}
