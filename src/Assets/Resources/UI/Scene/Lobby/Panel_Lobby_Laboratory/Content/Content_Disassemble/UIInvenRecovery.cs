/*
 * Renders one reusable scroll-list cell that describes a unit: icon, squad number, level, name,
 * grade, HP bar, lock state, rank frame, class badge and core-link master. UpdateData binds an
 * ItemCellInvenCharacter and calls SetSquadInfo, whose cell flags decide whether the cost panel
 * (CostOn/CostOff) and the enchant stat icons (EnchantOn) appear. UpdateData then adds a colored
 * core percentage when the data has a core target. Taps go to the callback supplied by the bound
 * data.
 */
using UnityEngine;
using System;
using System.Linq;

public class UIInvenRecovery : UIReuseScrollViewCell
{
	// PC Model
	[SerializeField]	private UISprite		_texPCIcon;

	// PC Status
	[SerializeField]	private UILabel			_lblName;
	[SerializeField]	private UILabel			_lblSquadNumber;
	[SerializeField]	private UILabel			_lblLevel;
	[SerializeField]	private UISprite		_sprGrade;
	[SerializeField]	private GameObject[]	_goRankFrame;
	[SerializeField]	private UISlider		_sliderHp;
	[SerializeField]	private UILabel			_lblHp;
	[SerializeField]	private GameObject		_goLock;
	[SerializeField]	private GameObject		_goUnLock;
	[SerializeField]	private GameObject		_goSelect;

	[SerializeField]	private GameObject		_goCorePersent;
	[SerializeField]	private UILabel			_lblCorePersent;
	[SerializeField]	private GameObject[]	_goClassType;
	[SerializeField]	private GameObject		_goCostWrapper;
	[SerializeField]	private UILabel			_lblCostMetal;
	[SerializeField]	private UILabel			_lblCostNutrient;
	[SerializeField]	private UILabel			_lblCostPower;
	[SerializeField]	private GameObject		_goCoreLinkMaster;
	[SerializeField]	private UISprite		_sprCoreLinkMaster;

	[SerializeField]	private GameObject		_goEnchantStatus;
	[SerializeField]	private UISprite[]		_sprEnchantStatus;

	private UIWidget[]	_uiWidgets;

	private System.Action   _calbackSelect         = null;
	private ClientPcInfo	_pcInfo;
	/// <summary>
	/// The squad fields are written only when the unit belongs to a squad; otherwise SetSquadInfo
	/// leaves them unchanged.
	/// </summary>
	private int				_squadNumber;
	private byte			_squadSlotNumber;
	/// <summary>
	/// Bound list data. It is null before the first UpdateData, and while null Index reports 0.
	/// </summary>
	private ItemCellInvenCharacter _cell;

	public override int Index
	{
		get { return _cell == null ? 0 : _cell.Index; }
	}

	void Awake()
	{
		// The core percentage starts hidden and is shown only by UpdateData when the data carries
		// a core target.
		_goCorePersent.SetActive(false);
    }


	void Start()
	{
		_uiWidgets = GetComponentsInChildren<UIWidget>(true);
	}


	void OnDestroy()
	{
		if(_calbackSelect != null)
			_calbackSelect = null;
	}


	public void SetSquadInfo(ClientPcInfo pcInfo, System.Action callbackSelect = null)
	{
		_pcInfo			= pcInfo;
		_texPCIcon.gameObject.SetActive(true);

		Table_PC table_PC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);

		_texPCIcon.spriteName = pcInfo.CurrentSkin.PCInvenIconID;

		// GetSquadNumber returns -1 for a unit in no squad, and that hides the label.
		int partyNumber = SingleTon<DataManager>.Instance.GetSquadNumber(pcInfo.PCId);
		if(partyNumber != -1)
		{
			_lblSquadNumber.gameObject.SetActive(true);
			_lblSquadNumber.text	= partyNumber.ToString();
			_squadSlotNumber		= SingleTon<DataManager>.Instance.GetSquadSlotNumber(pcInfo.PCId);

			_squadNumber			= partyNumber;
		}
		else
		{
			_lblSquadNumber.gameObject.SetActive(false);
		}

