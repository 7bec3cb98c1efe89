/*
 * Fills one shop entry in a reusable scroll list and forwards buy presses to the owner. UpdateData
 * takes the shop row, the callback and the buy record from the cell data. It looks up the product
 * text, picks the price display by money type and works out the sold-out or remaining state from
 * the purchase limit. OnBtnBuy sends the stored row unless the sold-out marker is showing.
 */
using System;
using UnityEngine;

public class UIShopItem : UIReuseScrollViewCell
{
    private Action<Table_Shop> callbackSend;
    /// <summary>
    /// Starts as an empty row, but it is sent only once UpdateData has also set callbackSend.
    /// </summary>
    private Table_Shop mShopData = new Table_Shop();
    
    [SerializeField]
    private UILabel _lblName, _lblPrice, _lblTime, _lblLimit;

    [SerializeField]
    private GameObject _goLimit, _goEvent;
    [SerializeField]
    private UISprite _sprItemIcon;

    [SerializeField]
    private GameObject _goCash;
    [SerializeField]
    private UILabel _lblMoney;

    [SerializeField]
    private GameObject _goNotice;

    [SerializeField]
    private GameObject _goSoldOut;

    [SerializeField]
    private UILabel _lblAmount;

    [SerializeField]
    private GameObject _goAmount;

    public void OnBtnBuy()
    {
        if (callbackSend != null)
        {
            // A sold-out entry swallows the press, so the owner never sees a buy request for it.
            if (_goSoldOut.activeSelf == true)
                return;

            callbackSend(mShopData);
        }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellShopData data = CellData as ItemCellShopData;
        if (data != null)
        {
            mShopData = data.shopData;
            callbackSend = data.callbackSend;

            Table_ShopDesc tableShopDesc = SingleTon<DataManager>.Instance.GetTableShopDesc(mShopData.Key);
            _lblName.text = tableShopDesc.ProductName;
            // MoneyType 0 shows a comma-grouped price in KRW in the money label; any other type
            // shows the cash icon and price and clears the money label.
            if(mShopData.MoneyType == 0)
            {
                _goCash.SetActive(false);
                _lblMoney.text = Common.ConvertCommaNumber(mShopData.KRW) + " KRW";
            }
            else
            {
                _goCash.SetActive(true);
                _lblMoney.text = string.Empty;
                _lblPrice.text = Common.ConvertCommaNumber(mShopData.CashCurrency);
            }
            _goEvent.SetActive(false);
            _goLimit.SetActive(false);
            _lblTime.gameObject.SetActive(false);
            _sprItemIcon.spriteName = tableShopDesc.SellItemIcon;

            if(SingleTon<DataManager>.Instance.IsReddotShopItem(mShopData))
            {
                _goNotice.SetActive(true);
            }
            else
            {
                _goNotice.SetActive(false);
            }

            // LimitType 0 means no purchase limit, so neither the remaining count nor the sold-out
            // marker is shown.
            if(mShopData.LimitType == 0)
            {
                _goAmount.SetActive(false);
                _goSoldOut.SetActive(false);
            }
            else
            {
                // With LimitValue 5 and BuyCount 5, the entry is sold out; with BuyCount 2, it
                // shows 3 left; with no buy record, it shows 5.
                if(data.shopBuyInfo != null && data.shopBuyInfo.BuyCount >= mShopData.LimitValue)
                {
                    _goSoldOut.SetActive(true);
                    _goAmount.SetActive(false);
                }
                else
                {
                    _lblAmount.text = (data.shopBuyInfo != null ? mShopData.LimitValue - data.shopBuyInfo.BuyCount : mShopData.LimitValue).ToString();
                    _goSoldOut.SetActive(false);
                    _goAmount.SetActive(true);
                }
            }
        }
    }
}
