/*
 * Shows one character-collection entry as a reusable scroll-view cell. The reuse scroll view hands
 * it an ItemCellCharacterBook through UpdateData, and SetCharacterBook turns that into the icon,
 * name, number, grade, troop icon, gray state and new-entry notice. Between Start and OnDestroy
 * the cell listens for NotiReddot and rechecks the notice against the entry it last displayed. A
 * click reaches the owner only through the callback stored by the latest SetCharacterBook call.
 */
using UnityEngine;

public class UICharacterBook : UIReuseScrollViewCell, EventSystem.Listener
{
	#region Members...

	// 데이터
	[SerializeField]
	private UISprite _sprIcon = null;
	[SerializeField]
	private UILabel _lblName = null;
	[SerializeField]
	private UILabel _lblNumber = null;
	[SerializeField]
	private UISprite _sprGrade = null;
	[SerializeField]
	private UITexture _texTroops = null;

	[SerializeField]
	private UIExtendButton _btnClck = null;
	[SerializeField]
	GameObject _goNotice = null;

	/// <summary>
	/// Entry last shown, read again by OnEvent; it stays null until SetCharacterBook has run.
	/// </summary>
	private Table_CharCollection _currentCollection;
	#endregion

	void Start ()
	{
		EventSystem.Handler.RegListner (this, EventSystem.eType.NotiReddot);
	}

	void OnDestroy ()
	{
		EventSystem.Handler.RemoveListner (this);
	}

	#region Public...
	public void SetCharacterBook (Table_CharCollection tPc, string number, int bookNumber, bool isHave, System.Action callbackSelect)
	{
		string icon = tPc.PCInvenIconID;
		_currentCollection = tPc;

		_sprIcon.spriteName = icon;
		_lblName.text = tPc.Char_Name;
		_lblNumber.text = number;

		_sprGrade.spriteName = Common.GetGradeSpriteName (null, (ROLE_TYPE)tPc.Char_Role, tPc.Char_Grade);

		// Only entries with a troop category load a troop icon; otherwise _texTroops keeps
		// whatever texture it already had.
		if (!string.IsNullOrEmpty (tPc.Troop_Category)) {
			Table_TroopCategory tableTroopCategory = SingleTon<DataManager>.Instance.GetTableTroopCategory (tPc.Troop_Category);
			_texTroops.mainTexture = SingleTon<ResourceManager>.Instance.loadTroopsIcon (tableTroopCategory.Squad_Icon);
		}

		// Characters the player does not own are grayed through the click button.
		SetGray (!isHave);

		if (SingleTon<DataManager>.Instance.IsNewReddotCollectionHero (tPc)) {
			_goNotice.SetActive (true);
		} else {
			_goNotice.SetActive (false);
		}

		this.callbackSelect = callbackSelect;

	}

	public void OnBtnSelect ()
	{
		if (callbackSelect != null) {
			callbackSelect ();
		}
	}

	public void SetGray (bool isGray)
	{
		_btnClck.SetGray (isGray);
	}

	public override void UpdateData (IReuseCellData CellData)
	{
		ItemCellCharacterBook item = CellData as ItemCellCharacterBook;
		// Cell data of any other type is ignored, so the cell keeps its previous contents.
		if (item != null) {
			this.SetCharacterBook (item.TablePC, item.Number, item.No, item.IsHave, item.callbackfunc);
		}
	}

	System.Action callbackSelect;

	public void OnEvent (EventSystem.Msg.Base msg)
	{
		EventSystem.eType type = msg.Type;
		switch (type) {
		case EventSystem.eType.NotiReddot:
			if (SingleTon<DataManager>.Instance.IsNewReddotCollectionHero (_currentCollection)) {
				_goNotice.SetActive (true);
			} else {
				_goNotice.SetActive (false);
			}
			break;
		}
	}
	#endregion
}
