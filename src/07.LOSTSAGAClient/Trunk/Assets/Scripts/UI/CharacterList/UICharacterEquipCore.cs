/*
 * Core-slot variant: locking also sets and shows the core icon and toggles a second lock object,
 * and SetCoreValue writes the value through a localized format.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UICharacterEquipCore : UICharacterEquip
{
	[SerializeField] private UISprite _sprCoreIcon;
	[SerializeField] private UILabel _lblCoreValue;
	[SerializeField] private GameObject _goLock;


	public override void SetLock(bool bLock, string itemIcon)
	{
		base.SetLock(bLock, itemIcon);
		_sprCoreIcon.spriteName = itemIcon;
		_sprCoreIcon.gameObject.SetActive(true);
		_goLock.SetActive(bLock);
	}

	public void SetCoreValue(string value)
	{
		_lblCoreValue.text = Localization.Format("790", value);
	}
}
