// Stand-in for the OneStore IAP SDK's PurchaseData: one purchase as the store reports it.
namespace OneStore
{
    public class PurchaseData
    {
        public string productId;
        public string packageName;
        public string purchaseId;
        public string developerPayload;
    }
}
