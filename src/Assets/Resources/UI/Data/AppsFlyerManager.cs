/*
 * Starts the AppsFlyer SDK with the dev key and the app identifier. It reports a purchase as an
 * af_purchase event carrying the shop row's Key, the product name and the cash price, all as
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 마케팅 분석 (AppsFlyer)
/// </summary>
public class AppsFlyerManager : SingleTon<AppsFlyerManager>
{
    private readonly string devKey = "YOUR_APPSFLYER_DEV_KEY";

    public void InitApps()
    {
        AppsFlyer.initSDK(devKey, Application.identifier);
    }

    public void TrackingInapp(Table_Shop shopData, Table_ShopDesc shopDesc)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values.Add("af_content_id", shopData.Key);
        values.Add("af_content_type", shopDesc.ProductName);
        values.Add("af_price", shopData.CashCurrency.ToString());
        AppsFlyer.sendEvent("af_purchase", values);
    }
}
