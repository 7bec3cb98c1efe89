/*
 * Result with a shop key, a byte gacha flag, a reward payload and one ShopBuyInfo.
 */
namespace LO_ClientNetwork
{
    public class ShopBuyResult : DefaultResult
    {
        public string BuyShopKeyString;
        public byte IsGacha;
        public WebGiveRewardInfo RewardInfo;
        public ShopBuyInfo ShopAddInfo;
    }
}
