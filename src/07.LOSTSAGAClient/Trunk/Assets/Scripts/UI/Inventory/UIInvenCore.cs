/*
 * Displays one character in a core list. SetSquadInfo binds the character and the target it would
 * be linked to, then fills icon, name, level, grade and squad number. It also sets a used marker
 * when the character is already linked as a core, and a coloured percentage of its core value.
 * Notifiy rereads the squad number and forces the child widgets to redraw, while the getters
 * expose the bound data and OnSelectPC forwards taps to the stored callback.
 */
using UnityEngine;
using LO_ClientNetwork;
using System;

public class UIInvenCore : MonoBehaviour 
{
	[SerializeField]	private UISprite 	_texPCIcon;
	[SerializeField]	private UILabel		_lblName;
	[SerializeField]	private UILabel		_lblSquadNumber;
	[SerializeField]	private UILabel		_lblLevel;
	[SerializeField]	private UISprite		_sprGrade;
	[SerializeField]	private GameObject	_goSelect;
	[SerializeField]	private GameObject 	_goUsed;
	[SerializeField]	private UISprite		_sprUsePcIcon;
	[SerializeField]	private UILabel		_lblPersent;

	/// <summary>
	/// Cached in Start; Notifiy fetches the list itself if it is still null.
	/// </summary>
	private UIWidget[] 				_uiWidgets = null;
	private Action					_calbackSelect;
	private LO_ClientNetwork.PCInfo	_pcInfo;
	private ClientPcInfo			_targetPcInfo;
	private Table_PC				_tablePC;
	private int						_squadNumber;
	private byte					_squadSlotNumber;

	public float CoreValue { get; set; }

	void Start()
	{
		_uiWidgets = GetComponentsInChildren<UIWidget>(true);
	}

	void OnDestroy()
	{
		if(_calbackSelect != null)
			_calbackSelect = null;
	}

	public void SetSquadInfo(ClientPcInfo targetPcInfo, ClientPcInfo pcInfo, Action callbackSelect = null)
	{
		_targetPcInfo 	= targetPcInfo;
		_pcInfo 		= pcInfo;
		_texPCIcon.gameObject.SetActive(true);

		Table_PC tablePc = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);
		_tablePC	= tablePc;

		_texPCIcon.spriteName = pcInfo.CurrentSkin.PCInvenIconID;

		// A value of -1 means no squad: the label is hidden, and the squad fields keep whatever
		// they held before.
		int squadNumber = SingleTon<DataManager>.Instance.GetSquadNumber(pcInfo.PCId);
		if(squadNumber != -1)
		{
			_lblSquadNumber.gameObject.SetActive(true);
			_lblSquadNumber.text = squadNumber.ToString();
			_squadSlotNumber = SingleTon<DataManager>.Instance.GetSquadSlotNumber(pcInfo.PCId);
			_squadNumber = squadNumber;
		}
		else
		{
			_lblSquadNumber.gameObject.SetActive(false);
		}

		_lblLevel.text = pcInfo.Level.ToString();
		_lblName.text = tablePc.Name;
		_calbackSelect = callbackSelect;

		_sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)tablePc.RoleType, pcInfo.Grade);

		_goUsed.SetActive(false);
		// A non-null core record means this character is already linked; the marker shows the icon
		// of the character it is linked to, and IsOtherLink and GetUse read that marker.
		CorePcInfo corePc = SingleTon<DataManager>.Instance.GetCorePc(_pcInfo.PCId);
		if(corePc != null)
		{
			_goUsed.SetActive(true);
			_sprUsePcIcon.spriteName = Common.GetPcInvenSpriteName(corePc.TargetPCID);
		}

		// The core value depends on the target's table row together with this character's grade
		// and table row.
		CoreValue = Common.UpdateEquippedCorePC(_targetPcInfo.PCTable, _pcInfo.Grade, Common.GetTablePC(_pcInfo));

		// Core value as a share of SAME_CHARACTER_CORE_VALUE; for example, a value half that
		// constant gives 50.
		float fPercent = (CoreValue / GlobalDefines.Const.SAME_CHARACTER_CORE_VALUE * 100);

		string strColor = Common.COLOR_RED;

		// Colour bands: below 41 is red, 41 to 80 is yellow, above 80 is green; so 40.5 is red, 50
		// yellow and 80.5 green.
		if(fPercent >= 41.0f && fPercent <= 80.0f)
		{
			strColor = Common.COLOR_YELLOW;
		}
		else if(fPercent > 80.0f)
		{
			strColor = Common.COLOR_GREEN;
		}

		// The float is printed unrounded and wrapped in colour tags.
		_lblPersent.text = strColor + fPercent.ToString() + "%" + Common.COLOR_END;
	}

	public bool IsOtherLink()
	{
		return _goUsed.activeSelf;
	}

	public int GetLevel()
	{
		return _pcInfo.Level;
	}

	public int GetRank()
	{
		return _pcInfo.Grade;
	}

	public int GetUse()
	{
		return _goUsed.activeSelf ? 1 : 0;
	}

	public byte GetSlotNumber()
	{
		return _squadSlotNumber;
	}

	public string GetName()
	{
		return _tablePC.Name;
	}

	public ulong GetPCID()
	{
		return _pcInfo.PCId;
	}

	public string GetTableIndex()
	{
		return _pcInfo.Index;
	}

	public void Notifiy()
	{
		int squadNumber = SingleTon<DataManager>.Instance.GetSquadNumber(_pcInfo.PCId);
		
		if(squadNumber != -1)
		{
			_lblSquadNumber.gameObject.SetActive(true);
			_lblSquadNumber.text = squadNumber.ToString();
			_squadSlotNumber = SingleTon<DataManager>.Instance.GetSquadSlotNumber(_pcInfo.PCId);
		}
		else
		{
			_lblSquadNumber.gameObject.SetActive(false);
			// When the character is not in a squad, the slot number goes to 0, which GetSlotNumber
			// then returns.
			_squadSlotNumber = 0;
		}

		_squadNumber = squadNumber;

		// Start may not have run yet, so the widget list is fetched here if missing; MarkAsChanged
		// makes each widget redraw with the updated label.
		if(_uiWidgets == null) _uiWidgets = GetComponentsInChildren<UIWidget>(true);
		if(_uiWidgets != null && _uiWidgets.Length > 0)
		{
			foreach(UIWidget widget in _uiWidgets)
			{
				widget.MarkAsChanged();
			}
		}
	}

	public void OnSelectPC()
	{
		if(_calbackSelect != null)
		{
			_calbackSelect();
		}
	}

	public void ToggleSelect()
	{
		_goSelect.SetActive(!_goSelect.activeSelf);
	}
}
