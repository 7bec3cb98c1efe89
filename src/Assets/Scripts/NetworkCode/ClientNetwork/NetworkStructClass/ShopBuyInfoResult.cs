/*
 * Result wrapping a list of ShopBuyInfo under ShopAddInfoList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class ShopBuyInfoResult : DefaultResult
    {
        public List<ShopBuyInfo> ShopAddInfoList;
    }
}
