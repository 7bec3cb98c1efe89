/*
 * Result carrying one payload code string.
 */
namespace LO_ClientNetwork
{
    public class ShopBuyWonPayloadResult : DefaultResult
    {
        public string PayloadCode;
    }
}
