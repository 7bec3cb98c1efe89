/*
 * Item-slot variant whose SetLock also sets the icon sprite, enabling it only when the icon name
 * is non-empty.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UICharacterEquipItem : UICharacterEquip 
{
	[SerializeField] private UISprite _sprItemIcon;

	public override void SetLock(bool bLock, string itemIcon)
	{
		base.SetLock(bLock, itemIcon);
		_sprItemIcon.spriteName = itemIcon;
		if(!string.IsNullOrEmpty(itemIcon)) _sprItemIcon.enabled = true;
	}
}
