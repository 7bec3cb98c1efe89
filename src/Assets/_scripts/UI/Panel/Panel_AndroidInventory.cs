/*
 * Shows the player's android (PC) inventory as a selection panel and sends the request that puts
 * the chosen PC into the current squad. Start splits the PC list in two: PCs for which
 * Common.Is21Squad holds go into the fixed _21SquadHave cells, and the rest go to _listInven,
 * which ToogleChange turns into ItemCellInvenCharacter rows for the reusable grid. A click on
 * either kind of cell runs the same chain, in this order: the captain callback, then the select
 * callback, and otherwise OnBtnPCEquip. OnBtnPCEquip turns on the wait message and sends the
 * set-to-squad packet; the handlers for events 11 and 12 clear the wait message and go back on
 * success. GameManager's SelectPCID, SelectPCSlot and InvertSort are shared with other screens.
 */
using UnityEngine;
using LO_ClientNetwork;
using System.Collections.Generic;
using System;
using EventSystem;

public class Panel_AndroidInventory : Panel_Base, EventSystem.Listener
{
	#region SerializeField
	[SerializeField]	private UILabel _lblAndroidCount;
	[SerializeField]	private UITexture _texBG;
	[SerializeField]	private UIReuseGrid _reUseGrid;
	[SerializeField]	private UIToggle _costToggle;
	[SerializeField]	private GameObject _goSortPanel;
	[SerializeField]	private UILabel _lblSort;
	[SerializeField]	private GameObject _goOrderChange;
	/// <summary>
	/// Fixed cells set in the editor. Start fills them in list order, and each one reports itself
	/// empty until SetSquadInfo hides its empty marker.
	/// </summary>
	[SerializeField]	private List<UIInvenSquad> _21SquadHave = new List<UIInvenSquad>();

	#endregion
	/// <summary>
	/// The fixed cells that actually received a PC. OnBtnCost uses this list to switch their cost
	/// display.
	/// </summary>
	private List<UIInvenSquad> _21ListInven = new List<UIInvenSquad>();
	/// <summary>
	/// PCs that go to the reusable grid. ToogleChange filters and rebuilds the rows from this list.
	/// </summary>
	private List<ClientPcInfo> _listInven = new List<ClientPcInfo>();
	/// <summary>
	/// The PC the user last clicked. OnBtnPCEquip and IsOtherSquadDoubleMemeber read it, so it must
	/// be set before either runs.
	/// </summary>
	private ClientPcInfo _SelectPCInfo;
	#region Callback

	/// <summary>
	/// Each callback fires at most once. The click handler clears it after use, then leaves the
	/// panel with OnBack.
	/// </summary>
	private Action<PCInfo> callbackSelect = null;
	private Action<ClientPcInfo> callbackSelectCaptain = null;

