/*
 * Handles One Store in-app purchases. Init hooks the flow's success and error events.
 * RequestPaymenet starts a purchase for a shop row's BillingID with the caller's payload. The
 * handlers forward results to the two public callbacks, and the error text is dropped.
 */
using System;
using OneStore;
using UnityEngine;

/// <summary>
/// 현금 결제 (원스토어)
/// </summary>
public class IAPManager : SingleTon<IAPManager>
{
    public Action<PurchaseData> callbackOnProductConsumed;
    public Action callbackOnPurchasedFail;

    public void Init()
    {
        // Removing before adding keeps one subscription per handler however often Init runs.
        Onestore_IapCallbackManager.launchPurchaseFlowSuccessEvent -= OnPurchaseSuccess;
        Onestore_IapCallbackManager.launchPurchaseFlowErrorEvent -= OnPurchaseError;
        Onestore_IapCallbackManager.launchPurchaseFlowSuccessEvent += OnPurchaseSuccess;
        Onestore_IapCallbackManager.launchPurchaseFlowErrorEvent += OnPurchaseError;
    }

    public void RequestPaymenet(Table_Shop shopData, string payloadCode)
    {
        Onestore_IapCallManager.launchPurchaseFlowAsync(shopData.BillingID, payloadCode);
    }

    private void OnPurchaseSuccess(PurchaseData data)
    {
        if (callbackOnProductConsumed != null)
            callbackOnProductConsumed(data);
    }

    private void OnPurchaseError(string error)
    {
        if (callbackOnPurchasedFail != null)
            callbackOnPurchasedFail();
    }
}
