/*
 * Runs the confirm-and-buy popup for one shop product and shows the purchase result. SetShopData
 * or SetResultShopData must fill _shopData and _panelShop before any button or packet handler
 * runs. OnBtnBuy first runs the slot-limit checks, then branches on MoneyType. In-game cash is one
 * request and one response. Real-money purchases go from a payload request, to
 * IAPManager.RequestPaymenet, to the consumed-product callback, to the store verification request,
 * and finally to its response. Start registers the four response handlers, and OnDestroy removes
 * every listener this panel registered.
 */
using UnityEngine;

using System;

using LO_ClientNetwork;
using LitJson;
using UnityEngine.UI;
using OneStore;

public class Panel_ShopBuyMsg : Panel_Base
{
    [SerializeField]
    UILabel _lblShopName;
    [SerializeField]
    UISprite _sprIcon;
    [SerializeField]
    UILabel _lblPrice;
    [SerializeField]
    GameObject _goShopItem;
    [SerializeField]
    GameObject _goLackCash;
    [SerializeField]
    GameObject _goResultShopItem;
    [SerializeField]
    UISprite _sprResultIcon;
    [SerializeField]
    UILabel _lblItemDesc;
    [SerializeField]
    UILabel _lblResultShopName;
    [SerializeField]
    UILabel _lblResultPrice;
    [SerializeField]
    UILabel _lblResultDesc;
    [SerializeField]
    UILabel _lblResultMoney;
    [SerializeField]
    GameObject _goMoney;
    [SerializeField]
    GameObject _goCash;


    
    /// <summary>
    /// Product row being shown or bought; OnBtnBuy and every handler read it.
    /// </summary>
    Table_Shop _shopData;
    /// <summary>
    /// Display text and icon row for _shopData, looked up by the same Key.
    /// </summary>
    Table_ShopDesc _shopDesc;
    /// <summary>
    /// Parent shop panel; OnBtnShopOpen uses it to switch tabs before this popup closes.
    /// </summary>
    Panel_Shop _panelShop;

