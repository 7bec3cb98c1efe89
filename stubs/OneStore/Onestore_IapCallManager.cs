// Stand-in for the OneStore IAP SDK's Onestore_IapCallManager: billing answers unpaid (a purchase fails) unless a test calls SetPaidForTest(true).
// Answers go, as the SDK's do, by SendMessage to the object "Onestore_IapCallbackManager": purchase JSON on success, else an error text.
using System;
using System.Text.Json;
using UnityEngine;

namespace OneStore
{
    public static class Onestore_IapCallManager
    {
        static bool paid;

        public static bool IsServiceCreated => true;

        public static void SetPaidForTest(bool purchasesSucceed) => paid = purchasesSucceed;

        public static void launchPurchaseFlowAsync(string productId, string payload)
        {
            if (!paid)
            {
                Answer("PurchaseFlowListener", "RESULT_USER_CANCELED");
                return;
            }
            var data = new PurchaseData
            {
                productId = productId,
                packageName = Application.identifier,
                purchaseId = Guid.NewGuid().ToString("N"),
                developerPayload = payload,
            };
            Answer("PurchaseFlowListener", Json(data));
        }

        // A paid purchase is handed over at once, so none is left waiting.
        public static void getPurchases() => Answer("QueryPurchaseListener", "NO_PURCHASE");

        static string Json(PurchaseData data) => JsonSerializer.Serialize(data, new JsonSerializerOptions { IncludeFields = true });

        static void Answer(string method, string message)
            => GameObject.Find("Onestore_IapCallbackManager")?.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
    }
}
