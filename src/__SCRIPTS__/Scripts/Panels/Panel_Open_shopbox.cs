/*
 * Shows the items from a shop box reward one after another. SetShopGotcha adds a UIItemGotcha to
 * the grid for each reward, then a coroutine starts each item's animator with a delay of
 * duration_open between them. While the sequence plays, KeyListener.isPlaySequence is true and
 * OnBack returns early; after the last item the flag is cleared and the panel is registered as a
 * popup.
 */
using LO_ClientNetwork;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Open_shopbox : Panel_Base
{
    [SerializeField]
    private UIGrid _grid;

    /// <summary>
    /// Seconds between reveals; with four items at 0.25, the last starts at 0.75 s and the flag
    /// clears at 1.0 s.
    /// </summary>
    [SerializeField]
    private float duration_open = 0.25f;

    private List<UIItemGotcha> _listGotcha = new List<UIItemGotcha>();

    public override void Start()
    {
        Show(true, false, true);
        KeyListener.GetClass().isPlaySequence = true;
    }

    public override void OnBack()
    {
        if (KeyListener.GetClass().isPlaySequence)
            return;

        base.OnBack();
    }

    public void SetShopGotcha(WebGiveRewardInfo giveItems)
    {
        // With null rewards or a null list no items are added, and the coroutine still runs and
        // clears the flag at once.
        if (giveItems != null && giveItems.ItemRewardList != null)
        {
            for (int i = 0; i < giveItems.ItemRewardList.Count; i++)
            {
                UpdateItemInfo z_itemReward = giveItems.ItemRewardList[i];
                var uiGotchaObj = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemGotcha"));
                var shopGotcha = uiGotchaObj.GetComponent<UIItemGotcha>();
                shopGotcha.SetResultItem(z_itemReward.Info);
                this._listGotcha.Add(shopGotcha);
            }
        }

        base.StartCoroutine(coItemEffect());
    }

    private System.Collections.IEnumerator coItemEffect()
    {
        // One WaitForSeconds instance is reused for every step.
        var shortWait = new WaitForSeconds(duration_open);

        for (int i = 0; i < this._listGotcha.Count; i++)
        {
            this._listGotcha[i].SetAnimator();
            yield return shortWait;
        }

        KeyListener.GetClass().isPlaySequence = false;
        KeyListener.GetClass().AddPopupObj(gameObject);
    }
}
