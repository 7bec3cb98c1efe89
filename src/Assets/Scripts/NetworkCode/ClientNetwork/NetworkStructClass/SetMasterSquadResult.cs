/*
 * Result carrying one uint squad index.
 */
namespace LO_ClientNetwork
{
    public class SetMasterSquadResult : DefaultResult
    {
        public uint SquadIndex;
    }
}