    public override void Start()
    {
        Show(true);
        KeyListener.GetClass().AddPopupObj(this.gameObject);

        EventManager.StartListening(this, (uint)SIGNALTYPE.SIGNALTYPE_S2C_SHOP_BUY_CASH, PacketHandlerShopBuyCash);
        EventManager.StartListening(this, (uint)SIGNALTYPE.SIGNALTYPE_S2C_SHOP_BUY_WON, PacketHandlerShopBuyWon);
        EventManager.StartListening(this, (uint)SIGNALTYPE.SIGNALTYPE_S2C_SHOP_BUY_WON_PAYLOAD, PacketHandlerShopBuyWonPayLoad);

        EventManager.StartListening(this, (uint)SIGNALTYPE.SIGNALTYPE_S2C_SHOP_BUY_ONESTORE, PacketHandlerShopBuyOneStore);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    /// <summary>
    /// The slot checks run in a fixed order, and the first one that hits shows message 791 and
    /// stops the purchase. Only SLOT products whose SellItemKeyString matches one of the checks can
    /// be blocked here.
    /// </summary>
    public void OnBtnBuy()
    {
        if (IsCheckSquadSlotCount())
        {
            return;
        }
        if (IsCheckPCInvenSlotCount())
        {
            return;
        }
        if (IsCheckEquipInvenSlotCount())
        {
            return;
        }        
        if (IsCheckPcRestoreSlotCount())
        {
            return;
        }
        if (IsCheckPCMakingSlotCount())
        {
            return;
        }
        if (IsCheckEquipMakingSlotCount())
        {
            return;
        }

        // MoneyType 1 is paid in in-game cash. Any other value takes the real-money route, even
        // though SetShopData only formats prices for 0 and 1.
        if (_shopData.MoneyType == 1)
        {
            // Example: a cost of 500 against a balance of 300 asks whether to open the cash tab,
            // and nothing is sent.
            if (_shopData.CashCurrency > SingleTon<DataManager>.Instance.Cash)
            {
                ShowMessage(Localization.Get("732"), GlobalDefines.MessageType.YESNO, () =>
                {
                    OnBtnShopOpen();
                }, null);
            }
            else
            {
                // 캐쉬 구입
                ShowWaitMessage(true);
                C2WPacket.Send_C2W_SHOP_BUY_CASH(SingleTon<DataManager>.Instance.AccessToken,
                    SingleTon<DataManager>.Instance.WID,
                    _shopData.Key);
            }
        }
        else
        {
            // The wait message stays up until a response handler or the purchase-fail callback
            // clears it.
            ShowWaitMessage(true);
            // 원 구입
            C2WPacket.Send_C2W_SHOP_BUY_WON_PAYLOAD(SingleTon<DataManager>.Instance.AccessToken,
                SingleTon<DataManager>.Instance.WID,
                _shopData.BillingID);

            // Both callbacks are assigned on the shared IAPManager and replace whatever a previous
            // panel set. They run later, after PacketHandlerShopBuyWonPayLoad has started the
            // payment.
            SingleTon<IAPManager>.Instance.callbackOnProductConsumed = (PurchaseData t) =>
            {
                // 소비 : 정상적인 결제 
                Table_Shop tableshopSku = SingleTon<DataManager>.Instance.GetTableShopSKU(t.productId);
                // The consumed purchase is mapped back to a shop row through its product id. If no
                // row matches, nothing is sent and the wait message stays up.
                if (tableshopSku != null)
                {
                    Table_ShopDesc tableShopDesc = SingleTon<DataManager>.Instance.GetTableShopDesc(tableshopSku.Key);
                    C2WPacket.Send_C2W_SHOP_BUY_ONESTORE(SingleTon<DataManager>.Instance.AccessToken,
                        SingleTon<DataManager>.Instance.WID,
                        tableshopSku.Key,
                        t.packageName,
                        t.productId,
                        t.purchaseId,
                        t.developerPayload);
                }
            };

            SingleTon<IAPManager>.Instance.callbackOnPurchasedFail = () =>
            {
                ShowWaitMessage(false);
            };
        }

	}

    /// <summary>
    /// Switches the parent shop to its CASH tab, then closes this popup so that tab is visible.
    /// </summary>
    public void OnBtnShopOpen()
    {
        _panelShop.SetTab(SHOP_CATEGORY.CASH);
        OnBack();
    }

    /// <summary>
    /// Fills the confirm view. If cash is short, the price is wrapped in NGUI colour markup and
    /// _goLackCash is switched off. When MoneyType is neither 0 nor 1, _lblPrice keeps its previous
    /// text.
    /// </summary>
    public void SetShopData(Table_Shop shopData, Panel_Shop panelShop)
    {
        _shopDesc = SingleTon<DataManager>.Instance.GetTableShopDesc(shopData.Key);
        _shopData = shopData;
        _lblShopName.text = _shopDesc.ProductName;
        _lblItemDesc.text = _shopDesc.NPCDescription;
        _goShopItem.SetActive(true);
        if (_shopData.MoneyType == 1)
        {
            if (_shopData.CashCurrency > SingleTon<DataManager>.Instance.Cash)
            {
                _goLackCash.SetActive(false);
                Common.SetStringBuilder(_lblPrice, "[c][f10916]", Common.ConvertCommaNumber(_shopData.CashCurrency));
            }
            else
            {
                _lblPrice.text = Common.ConvertCommaNumber(_shopData.CashCurrency);
            }
        }
        else if (_shopData.MoneyType == 0)
        {
            _lblPrice.text = Common.ConvertCommaNumber(_shopData.KRW);
        }

        _sprIcon.spriteName = _shopDesc.SellItemIcon;

        _panelShop = panelShop;
    }

    /// <summary>
    /// Fills the result view instead of the confirm view. Cash products use message 742 with the
    /// price, the name and a count of "1". Real-money products use message 741 with only the name,
    /// and each case swaps the money and cash groups.
    /// </summary>
    public void SetResultShopData(Table_Shop shopData, Panel_Shop panelShop)
    {
        _shopDesc = SingleTon<DataManager>.Instance.GetTableShopDesc(shopData.Key);
        _shopData = shopData;
        _lblResultShopName.text = _shopDesc.ProductName;
        _goLackCash.SetActive(false);
        _goShopItem.SetActive(false);
        _goResultShopItem.SetActive(true);

        _sprResultIcon.spriteName = _shopDesc.SellItemIcon;
        _panelShop = panelShop;
        if (_shopData.MoneyType == 1)
        {
            _lblResultDesc.text = Localization.Format("742", Common.ConvertCommaNumber(_shopData.CashCurrency), _shopDesc.ProductName, "1");
            _lblResultPrice.text = Common.ConvertCommaNumber(_shopData.CashCurrency);
            _goMoney.SetActive(false);
            _goCash.SetActive(true);
        }
        else
        {
            _lblResultMoney.text = Common.ConvertCommaNumber(_shopData.KRW);
            _lblResultDesc.text = Localization.Format("741", _shopDesc.ProductName);
            _goMoney.SetActive(true);
            _goCash.SetActive(false);
        }
    }

    public void OnBtnCancel()
    {
        OnBack();
    }

    /// <summary>
    /// Response to the payload request. Only on success does it hand the server's payload code and
    /// _shopData to IAPManager to start the store payment. The wait message is left up.
    /// </summary>
    void PacketHandlerShopBuyWonPayLoad(WebResponseState obj)
    {
        W2C_SHOP_BUY_WON_PAYLOAD packet = obj as W2C_SHOP_BUY_WON_PAYLOAD;
        if (packet.result.ErrorCode == 0)
        {
            SingleTon<IAPManager>.Instance.RequestPaymenet(_shopData, packet.result.PayloadCode);
        }
    }

    /// <summary>
    /// Clears the wait message and closes only when ErrorCode is 0. On an error the popup stays
    /// open.
    /// </summary>
    void PacketHandlerShopBuyWon(WebResponseState obj)
    {
        W2C_SHOP_BUY_WON packet = obj as W2C_SHOP_BUY_WON;
        ShowWaitMessage(false);

        if (packet.result.ErrorCode == 0)
        {
            OnBack();
        }
    }

    /// <summary>
    /// Final step of the real-money route: the server's reply to the verification sent from the
    /// consumed-product callback.
    /// </summary>
    void PacketHandlerShopBuyOneStore(WebResponseState obj)
    {
        W2C_SHOP_BUY_ONESTORE packet = obj as W2C_SHOP_BUY_ONESTORE;
        ShowWaitMessage(false);

        if (packet.result.ErrorCode == 0)
        {
            OnBack();
        }
    }

    /// <summary>
    /// Does not read the packet's result. It reports the purchase to AppsFlyer tracking, clears the
    /// wait message and closes the popup.
    /// </summary>
    void PacketHandlerShopBuyCash(WebResponseState obj)
    {
        W2C_SHOP_BUY_CASH packet = obj as W2C_SHOP_BUY_CASH;

        SingleTon<AppsFlyerManager>.Instance.TrackingInapp(_shopData, _shopDesc);

        ShowWaitMessage(false);
        OnBack();
    }

    /// <summary>
    /// Blocks a squad-extension purchase once the squad list already holds exactly MAX_SQUAD_LIST
    /// entries.
    /// </summary>
    bool IsCheckSquadSlotCount()
    {
        // 개수가 초과 됐으면 
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("Consumable_SquadExt") &&
            SingleTon<DataManager>.Instance.GetAllSquadInfo().Count ==
            GlobalDefines.Const.MAX_SQUAD_LIST)
        {

            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A lock-slot count of 0 means no PC making slot is left to unlock, so the extension is
    /// refused.
    /// </summary>
    bool IsCheckPCMakingSlotCount()
    {
        // 개수가 초과 됐으면 
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("Consumable_PCMakingExt") &&
            SingleTon<DataManager>.Instance.GetPCMakerLockSlotCount() ==
            0)
        {

            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }

    bool IsCheckEquipMakingSlotCount()
    {
        // 개수가 초과 됐으면 
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("Consumable_EquipMakingExt") &&
            SingleTon<DataManager>.Instance.GetEquipMakerLockSlotCount() ==
            0)
        {

            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refuses a PC inventory extension when the current maximum equals the PC_SLOT_MAX_COUNT
    /// global value.
    /// </summary>
    bool IsCheckPCInvenSlotCount()
    {
        // 개수가 초과 됐으면 
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("Consumable_PCInvenExt") &&
            SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_PC) ==
            SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_SLOT_MAX_COUNT).Value)
        {

            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the equipment inventory maximum against the INVAN_EQUIP_START_COUNT global value,
    /// as written.
    /// </summary>
    bool IsCheckEquipInvenSlotCount()
    {
        // 개수가 초과 됐으면 
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("Consumable_EquipInvenExt") &&
            SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_EQUIP) ==
            SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.INVAN_EQUIP_START_COUNT).Value)
        {

            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refuses the "TestItem_11" slot product when no PC restore slot is still locked.
    /// </summary>
    bool IsCheckPcRestoreSlotCount()
    {
        if (_shopData.ProductType == (int)SHOP_CATEGORY.SLOT &&
            _shopData.SellItemKeyString.Equals("TestItem_11") &&
            SingleTon<DataManager>.Instance.GetPcRestoreLockSlotCount() ==
            0)
        {
            ShowMessage(Localization.Get("791"), GlobalDefines.MessageType.OK);
            return true;
        }
        return false;
    }
}
