/*
 * Displays the unit chosen as the enchant target (grade sprite, icon, squad number, name and
 * level) plus up to three icons for the stats this unit's class and grade contribute. SetEmpty
 * only swaps the callback, while SetUnitEnchantInfo fills everything. Both return the component
 * for chaining, and a tap invokes the callback with false.
 */
using UnityEngine;

public class UIUnitEnchant : MonoBehaviour {

	[SerializeField] private UILabel		_lblSquadNumber;
	[SerializeField] private UILabel		_lblPCName;
	[SerializeField] private UILabel		_lblLevel;
	[SerializeField] private UISprite		_sprGrade;
	[SerializeField] private UISprite		_sprPCIcon;
	[SerializeField] private GameObject		_goPCInfo;
	[SerializeField] private UISprite[]		_sprUp;

	public void OnBtnUnitEnchantClick()
	{
		if(callbackClick != null)
			callbackClick(false);
	}


	public UIUnitEnchant SetEmpty(System.Action<bool> callback)
	{
		callbackClick = callback;
		return this;
	}


	public UIUnitEnchant SetUnitEnchantInfo(ClientPcInfo pc, System.Action<bool> callback)
	{
		_tablePc			= Common.GetTablePC(pc);
		_pcInfo				= pc;

		Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)_tablePc.RoleType, pc.Grade);
		_sprPCIcon.spriteName= _pcInfo.CurrentSkin.PCInvenIconID;
		
		int			partyNumber = Common.GetPCSquadNumber(pc);
		// A result of -1 from GetPCSquadNumber means no squad, and a dash is shown.
		_lblSquadNumber.text	= partyNumber == -1 ? "-" : partyNumber.ToString();
		
		_lblPCName.text			= _tablePc.Name;
		_lblLevel.text			= "Lv." + pc.Level;

		_goPCInfo.SetActive(true);

		Table_PCEnchant_Proportion			proportionTable			= SingleTon<DataManager>.Instance.GetTablePCEnchantProportion(_tablePc.ActorClassType, _tablePc.RoleType);
		Table_PCEnchant_ReinforValue		giveReinforceValueTabel	= SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue(pc.Grade.ToString());
		int									givePreinforceValue		= giveReinforceValueTabel.GiveReinforceValue;

		// A stat qualifies when the give-value times its proportion is positive. A give-value of
		// 20 with HP 0.4 and EVADE 0.6 gives 8 and 12, which shows the hitpoint icon and then the
		// evade icon.
		double								atkPercentageValue		= givePreinforceValue * proportionTable.ATKPercentage;
		double								defPercentageValue		= givePreinforceValue * proportionTable.DEFPercentage;
		double								hpPercentageValue		= givePreinforceValue * proportionTable.HPPercentage;
		double								evadePercentageValue	= givePreinforceValue * proportionTable.EVADEPercentage;
		double								applyPercentageValue	= givePreinforceValue * proportionTable.APPLYPercentage;
		double								criPercentageValue		= givePreinforceValue * proportionTable.CRIPercentage;

		// Every icon is reset first. The fixed order (attack, defense, HP, evade, accuracy,
		// critical) fills at most three slots, so a positive stat after the third gets no icon.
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

		// The callback is stored after the display work and replaces any earlier one.
		callbackClick		= callback;

		return this;
	}


	private System.Action<bool>		callbackClick;
	private ClientPcInfo			_pcInfo;
	private Table_PC				_tablePc;
}
