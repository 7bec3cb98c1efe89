/*
 * Fills a buff description row by loading the named buff texture into the icon and setting the
 * text.
 */
using UnityEngine;

public class UIBattleSkillBuffDesc : MonoBehaviour
{
    [SerializeField]
    private UITexture _texIcon;

    [SerializeField]
    private UILabel _lblDesc;

    public void SetBattleSkillBuffDesc(string strTexture, string desc)
    {
        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadBuffTexture(strTexture);
        _lblDesc.text = desc;
    }

}