	#endregion
	public override void Start()
	{
		base.Start();
		Show(true, false, true);
		OnFilterSetChange();
		AddResources (false);
		MemeberCheck ();
		_texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture ("UI_Squad_Main_Common_Frame_BG");
		// Every PC returned here ends up in exactly one place: the fixed cells or _listInven.
		List<ClientPcInfo> pcList = SingleTon<DataManager>.Instance.GetAllPcNotExplorationContain21SquadNotCore ();
		
		for(int i = 0, max = pcList.Count; i < max; i++)
        {
			ClientPcInfo pcInfo = pcList[i];
			if(Common.Is21Squad(pcInfo))
            {						
				// Takes the first cell still showing its empty marker. Binding it hides the
				// marker, so the next PC gets the next cell. When all cells are filled, Find
				// returns null and that PC is not shown at all.
				UIInvenSquad cell = _21SquadHave.Find(s => { return s.isEmpty() == true; });
				if (cell != null)
				{
					cell.SetSquadInfo(pcInfo, () =>
					{
						// Clicking the PC that is already selected does nothing.
						if (SingleTon<GameManager>.Instance.SelectPCID != cell.GetPCID())
						{
							// A PC on exploration can be picked only in the LODGING scene.
							if (SingleTon<DataManager>.Instance.IsExploration(cell.GetPCID())
								&& SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.LODGING)
							{
								ShowMessage(Localization.Get("652"), GlobalDefines.MessageType.OK);
								return;
							}
							else if(SingleTon<DataManager>.Instance.IsMasterSquadOnlyOneMember(cell.GetPCID())
								&& SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.SQUADFORM)
                            {
								ShowMessage(Localization.Get("811"), GlobalDefines.MessageType.OK);
								return;
							}

							_SelectPCInfo = pcInfo;
							// Captain selection comes first, then the select callback. When
							// neither is set, the PC is placed into the current squad.
							if (callbackSelectCaptain == null)
							{
								if (callbackSelect == null)
								{
									OnBtnPCEquip();
								}
								else
								{
									callbackSelect(pcInfo as PCInfo);
									callbackSelect = null;
									OnBack();
								}
							}
							else
							{
								callbackSelectCaptain(pcInfo);
								callbackSelectCaptain = null;
								OnBack();
							}
						}
					});
					_21ListInven.Add(cell);
				}
			}
			else
			{
				_listInven.Add(pcInfo);
			}
		}
		
		// Factory the grid uses whenever it needs a new row object: it instantiates the
		// UIInvenSquad prefab.
		_reUseGrid.InitData(() =>
		{
			GameObject obj = (GameObject)GameObject.Instantiate((GameObject)SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenSquad"));
			return obj;
		});	
		// Shows the owned count out of the inventory cap, for example "37 / 100". The count comes
		// from GetAllPc, not from the filtered list.
		_lblAndroidCount.text = string.Format("{0} / {1}", SingleTon<DataManager>.Instance.GetAllPc().Count, SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_PC));
		
		// Event 12 is routed to the unset handler and event 11 to the set handler. OnDestroy
		// removes both subscriptions.
		EventManager.StartListening(this, 12u, packetHandlerUnsetPcToSquad);
		EventManager.StartListening(this, 11u, packetHandlerSetPcToSquad);
		EventSystem.Handler.RegListner(this, EventSystem.eType.SendPacketSetSquad);
		
		// Starts in order 1, which matches the order-change object being visible. OnBtnSortOrder
		// flips the value between 1 and -1.
		SingleTon<GameManager>.Instance.InvertSort = 1;
		_goOrderChange.SetActive(true);
		_goSortPanel.SetActive(false);
		// Sets the default sort to grade and asks the grid to reposition.
		Sorting (Common.SortGrade);
		SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
	}
	#region Destory
	protected override void OnDestroy()
	{
		base.OnDestroy();
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }
	#endregion
	#region Squad
	/// <summary>
	/// 현재 부대의 빈 슬롯 위치를 찾는다.
	/// </summary>
	private void MemeberCheck()
	{
		SquadInfo info = SingleTon<DataManager>.Instance.GetCurrentSquad ();
		int index = info.SquadSlotList.FindLastIndex ((SquadSlotInfo p) => {
			return p.PCId == 0;
		});
	}

