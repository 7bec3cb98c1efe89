/*
 * Result with a PC ID, a byte slot number and a uint squad index.
 */
namespace LO_ClientNetwork
{
    public class UnsetPCToSquadResult : DefaultResult
    {
        public ulong PCID;
        public byte SlotNo;
        public uint SquadIndex;
    }
}
