/*
 * Pairs a uint slot count with an int inventory type.
 */
namespace LO_ClientNetwork
{
    public class InvenExtendInfo
    {
        public uint AfterSlotCount;
        public int InvenType;
    }
}
