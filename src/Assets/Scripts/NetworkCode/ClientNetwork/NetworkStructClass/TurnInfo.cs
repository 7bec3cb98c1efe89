/*
 * Turn entry: Aid, int index, reserve skill flag, round and key, and double current and previous
 * turn positions.
 */
namespace LO_ClientNetwork
{
    public class TurnInfo
    {
        public ulong Aid;
        public int Index;
        public byte IsReserveSkill;
        public double PreTurnPos;
        public int ReserveRound;
        public string ReserveSkillKeyString;
        public double TurnPos;
    }
}