		_lblLevel.text		= pcInfo.Level.ToString();
		_lblName.text		= table_PC.Name;

		this._calbackSelect = callbackSelect;

		_sprGrade.spriteName= Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)table_PC.RoleType, pcInfo.Grade);

		_lblHp.text			= string.Concat(pcInfo.HP, "/", pcInfo.MaxHP);
		// The slider takes HP as a fraction of maximum HP, so 300 of 1200 gives 0.25.
		_sliderHp.Set((float)pcInfo.HP / (float)pcInfo.MaxHP);

		// An IsLock value of 1 shows the lock object and any other value shows the unlocked one.
		// Either object may be absent, hence the null checks.
		if(_pcInfo.IsLock == 1)
		{
			if(_goLock != null)
				_goLock.SetActive(true);

			if(_goUnLock != null)
				_goUnLock.SetActive(false);
		}
		else
		{
			if(_goLock != null)
				_goLock.SetActive(false);
			if(_goUnLock != null)
				_goUnLock.SetActive(true);
		}

		// The highlight is refreshed only when a cell is bound; with no cell it keeps its previous
		// state.
		if(_goSelect != null && _cell != null)
		{
			if(_cell.IsSelect)
			{
				_goSelect.SetActive(true);
			}
			else
			{
				_goSelect.SetActive(false);
			}
		}

		if(_goRankFrame != null && _goRankFrame.Length > 0)
		{
			foreach(GameObject goRank in _goRankFrame)
			{
				goRank.SetActive(false);
			}

			// The rank frame index is the grade minus two, so grade 3 lights frame 1.
			_goRankFrame[pcInfo.Grade - 2].SetActive(true);
		}

		if(_goClassType != null && _goClassType.Length > 0)
		{
			foreach(GameObject goClassType in _goClassType)
			{
				goClassType.SetActive(false);
			}

			_goClassType[Common.GetTablePC(pcInfo).ActorClassType].SetActive(true);
		}

		// A unit with a core-link entry shows the inventory sprite of its linked target unit.
		var core = SingleTon<DataManager>.Instance.GetCorePc(pcInfo.PCId);
		if(core != null)
		{
			_goCoreLinkMaster.SetActive(true);
			_sprCoreLinkMaster.spriteName = Common.GetPcInvenSpriteName(core.TargetPCID);
		}
		else
		{
			_goCoreLinkMaster.SetActive(false);
		}

		// 재료를 투입할때만 사용
		if(_cell.IsCostView)
		{
			CostOn();
		}
		else
		{
			CostOff();
		}

		// The stat panel is hidden on every bind and reopened only for cells flagged for enchant
		// view.
		_goEnchantStatus.SetActive(false);
		if(_cell.IsEnchantView)
		{
			EnchantOn();
		}
	}


	// 강화 들어갔을때 봇정보를 표시하기위해 호출
	public void EnchantOn()
	{
		// This reads the unit stored by SetSquadInfo, so it needs a prior bind. Each stat is the
		// grade give-value times the class/role proportion. For example, a give-value of 10 with
		// only DEF 0.3 and CRI 0.7 positive puts the shield and critical icons in slots 0 and 1,
		// and at most three slots fill.
		_goEnchantStatus.SetActive(true);
        Table_PC _table = SingleTon<DataManager>.Instance.GetTablePC(_pcInfo.Index);
		Table_PCEnchant_Proportion			proportionTable			= SingleTon<DataManager>.Instance.GetTablePCEnchantProportion(_table.ActorClassType, _table.RoleType);
		Table_PCEnchant_ReinforValue		giveReinforceValueTabel = SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue(_pcInfo.Grade.ToString());
		double								givePreinforceValue		= giveReinforceValueTabel.GiveReinforceValue;
		double								atkPercentageValue		= givePreinforceValue * proportionTable.ATKPercentage;
		double								defPercentageValue		= givePreinforceValue * proportionTable.DEFPercentage;
		double								hpPercentageValue		= givePreinforceValue * proportionTable.HPPercentage;
		double								evadePercentageValue	= givePreinforceValue * proportionTable.EVADEPercentage;
		double								applyPercentageValue	= givePreinforceValue * proportionTable.APPLYPercentage;
		double								criPercentageValue		= givePreinforceValue * proportionTable.CRIPercentage;

		foreach(UISprite s in _sprEnchantStatus)
			s.gameObject.SetActive(false);

		int idx = 0;
		if(atkPercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_power";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}

		if(defPercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_shield";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}

		if(hpPercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_hitpoint";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}

		if(evadePercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_eavde";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}

		if(applyPercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_accuracyrate";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}

		if(criPercentageValue > 0 && idx < 3)
		{
			_sprEnchantStatus[idx].spriteName = "UI_critical";
			_sprEnchantStatus[idx].gameObject.SetActive(true);
			idx++;
		}
	}


	// 해체에서 봇 정보를 표시하기위해 호출
	public void CostOn()
	{
		// A cell with no cost panel skips the cost display entirely.
		if(_goCostWrapper == null) return;

		_goCostWrapper.SetActive(true);
		int recoveryMetal = 0;
		int recoveryNutrient = 0;
		int recoveryPower = 0;

		// GetRequireResource fills the three amounts by reference, and their absolute values are
		// displayed, so -1500 and 1500 show the same.
		Common.GetRequireResource(_pcInfo, ref recoveryMetal, ref recoveryNutrient, ref recoveryPower);
		_lblCostMetal.text		= Common.ConvertCommaNumber(Mathf.Abs(recoveryMetal));
		_lblCostNutrient.text	= Common.ConvertCommaNumber(Mathf.Abs(recoveryNutrient));
		_lblCostPower.text		= Common.ConvertCommaNumber(Mathf.Abs(recoveryPower));
	}


	public void CostOff()
	{
		if(_goCostWrapper == null) return;

		_goCostWrapper.SetActive(false);
	}


	public void OnSelectPC()
	{
		if(_calbackSelect != null)
			_calbackSelect();
	}

    public override void UpdateData(IReuseCellData CellData)
	{
		ItemCellInvenCharacter _data = CellData as ItemCellInvenCharacter;

		if(_data != null)
		{
			_cell = _data;
			SetSquadInfo(_data.pcInfo, _data.callbackSelect);
			if(_data.coreTargetPcInfo != null)
			{
				_goCorePersent.SetActive(true);
				float value = Common.UpdateEquippedCorePC(_data.coreTargetPcInfo.PCTable, _data.pcInfo.Grade, Common.GetTablePC(_data.pcInfo));
				// The percent is the core value relative to the same-character reference constant.
				// A value of half that constant gives 50, which is shown in yellow.
				float percent = value / GlobalDefines.Const.SAME_CHARACTER_CORE_VALUE * 100;

				// The color is red below 41, yellow from 41 to 80 and green from 81 up.
				string color = Common.COLOR_RED;
				if(percent >= 41 && percent <= 80)
				{
					color = Common.COLOR_YELLOW;
				}
				else if (percent >= 81)
				{
					color = Common.COLOR_GREEN;
				}

				_lblCorePersent.text	= color + percent.ToString() + "%" + Common.COLOR_END;
			}

			// An entry flagged as default fires its select callback on its first bind and then
			// clears the flag, so rebinding does not select it again.
			if(_data.IsDefault == true)
			{
				_data.callbackSelect();
				_data.IsDefault = false;
			}
		}
	}
}
