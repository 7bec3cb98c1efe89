/*
 * Draws one enchant material slot with two tap routes. An empty slot set by SetEmpyMatrial
 * forwards select taps to its callback, and a slot filled by SetMatrial shows the item icon and
 * forwards clear taps to a separate callback.
 */
using UnityEngine;

public class UIEnchantMaterial : MonoBehaviour {

	[SerializeField] private UISprite	_sprMaterialIcon;
	[SerializeField] private GameObject	_goMateriaSelect;

    private void Awake()
    {
        // The icon starts hidden, so the slot shows no item until SetMatrial assigns one.
        if (_sprMaterialIcon != null)
        {
            _sprMaterialIcon.gameObject.SetActive(false);
        }

	}

	private System.Action callbackClear;
	private System.Action callbackSelect;
	private void OnDestroy()
	{
		callbackClear = null;
		callbackSelect = null;
	}

	public void SetEmpyMatrial(System.Action callbackSelect)
	{
		_goMateriaSelect.SetActive(true);
		this.callbackSelect = callbackSelect;
	}

	public void SetMatrial(LO_ClientNetwork.ItemInfo matrial, System.Action callbackClear)
	{
		_sprMaterialIcon.spriteName = SingleTon<DataManager>.Instance.GetTableItemEquip(matrial.ItemKeyString).ImgName;
		_sprMaterialIcon.gameObject.SetActive(true);
		this.callbackClear = callbackClear;
	}

	public void OnBtnMaterialSelect()
	{
		if(callbackSelect != null) callbackSelect();
	}

	public void OnBtnMaterialClear()
	{
		if(callbackClear != null) callbackClear();
	}
}
