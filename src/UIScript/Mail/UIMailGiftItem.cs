/*
 * Shows one gift entry in a mail by setting the sprite name, the item name and an amount label
 * prefixed with "X ".
 */
using UnityEngine;

public class UIMailGiftItem : MonoBehaviour {

    [SerializeField]
    private UILabel _lblAmount;
    [SerializeField]
    private UILabel _lblItemName;
    [SerializeField]
    private UISprite _sprItemIcon;

    public void SetGiftMailItem(string icon, string itemName, string amount)
    {
        _sprItemIcon.spriteName = icon;
        _lblItemName.text = itemName;
        _lblAmount.text = "X " + amount;
    }

}
