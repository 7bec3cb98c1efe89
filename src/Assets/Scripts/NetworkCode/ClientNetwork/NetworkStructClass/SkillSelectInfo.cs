/*
 * Record with an Aid, a skill key, a target Aid and a byte target grid position.
 */
namespace LO_ClientNetwork
{
    public class SkillSelectInfo
    {
        public ulong Aid;
        public string SkillKeyString;
        public ulong TargetAid;
        public byte TargetGridPos;
    }
}
