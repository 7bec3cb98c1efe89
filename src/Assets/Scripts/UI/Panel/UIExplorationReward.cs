/*
 * Fills one exploration reward entry: the icon sprite from the consumable's image name, "x "
 * followed by the formatted count, and the consumable's tooltip on the icon; Awake caches the
 * transform in Trans.
 */
using UnityEngine;

public class UIExplorationReward : MonoBehaviour {

    [SerializeField] private UISprite _sprRewardIcon;
    [SerializeField] private UILabel _lblRewardCount;
    public Transform Trans
    {
        get;
        set;
    }

    private void Awake()
    {
        Trans = transform;
    }

    public void SetExplorationReward(Table_ItemConsumable tConsumable, int count)
    {
        _sprRewardIcon.spriteName = tConsumable.ImgName;
        _lblRewardCount.text = "x" + " " + Common.ConvertCommaNumber(count);

        Common.AddTooltip(_sprRewardIcon, tConsumable);
    }
}
