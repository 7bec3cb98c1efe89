/*
 * Result with a byte squad index and a stage key string.
 */
namespace LO_ClientNetwork
{
    public class ExplorationCancelResult : DefaultResult
    {
        public byte SquadIndex;
        public string StageKeyString;
    }
}
