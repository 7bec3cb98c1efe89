/*
 * Displays a unit picked for disassembly (grade sprite, icon texture, squad number, name and
 * level) and relays taps to a bool callback, always passing false. Both setters return the
 * component so calls can be chained. SetEmpty replaces only the callback and leaves any unit
 * already shown in place.
 */
using UnityEngine;

public class UIDisassemblePC : MonoBehaviour {

	[SerializeField] private UILabel		_lblSquadNumber;
	[SerializeField] private UILabel		_lblPCName;
	[SerializeField] private UILabel		_lblLevel;
	[SerializeField] private UISprite		_sprGrade;
	[SerializeField] private UITexture		_texPCIcon;
	[SerializeField] private GameObject		_goPCInfo;

	public ClientPcInfo					GetPcInfo() { return _pcInfo; }
	public void OnBtnDisassembleClick()
	{
		if(callbackClick != null)
			callbackClick(false);
	}


	public UIDisassemblePC SetEmpty(System.Action<bool> callback)
	{
		callbackClick = callback;
		return this;
	}


	public UIDisassemblePC SetUnitEnchantInfo(ClientPcInfo pc, System.Action<bool> callback)
	{
		_tablePc			= Common.GetTablePC(pc);
		_pcInfo				= pc;

		Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)_tablePc.RoleType, pc.Grade);

		_texPCIcon.mainTexture	= SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(pc.CurrentSkin.PCInvenIconID);
		int					partyNumber = Common.GetPCSquadNumber(pc);
		// A squad number of -1 means the unit is in no squad, and a dash is shown instead.
		_lblSquadNumber.text			= partyNumber == -1 ? "-" : partyNumber.ToString();

		_lblPCName.text					= _tablePc.Name;
		_lblLevel.text					= "Lv." + pc.Level;

		_goPCInfo.SetActive(true);
		callbackClick   = callback;

		return this;
	}


	private System.Action<bool>		callbackClick;
	private ClientPcInfo			_pcInfo;
	private Table_PC				_tablePc;
}
