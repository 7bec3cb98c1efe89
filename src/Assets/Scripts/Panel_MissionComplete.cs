/*
 * Shows the stage-clear result screen. SetStageClearData fills PC reward icons, item and cash
 * icons, mission lines and stars from the server's clear packet, and keeps any account level-up.
 * Start plays the panel, schedules ShowBtnEscape for the end of the opening animation and listens
 * for the battle logout reply. ShowBtnEscape runs once any cutscene for the current wave has been
 * handled. It then either shows a level-up box or enables the escape button, and the box's OK, the
 * button and auto repeat each send a battle logout request. The reply reaches
 * HandlerPacketBattleLogOut, which picks the return scene or an ending cutscene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;
using System.Linq;

public class Panel_MissionComplete : Panel_Base
{
	[SerializeField] UITable _tableIcon;
	[SerializeField] UIButton _btnEscape;
	[SerializeField] Animator _animator;
	/// <summary>
	/// Item icon slots are filled by reward index, and the first free slot after the items takes
	/// the cash icon.
	/// </summary>
	[SerializeField] List<UISprite> _listItemIcon = new List<UISprite>();
	/// <summary>
	/// Stars are lit by running success count, while mission marks, labels and _listGo rows are
	/// addressed by the mission's index in the packet.
	/// </summary>
	[SerializeField] List<GameObject> _listStar = new List<GameObject>();
	[SerializeField] List<GameObject> _listMission = new List<GameObject>();
	[SerializeField] List<UILabel> _listlblMission = new List<UILabel>();
	[SerializeField] List<GameObject> _listGo = new List<GameObject>();
	[SerializeField] GameObject _goPcNone;

    [SerializeField] private Panel_MessageBox _msgBox;

	/// <summary>
	/// Kept from SetStageClearData so that ShowBtnEscape, which runs later, can show the level-up
	/// box.
	/// </summary>
	private EventSystem.Msg.AccountLevelUp _accountLevelUp;

	/// <summary>
	/// Hides every star, mission mark, mission row and item icon, so only the entries that
	/// SetStageClearData turns on become visible.
	/// </summary>
	private void Awake()
	{
		foreach(GameObject go in _listStar)
		{
			go.SetActive(false);
        }

		foreach (GameObject go in _listMission)
		{
			go.SetActive(false);
		}

		foreach (GameObject go in _listGo)
		{
			go.SetActive(false);
		}

		foreach (UISprite go in _listItemIcon)
		{
			go.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		Show(true, false, false);
		// The delay is the length of the current state on animator layer 0 at Start, so escape
		// handling waits for the opening animation.
		Invoke("ShowBtnEscape", _animator.GetCurrentAnimatorStateInfo(0).length);

		// The logout reply is handled here, and OnDestroy removes this listener.
		EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.S2C.S2C_BATTLE_LOGOUT, HandlerPacketBattleLogOut);

		GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("battle_win_music"));
	}

	private void HandlerPacketBattleLogOut(LO_ClientNetwork.IPacketHandler obj)
	{
		// Pushing the lobby onto an empty stack guarantees the Pop below has a value, so an empty
		// history returns to the lobby.
		if(KeyListener.GetClass().listSceneObj.Count == 0)
		{
			KeyListener.GetClass().listSceneObj.Push("Scene_Lobby");
		}

		string BackScene = KeyListener.GetClass().listSceneObj.Pop();
		// Title and lodging are never returned to directly; both are mapped to the lobby.
		if(string.Equals(BackScene, "Scene_Title"))
		{
			BackScene = "Scene_Lobby";
		}
		if(string.Equals(BackScene, "Scene_Lodging"))
		{
			BackScene = "Scene_Lobby";
		}

		// An end cutscene plays only when EndCutsceneIndex isn't "0" and IsCutsceneStart is set.
		// The back scene is stored as CutsceneName for the dialog scene to use.
		if(!string.Equals(SingleTon<GameManager>.Instance.MapStage.EndCutsceneIndex, "0") && SingleTon<GameManager>.Instance.IsCutsceneStart)
		{
			SingleTon<GameManager>.Instance.CutsceneIndex = SingleTon<GameManager>.Instance.MapStage.EndCutsceneIndex;
			SingleTon<GameManager>.Instance.CutsceneName = BackScene;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", true, false));
			// MapStage is cleared only after its EndCutsceneIndex has been copied above.
			SingleTon<GameManager>.Instance.MapStage = null;               
			SingleTon<GameManager>.Instance.RemoveAllOpenUI();
		}
		else
		{		
			// Without a cutscene, the back scene is loaded directly with the battle-out loading
			// type.
			SingleTon<GameManager>.Instance.BattleLoadeScene(BackScene, GlobalDefines.eBattleLoadingType.BattleOutScreen);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Stops the logout listener so no later packet reaches a destroyed panel.
		EventManager.StopListening(this);
	}

	/// <summary>
	/// Expects at least four entries in _listStar and _listMission, and as many mission marks,
	/// labels and _listGo rows as there are missions in the packet, since all are indexed directly.
	/// </summary>
	public void SetStageClearData(LO_ClientNetwork.S2C_STAGE_CLEAR clearData, EventSystem.Msg.AccountLevelUp accountLevelUp)
	{
		for(int i = 0; i < 4; i++)
		{
			_listStar[i].SetActive(false);
		}
		_listMission[0].SetActive(false);
		for(int i = 1; i < 4; i++)
		{
			_listMission[i].SetActive(false);
		}

        // Clear info that is null, or has a clear count of 1, is treated as a first clear below.
        StageClearInfo ClearinfoList = SingleTon<DataManager>.Instance.GetStageClearInfo(SingleTon<GameManager>.Instance.MapStage.Key);
		List<LO_ClientNetwork.GiveRewardPCInfo> listRewardPC = clearData.StageClearRewardInfo.PCRewardList;
		// Each PC reward adds a UIMissconPcreward child under _tableIcon. The none marker is
		// hidden and the table shown as soon as the list has an entry; with an empty list both
		// keep their prefab state.
		for(int i = 0; i < listRewardPC.Count; i++)
		{
			_goPcNone.SetActive(false);
			_tableIcon.gameObject.SetActive(true);

			LO_ClientNetwork.GiveRewardPCInfo rewardPc = listRewardPC[i];
            // A reward with an empty key or an unknown PC shows a message, adds no icon, and the
            // loop goes on to the next reward.
            if (string.IsNullOrEmpty(rewardPc.PCKeyString))
            {
                ShowMessage("미션 클리어 PCKeyString 이 NullOrEmpty", GlobalDefines.MessageType.OK);
                continue;
            }

            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(rewardPc.PCKeyString);
			if (tablePC == null)
            {
                ShowMessage("미션 클리어 tablePc 이 null =>" + rewardPc.PCKeyString, GlobalDefines.MessageType.OK);
                continue;
            }

			UITexture pcTexture = NGUITools.AddChild(_tableIcon.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMissconPcreward")).GetComponent<UITexture>();
			pcTexture.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(tablePC.PCTbarIconID);

			if (ClearinfoList == null || ClearinfoList.ClearCount == 1)
			{
                Table_Reward tableReward = SingleTon<DataManager>.Instance.GetTableReward(SingleTon<GameManager>.Instance.MapStage.Stage_FirstClear_Reward);
                if (tableReward != null && tableReward.CharIndexString != null && tableReward.CharIndexString.Count > 0
					&& !string.IsNullOrEmpty(tableReward.CharIndexString.Find(p => p.Equals(rewardPc.PCKeyString))))
				{
					
				}
			}
		}

		List<LO_ClientNetwork.ItemInfo> listRewardItem = clearData.StageClearRewardInfo.ItemRewardList;
		// Items beyond the number of icon slots are skipped; with 3 slots and 5 items, only items
		// 0 to 2 get icons.
		for(int i = 0; i < listRewardItem.Count; i++)
		{
			LO_ClientNetwork.ItemInfo rewardItem = listRewardItem[i];
			if(i < _listItemIcon.Count)
			{
                // itemType is passed by ref for GetTableItem to set. Consumable and material pick
                // their own table type, and any other type is tried as equipment.
                ITEM_TYPE itemType = ITEM_TYPE.CONSUMABLE;
				var itemInfo = SingleTon<DataManager>.Instance.GetTableItem(rewardItem.ItemKeyString,ref itemType);
				if (itemType == ITEM_TYPE.CONSUMABLE)
				{
				    if (itemInfo is Table_ItemConsumable consumableItem)
					{
						_listItemIcon[i].spriteName = consumableItem.ImgName;
					}
				}
				else if (itemType == ITEM_TYPE.MATERIAL)
				{
				    if (itemInfo is Table_ItemMaterial materialItem)
					{
						_listItemIcon[i].spriteName = materialItem.ImgName;
					}
				}
				else if (itemInfo is Table_ItemEquip equipItem)
				{
                    _listItemIcon[i].spriteName = equipItem.ImgName;
                }

				// The icon is shown even when no table type matched, keeping whatever sprite it
				// had.
				_listItemIcon[i].gameObject.SetActive(true);

				if (ClearinfoList == null || ClearinfoList.ClearCount == 1)
				{
					Table_Reward tableReward = SingleTon<DataManager>.Instance.GetTableReward(SingleTon<GameManager>.Instance.MapStage.Stage_FirstClear_Reward);
					if (tableReward != null && tableReward.ItemIndexString != null && tableReward.ItemIndexString.Count > 0 && tableReward.ItemIndexString[0].Equals(rewardItem.ItemKeyString))
					{
						
					}
				}
			}
		}

        // Cash takes the slot right after the last item, but only if one is free. With 4 slots and
        // 2 items it goes to index 2; with 4 items no cash icon appears.
        if(clearData.StageClearRewardInfo.Cash > 0 && (_listItemIcon.Count - listRewardItem.Count) > 0)
		{
			_listItemIcon[listRewardItem.Count].spriteName = GlobalDefines.Const.CASH_REWARD_ICON_NAME_WORLD;
			_listItemIcon[listRewardItem.Count].gameObject.SetActive(true);
		}

		var StageMissionITemList = clearData.MissionInfoList;
		int successCount = 0;
		// When missions 0 and 2 succeed, mission marks 0 and 2 and stars 0 and 1 are shown.
		for(int i = 0; i < StageMissionITemList.Count; i++)
		{
			MissionInfo missionInfo = StageMissionITemList[i];
			Table_MissionObject m_tableStageMission = SingleTon<DataManager>.Instance.GetTableMission(missionInfo.MissionKeyString);
			if(m_tableStageMission != null)
			{
				// The label keeps its previous text when the mission table entry is missing.
				_listlblMission[i].text = m_tableStageMission.Mission_ObjectString;
			}

			if(missionInfo.SuccessYN == 1)
			{
				_listMission[i].SetActive(true);
				_listStar[successCount].SetActive(true);
				successCount++;
			}

			_listGo[i].SetActive(true);
		}

		// A null level-up leaves any earlier stored value in place.
		if (accountLevelUp != null)
		{
			_accountLevelUp = accountLevelUp;
		}
	}

	/// <summary>
	/// Lights 1 to 4 stars, since the int Range excludes 5. Mission 0 is always lit, plus the first
	/// count-1 of missions 1 to 3 in shuffled order; for example, 3 with shuffle {2,1,3} lights
	/// missions 0, 2 and 1.
	/// </summary>
	public void SetTest()
	{
		int randomMission = UnityEngine.Random.Range(1, 5);
		int[] shuffle = new int[3]{ 1, 2, 3 };
		shuffle.Shuffle();

		for(int i = 0; i < randomMission; i++)
		{
			_listStar[i].SetActive(true);
		}
		_listMission[0].SetActive(true);
		for(int i = 1; i < randomMission; i++)		
		{
			_listMission[shuffle[i -1]].SetActive(true);
		}
	}

	void ShowBtnEscape()
	{
		// Cutscene lookup for the current wave number; everything after it runs in the callback.
		SingleTon<GameManager>.Instance.FindCutScene(MonoSingleton<BattleManager>.Instance.CurrentWaveNumber, 1, () =>
		{
			if(_accountLevelUp != null)
			{
				Table_AccountExp tableAccountExp = SingleTon<DataManager>.Instance.GetTableAccount(_accountLevelUp.AccountLevel);
				Table_GlobalValue tableAccountGap = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.RESOURCE_CHARGE_MAX_ACCLEVEL);
				// The charge value is the global value times (level - 1), truncated; for example,
				// 2.5 at level 5 gives 10.
				int chargeVal = (int)(tableAccountGap.Value * (_accountLevelUp.AccountLevel - 1));

				// The box's OK sends the same logout as OnBtnEscape, and on this path the escape
				// button stays disabled.
				var goMsgBox = ShowMessageBox(Localization.Format("610", _accountLevelUp.AccountLevel) + "\n\n" +
				 Localization.Format("611", chargeVal), Localization.Get("609"), GlobalDefines.MessageType.OK, () =>
				{
					ShowWaitMessage(true);

					SingleTon<GameManager>.Instance.IsSendLogout = true;
					LO_ClientNetwork.C2S_BATTLE_LOGOUT sendLogout = new LO_ClientNetwork.C2S_BATTLE_LOGOUT();
					SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_BATTLE_LOGOUT, sendLogout);

					MonoSingleton<BattleManager>.Instance.StopCheckConnect();
				});
				_msgBox = goMsgBox.GetComponent<Panel_MessageBox>();
			}
			else
				_btnEscape.enabled = true;

			// Auto repeat sends the logout right away, even while the level-up box is open.
			if(GameOption.BattleRepeatAuto)
			{
				OnBtnEscape();
			}
		});
	}

	public void OnBtnEscape()
	{
		// The stored level-up box has InitCallback called before this panel sends the logout
		// itself.
		if (_msgBox != null)
			_msgBox.InitCallback();

		// The button is disabled and a wait message shown while the logout request is pending;
		// HandlerPacketBattleLogOut handles the reply.
		_btnEscape.enabled = false;
		ShowWaitMessage(true);

		SingleTon<GameManager>.Instance.IsSendLogout = true;
		LO_ClientNetwork.C2S_BATTLE_LOGOUT sendLogout = new LO_ClientNetwork.C2S_BATTLE_LOGOUT();
		SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_BATTLE_LOGOUT, sendLogout);

		MonoSingleton<BattleManager>.Instance.StopCheckConnect();
	}
}
