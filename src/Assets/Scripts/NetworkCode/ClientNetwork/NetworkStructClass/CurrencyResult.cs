/*
 * Result with five uint currency amounts, so no amount can be negative.
 */
namespace LO_ClientNetwork
{
    public class CurrencyResult : DefaultResult
    {
        public uint Cash;
        public uint Metal;
        public uint Nutrient;
        public uint Power;
        public uint TrainingTicket;
    }
}
