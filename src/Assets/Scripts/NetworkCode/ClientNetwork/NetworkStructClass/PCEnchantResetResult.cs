/*
 * Result pairing a PCInfo with an UpdateItemInfo; W2C_PCENCHANT_RESET reads it from JSON.
 */
namespace LO_ClientNetwork
{
    public class PCEnchantResetResult : DefaultResult
    {
        public PCInfo Info;
        public UpdateItemInfo ItemInfo;
    }
}
