/*
 * Record with an int buy count, a ulong end time, a byte item type and a shop key.
 */
namespace LO_ClientNetwork
{
    public class ShopBuyInfo
    {
        public int BuyCount;
        public ulong EndTime;
        public byte ShopItemType;
        public string ShopKeyString;
    }
}
