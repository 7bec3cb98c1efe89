/*
 * Shows the rewards from a web reward grant in one of two layouts. SetMailRewardEtc lists resource
 * amounts, characters and items of any type other than 0, 1 and 2, while SetMailRewardPcAndEquip
 * lists items of types 0, 1 and 2 as equipment, plus characters. The background height follows the
 * wrapper table's content between minHeight and maxHeight. On escape, characters new to the
 * collection are queued with GameManager before the base handler runs, so one of the Set methods
 * must have been called first.
 */
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_CouponReward : Panel_Base
{
    [SerializeField]
    private UILabel _lblMetal;

    [SerializeField]
    private UILabel _lblNutrient;

    [SerializeField]
    private UILabel _lblPower;

    [SerializeField]
    private UITable _tableEtc;

    [SerializeField]
    private UITable _table;

    [SerializeField]
    private GameObject _goEtc;

    [SerializeField]
    private GameObject _goPcAndEquip;

    [SerializeField]
    private GameObject _goMetal;

    [SerializeField]
    private GameObject _goNutrient;

    [SerializeField]
    private GameObject _goPower;

    [SerializeField]
    private GameObject _goResourceWrapper;

    [SerializeField]
    private UITable _tableParentWrapper;

    [SerializeField]
    private UIWidget _widgetBg;

    [SerializeField]
    private int minHeight = 480;

    [SerializeField]
    private int maxHeight = 800;

    /// <summary>
    /// Stored by either Set method; OnEscBack reads its character list.
    /// </summary>
    private WebGiveRewardInfo _webGiveReward;

    private void Start()
    {
        Show(true, false, true);
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    public override void OnBack()
    {
        base.OnBack();
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        if (_webGiveReward.PCRewardList != null && _webGiveReward.PCRewardList.Count > 0)
        {
            for (int i = 0; i < _webGiveReward.PCRewardList.Count; i++)
            {
                // Each rewarded character that IsNewCollectionHero reports as new is passed to
                // SetMailRewardPc.
                if (SingleTon<DataManager>.Instance.IsNewCollectionHero(_webGiveReward.PCRewardList[i].Index))
                {
                    SingleTon<GameManager>.Instance.SetMailRewardPc(_webGiveReward.PCRewardList[i]);
                }
            }
        }

        // The character view takes precedence; the equipment view is tried only when SetMailViewPc
        // returns false.
        if (!SingleTon<GameManager>.Instance.SetMailViewPc())
        {
            SingleTon<GameManager>.Instance.SetMailViewEquip();
        }

        base.OnEscBack(callbackEscBack);
    }

    public void SetMailRewardEtc(WebGiveRewardInfo giveReward)
    {
        _webGiveReward = giveReward;
        _goEtc.SetActive(true);
        _goPcAndEquip.SetActive(false);
        _goMetal.gameObject.SetActive(false);
        _goNutrient.gameObject.SetActive(false);
        _goPower.gameObject.SetActive(false);
        // Each resource row is shown only for a positive amount, formatted by ConvertCommaNumber.
        if (giveReward.AddMetal > 0)
        {
            _lblMetal.text = Common.ConvertCommaNumber((long)giveReward.AddMetal);
            _goMetal.gameObject.SetActive(true);
        }

        if (giveReward.AddNutrient > 0)
        {
            _lblNutrient.text = Common.ConvertCommaNumber((long)giveReward.AddNutrient);
            _goNutrient.gameObject.SetActive(true);
        }

        if (giveReward.AddPower > 0)
        {
            _lblPower.text = Common.ConvertCommaNumber((long)giveReward.AddPower);
            _goPower.gameObject.SetActive(true);
        }

        // With no resource row visible, the whole resource wrapper is hidden.
        if (!_goMetal.activeSelf && !_goNutrient.activeSelf && !_goPower.activeSelf)
        {
            _goResourceWrapper.SetActive(false);
        }

        if (giveReward.PCRewardList != null)
        {
            for (int i = 0; i < giveReward.PCRewardList.Count; i++)
            {
                PCInfo info = giveReward.PCRewardList[i];
                UIMailReward component = NGUITools.AddChild(_tableEtc.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
                component.SetPc(info);
            }
        }

        if (giveReward.ItemRewardList != null)
        {
            for (int j = 0; j < giveReward.ItemRewardList.Count; j++)
            {
                UpdateItemInfo updateItemInfo = giveReward.ItemRewardList[j];
                // Item types 0, 1 and 2 are left for the equipment layout; every other type is
                // listed here.
                if (updateItemInfo.Info.ItemType != 0 && updateItemInfo.Info.ItemType != 1 && updateItemInfo.Info.ItemType != 2)
                {
                    UIMailReward component2 = NGUITools.AddChild(_tableEtc.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
                    component2.SetItem(updateItemInfo.Info, 1);
                }
            }
        }

        _tableEtc.repositionNow = true;
        // Each reposition of the wrapper table recomputes the background height.
        _tableParentWrapper.onReposition = delegate
        {
            UpdateWidgetHeight();
        };
    }

    /// <summary>
    /// ContextMenu lets the height update run from the Inspector.
    /// </summary>
    [ContextMenu("Execute")]
    public void UpdateWidgetHeight()
    {
        // Height is minHeight plus the content height, capped at maxHeight. With the defaults 480
        // and 800, content 250 tall gives 730, and content 400 tall gives 880, which is cut to
        // 800.
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform, _tableParentWrapper.transform);
        _widgetBg.height = minHeight + (int) bounds.size.y;
        if (_widgetBg.height >= maxHeight)
        {
            _widgetBg.height = maxHeight;
        }
    }

    public void SetMailRewardPcAndEquip(WebGiveRewardInfo giveReward)
    {
        _webGiveReward = giveReward;
        _goEtc.SetActive(false);
        _goPcAndEquip.SetActive(true);
        if (giveReward.ItemRewardList != null)
        {
            for (int i = 0; i < giveReward.ItemRewardList.Count; i++)
            {
                UpdateItemInfo updateItemInfo = giveReward.ItemRewardList[i];
                // Only item types 0, 1 and 2 appear here, shown through SetEquip.
                if (updateItemInfo.Info.ItemType == 0 || updateItemInfo.Info.ItemType == 1 || updateItemInfo.Info.ItemType == 2)
                {
                    UIMailReward component = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
                    component.SetEquip(updateItemInfo.Info, 1);
                }
            }
        }

        if (giveReward.PCRewardList != null)
        {
            for (int j = 0; j < giveReward.PCRewardList.Count; j++)
            {
                PCInfo info = giveReward.PCRewardList[j];
                UIMailReward component2 = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
                component2.SetPc(info);
            }
        }

        _table.repositionNow = true;
    }
}