	/// <summary>
	/// 팀 편성 패킷 결과 에 관련된 처리.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void packetHandlerSetPcToSquad(WebResponseState obj)
	{
		// Closes the wait message opened by OnBtnPCEquip before checking the result.
		W2C_SET_PC_TO_SQUAD packet = obj as W2C_SET_PC_TO_SQUAD;
		ShowWaitMessage(false, false);
		if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
		{
			// Ends the squad-edit tutorial step and checks whether another one should start, then
			// triggers the back action.
			SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
			SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);


			KeyListener.GetClass().Call_BackBtnAction();
		}
	}
	/// <summary>
	/// 팀 편성 해제 패킷 결과 에 관련된 처리.
	/// </summary>
	private void packetHandlerUnsetPcToSquad(WebResponseState obj)
	{
		W2C_UNSET_PC_TO_SQUAD packet = obj as W2C_UNSET_PC_TO_SQUAD;
		ShowWaitMessage(false, false);
		if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
		{
			// Resets the chosen slot to 255, the value OnBtnPCEquip reads as "no slot chosen".
			SingleTon<GameManager>.Instance.SelectPCSlot = 255;
			KeyListener.GetClass().Call_BackBtnAction();
		}
	}
	/// <summary>
	/// 선택한 PC가 속한 다른 부대에 현재 선택된 PC와 같은 캐릭터가 있는지 체크.
	/// </summary>
	/// <returns><c>true</c>, if other squad double memeber was ised, <c>false</c> otherwise.</returns>
	private bool IsOtherSquadDoubleMemeber()
	{
		// With no PC selected there is nothing to compare, so the method returns false.
		if (SingleTon<GameManager>.Instance.SelectPCID == 0)
			return false;

		// Finds the squad that holds the clicked PC. The check runs only when that squad is a
		// different one from the current squad.
		SquadInfo otherSquadInfo = SingleTon<DataManager>.Instance.GetSquad(_SelectPCInfo.PCId);
		if(otherSquadInfo != null && otherSquadInfo != SingleTon<DataManager>.Instance.GetCurrentSquad())
		{
			PCInfo currentSelectPC = SingleTon<DataManager>.Instance.GetMyPCClient(SingleTon<GameManager>.Instance.SelectPCID);
			foreach(SquadSlotInfo slot in otherSquadInfo.SquadSlotList)
			{
				if(slot.PCId > 0)
				{
					PCInfo otherPC = SingleTon<DataManager>.Instance.GetMyPCClient(slot.PCId);
					// Compares Index values, the character kind, rather than PCId. Two distinct
					// PCs of the same character therefore count as a duplicate.
					if(otherPC.Index == currentSelectPC.Index)
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 선택한 PC를 현재 부대에 편성한다.
	/// </summary>
	public void OnBtnPCEquip()
	{
		SquadInfo cur = SingleTon<DataManager>.Instance.GetCurrentSquad();
		// Rejects the placement, with message 102, when another member of the current squad has
		// the same Index as the clicked PC, or when IsOtherSquadDoubleMemeber returns true. The
		// clicked PC's own slot is skipped.
		foreach( SquadSlotInfo p in cur.SquadSlotList )
		{
			// 같은 팀에 같은 캐릭터가 있으면 안 됨
			if(p.PCId > 0 && p.PCId != _SelectPCInfo.PCId)
			{
				PCInfo cp = SingleTon<DataManager>.Instance.GetMyPCClient(p.PCId);
				if(cp.Index == _SelectPCInfo.Index || IsOtherSquadDoubleMemeber())
				{
					ShowMessage( Localization.Get("102"), GlobalDefines.MessageType.OK);
					return;
				}
			}
		}

		// By default the target is the first empty slot. A slot chosen earlier (SelectPCSlot other
		// than 255) takes its place. When there is neither, lastSlot is -1 and the method returns
		// without sending anything.
		int lastSlot = cur.SquadSlotList.FindIndex ((SquadSlotInfo p) => {
			return p.PCId == 0;
		});
		if (SingleTon<GameManager>.Instance.SelectPCSlot != 255)
		{
			lastSlot = SingleTon<GameManager>.Instance.SelectPCSlot;
		}
		if (lastSlot < 0)
		{
			return;
		}
		// The flag is 1 when the current squad has no members at all, and 0 otherwise.
		byte slotFlag = cur.SquadSlotList.Find(p => p.PCId > 0) == null? (byte)1 : (byte)0;

		SquadInfo otherSquad = SingleTon<DataManager>.Instance.GetSquad(_SelectPCInfo.PCId);
		ShowWaitMessage( true, false);

		// 교체된 부대에서 마지막 멤버 장착 할 경우 팀편성 체크
		if(otherSquad != null && otherSquad != cur && cur.SquadSlotList[lastSlot].PCId > 0)
		{
			// Counts the occupied slots that are neither the leader nor the occupant of the target
			// slot. Example: the squad holds leader A, plus B in the target slot. Both are
			// excluded, the count is 0, and the flag becomes 1.
			List<SquadSlotInfo> list = cur.SquadSlotList.FindAll(p => p.PCId > 0 && p.PCId != cur.LeaderPCID && p.PCId != cur.SquadSlotList[lastSlot].PCId);
			if(list.Count == 0)
			{
				slotFlag = 1;
			}

		}


		// The slot index is cast to byte, which fits because it is either a list index or the
		// chosen slot.
		C2WPacket.Send_C2W_SET_PC_TO_SQUAD(
			SingleTon<DataManager>.Instance.AccessToken,
			SingleTon<DataManager>.Instance.WID, 
			_SelectPCInfo.PCId,
			cur.SquadIndex, 
			(byte)lastSlot,
				slotFlag); 

		// Clears the chosen slot so the next placement goes back to using the first empty slot.
		SingleTon<GameManager>.Instance.SelectPCSlot = 255;
	}
	#endregion
	
	/// <summary>
	/// 비용 표시 전환.
	/// </summary>
	public void OnBtnCost()
	{
		// Does nothing until the grid has row data.
		if(_reUseGrid.GetCellData() == null)
		{
			return;
		}
		
		// Writes the toggle state into each grid row's data and into each fixed cell.
		// UpdateAllCellData then redraws the visible rows, and SetSquadInfo reads IsCostView while
		// it redraws.
		if(_costToggle.value)
		{
			foreach(IReuseCellData data in _reUseGrid.GetCellData())
			{
				ItemCellInvenCharacter cell = data as ItemCellInvenCharacter;
				if(cell != null)
				{
					cell.IsCostView = true;
				}
			}
			
			foreach(UIInvenSquad sq in _21ListInven)
			{
				sq.CostOn();
			}
		}
		else
		{
			foreach(IReuseCellData data in _reUseGrid.GetCellData())
			{
				ItemCellInvenCharacter cell = data as ItemCellInvenCharacter;
				if(cell != null)
				{
					cell.IsCostView = false;
				}
			}
			
			foreach(UIInvenSquad sq in _21ListInven)
			{
				sq.CostOff();
			}
		}
		
		_reUseGrid.UpdateAllCellData();
	}

	public void SetUnitEnchant(Action<PCInfo> callback)
	{
		callbackSelect = callback;
	}

	public void SetCaptain(Action<ClientPcInfo> callback)
	{
		callbackSelectCaptain = callback;
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
	}
	public override void ToogleChange()
	{
		base.ToogleChange ();
		// Rebuilds the grid from scratch. Only PCs that pass all three filters (grade, actor class
		// and role type) get a row, and each row copies the current cost toggle state.
		_reUseGrid.ClearItem (true);
		
		foreach(ClientPcInfo pc in _listInven)
		{
			if(IsFilerGrade(pc) && IsFilterActorClass(pc) && IsFilterRoleType(pc))
			{
				ItemCellInvenCharacter cell = new ItemCellInvenCharacter ();

				cell.pcInfo = pc;
				cell.IsCostView = _costToggle.value;

				cell.callbackSelect = new System.Action (
				() => {
					bool currentSquad = SingleTon<DataManager>.Instance.IsCurrentSquadPc(pc.PCId);
					
					// The same selection chain as the fixed cells, except that no exploration
					// check is made here.
					if (SingleTon<GameManager>.Instance.SelectPCID != pc.PCId) {
						if (SingleTon<DataManager>.Instance.IsMasterSquadOnlyOneMember(pc.PCId)
						&& SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.SQUADFORM)
		                {
							ShowMessage(Localization.Get("811"), GlobalDefines.MessageType.OK);
							return;
						}
						_SelectPCInfo = pc;
						if (callbackSelectCaptain == null) {
							if (callbackSelect == null) {
								OnBtnPCEquip ();
							} else {
								callbackSelect (pc as PCInfo);
								callbackSelect = null;
								OnBack ();
							}
						} else {
							callbackSelectCaptain (pc);
							callbackSelectCaptain = null;
							OnBack ();
						}
					}					
				});
				
				_reUseGrid.AddItem (cell, false);
			}
			
		}
		
		
		_reUseGrid.UpdateAllCellData ();
	}
	#region Sort
	public void OnBtnSortOrder()
	{
		// Negates the order multiplier, 1 to -1 or back, and asks for a reposition. The
		// order-change object is shown only while the value is 1.
		SingleTon<GameManager>.Instance.InvertSort = -SingleTon<GameManager>.Instance.InvertSort;
		_reUseGrid.repositionNow = true;
		if(SingleTon<GameManager>.Instance.InvertSort == -1)
		{
			_goOrderChange.SetActive(false);
		}
		else
		{
			_goOrderChange.SetActive(true);
		}
	}
	
	private void Sorting(Comparison<IReuseCellData> sortFunc)
	{
		// Stores the comparison on the grid and sets repositionNow, so the new order appears on
		// the next reposition.
		_reUseGrid.onCustomSort = sortFunc;
		_reUseGrid.repositionNow = true;
	}
	
	public void OnBtnSortOpen()
	{
		_goSortPanel.SetActive(true);
	}
	public void OnBtnSortClose()
	{
		_goSortPanel.SetActive(false);
	}
	public void OnSortLevel(GameObject lbl)
	{
		Sorting(Common.SortLevel);
		// Each sort button passes its own GameObject, and its label text becomes the caption of
		// the sort button.
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortGrade(GameObject lbl)
	{
		Sorting(Common.SortGrade);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortFavor(GameObject lbl)
	{
		Sorting(Common.SortFavor);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortHp(GameObject lbl)
	{
		Sorting(Common.SortHp);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortAtt(GameObject lbl)
	{
		Sorting(Common.SortAtt);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortDef(GameObject lbl)
	{
		Sorting(Common.SortDef);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortApply(GameObject lbl)
	{
		Sorting(Common.SortApply);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortEvade(GameObject lbl)
	{
		Sorting(Common.SortEvade);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortCri(GameObject lbl)
	{
		Sorting(Common.SortCri);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortActivePoint(GameObject lbl)
	{
		Sorting(Common.SortActivePoint);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	public void OnSortGetTime(GameObject lbl)
	{
		Sorting(Common.SortGetTime);
		_lblSort.text = lbl.GetComponent<UILabel>().text;
	}
	#endregion //Sort
}
#region 이너 클래스
/// <summary>
/// One PC cell. It serves as a fixed cell bound through SetSquadInfo, and as a grid row bound
/// through UpdateData. _cell stays null for fixed cells, which changes how the cost display is
/// picked.
/// </summary>
public class UIInvenSquad : UIReuseScrollViewCell
{
	[SerializeField]	private UISprite _texPCIcon;
	[SerializeField]	private UILabel _lblName;
	[SerializeField]	private UILabel _lblSquadNumber;
	[SerializeField]	private UILabel _lblLevel;
	[SerializeField]	private GameObject _goEmpty;
	[SerializeField]	private UISprite _sprGrade;
	[SerializeField]	private GameObject _goSelect;
	[SerializeField]	private GameObject _goExpo;
	[SerializeField]	private GameObject _goLock;
	[SerializeField]	private GameObject[] _goRankFrame;
	[SerializeField]	private UILabel _lblCostMetal;
	[SerializeField]	private UILabel _lblCostNutrient;
	[SerializeField]	private UILabel _lblCostPower;
	[SerializeField]	private GameObject _goCostWrapper;
	[SerializeField]	private GameObject[] _goClassType;	

	private Action _calbackSelect = null;
	private ClientPcInfo _pcInfo = null;
	private ItemCellInvenCharacter _cell = null;
	
	public override int Index
	{
		get
		{
			// Fixed cells have no row data, so they report index 0.
			if(_cell == null)
			{
				return 0;
			}
			
			return _cell.Index;
		}
	}
	
	void Start()
	{
		
	}
	
	void OnDestroy()
	{
		if (_calbackSelect != null )
		{
			_calbackSelect = null;
		}
	}
	
	public void SetSquadInfo(ClientPcInfo pcInfo, Action callbackSelect = null)
	{
		_pcInfo = pcInfo;
		// Hiding the empty marker is what makes isEmpty return false from here on.
		_goEmpty.SetActive( false );
		_texPCIcon.gameObject.SetActive(true);
		
		Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);
		_texPCIcon.spriteName = pcInfo.CurrentSkin.PCInvenIconID;

		int squadNumb = SingleTon<DataManager>.Instance.GetSquadNumber(pcInfo.PCId);
		// -1 means the PC is in no squad, and the number label is hidden.
		if(squadNumb != -1)
		{
			_lblSquadNumber.gameObject.SetActive(true);
			_lblSquadNumber.text = squadNumb.ToString();
		}
		else
		{
			_lblSquadNumber.gameObject.SetActive(false);
		}
		
		_lblLevel.text = pcInfo.Level.ToString();
		_lblName.text = tablePC.Name;
		_calbackSelect = callbackSelect;
		
		_sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)tablePC.RoleType, pcInfo.Grade);

		if(_goExpo != null)
		{
			_goExpo.SetActive(SingleTon<DataManager>.Instance.IsExploration(pcInfo.PCId));
		}
		if( _pcInfo.IsLock == 1 )
		{
			if( _goLock != null)
			{
				_goLock.SetActive(true);
			}
		}
		else
		{
			if(_goLock != null)
			{
				_goLock.SetActive(false);
			}
		}


		// 등급 표시 무늬.
		if(_goRankFrame != null && _goRankFrame.Length > 0)
		{
			for(int i = 0, max = _goRankFrame.Length; i < max; i++)
			{
				_goRankFrame[i].SetActive(false);

			}
			// Frames start at grade 2: grade 2 shows frame 0 and grade 4 shows frame 2. The lookup
			// assumes the grade is at least 2 and at most the frame count plus 1.
			_goRankFrame[pcInfo.Grade - 2].SetActive(true);
		}

		// 직업.
		if(_goClassType != null && _goClassType.Length > 0)
		{
			for(int i = 0, max = _goClassType.Length; i < max; i++)
			{
				_goClassType[i].SetActive(false);
				
			}
			// The PC table's ActorClassType is used directly as the index into the class icons.
			_goClassType[Common.GetTablePC(pcInfo).ActorClassType].SetActive(true);
		}
		
		// Fixed cells (no _cell) show cost by default. Grid rows follow their data's IsCostView,
		// so a redraw keeps the toggle state.
		if(_cell == null)
		{
			CostOn();
		}
		else if(_cell.IsCostView)
		{
			CostOn();
		}
		else
		{
			CostOff();
		}
	}
	
	public void CostOn()
	{
		// Cells without a cost wrapper assigned ignore the cost calls.
		if(_goCostWrapper == null)
		{
			return;
		}
		
		_goCostWrapper.SetActive(true);
		int silverUnitsCost = 0;
		int goldUnitsCost = 0;
		int diamondUnitsCost = 0;
		// Fills the three resource costs for this PC through ref parameters. Each one goes through
		// Mathf.Abs before formatting, so -1200 is shown as 1200.
		Common.GetRequireResource(_pcInfo, ref silverUnitsCost, ref goldUnitsCost, ref diamondUnitsCost);
		_lblCostMetal.text = Common.ConvertCommaNumber(Mathf.Abs(silverUnitsCost));
		_lblCostNutrient.text = Common.ConvertCommaNumber(Mathf.Abs(goldUnitsCost));
		_lblCostPower.text = Common.ConvertCommaNumber(Mathf.Abs(diamondUnitsCost));
		
	}
	
	public void CostOff()
	{
		if(_goCostWrapper == null)
		{
			return;
		}
		
		_goCostWrapper.SetActive(false);
	}
	
	public ulong GetPCID()
	{
		// Returns 0 when no PC is bound. That matches SelectPCID's "nothing selected" value.
		return (ulong)(_pcInfo == null? 0L: (long)_pcInfo.PCId);
	}

	public ClientPcInfo GetPcInfo()
	{
		return _pcInfo;
	}

	public void OnSelectPC()
	{
		// Clicks on a cell with no PC or no callback are ignored.
		if (_calbackSelect != null && _pcInfo != null)
		{
			_calbackSelect();
		}		
	}
	
	public bool isEmpty()
	{
		return _goEmpty.activeSelf;
	}
	
	public override void UpdateData(IReuseCellData CellData)
	{
		// Data of any other row type is ignored and leaves the cell unchanged.
		ItemCellInvenCharacter cell = CellData as ItemCellInvenCharacter;
		if(cell != null)
		{
			this._cell = cell;
			SetSquadInfo(cell.pcInfo, cell.callbackSelect);
		}
	}

}
/// <summary>
/// Android 도감용
/// </summary>
public class ItemCellCharacterBook : IReuseCellData
{
	public int m_Index = 0;
	public Action callbackfunc =null;
	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}

	public Table_CharCollection TablePC { get; set; }
	public string Number { get; set; }
	public int No { get; set; }
	public bool IsHave { get; set; }
	public ClientPcInfo ClientPc { get; set; }
	#region IReuseCellData implementation
	public int GetGrade ()
	{
		return 0;
	}
	public int GetLevel ()
	{
		return 0;
	}
	public int GetUse ()
	{
		return 0;
	}
	public string GetName ()
	{
		return string.Empty;
	}
	public uint GetFavor ()
	{
		return 0;
	}
	public int GetHp ()
	{
		return 0;
	}
	public float GetAtt ()
	{
		return 0;
	}
	public float GetDef ()
	{
		return 0;
	}
	public float GetApply ()
	{
		return 0;
	}
	public float GetEvade ()
	{
		return 0;
	}
	public float GetCri ()
	{
		return 0;
	}
	public float GetActivePoint ()
	{
		return 0;
	}
	public ulong GetGetTime ()
	{
		return 0;
	}
	public int GetTargetType ()
	{
		return 0;
	}
	#endregion
}
/// <summary>
/// Android 도감용
/// </summary>
public class ItemCellCharacterBookTroops : IReuseCellData
{
	public int m_Index = 0;

	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}

	public List<Table_CharCollection> TablePC { get; set; }
	public Table_TroopCategory TroopCategory { get; set; }
	public ClientPcInfo ClientPcInfo { get; set; }
	public UITable.OnReposition update { get; set; }
	public Action callbackComplete { get; set; }

	#region IReuseCellData implementation

	public int GetGrade ()
	{
		return 0;
	}
	
	public int GetLevel ()
	{
		return 0;
	}
	
	public int GetUse ()
	{
		return 0;
	}
	
	public string GetName ()
	{
		return string.Empty;
	}
	
	public uint GetFavor ()
	{
		return 0;
	}
	
	public int GetHp ()
	{
		return 0;
	}
	
	public float GetAtt ()
	{
		return 0;
	}
	
	public float GetDef ()
	{
		return 0;
	}
	
	public float GetApply ()
	{
		return 0;
	}
	
	public float GetEvade ()
	{
		return 0;
	}
	
	public float GetCri ()
	{
		return 0;
	}
	
	public float GetActivePoint ()
	{
		return 0;
	}
	
	public ulong GetGetTime ()
	{
		return 0;
	}
	
	public int GetTargetType ()
	{
		return 0;
	}
	#endregion

}
#endregion
