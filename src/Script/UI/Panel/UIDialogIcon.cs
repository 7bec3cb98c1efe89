/*
 * A row showing an icon and a count, with an optional description.
 */
using UnityEngine;

public class UIDialogIcon : MonoBehaviour
{
    [SerializeField] private UISprite _sprIcon;
    [SerializeField] private UILabel _lblCount;
    [SerializeField] private UILabel _lblDesc;

    public void SetDialogItem(string imgName, string count)
    {
        _sprIcon.spriteName = imgName;
        _lblCount.text = count;
        // Item rows clear the description line.
        _lblDesc.text = string.Empty;
    }

    public void SetDialogResource(string imgName, string count, string color, string researchDesc)
    {
        _sprIcon.spriteName = imgName;
        // The color text is placed in front of the count within the same label text, so the label
        // must read it as markup.
        _lblCount.text = color + count;
        _lblDesc.text = researchDesc;
    }
}
