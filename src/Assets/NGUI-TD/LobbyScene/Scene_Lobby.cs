/*
 * Runs the lobby scene. Start adds the UI, loads the background and the master character, picks a
 * login path from the tutorial and login flags, and registers the server packet handlers. Server
 * replies then drive a chain: the attendance reply shows each reward panel in turn, then the
 * notice, then finished exploration rewards are claimed one stage at a time. Each reward reply
 * offers to re-enter or to claim the next stage. The master model is built by coMasterModelLoad or
 * rebuilt by SetMaster, and both set _goMasterModel and _lobbyActor, which the restore handler
 * uses to show a speech line.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LO_ClientNetwork;

public class Scene_Lobby : SceneBase {
	[SerializeField] private GameObject _modelObj;
	[SerializeField] private GameObject _modelRoby;
	[SerializeField] private CameraAnimator _cameraAnimator;

	/// <summary>
	/// Assigned only on the first-entry path; coMasterModelLoad runs it after the model loads and
	/// then clears it, so the connect voice plays a single time.
	/// </summary>
	private Action callbackJoin;
	/// <summary>
	/// Receives touches and speech. It sits on the model root when the root has a BoxCollider, else
	/// on the first child SpriteRenderer. It stays null until a model loads, so handlers check it
	/// before use.
	/// </summary>
	private LobbyActor _lobbyActor;
	/// <summary>
	/// The master model now shown; SetMaster destroys it before building a new one.
	/// </summary>
	private GameObject _goMasterModel;

    // Use this for initialization
	public override void Start()
	{
        Panel_GameNotice gn = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();
		KeyListener.GetClass().Init();
		gameObject.AddComponent<ObjectPicker>();
		DataManager data = SingleTon<DataManager>.Instance;

		base.Start();

		// Starts the asynchronous master model load, which ends at once during the tutorial or
		// when there is no master.
		StartCoroutine(coMasterModelLoad());

		// The lobby panel loads only when the camera intro reports its end, which OnEnd below
		// forces during the tutorial or on a return to the lobby.
		_cameraAnimator.callBackLobby = () =>{
			StartCoroutine(coLobbyUI());
		};

		GameObject robyObject = SingleTon<ResourceManager>.Instance.LoadLobbyBgModel("3D_roby", _modelRoby.transform, true);

		SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.LOBBY;

		// GameLogin is still false only on the first lobby entry after login, so outside the
		// tutorial the intro camera plays once per session.
		if (SingleTon<TutorialManager>.Instance.IsTutorial() || SingleTon<GameManager>.Instance.GameLogin)
			_cameraAnimator.OnEnd();

		// Returning to the lobby: refresh quests and research and claim any finished exploration;
		// attendance is not checked again.
		if (SingleTon<GameManager>.Instance.GameLogin && !SingleTon<TutorialManager>.Instance.JustCompleteted) {
			C2WPacket.Send_C2W_QUEST_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
			C2WPacket.Send_C2W_RESEARCH_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);

			SendExplorationReward();
		}
		else {
            
			// Tutorial just finished: refresh now and clear the flag so later visits take the
			// normal path.
			if (SingleTon<TutorialManager>.Instance.JustCompleteted) {
				C2WPacket.Send_C2W_QUEST_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
                C2WPacket.Send_C2W_RESEARCH_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
				SingleTon<TutorialManager>.Instance.JustCompleteted = false;
			}

			callbackJoin = delegate()
			{
				ClientPcInfo master = SingleTon<DataManager>.Instance.GetMater();
				GameSoundManager.Instance.PlayVoice(master.Index, GlobalDefines.VOICETYPE.CONNECT);
			};

			// Attendance is skipped while the tutorial runs; its reply starts the attendance,
			// notice and exploration reward chain.
			if (!SingleTon<TutorialManager>.Instance.IsTutorial()) {
				C2WPacket.Send_C2W_ATTENDANCE_CHECK(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
			}

		}

		// Set after the branch above so the first-entry path runs only once.
		SingleTon<GameManager>.Instance.GameLogin = true;

		// Listeners are keyed on this object, and OnDestroy removes them all with
		// StopListening(this).
		EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_EXPLORATION_REWARD, HandlePakcetExplorationReward);
		EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_EXPLORATION_ENTER, HandlePakcetExplorationEnter);
		EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_PCRESTORE_CHECKSUCCESS, HandlePakcetUnitRestoreCheckSuccess);
		EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_SET_MASTER_PC, PacketHandlerSetMasterPc);
		EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_ATTENDANCE_CHECK, PacketHandlerAttendanceCheck);
        EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_EXPLORATION_INGINFO, HandlePakcetExplorationIngInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.LobbyActorShow);

        // Resets the squad and story selection on each lobby entry.
        SingleTon<GameManager>.Instance.CurrentSquadIndex = 1;
        SingleTon<GameManager>.Instance.CurrentPCStory = null;

		GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby);
	}

	/// <summary>
	/// Loads Panel_Lobby under the first UIRoot and, once it exists, checks finished unit restores.
	/// </summary>
	IEnumerator coLobbyUI()
	{
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsyncCallback("mainui", "Panel_Lobby", UIRoot.list[0].transform));
		StartCoroutine(coLobbyFinishCheck());
	}

	/// <summary>
	/// Rebuilds the master model synchronously after the server confirms a master change; unlike
	/// coMasterModelLoad it neither shows the favor hearts nor runs callbackJoin.
	/// </summary>
	GameObject SetMaster()
	{
		if (_goMasterModel != null) {
			Destroy (_goMasterModel.gameObject);
			_lobbyActor = null;
			_goMasterModel = null;
		}

		ClientPcInfo masteProInfo = SingleTon<DataManager>.Instance.GetMater ();

		GameObject go = null;

		// A wounded master uses the skin's damage model when one is set; otherwise the normal 2D
		// model is used.
		if (masteProInfo.IsWound && !string.IsNullOrEmpty(masteProInfo.CurrentSkin.PC2DModelID_Damage))
			go = SingleTon<ResourceManager>.Instance.LoadCharacter2D (masteProInfo.CurrentSkin.PC2DModelID_Damage, _modelObj.transform);
		else
			go = SingleTon<ResourceManager>.Instance.LoadCharacter2D (Common.GetPCCharacter2d(masteProInfo), _modelObj.transform);
		
		_goMasterModel = go;

		// With no collider on the root, the actor and a new BoxCollider go on the first
		// SpriteRenderer child so touches hit the visible sprite.
		if (go.GetComponent<BoxCollider>() == null) {
			SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>();
			if(sr != null)
			{
				_lobbyActor = sr.gameObject.AddComponent<LobbyActor>();
				sr.gameObject.AddComponent<BoxCollider>();
			}
		}
		else
			_lobbyActor = go.AddComponent<LobbyActor>();

		// The speech balloon is parented to the model, so destroying the model removes it too.
		Panel_Textbaloon textLoon = NGUITools.AddChild(go, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Textbaloon")).GetComponent<Panel_Textbaloon>();
		_lobbyActor.SetLobbyActorUI(textLoon.GoTalkWrapper);

		Actor master = go.GetComponent<Actor> ();
		// A special-touch area, when the model has one, gets its own component linked both ways
		// with the main actor and sharing the same balloon.
		GameObject specialTouch = master.GetSpecialTouch ();

		if(specialTouch != null){
			LobbyActorSpecialTouch lat = specialTouch.AddComponent<LobbyActorSpecialTouch>();
			lat.SetLobbyActorUI(textLoon.GoTalkWrapper);
			lat.SetParentActor(_lobbyActor);
			_lobbyActor.SetChildActor(lat);
		}

		return go;
	}

	/// <summary>
	/// Loads the master model from the "novelactor" group without blocking, then wires it up in the
	/// completion callback the same way SetMaster does.
	/// </summary>
	IEnumerator coMasterModelLoad()
	{
		// The tutorial shows no master model.
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
			yield break;

		ClientPcInfo masteProInfo = SingleTon<DataManager>.Instance.GetMater ();
		if (masteProInfo == null)
			yield break;

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsyncCallback("novelactor", 
            (masteProInfo.IsWound && !string.IsNullOrEmpty(masteProInfo.CurrentSkin.PC2DModelID_Damage)) ? masteProInfo.CurrentSkin.PC2DModelID_Damage : Common.GetPCCharacter2d(masteProInfo), 
            _modelObj.transform, (go) => {
            _goMasterModel = go;

			if (go.GetComponent<BoxCollider>() == null) {
				SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>();
				if(sr != null)
				{
					_lobbyActor = sr.gameObject.AddComponent<LobbyActor>();
					sr.gameObject.AddComponent<BoxCollider>();
				}
			}
			else
				_lobbyActor = go.AddComponent<LobbyActor>();

			Panel_Textbaloon textLoon = NGUITools.AddChild(go, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Textbaloon")).GetComponent<Panel_Textbaloon>();
			_lobbyActor.SetLobbyActorUI(textLoon.GoTalkWrapper);

			Actor master = go.GetComponent<Actor> ();
			GameObject specialTouch = master.GetSpecialTouch ();
			
			if(specialTouch != null){
				LobbyActorSpecialTouch lat = specialTouch.AddComponent<LobbyActorSpecialTouch>();
				lat.SetLobbyActorUI(textLoon.GoTalkWrapper);
				lat.SetParentActor(_lobbyActor);
				_lobbyActor.SetChildActor(lat);
			}
			
			// A flag of 1 means the master gained favor. A heart effect is placed at the model
			// origin at one tenth scale and, when it has particle systems, destroyed after they
			// finish.
			if (SingleTon<DataManager>.Instance.IsMasterPCGiveToFavorPoint == 1) {
                GameObject go2 = (GameObject)Instantiate(SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab("FavorpointHearts"));
				go2.transform.parent = go.transform;
				go2.transform.localScale = Vector3.one * 0.1f;
				go2.transform.localPosition = Vector3.zero;
				go2.transform.localEulerAngles = Vector3.zero;

				ParticleSystem[] psList = go2.GetComponentsInChildren<ParticleSystem>();
				if(psList.Length > 0)
				{
					AutoDespawnAfterParticle adap = go2.GetComponent<AutoDespawnAfterParticle> ();
					
					if(adap == null)
					{
						adap = go2.gameObject.AddComponent<AutoDespawnAfterParticle> ();
					}
					
					adap.ObjectDestroy = true;
					adap.DoAutoDespawn();
				}
			}
			
			// Cleared in every case, so the hearts appear only on the next load after favor is
			// given.
			SingleTon<DataManager>.Instance.IsMasterPCGiveToFavorPoint = 0;

			if (callbackJoin != null) {
				callbackJoin ();
				callbackJoin = null;
			}
		}));
	}

	/// <summary>
	/// Shows one attendance panel at a time for each reward entry with a nonzero day count, waiting
	/// until the player closes it before opening the next.
	/// </summary>
	IEnumerator coAttendance(AttendanceResult attresult)
	{
		foreach (AttendanceInfo info in attresult.RewardList) {
			if(info.RewardDayCount != 0)
			{
				List<Table_LoginReward> listLoginReward = SingleTon<DataManager>.Instance.GetTableLoginReward(info.RewardYear, info.RewardMonth);
				List<Table_EventLoginReward> listEventLoginReward = SingleTon<DataManager> .Instance.GetTableEventLoginReward(info.Type);

				Panel_Attendance panel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Attendance")).GetComponent<Panel_Attendance>();
				// Event rewards take precedence; the regular table then supplies only its month,
				// or 0 when that table is empty.
				if (listEventLoginReward.Count > 0)
				{
                    int loginRewardMonth = listLoginReward != null && listLoginReward.Count > 0 ? listLoginReward[0].Login_Reward_Month : 0;
                    panel.SetAttendace(listEventLoginReward, info, loginRewardMonth);
				}
				else
				{
					panel.SetAttendace(listLoginReward, info);
				}

				bool end = false;
				// Loops one frame at a time until the panel's back callback sets end.
				while(!end)
				{
					panel.SetOnback(()=> { end = true; });
					yield return null;
				}
			}
		}

		// The notice opens when auto-open is on, or on the first visit of a new day, which also
		// turns auto-open back on and saves the day. Closing the notice moves on to exploration
		// rewards.
		if (GameOption.NoticeAutoOpen || GameOption.WeekDay != Common.GetDay()) {
			GameOption.NoticeAutoOpen = true;
			if(GameOption.WeekDay != Common.GetDay())
			{
				GameOption.WeekDay = Common.GetDay();
				GameOption.SaveSetting();
			}
			Panel_Notice panel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Notice")).GetComponent<Panel_Notice>();
			panel.SetOnback(()=> { SendExplorationReward();  });
		} else
			SendExplorationReward();
	}

	/// <summary>
	/// Claims only the first finished exploration and returns; the reward reply then asks for the
	/// next, so claims go one at a time. When the finished list is empty but the client-side check
	/// finds some, the server is asked for the current exploration state, and a successful reply
	/// calls this again.
	/// </summary>
	void SendExplorationReward()
	{
		List<ExplorationInfo> listExplorationInfo = SingleTon<DataManager>.Instance.GetExplorationFinish();
		foreach (ExplorationInfo info in listExplorationInfo) {
			ShowWaitMessage(true);
			C2WPacket.Send_C2W_EXPLORATION_REWARD(SingleTon<DataManager>.Instance.AccessToken, 
				SingleTon<DataManager>.Instance.WID, info.StageKeyString);
				return;
		}

        List<ExplorationInfo> listExplorationInfoClientCheck = SingleTon<DataManager>.Instance.GetExplorationFinishClientCheck();
        if (listExplorationInfoClientCheck.Count > 0 )
        {
            C2WPacket.Send_C2W_EXPLORATION_INGINFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
	}

	void PacketHandlerAttendanceCheck(WebResponseState obj)
	{
		W2C_ATTENDANCE_CHECK packet = obj as W2C_ATTENDANCE_CHECK;
		
		if(packet.result.ErrorCode == 0)
		{
			// Sorted by Type so the panels appear in a fixed order.
			packet.result.RewardList.Sort((AttendanceInfo a, AttendanceInfo b)=>{
				return a.Type.CompareTo(b.Type);
			});

			// An empty list or an error skips the panels and goes straight to exploration rewards.
			if(packet.result.RewardList.Count > 0)
			{
				StartCoroutine(coAttendance(packet.result));
			}
			else
			{
				SendExplorationReward();
			}
		} else {
			SendExplorationReward();
		}
	}
	
    void HandlePakcetExplorationIngInfo(WebResponseState obj)
    {
        W2C_EXPLORATION_INGINFO packet = obj as W2C_EXPLORATION_INGINFO;

        if (packet.result.ErrorCode == 0)
        {
            SendExplorationReward();
        }
    }

	void PacketHandlerSetMasterPc(WebResponseState obj)
	{
		W2C_SET_MASTER_PC packet = obj as W2C_SET_MASTER_PC;
		if(packet.result.ErrorCode == 0){
			SetMaster();
		}
	}

	/// <summary>
	/// Waits one frame after the lobby panel is created, then reports each finished restore slot
	/// with the unit's MaxHP, one request per slot.
	/// </summary>
	IEnumerator coLobbyFinishCheck()
	{
		yield return null;

        List<PCRestoreSlotInfo> listPCRestoreFininshed = SingleTon<DataManager>.Instance.GetRecoveryFinish();
			foreach (PCRestoreSlotInfo slot in listPCRestoreFininshed) {
				
				ClientPcInfo pcinfo = SingleTon<DataManager>.Instance.GetMyPCClient(slot.PCID);

				ShowWaitMessage(true);
				C2WPacket.Send_C2W_PCRESTORE_CHECKSUCCESS(SingleTon<DataManager>.Instance.AccessToken, 
					SingleTon<DataManager>.Instance.WID, slot.PCID, slot.SlotNo, pcinfo.MaxHP);
			}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening (this);
	}

	/// <summary>
	/// Closes the wait message and, on success, has the lobby actor announce the restored unit's
	/// name followed by the localized text "253".
	/// </summary>
	void HandlePakcetUnitRestoreCheckSuccess(WebResponseState obj)
	{
		W2C_PCRESTORE_CHECKSUCCESS packet = obj as W2C_PCRESTORE_CHECKSUCCESS;
		ShowWaitMessage(false);
		if (packet.result.ErrorCode == 0) {
			ClientPcInfo pcinfo = SingleTon<DataManager>.Instance.GetMyPCClient(packet.result.PCID);
			if(_lobbyActor != null)
			{
				_lobbyActor.OnBtnFullBodyTouch(Common.GetPCName(pcinfo) + "\n" + Localization.Get("253"));
			}
		}
	}
	
    /// <summary>
    /// On success this refreshes quests and research, shows the result panel and broadcasts a
    /// resource refresh. The first panel callback sends the same squad to the same stage again and
    /// also claims the next finished stage. The second callback only claims the next finished
    /// stage, if there is one.
    /// </summary>
    void HandlePakcetExplorationReward(WebResponseState obj)
    {
		W2C_EXPLORATION_REWARD packet = obj as W2C_EXPLORATION_REWARD;
		ShowWaitMessage(false);
		if(packet.result.ErrorCode == 0)
		{	
			C2WPacket.Send_C2W_QUEST_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
			C2WPacket.Send_C2W_RESEARCH_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
		
			ExplorationRewardResult result = packet.result;
			Panel_ExplorationResult panel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ExplorationResult")).GetComponent<Panel_ExplorationResult>();
			panel.SetExplorationResult(result, ()=>{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_EXPLORATION_ENTER(SingleTon<DataManager>.Instance.AccessToken, 
					SingleTon<DataManager>.Instance.WID, result.StageKeyString, (byte)result.SquadIndex);
				List<ExplorationInfo> listExplorationInfo = SingleTon<DataManager>.Instance.GetExplorationFinish();
				if(listExplorationInfo.Count > 0){
					C2WPacket.Send_C2W_EXPLORATION_REWARD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, listExplorationInfo[0].StageKeyString);
				}
			}, ()=>{
                    List<ExplorationInfo> listExplorationFinished = SingleTon<DataManager>.Instance.GetExplorationFinish();
                    if (listExplorationFinished.Count > 0)
                    {
                        ShowWaitMessage(true);
                        C2WPacket.Send_C2W_EXPLORATION_REWARD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, listExplorationFinished[0].StageKeyString);
                    }
            });
			EventSystem.Handler.Broadcast(new EventSystem.Msg.ResourceRefresh());
		}
    }

    /// <summary>
    /// Only closes the wait message opened when entering.
    /// </summary>
    void HandlePakcetExplorationEnter(WebResponseState obj)
    {
		W2C_EXPLORATION_ENTER packet = obj as W2C_EXPLORATION_ENTER;
		ShowWaitMessage(false);
    }

    #region EventSystem

    /// <summary>
    /// Answers LobbyActorShow by checking attendance, refreshing quests and research, loading the
    /// master model and clearing the tutorial-complete flag.
    /// </summary>
    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        base.OnEvent(msg);

        switch (msg.Type)
        {
            case EventSystem.eType.LobbyActorShow:
                
                {
                    // 출석 체크
				C2WPacket.Send_C2W_ATTENDANCE_CHECK(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
                    
                    C2WPacket.Send_C2W_QUEST_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
                    C2WPacket.Send_C2W_RESEARCH_UPDATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);

                    StartCoroutine(coMasterModelLoad());
                    SingleTon<TutorialManager>.Instance.JustCompleteted = false;
                }
                break;
        }
    }

    #endregion
}
