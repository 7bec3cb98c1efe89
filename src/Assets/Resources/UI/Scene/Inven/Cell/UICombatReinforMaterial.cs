/*
 * Renders one reusable scroll-list cell for a unit offered as a reinforcement material: level,
 * name, grade sprite, icon, rank frame, class badge and up to three stat icons. The scroll view
 * calls UpdateData, which stores the bound ItemCellInvenCharacter and passes its unit and callback
 * to SetCombatReinforMaterial. The stored cell supplies Index and the selection highlight, and
 * OnBtnSelect forwards taps to the callback from the last bind.
 */
using System;
using UnityEngine;


public class UICombatReinforMaterial : UIReuseScrollViewCell
{
	[SerializeField]	private UISprite	_sprPCIcon;
	[SerializeField]	private UILabel		_lblLevel;
	[SerializeField]	private UILabel		_lblName;
	[SerializeField]	private UISprite	_sprGrade;
	[SerializeField]	private GameObject	_goSelect;
	[SerializeField]	private UITable		_tableUP;
	[SerializeField]	private UISprite[]	_sprUp;
	[SerializeField]	private GameObject[] _goRankFrame;
	[SerializeField]	private GameObject[] _goClassType;

	private Action				callbackSelect;
	private ClientPcInfo		_pcInfo;
	/// <summary>
	/// Bound list data. It stays null until UpdateData receives an ItemCellInvenCharacter, and
	/// while it is null the cell reports index 0 and shows no highlight.
	/// </summary>
	private ItemCellInvenCharacter _cell;


	public ClientPcInfo	PcInfo		{ get { return _pcInfo; } }
	public override int	Index
	{
		get { return _cell == null ? 0 : _cell.Index; }
	}


	public void SetCombatReinforMaterial(ClientPcInfo pc, Action callbackSelect = null)
	{
		Table_PC		tablePC   = pc.PCTable;

		_pcInfo = pc;
		_lblLevel.text = pc.Level.ToString();
		_lblName.text = tablePC.Name;

		Common.GetGradeSpriteName(_sprGrade, ( ROLE_TYPE )tablePC.RoleType, pc.Grade);
		_sprPCIcon.spriteName = pc.CurrentSkin.PCInvenIconID;

		Table_PC					_table = Common.GetTablePC(pc);

		// A stat's value is the grade's give-value times the class/role proportion, so its icon
		// shows only when the product is positive; a give-value of 10 with ATK 0.5 and DEF 0 gives
		// 5 and 0, lighting only the power icon.
		Table_PCEnchant_Proportion	proportion				= SingleTon<DataManager>.Instance.GetTablePCEnchantProportion(_table.ActorClassType, _table.RoleType);
		Table_PCEnchant_ReinforValue giveReinforceValueTabel= SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue(pc.Grade.ToString());
		double						giveReinforceValue		= giveReinforceValueTabel.GiveReinforceValue;
		double						atkPercentageValue		= giveReinforceValue * proportion.ATKPercentage;
		double						defPercentageValue		= giveReinforceValue * proportion.DEFPercentage;
		double						hpPercentageValue		= giveReinforceValue * proportion.HPPercentage;
		double						evadePercentageValue	= giveReinforceValue * proportion.EVADEPercentage;
		double						applyPercentageValue	= giveReinforceValue * proportion.APPLYPercentage;
		double						criPercentageValue		= giveReinforceValue * proportion.CRIPercentage;

		// Every icon is hidden first. Stats are then checked in a fixed order (attack, defense,
		// HP, evade, accuracy, critical) and fill at most three slots, so a fourth positive stat
		// gets no icon.
		foreach(UISprite s in _sprUp)
			s.gameObject.SetActive(false);

		int idx = 0;
		if(atkPercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_power";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(defPercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_shield";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(hpPercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_hitpoint";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(evadePercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_eavde";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(applyPercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_accuracyrate";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(criPercentageValue > 0 && idx < 3)
		{
			_sprUp[idx].spriteName = "UI_critical";
			_sprUp[idx].gameObject.SetActive(true);
			idx++;
		}

		if(_goRankFrame != null && _goRankFrame.Length > 0)
		{
			for(int i = 0; i < _goRankFrame.Length; i++)
			{
				_goRankFrame[i].SetActive(false);
			}

			// The frame index is the grade minus two, so grade 2 lights frame 0 and grade 4 lights
			// frame 2.
			_goRankFrame[pc.Grade - 2].SetActive(true);
		}

		if(_goClassType != null && _goClassType.Length > 0)
		{
			for(int i = 0; i < _goClassType.Length; i++)
			{
				_goClassType[i].SetActive(false);
			}

			_goClassType[Common.GetTablePC(pc).ActorClassType].SetActive(true);
		}

		if(_cell == null || _cell.IsSelect == false)
		{
			_goSelect.SetActive(false);
		}
		else
		{
			_goSelect.SetActive(true);
		}

		// This is assigned last and replaces any callback left by an earlier bind of this reused
		// cell.
		this.callbackSelect = callbackSelect;
	}


	public void OnBtnSelect()
	{
		if(callbackSelect != null)
			callbackSelect();
	}


	public override void UpdateData(IReuseCellData CellData)
	{
		ItemCellInvenCharacter _data = CellData as ItemCellInvenCharacter;
		if(_data != null)
		{
			_cell = _data;
			SetCombatReinforMaterial(_data.pcInfo, _data.callbackSelect);
		}
	}


	/// <summary>
	/// This nested delegate takes one type parameter, so the parameterless Action used by the
	/// callback field still means System.Action.
	/// </summary>
	public delegate bool Action<PCInfo>(PCInfo obj);
}
