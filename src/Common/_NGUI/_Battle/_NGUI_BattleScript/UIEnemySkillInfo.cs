/*
 * Displays one enemy skill's name, range text and icon, loading the icon texture by name through
 * the resource manager.
 */
using UnityEngine;

public class UIEnemySkillInfo : MonoBehaviour
{
    [SerializeField]
    UILabel _lblName;

    [SerializeField]
    UILabel _lblRange;

    [SerializeField]
    UITexture _texIcon;

    public void SetEnemySkillInfo(string name, string range, string icon)
    {
        _lblRange.text = range;
        _lblName.text = name;

        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(icon);
    }
}
