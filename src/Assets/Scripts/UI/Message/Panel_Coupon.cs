/*
 * Lets the player enter a coupon code and sends it to the server. On a successful response (event
 * 97) it closes itself and opens a reward panel with the granted rewards.
 */
using LO_ClientNetwork;
using UnityEngine;

public class Panel_Coupon : Panel_Base
{
    [SerializeField]
    private UIInput _inputCoupon;

    public override void Start()
    {
        KeyListener.GetClass().AddPopupObj(gameObject);
        Show(true, false, true);
        BackGroundClose();
        EventManager.StartListening(this, 97u, HandlePakcetUsecoupon);
    }

    private void HandlePakcetUsecoupon(WebResponseState obj)
    {
        W2C_USE_COUPON w2C_USE_COUPON = obj as W2C_USE_COUPON;
        ShowWaitMessage(false);
        // On a non-zero error code, only the wait message is hidden and the panel stays open.
        if (w2C_USE_COUPON.result.ErrorCode == 0L)
        {
            OnBack();

            Panel_CouponReward component = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CouponReward")).GetComponent<Panel_CouponReward>();
            component.SetMailRewardEtc(w2C_USE_COUPON.result.RewardInfo);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public void OnBtnSendCoupon()
    {
        // Empty input shows message 679 and sends nothing.
        if (string.IsNullOrEmpty(_inputCoupon.value))
        {
            ShowMessage(Localization.Get("679"));
        }
        else
        {
            ShowWaitMessage(true);
            C2WPacket.Send_C2W_USE_COUPON(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _inputCoupon.value);
        }
    }
}
