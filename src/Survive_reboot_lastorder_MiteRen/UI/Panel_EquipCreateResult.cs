/*
 * Popup presenting a newly crafted equipment item: it fills the icon, grade sprite, descriptions
 * and name from the equipment table, plays an SS or ordinary reveal animation and sound, and
 * lights the one rank frame matching the grade. Closing with Esc first calls SetMailViewEquip.
 */
using UnityEngine;
using System;
using LO_ClientNetwork;

public class Panel_EquipCreateResult : Panel_Base 
{
	[SerializeField] UISprite				_sprItemIcon;
	[SerializeField] UISprite				_sprGrade;
	[SerializeField] UILabel				_lblDesc;
	[SerializeField] UILabel				_lblItemName;
	[SerializeField] UILabel				_lblDescDetail;
	[SerializeField] UnityEngine.Animator	_animator;

	[SerializeField] GameObject[]			_goRankFrame;


	public override void Start ()
    {
        Show(true, false, false);
        KeyListener.GetClass().AddPopupObj(gameObject);
	}

    public override void OnEscBack(System.Action callbackEscBack)
    {
        SingleTon<GameManager>.Instance.SetMailViewEquip();
        base.OnEscBack(callbackEscBack);
    }
	
	public void SetResultItem(LO_ClientNetwork.ItemInfo item)
	{
		Table_ItemEquip table	= SingleTon<DataManager>.Instance.GetTableItemEquip (item.ItemKeyString);
		// An item key with no equipment table row closes the popup at once.
		if (table == null)
		{
			OnBack ();
			return;
		}

		ITEM_TYPE itemType			= (ITEM_TYPE)table.ItemType;

		_sprItemIcon.spriteName						= table.ImgName;
		_sprGrade.spriteName						= Common.GetItemGradeSpriteNameCommon ((ITEM_TYPE)table.ItemType, table.ItemGrade);
		_lblDesc.text								= Common.GetItemDesc (item);
		_lblDescDetail.text							= Common.GetEquipDetailDesc(item, 0);

		_lblItemName.text							= table.ItemName;

		if (Common.GetItemGrade (item) == (int)LO_ClientNetwork.ItemInfo.EquipItemGrade.SS)
		{
			_animator.SetTrigger ("SS_Rank");
			GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI ("equip_S"));
		}
		else
		{
			_animator.SetTrigger ("Other_Rank");
			GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI ("equip_basic"));
		}

		foreach (var frame in _goRankFrame)
		{
			frame.SetActive (false);
		}
		// The frame index is the grade minus 2, so grade 2 lights the first frame; all frames are
		// cleared first so only one shows.
		_goRankFrame [Common.GetItemGrade (item) - 2].SetActive (true);
	}
}
