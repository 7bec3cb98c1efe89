/*
 * Shows one level-gated equipment slot for a character. SetLevel stores the slot's index, required
 * level and item type, then writes the level label. It unlocks the slot once the character's level
 * is high enough, and shows a notice dot from a flag on the character that it then clears. The
 * select button reports the slot index through the stored callback, and subclasses extend SetLock
 * to draw an icon.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UICharacterEquip : MonoBehaviour
{
	[SerializeField] protected GameObject _lock;
	[SerializeField] protected UILabel	_lblLevelLimit;
	[SerializeField] protected GameObject _goNotice;
	
	protected System.Action<int>	callbackSelect;	
	protected int					_level;
	protected ITEM_TYPE 			_itemType;
	protected int					_index;

	public virtual void SetLock(bool bLock, string itemIcon)
	{
		_lock.SetActive(bLock);
	}

	public void SetLevel(ClientPcInfo pc, int index, int level, int curLevel, ITEM_TYPE itemType, System.Action<int> callbackSelect)
	{
		_index = index;
		_level = level;
		_itemType = itemType;
		_lblLevelLimit.text = Localization.Format("192", level);

		// For example, level 10 with curLevel 12 unlocks; when curLevel is lower, SetLock isn't
		// called and the lock keeps its current state.
		if(curLevel >= level)
			SetLock(false, string.Empty);

		this.callbackSelect = callbackSelect;

		if(itemType == ITEM_TYPE.PCITEM)
		{
			if(pc.RedDotCoreLink == true)
			{
				_goNotice.SetActive(true);
			}
			else
			{
				_goNotice.SetActive(false);
			}

			// Clearing the flag after reading it means the dot shows once, and the next SetLevel
			// call hides it.
			pc.RedDotCoreLink = false;
		}
		else
		{
			if(pc.RedDotEquipSlotOpen == true)
			{
				_goNotice.SetActive(true);
			}
			else
			{
				_goNotice.SetActive(false);
			}

			pc.RedDotEquipSlotOpen = false;
		}
	}

	public void OnbtnEquipSelect()
	{
		if(callbackSelect != null)
			callbackSelect(_index);
	}

	public bool IsLock()
	{
		return _lock.activeSelf;
	}

	public string GetLevelText()
	{
		return _lblLevelLimit.text;
	}

	public ITEM_TYPE GetItemType()
	{
		return _itemType;
	}
}
