/*
 * Lays out one troop as a reusable scroll-view cell. SetTroopsPerson spawns one clickable
 * character icon per member, lights a progress slot for each owned member and sizes the cell to
 * the number of icon rows. Slots are _goGetBG/_goGet pairs read at the same index, so _goGet needs
 * at least as many entries as _goGetBG. The complete marker and the gift sprite swap depending on
 * IsCollectionReward, which is checked while building, after building, and again in
 * OnCheckRewardFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharacterBookTroops : UIReuseScrollViewCell
{
	[SerializeField]
	UITable _table = null;

	[SerializeField]
	UITable _getTable = null;

	[SerializeField]
	GameObject[] _goGetBG = null;

	[SerializeField]
	GameObject[] _goGet = null;

	[SerializeField]
	UITexture _texTroopsIcon = null;

	[SerializeField]
	UISprite _sprTroopsIcon = null;

	[SerializeField]
	UILabel _lblTroopsName = null;

	[SerializeField]
	UIWidget _widget = null;

	[SerializeField]
	GameObject _goGetComplete = null;

	[SerializeField]
	UISprite _sprGiftOn = null;

	System.Action callbackComplete;

	Table_TroopCategory _troopsCategory = null;

	/// <summary>
	/// Base cell height in pixels, used for a single row of icons.
	/// </summary>
	int height = 300;

	public void SetTroopsPerson(List<Table_CharCollection> listTroops, Table_TroopCategory troopsCategory, UITable.OnReposition update, System.Action callbackComplete)
	{
		_troopsCategory = troopsCategory;
		_texTroopsIcon.mainTexture = SingleTon<ResourceManager>.Instance.loadTroopsIcon (troopsCategory.Squad_Icon);
		_lblTroopsName.text = troopsCategory.Squad_Name;

		NGUITools.DestroyChildren (_table.transform);

		int h = 0;

		for (int i = 0; i < _goGetBG.Length; i++) {
			// Only the first Req_Squad_Member slots are shown: with 3 required and 5 slots, slots
			// 0–2 appear and 3–4 are hidden.
			if (i < troopsCategory.Req_Squad_Member) {
				_goGetBG[i].SetActive (true);
			} else {
				_goGetBG[i].SetActive (false);
			}

			_goGet[i].SetActive (false);
		}

		int starCount = 0;
		_goGetComplete.SetActive (false);
		_sprGiftOn.enabled = false;

		NGUITools.DestroyChildren (_table.transform);

		foreach (Table_CharCollection t  in listTroops) {
			UICharacterBookTroopsPcIcon pcIcon = NGUITools.AddChild (_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct ("UICharacterBookTroopsPcIcon")).GetComponent<UICharacterBookTroopsPcIcon> ();

			ClientPcInfo clientPc = SingleTon<DataManager>.Instance.GetMyPCClient (t.Char_Key);
			bool isHave = SingleTon<DataManager>.Instance.GetCollectionHero ().Contains (t.Char_Key);

			// Clicking opens a detail panel for this member. clientPc and isHave are locals
			// declared inside the loop, and the lambda captures them; the number is formatted so
			// that, for example, 7 becomes "no. 007".
			pcIcon.SetCallbackSelect (t.PCInvenIconID, isHave, () => {
				Panel_CharacterBookDetail detail = NGUITools.AddChildRoot (SingleTon<ResourceManager>.Instance.LoadUIPrefab ("Panel_CharacterBookDetail")).GetComponent<Panel_CharacterBookDetail> ();
				detail.SetBookDetailInfo (t, clientPc, string.Format ("no. {0:000}", t.Char_Number), t.Char_Number, isHave);
			}
			);

			h = pcIcon.GetHeight ();

			// starCount counts owned members in list order, so the n-th owned member lights slot
			// n-1 wherever it sits in the list. Reaching slot Req_Squad_Member - 1 shows the
			// complete marker.
			if (isHave) {
				if (_goGetBG.Length > starCount) {
					if (_goGetBG [starCount].activeSelf) {
						_goGet [starCount].SetActive (true);
						if (starCount == troopsCategory.Req_Squad_Member - 1) {
							_goGetComplete.SetActive (true);
							_sprGiftOn.enabled = false;
						}

						if (SingleTon<DataManager>.Instance.IsCollectionReward (troopsCategory.Squad_Index)) {
							_goGetComplete.SetActive (false);
							_sprGiftOn.enabled = true;
						}
					}
				}
				starCount++;
			}
		}

		// 강제로 무기획 사이즈 맞추기 . 임시
		_widget.height = height + ((int)_table.padding.y + h) * ((listTroops.Count - 1) / _table.columns);


		// The height set above adds one row of (padding.y + last icon height) for each full extra
		// row, using integer division. For example, 7 members, 4 columns, padding 10 and icon
		// height 100 give 300 + 110 × (6 / 4) = 410. An empty list gives (−1 / columns) = 0, so
		// the height is 300. The table lays out in its next update, by which time onReposition
		// holds update.
		_table.repositionNow = true;
		_table.onReposition = update;
		this.callbackComplete = callbackComplete;

		if (SingleTon<DataManager>.Instance.IsCollectionReward (_troopsCategory.Squad_Index)) {
			_goGetComplete.SetActive (false);
			_sprGiftOn.enabled = true;
		}
	}

	public void OnCheckRewardFinish ()
	{
		// Repeats the end-of-build reward check, so the marker and the gift sprite can be
		// refreshed without rebuilding the icons.
		if (SingleTon<DataManager>.Instance.IsCollectionReward (_troopsCategory.Squad_Index)) {
			_goGetComplete.SetActive (false);
			_sprGiftOn.enabled = true;
		}
	}

	public void OnBtnComplete ()
	{
		if (callbackComplete != null) {
			callbackComplete ();
		}
	}

	public override void UpdateData (IReuseCellData CellData)
	{
		ItemCellCharacterBookTroops item = CellData as ItemCellCharacterBookTroops;
		if (item != null) {
			this.SetTroopsPerson (item.TablePC, item.TroopCategory, item.update, item.callbackComplete);
		}
	}
}
