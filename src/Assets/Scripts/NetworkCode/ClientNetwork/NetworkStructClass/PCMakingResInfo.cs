/*
 * Record of an int count plus byte currency and position types.
 */
namespace LO_ClientNetwork
{
    public class PCMakingResInfo
    {
        public int Count;
        public byte CurrencyType;
        public byte PositionType;
    }
}
