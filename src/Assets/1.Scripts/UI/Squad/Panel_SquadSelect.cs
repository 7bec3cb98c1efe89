/*
 * Runs the squad selection screen shown before a stage: the player fills one deployment slot per
 * squad the stage allows, chosen from a fixed grid of eight owned squads, and sees the stage's
 * missions and rewards. Picking or removing a squad recalculates the metal, nutrient and power
 * cost from the filled deployment slots. The battle button checks inventories, daily tickets and
 * resources, then sends a battle-server request and shows a wait overlay; a later battle-side
 * event sends the enter-stage request built from the filled slots. Auto and repeat-auto battle
 * flags live in GameOption, and repeat-auto reselects the last squad and presses the battle button
 * by timer. SetMapStage must be called before Start, because Start reads _mapStage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GlobalDefines;
using LO_ClientNetwork;

/// <summary>
/// Squad picking panel; the top table holds deployment slots and the grid holds the owned squad
/// slots.
/// </summary>
public class Panel_SquadSelect : Panel_Base
{
	#region ----- Attribute -----
	[SerializeField]
	private UIPanel _panel;
	[SerializeField]
	private UITable	_topTable;
	[SerializeField]
	private UITable	_botTable;
	[SerializeField]
	private UIScrollView _scrollview;

	[SerializeField]
	private UILabel _lblRequireResourceMetal;
	[SerializeField]
	private UILabel _lblRequireResourceNutrient;
	[SerializeField]
	private UILabel _lblRequireResourcePower;
	[SerializeField]
	private GameObject _goRequireWrapper;

	[SerializeField]
	private UISquadFriendSelect _friendSquad;
	[SerializeField]
	private UILabel _lblReserarch;
	[SerializeField]
	private UIButton _btnResearchTootip;

	[SerializeField]
	private UIToggle _toggleRepeatAutoBattle;
	[SerializeField]
	private UIToggle _toggleAutoBattle;
	[SerializeField]
	private UIGrid _grid;


	[SerializeField]
	private UILabel _lblStageNumber;
	[SerializeField]
	private UILabel _lblStageName;
	[SerializeField]
	private UILabel[] _lblMissionClearCondition;
	[SerializeField]
	private GameObject[] _goMissionClearText;
	[SerializeField]
	private UISprite[] _sprStageRewardDetailPc;
	[SerializeField]
	private UISprite[] _sprStageRewardDetailItem;

	[SerializeField]
	private GameObject _goPcTooltip;
	[SerializeField]
	private UIWidget _PctooltipBg;
	[SerializeField]
	private UILabel	_lblDropPcName;
	[SerializeField]
	private UIWidget _ItemtooltipBg;
	[SerializeField]
	private GameObject _goItemTooltip;
	[SerializeField]
	private UIWidget _widgetAuto;
	[SerializeField]
	private UIWidget _widgetRepeatAuto;
	[SerializeField]
	private UILabel _lblDropItemName;	

	/// <summary>
	/// Deployment slots, one per NumberOfSquad of the stage; a slot whose GetSquadInfo is null
	/// counts as empty, and only filled slots are costed and sent.
	/// </summary>
	private	List<UISquadSelect>			_topUIList = new List<UISquadSelect>();
	/// <summary>
	/// Searched by the deployment slot remove callback together with _botUISlotList to clear a
	/// selection marker.
	/// </summary>
	private	List<UISquadSelect>			_botUIList = new List<UISquadSelect>();
	/// <summary>
	/// The eight owned squad slots built in Start, in squad list order.
	/// </summary>
	private	List<UISquadSelectSlot>		_botUISlotList = new List<UISquadSelectSlot>();

	/// <summary>
	/// Repeat-auto notice created in Start; OnBtnBattleEnter clears its callback, destroys it and
	/// resets this to null.
	/// </summary>
	private	Panel_MessageBox			_msgbox;
	/// <summary>
	/// Set by SetMapStage; Start dereferences it directly, while other code reads the stage from
	/// GameManager.MapStage instead.
	/// </summary>
	private	Table_MapStage				_mapStage;

	/// <summary>
	/// Wait overlay created by OnBtnBattleEnter and destroyed when the battle-server response
	/// carries a nonzero error code.
	/// </summary>
	[SerializeField]
	private	GameObject					_goEnterWait;

	/// <summary>
	/// Cost totals rebuilt from scratch by CalcRequireResource; they are compared by absolute value
	/// against current stock.
	/// </summary>
	private	int							_reqMetal;
	private	int							_reqNutrient;
	private	int							_reqPower;
	/// <summary>
	/// Found in Start from this object's layer when not already set.
	/// </summary>
	private UnityEngine.Camera uiCamera;
	#endregion

	#region ----- Function -----
	
	/// <summary>
	/// Labels start blank so no cost shows until the first CalcRequireResource; both handlers
	/// registered here are removed in OnDestroy via StopListening(this).
	/// </summary>
	void Awake()
	{
		_lblRequireResourceMetal.text		= string.Empty;
		_lblRequireResourceNutrient.text	= string.Empty;
		_lblRequireResourcePower.text		= string.Empty;

		EventManager.StartListening(this, 10u, HandlePakcetBattleServer);
		EventManager.BattleStartListening(this, 3u, HandlePakcetLoginSuccess);
	}

	/// <summary>
	/// Builds the enter-stage request from the deployment slots that hold a squad, in slot order:
	/// with three slots and only the first and third filled, the list has two entries, first then
	/// third. Difficulty is always sent as 1.
	/// </summary>
	void HandlePakcetLoginSuccess(LO_ClientNetwork.IPacketHandler obj)
	{
		C2S_ENTER_STAGE req = new C2S_ENTER_STAGE();

		req.StageKeyString	= SingleTon<GameManager>.Instance.MapStage.Key;
		req.Difficulty		= 1;

		req.SelectedSquadNoList = _topUIList.Where(t => t.GetSquadInfo() != null).Select(t => (int)t.GetSquadIndex()).ToList();

		#region 03.10 스테이지 자동 진행 세팅
		// The same list is kept in GameManager before sending, so later code can see which squads
		// went in.
		SingleTon<GameManager>.Instance.BattleSquadIndex = req.SelectedSquadNoList;
		#endregion

		SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_ENTER_STAGE, req);
	}

	/// <summary>
	/// Only the error case is handled here; the wait overlay is removed so the screen is usable
	/// again.
	/// </summary>
	void HandlePakcetBattleServer(LO_ClientNetwork.WebResponseState obj)
	{
		W2C_GET_BATTLE_SERVER res = obj as W2C_GET_BATTLE_SERVER;

		if (res.result.ErrorCode != 0)
		{
			// 패킷 에러 일때도 리턴 처리함
			if (_goEnterWait != null)
				Destroy(_goEnterWait);
			return;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Base setup runs before any slot or label is built.
		base.Start();

		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		// The auto toggles become fully visible only when the auto-battle research result exists.
		if (SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.AUTO_BATTLE) != null)
		{
			_widgetAuto.alpha = 1.0f;
			_widgetRepeatAuto.alpha = 1.0f;
		}

		_lblReserarch.gameObject.SetActive(false);

		// The friend slot is shown and unlocked only when FriendSquadAllowed equals 0; otherwise
		// it is hidden.
		if (_mapStage.FriendSquadAllowed == 0)
		{
			_friendSquad.gameObject.SetActive(true);
			_friendSquad.SetUnLock();
			_friendSquad.CallBackSelect(
				delegate()
				{
					// Opens the support squad panel; the friend picked there is written into the
					// friend slot and the panel is backed out.
					Panel_SupportSquadSetting squadSetting = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SupportSquadSetting")).GetComponent<Panel_SupportSquadSetting>();
					squadSetting.SetFriend(
						delegate(FriendInfo friendInfo)
						{
							// info 셋팅
							_friendSquad.SetFriendSquadInfo(friendInfo);
							// 베이스 씬에서 back
							squadSetting.OnBack();
						}
					);
					return true;
				}
			);
			_friendSquad.CallBackRemove(
				delegate()
				{
					_friendSquad.SetFriendSquadInfo(null);
				}
			);
		}
		else
		{
			_friendSquad.gameObject.SetActive(false);
		}

		// Panel is shown before the slots are created below.
		Show(true, false, true);
		
		//--------------------------------------

		for (int i = 0 ; i < _mapStage.NumberOfSquad ; ++i )
		{
			// Each slot is created as a deployment slot with no squad and a 1-based label, so the
			// first slot shows 1.
			UISquadSelect topSquad = NGUITools.AddChild(_topTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISquadSelect")).GetComponent<UISquadSelect>();
			topSquad.SetSquadUIPos(UISquadSelect.SQUADPOS.SQUADIN);
			topSquad.SetSquadInfo(null, null, i+1);
			topSquad.CallBackRemove(
				delegate()
				{
					// 부대슬롯에 있는 부대를 제거했을시 리스트에 있는 슬롯의 표시 또한 제거
					if(topSquad.GetSquadInfo() != null)
					{
						// When a filled deployment slot is cleared, the owned squad slot holding
						// the same squad info (compared with ==) loses its selection mark.
						UISquadSelect botSquad = _botUIList.Find(delegate(UISquadSelect b) { return b.GetSquadInfo() == topSquad.GetSquadInfo(); });
						if(botSquad != null)
						{
							botSquad.OnRemoveSelectPC();
						}
						UISquadSelectSlot botSlotSquad = _botUISlotList.Find(delegate(UISquadSelectSlot b) { return b.GetSquadInfo() == topSquad.GetSquadInfo(); });
						if (botSlotSquad != null)
						{
							botSlotSquad.OnRemoveSelectPC();
						}
					}
				}
			);
			_topUIList.Add(topSquad);
		}
		
		// The grid always gets eight slots; when fewer squads exist, the extra slots carry null
		// info and still get their 1-based index.
		List<SquadInfo> squad = SingleTon<DataManager>.Instance.GetAllSquadInfo();
		
		for ( int i = 0, cnt = 8; i < cnt; ++i )
		{
			SquadInfo squadInfo = null;
			if (squad != null && squad.Count > i)
				squadInfo = squad[i];

			UISquadSelectSlot botSquad = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISquadSelectSlot")).GetComponent<UISquadSelectSlot>();
			botSquad.SetSquadInfo(squadInfo);
			botSquad.SetSquadIndex(i+1);
			// Checks run in order (no squad, no PC with a nonzero id, finding, needs recovery,
			// recovery in progress, duplicate member), and each failure returns false before any
			// deployment slot changes.
			botSquad.CallBackSelect(
				delegate ()
				{
					if (squadInfo == null)
					{
						return false;
					}
					else if(squadInfo.SquadSlotList.Find(p => p.PCId != 0) == null)
					{
						ShowMessage(Localization.Get("34"));
						RepeatAutoOff();
						return false;
					}

					if (botSquad.IsFinding())
					{
						MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("279"), string.Empty, default(GlobalDefines.MessageType), null, null);
						RepeatAutoOff();
						return false;
					}

					if (Common.IsNeedRecovery(squadInfo))
					{
						RepeatAutoOff();
						// Recovery is offered by opening the workbench on its unit recovery tab
						// when the message is confirmed.
						MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("281"), Localization.Get("303"), GlobalDefines.MessageType.OK,
							delegate()
							{
								Panel_Workbench pb = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
								KeyListener.GetClass().AddPopupObj(pb.gameObject);
								pb.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
							}, null
						);
						
						return false;						
						
					}
					else if(Common.IsRecoveryIng(squadInfo))
					{
						RepeatAutoOff();
						MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("280"), string.Empty, default(GlobalDefines.MessageType),
							delegate()
							{
								Panel_Workbench pb = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
								KeyListener.GetClass().AddPopupObj(pb.gameObject);
								pb.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
							}, null
						);
						return false;
					}
					else if (Common.IsCheckSquadDoubleMember(squadInfo))
					{
						ShowMessage(Localization.Get("102"));
						return false;
					}

					#region 03.10 스테이지 자동 진행 세팅
					// Remembered so the repeat-auto path in Start can reselect this squad next
					// time.
					SingleTon<GameManager>.Instance.CurrentSquadIndex = botSquad.GetSquadInfo().SquadIndex;
					#endregion
					
					UISquadSelect botUI = null;
					
					// The squad goes into the first empty deployment slot; when all are full, slot
					// 0 is overwritten. With two slots both filled, picking a third squad replaces
					// the squad in slot 0.
					UISquadSelect findTopSquad = _topUIList.Find(t=>t.GetSquadInfo()==null);
					if (findTopSquad != null)
					{
						findTopSquad.SetSquadInfoSlot(botSquad, botSquad.GetSquadInfo());
						botUI = findTopSquad;
					}
					else
					{
						_topUIList[0].SetSquadInfoSlot(botSquad, botSquad.GetSquadInfo());
						botUI = _topUIList[0];
					}

					// The leader's sortie voice plays only when a leader PC is found.
					ClientPcInfo leaderPC = Common.GetLeaderPcInfo(botUI.GetSquadInfo());
					if (leaderPC != null)
					{
						GameSoundManager.Instance.PlayVoice(leaderPC.Index, VOICETYPE.SALLY, 1f, 0f);
					}

					// Cost is recomputed after the deployment slots change; true tells the caller
					// the pick was accepted.
					CalcRequireResource();
					return true;
				}
				);
			botSquad.CallBackRemove(
				delegate()
				{
					// Clears the deployment slot that holds the same squad, then recomputes the
					// cost.
					UISquadSelect topUI = _topUIList.Find(t=>t.GetSquadInfo() == botSquad.GetSquadInfo());
					if (topUI != null)
					{
						topUI.SetSquadInfo(null, null);
					}

					CalcRequireResource();
				}
				);
			botSquad.SetcallbackEdit(
				delegate ()
				{
					// Editing marks this squad as current before moving to the formation scene.
					SingleTon<GameManager>.Instance.CurrentSquadIndex = botSquad.GetSquadInfo().SquadIndex;


					ShowScene("Scene_Formation2");
				}
				);

			_botUISlotList.Add(botSquad);
		}

		//-----------------

		// 연구소 효과 툴팁
		if (_btnResearchTootip.onClick.Count == 0)
		{
			// The research tooltip handler is added only when the button has no click handler yet,
			// so it is never added twice.
			Common.AddonClickEvents(this, _btnResearchTootip, "OnBtnResearchTooltip",
				new Common.sParameter(null, typeof(GameObject)),
				new Common.sParameter(Localization.Get("508"), typeof(string)),
				new Common.sParameter(RESEARCH_RESULT.SQUADCOST_DOWN, typeof(RESEARCH_RESULT))
				);

		}

		// Stage header and missions come from GameManager.MapStage.
		Table_MapStage stageInfo = SingleTon<GameManager>.Instance.MapStage;
			
		_lblStageNumber.text = stageInfo.StageIdxString;
		_lblStageName.text = stageInfo.StageName;

		// Up to four missions are looked up; missing ones are skipped, so mission text entry i
		// pairs with clear flag i and label i.
		Table_MissionObject _missionA = SingleTon<DataManager>.Instance.GetTableMission(stageInfo.StageMission1);
		Table_MissionObject _missionB = SingleTon<DataManager>.Instance.GetTableMission(stageInfo.StageMission2);
		Table_MissionObject _missionC = SingleTon<DataManager>.Instance.GetTableMission(stageInfo.StageMission3);
		Table_MissionObject _missionD = SingleTon<DataManager>.Instance.GetTableMission(stageInfo.StageMission4);
		// A, B, C, D 미션 순적대로 생각

		List<string> _missionText = new List<string>();
		if (_missionA != null)
			_missionText.Add(_missionA.Mission_ObjectString);
		if (_missionB != null)
			_missionText.Add(_missionB.Mission_ObjectString);
		if (_missionC != null)
			_missionText.Add(_missionC.Mission_ObjectString);
		if (_missionD != null)
			_missionText.Add(_missionD.Mission_ObjectString);

		// 미션 클리어 값 초기화
		byte[] _missionClear = new byte[] { 0, 0, 0, 0 };
			
		// Clear flags are copied by position from the stored clear info; without it every mission
		// stays uncleared.
		StageClearInfo stageClearInfo = SingleTon<DataManager>.Instance.GetStageClearInfo(SingleTon<GameManager>.Instance.MapStage.Key);
		if (stageClearInfo != null)
		{
			for (int i = 0; i < stageClearInfo.MissionInfoList.Count; ++i)
			{
				_missionClear[i] = stageClearInfo.MissionInfoList[i].SuccessYN;
			}
		}
		// Every mission row is blanked first so rows with no mission stay empty.
		for (int i = 0; i < _goMissionClearText.Length; ++i)
		{
			_goMissionClearText[i].SetActive(false);
			_lblMissionClearCondition[i].text = string.Empty;
		}

		for (int i = 0; i < _missionText.Count; ++i)
		{
			// A flag of 1 shows a filled star with the clear marker; any other value shows a
			// hollow star.
			if (_missionClear[i] == 1)
			{
				// 이미 클리어 했으면
				_lblMissionClearCondition[i].text = "[c]" + "[89D800FF]★ " + _missionText[i];
				_goMissionClearText[i].SetActive(true);
			}
			else
			{
				// 클리어 하지 않았으면
				_goMissionClearText[i].SetActive(false);
				_lblMissionClearCondition[i].text = "[c][65ffde]☆ " + _missionText[i];
			}
		}

		if (stageInfo != null)
		{
			Table_StageRewardView stageRewardInfo = SingleTon<DataManager>.Instance.GetTableStageRewardView(stageInfo.Key);
			if (stageRewardInfo != null)
			{
				int wardCnt = 0;
				// Empty keys are skipped; wardCnt advances only when a PC table row is found, so
				// the next key reuses the same sprite.
				foreach (string key in stageRewardInfo.Reward_Char)
				{
					if (!key.Equals(string.Empty) && wardCnt < _sprStageRewardDetailPc.Length)
					{
						Table_PC table_PC = SingleTon<DataManager>.Instance.GetTablePC(key);

						// 보상에서 어차피 표기할것은 펫뿐이므로 테이블에서 체크 안하고 사용
						_sprStageRewardDetailPc[wardCnt].enabled = true;
						if (table_PC != null)
						{
							// 이미지 표시
							_sprStageRewardDetailPc[wardCnt].atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
							_sprStageRewardDetailPc[wardCnt].spriteName = table_PC.PCInvenIconID;

							// 툴팁 표시
							Common.AddTooltip(_sprStageRewardDetailPc[wardCnt], table_PC);

							wardCnt++;
						}
					}
				}

				// Sprites beyond the shown rewards are hidden: with three sprites and one reward,
				// sprites 1 and 2 are disabled.
				for (int i = wardCnt; i < _sprStageRewardDetailPc.Length; ++i)
				{
					_sprStageRewardDetailPc[i].enabled = false;
				}

				wardCnt = 0;
				// Each non-empty item key within capacity takes a sprite and a tooltip; only
				// consumable and equipment types set a sprite name.
				foreach (string key in stageRewardInfo.Reward_Item)
				{
					if (!key.Equals(string.Empty) && wardCnt < _sprStageRewardDetailItem.Length)
					{
						if (!key.Equals(string.Empty) && wardCnt < _sprStageRewardDetailItem.Length)
						{
							_sprStageRewardDetailItem[wardCnt].enabled = true;
							ITEM_TYPE itemType = ITEM_TYPE.__MAX__;
							object itemObject = SingleTon<DataManager>.Instance.GetTableItem(key, ref itemType);

							if (itemType == ITEM_TYPE.CONSUMABLE)
							{
								Table_ItemConsumable table_ItemConsum = itemObject as Table_ItemConsumable;
								if (table_ItemConsum != null)
									_sprStageRewardDetailItem[wardCnt].spriteName = table_ItemConsum.ImgName;
							}
							else if (itemType == ITEM_TYPE.MATERIAL)
							{
								Table_ItemMaterial table_ItemMaterial = itemObject as Table_ItemMaterial;
								if (table_ItemMaterial != null)
								{
								}
							}
							else
							{
								Table_ItemEquip table_ItemEquip = itemObject as Table_ItemEquip;
								if (table_ItemEquip != null)
									_sprStageRewardDetailItem[wardCnt].spriteName = table_ItemEquip.ImgName;
							}

							Common.AddTooltip(_sprStageRewardDetailItem[wardCnt], itemObject);

							wardCnt++;
						}
					}
				}
				// Unused item sprites are hidden in the same way as the PC sprites.
				for (int i = wardCnt; i < _sprStageRewardDetailItem.Length; ++i)
				{
					_sprStageRewardDetailItem[i].enabled = false;
				}
			}
		}
		//-----------------

		if ( SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.AUTO_BATTLE) == null )
		{
			// Without the auto-battle research both auto flags are forced off and saved.
			GameOption.BattleAuto = false;
			GameOption.BattleRepeatAuto = false;
			GameOption.SaveSetting();
		}

		// 스테이지 연속진행 처리
		// 기본은 Off 상태임
		SingleTon<GameManager>.Instance.IsRepeatAutoBattleButton = false;

		if (GameOption.BattleRepeatAuto == true)
		{
			// Repeat-auto is dropped and saved when any inventory check or the current-squad
			// recovery check trips.
			if (Common.IsCheckPcInven(this, Localization.Get("842"))
			||	Common.IsCheckItemInven(this, Localization.Get("842"))
			||	Common.IsCheckEtcItemInven(this, Localization.Get("842"))
			||	IsCheckAutoBattleRecovery()
			)
			{
				GameOption.BattleRepeatAuto = false;
				GameOption.SaveSetting();
			}
		}

		// Repeat-auto cannot stay on without auto; this change is not saved here.
		if (GameOption.BattleAuto == false)
			GameOption.BattleRepeatAuto = false;

		if (GameOption.BattleRepeatAuto == true)
		{
			// Repeat-auto needs a stored clear for this stage; otherwise both flags are turned off
			// and saved.
			if ( SingleTon<DataManager>.Instance.GetStageClearInfo().Find(p => p.StageKeyString == SingleTon<GameManager>.Instance.MapStage.Key) == null )
			{
				GameOption.BattleRepeatAuto = false;
				GameOption.BattleAuto = false;
				GameOption.SaveSetting();
			}
			else
			{
				// Confirming this notice cancels the scheduled battle entry and turns both auto
				// modes off.
				_msgbox = ShowMessageOkChange( Localization.Get("808"), Localization.Get("809"), string.Empty, GlobalDefines.MessageType.OK,
					delegate ()
					{
						CancelInvoke("OnBtnBattleEnter");
						GameOption.BattleRepeatAuto = false;
						GameOption.BattleAuto = false;
						GameOption.SaveSetting();

						_toggleAutoBattle.Set(GameOption.BattleAuto, true);
						_toggleRepeatAutoBattle.Set(GameOption.BattleRepeatAuto, true);
					});

				// Reselects the squad matching CurrentSquadIndex and presses the battle button
				// after six seconds; each matching slot schedules its own call.
				for (int i = 0; i < _botUISlotList.Count; ++i)
				{
					UISquadSelectSlot squadSelect = _botUISlotList[i];
					if (squadSelect.GetSquadInfo()!=null && squadSelect.GetSquadInfo().SquadIndex == SingleTon<GameManager>.Instance.CurrentSquadIndex)
					{
						squadSelect.OnSelectPC();
						Invoke("OnBtnBattleEnter", 6.0f);
					}
				}
			}
		}

		// Toggles are synced to the final option values after all the checks above.
		_toggleAutoBattle.Set(GameOption.BattleAuto, true);
		_toggleRepeatAutoBattle.Set(GameOption.BattleRepeatAuto, true);
	}

	/// <summary>
	/// Toggles and flags are cleared only when repeat-auto was on, but settings are saved on every
	/// call.
	/// </summary>
	private void RepeatAutoOff()
	{
		if (GameOption.BattleRepeatAuto == true)
		{
			_toggleAutoBattle.Set(false,false);
			_toggleRepeatAutoBattle.Set(false,false);
			GameOption.BattleAuto = false;
			GameOption.BattleRepeatAuto = false;
		}
		GameOption.SaveSetting();
	}

	/// <summary>
	/// Returns true and offers the workbench recovery tab when the current squad needs recovery; it
	/// stops at the first match.
	/// </summary>
	private bool IsCheckAutoBattleRecovery()
	{
		for (int i = 0; i < _botUISlotList.Count; ++i)
		{
			UISquadSelectSlot squadSelect = _botUISlotList[i];
			if (squadSelect.GetSquadInfo() != null && squadSelect.GetSquadInfo().SquadIndex == SingleTon<GameManager>.Instance.CurrentSquadIndex && Common.IsNeedRecovery(squadSelect.GetSquadInfo()) == true)
			{
				MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("281"), Localization.Get("303"), GlobalDefines.MessageType.OK,
					delegate()
					{
						Panel_Workbench pb = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
						KeyListener.GetClass().AddPopupObj(pb.gameObject);
						pb.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
					}, null
				);
				
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 오토배틀적용시 메뉴 나가면 적용버튼을 리셋시킴
	/// </summary>
	void OnDisable()
	{
		// Leaving without pressing the battle button turns repeat-auto off in memory only; Start
		// resets the button flag to false on each entry.
		if (SingleTon<GameManager>.Instance.IsRepeatAutoBattleButton == false && GameOption.BattleRepeatAuto == true)
		{
			GameOption.BattleRepeatAuto = false;
		}
	}

	void CalcRequireResource()
	{
		// Totals start at zero and each filled deployment slot adds its squad's cost through the
		// ref parameters.
		_reqMetal = _reqNutrient = _reqPower = 0;
		for ( int i = 0 ; i < _topUIList.Count ; ++i )
		{
			SquadInfo squadInfo = _topUIList[i].GetSquadInfo();
			if ( squadInfo != null )
			{
				Common.GetRequireResource(squadInfo, ref _reqMetal, ref _reqNutrient, ref _reqPower);
			}
		}

		// Daily mode leaves the cost labels untouched; otherwise a value is prefixed with red when
		// its magnitude exceeds stock.
		if (SingleTon<GameManager>.Instance.MapStage.GameModeType != (int)GAME_MODE.DAILY)
		{
			_lblRequireResourceMetal.text = (Mathf.Abs(_reqMetal) > SingleTon<DataManager>.Instance.Metal	? Common.COLOR_RED : string.Empty) + _reqMetal.ToString();
			_lblRequireResourceNutrient.text = (Mathf.Abs(_reqNutrient) > SingleTon<DataManager>.Instance.Nutrient? Common.COLOR_RED : string.Empty) + _reqNutrient.ToString();
			_lblRequireResourcePower.text = (Mathf.Abs(_reqPower) > SingleTon<DataManager>.Instance.Power		? Common.COLOR_RED : string.Empty) + _reqPower.ToString();
		}

		ResearchInfo researchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.SQUADCOST_DOWN);
		if (researchInfo != null)
		{
			// EffectValue is parsed with invariant culture and scaled to a percent, so "0.1" shows
			// as 10 %.
			Common.SetStringBuilder(_lblReserarch, Localization.Format("506", float.Parse(researchInfo.EffectValue, System.Globalization.CultureInfo.InvariantCulture) * 100.0f), "%");
			_lblReserarch.gameObject.SetActive(true);
		}
		else
		{
			_lblReserarch.gameObject.SetActive(false);
		}
	}

	public void EventPanelRefresh()
	{
		_panel.RebuildAllDrawCallsWithwidget();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Lists are dropped before the event listeners registered in Awake are removed.
		_topUIList = null;
		_botUIList = null;

		EventManager.StopListening(this);
	}

	public void SetMapStage(Table_MapStage mapStage)
	{
		// Stored for Start; daily stages hide the cost display.
		_mapStage = mapStage;

		// 이벤트 스테이지 일때 영웅 요구 비용 잠시 삭제
		if (_mapStage.GameModeType == (int)GAME_MODE.DAILY)
		{
			_goRequireWrapper.SetActive(false);
		}
	}

	// click event
	public void OnBtnEdit()
	{
		ShowScene("Scene_Formation2");
	}

	public void OnBtnBattleEnter()
	{
		// Full inventories stop entry and switch repeat-auto off, with no message text passed to
		// the checks.
		if (Common.IsCheckPcInven(this, string.Empty)
		|| Common.IsCheckItemInven(this, string.Empty)
		|| Common.IsCheckEtcItemInven(this, string.Empty)
		)
		{
			RepeatAutoOff();
			return;
		}

		// The repeat-auto notice has its callback cleared before it is destroyed.
		if (_msgbox != null)
		{
			_msgbox.InitCallback();
			Destroy(_msgbox.gameObject);
			_msgbox = null;
		}

		// Daily stages need a ticket before anything else is checked.
		if (SingleTon<GameManager>.Instance.MapStage.GameModeType == ((int)GAME_MODE.DAILY)
		&& Common.IsCheckDailyTicket(_mapStage) == false)
		{
			ShowMessage(Localization.Get("820"));
			return;
		}

		if (_topUIList.Find(t => t.GetSquadInfo() != null) != null) //배틀시작 클릭시 남아있는 캐릭터 있나
		{
			// Daily stages skip the resource check; otherwise all three costs must be within
			// stock.
			if (SingleTon<GameManager>.Instance.MapStage.GameModeType == ((byte)GAME_MODE.DAILY) ||
				(Mathf.Abs(_reqMetal) <= SingleTon<DataManager>.Instance.Metal &&
					Mathf.Abs(_reqNutrient) <= SingleTon<DataManager>.Instance.Nutrient &&
					Mathf.Abs(_reqPower) <= SingleTon<DataManager>.Instance.Power))
			{
				#region 03.10 스테이지 자동 진행 세팅
				// Friend squad choice is stored for the battle only when a friend was picked.
				FriendInfo friendInfo = _friendSquad.GetFriendInfo();
				if (friendInfo != null)
				{
					SingleTon<GameManager>.Instance.FriendSquadIndex = friendInfo.SquadIndex;
					SingleTon<GameManager>.Instance.FriendWID = friendInfo.WID;
				}

				// Marks that the battle button was pressed, which keeps OnDisable from turning
				// repeat-auto off.
				SingleTon<GameManager>.Instance.IsRepeatAutoBattleButton = true;
				#endregion

				// Asks for the battle server and shows the wait overlay, which the error handler
				// can remove.
				LO_ClientNetwork.C2WPacket.Send_C2W_GET_BATTLE_SERVER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.BattleServer);
				_goEnterWait = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_BattleEnterWait"));

			}
			else
			{
				// Reports missing resources and recalculates the cost through the callback;
				// repeat-auto is turned off.
				Common.IsCheckNeedResource(this, Mathf.Abs(_reqMetal), Mathf.Abs(_reqNutrient), Mathf.Abs(_reqPower), delegate()
					{
						CalcRequireResource();
					}
				);

				RepeatAutoOff();
			}
		}
		else
		{
			ShowMessage(Localization.Get("35"));
		}
	}

	// 연구효과 오토배틀처리
	public void OnBtnAutoBattle()
	{
		// Without the research the toggle is reset and the player is offered the research lab;
		// otherwise the toggle value is saved.
		if (SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.AUTO_BATTLE) == null)
		{
			Table_Research researchTable = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.AUTO_BATTLE);
			_toggleAutoBattle.Set(false, false);

			ShowMessageBox(Localization.Format("753", researchTable.Research_Name), string.Empty, Localization.Get("512"), MessageType.OK,
				delegate ()
				{
					Panel_ResearchLab squadSetting = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
					squadSetting.SetResearchDefault(RESEARCH_RESULT.AUTO_BATTLE);
				});
		}
		else
		{
			GameOption.BattleAuto = _toggleAutoBattle.value;
			GameOption.SaveSetting();
		}
	}

	public void OnBtnRepeatAutoBattle()
	{
		// Without the research both toggles are reset; on a cleared stage auto is forced on and
		// both values are saved; otherwise repeat is refused.
		if (SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.AUTO_BATTLE) == null)
		{
			Table_Research researchTable = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.AUTO_BATTLE);
			_toggleAutoBattle.Set(false, false);
			_toggleRepeatAutoBattle.Set(false, false);

			ShowMessageBox( Localization.Format("753", researchTable.Research_Name), string.Empty, Localization.Get("512"), MessageType.OK,
				delegate()
				{
					Panel_ResearchLab squadSetting = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
					squadSetting.SetResearchDefault(RESEARCH_RESULT.AUTO_BATTLE);
				});
		}
		else if (SingleTon<DataManager>.Instance.GetStageClearInfo().Find(p => p.StageKeyString == SingleTon<GameManager>.Instance.MapStage.Key) != null)
		{
			_toggleAutoBattle.Set(true, false);
			GameOption.BattleAuto = _toggleAutoBattle.value;
			GameOption.BattleRepeatAuto = _toggleRepeatAutoBattle.value;
			GameOption.SaveSetting();
		}
		else
		{
			ShowMessage(Localization.Get("796"));
			_toggleRepeatAutoBattle.Set(false, false);
		}
	}
	#endregion
}
