/*
 * Record with a target AID, an int type, a float value and a skill key.
 */
namespace LO_ClientNetwork
{
    public class SpecialSkillInfo
    {
        public ulong TargetAID;
        public int Type;
        public float Value;
        public string SkillKeyString;
    }
}
