/*
 * Shows one daily battle reward as a sprite with a tooltip and an "x N" count; the PC variant
 * first switches the sprite to the PC atlas. A count of zero hides the count label, and a nonzero
 * count only sets the label's text.
 */
using UnityEngine;

public class UIDailyBattleReward : MonoBehaviour
{
    [SerializeField]
    UISprite _sprIcon;

    [SerializeField]
    UILabel _lblCount;


    public void SetDailyBattleReward(string sprName, uint count)
    {
        _sprIcon.spriteName = sprName;
        Common.AddTooltip(_sprIcon, sprName);

        if (count == 0)
        {
            _lblCount.gameObject.SetActive(false);
        }
        else
        {
            _lblCount.text = "x " + count;
        }
    }

    public void SetDailyBattleRewardPc(string sprName, uint count)
    {
        _sprIcon.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
        _sprIcon.spriteName = sprName;
        Common.AddTooltip(_sprIcon, sprName);

        if (count == 0)
        {
            _lblCount.gameObject.SetActive(false);
        }
        else
        {
            _lblCount.text = "x " + count;
        }
    }
}
