/*
 * A single long-lived game manager that registers handlers for web (W2C), chat (CH2C) and
 * battle-server (S2C) packets and uses them to drive scene changes and shared session state. A
 * battle-server response connects and schedules a re-request every 5 seconds until the
 * version-success packet cancels it and sends the battle login. A stage-resource packet stores the
 * battle lists and either routes to a story cutscene or calls BattleLoadeScene. That method plays
 * a transition animation, loads the battle scene asynchronously with activation held, reports full
 * progress to the server, and waits for enter-stage-success to release activation. The class also
 * queues mail rewards for display and triggers mid-battle cutscenes by wave and step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LO_ClientNetwork;
using System;

public class GameManager : SingleTon<GameManager>
{

    public List<BattleCutScene> ListBattleCutScene = new List<BattleCutScene>();

    public List<LO_ClientNetwork.PCEnterInfo> PCEnterInfoList = new List<LO_ClientNetwork.PCEnterInfo>();

	public List<LO_ClientNetwork.PCInfo> PCEnterFriendList = new List<LO_ClientNetwork.PCInfo>();

    public List<LO_ClientNetwork.MonsterEnterInfo> MonsterEnterInfoList = new List<LO_ClientNetwork.MonsterEnterInfo>();

    public Queue<Table_PCStory> StoryComplete = new Queue<Table_PCStory>();

    /// <summary>
    /// Stack of open UI names. It is pushed by AddCurrentOpenUI and cleared by RemoveAllOpenUI and
    /// OnDestroy; GetCurrentOpenUI hands out this same stack, so a caller that pops from it changes
    /// the state seen here.
    /// </summary>
    private Stack<string> _CurrentOpenUI = new Stack<string>();
	
	public LO_ClientNetwork.FriendInfo _battleSupport;

    public GlobalDefines.eSceneType CurrentSceneType { get; set; }

    public string CurrentSceneName { get; set; }

    public string BeforeSceneName { get; set; }

    public string ReqSceneName { get; set; }

    public string CutsceneIndex { get; set; }

    public bool IsCutsceneStart { get; set; }

    public Table_PCStory CurrentPCStory { get; set; }

    public string CutsceneName { get; set; }

    public int CurrentSquadIndex { get; set; }

    public int CurrentBattleSquadIndex { get; set; }

    public int CurrentStageIndex { get; set; }

    public Table_MapStage MapStage { get; set; }

    public Table_MapChapter MapChapter { get; set; }

    public Table_DailyStage MapDailyStage { get; set; }

    public int MapDailyStageLevelTab { get; set; }

    public int MapDailyStageTypeTab { get; set; }
    
    public Table_EventChapter MapEventChapter { get; set; }

    public GAME_MODE GameMode { get; set; }

    public Panel_Workbench.TABTYPE WorkbechOpentype { get; set; }

    /// <summary>
    /// Transition animations picked by eBattleLoadingType. An eType with value n plays entry n in
    /// BattleLoadeScene, then coBattle plays entry n+1. The enum order must therefore follow this
    /// array, and the value of any type passed in must stay below 3 so that n+1 is still an index.
    /// </summary>
    private string[] battleLoading = new string[4] { "1_loby_out_screen", "2_battle_in_screen", "3_battle_out_screen", "4_lobby_in_screen" };

    private Queue<string> _TutorialMap = new Queue<string>();

    public AsyncOperation asyncSceneChange { get; set; }

    public bool GameLogin { get; set; }

    public bool BattleSquadStep { get; set; }

    public AnimatorAction AniAction { get; set; }

    AsyncOperation m_asyncs;

    /// <summary>
    /// True once the held battle-scene load has been released or while BattleSquadStep is set. It
    /// reads m_asyncs, which is assigned only in coBattleAsync, so a battle load must have started
    /// before this is read.
    /// </summary>
    public bool AllowSceneActivation
    {
        get { return m_asyncs.allowSceneActivation || BattleSquadStep; }
    }


    public ulong SelectPCID { get; set; }

    public int CharacterDetailOpeType { get; set; }

    public byte SelectPCSlot { get; set; }

    public ulong SelectItemSN { get; set; }

    public List<int> BattleSquadIndex { get; set; }

    public int InvertSort { get; set; }

    public bool IsSquadPosChangeButton { get; set; }

    public ulong FriendWID { get; set; }

    public int FriendSquadIndex { get; set; }

    private bool STAGE_RESOURCE_LOADING_STATE { get; set; }

    public List<GlobalDefines.OPTION_TYPE> Option { get; set; }

    public bool IsRepeatAutoBattleButton { get; set; }

    public bool IsSendLogout { get; set; }

    private HUDText HudText;

    /// <summary>
    /// HUDText is created lazily on the first call and reused afterwards; each message is added in
    /// cyan with no delay.
    /// </summary>
    public void ShowText(string msg, Transform target = null)
    {
        if (null == HudText)
        {
            HudText = NGUITools.AddChildRoot((GameObject)SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("HUDText")).GetComponent<HUDText>();

        }
        HudText.Add(msg, Color.cyan, 0f);

        // With a target, the existing UIFollowTarget is reused or one is added, then retargeted. A
        // null target leaves any earlier follow target in place, so the text keeps following the
        // last object given.
        if (target != null)
        {
            UIFollowTarget follow = HudText.gameObject.GetComponent<UIFollowTarget>();
            if (null == follow)
                follow = HudText.gameObject.AddComponent<UIFollowTarget>();

            follow.target = target;
        }
    }
    /// <summary>
    /// Sets defaults and registers handlers on three channels: battle-server packets through
    /// BattleStartListening, web responses through StartListening, and chat packets through
    /// ChatStartListening.
    /// </summary>
    void Awake()
    {
        CurrentPCStory = null;

        CurrentSquadIndex = 1;

        InvertSort = 1;

        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_STAGE_RESOURCE_LOADING_STATE, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetLoadingStage);

        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_ENTER_STAGE_SUCCESS, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetEnterStageSuccess);

        _TutorialMap.Enqueue("Ch01Stage01");
        _TutorialMap.Enqueue("Ch01Stage02");
        _TutorialMap.Enqueue("Ch01Stage03");

		/// 60 frame
        Application.targetFrameRate = 60;

        EventManager.StartListening(this, (UInt32)LO_ClientNetwork.W2C.W2C_GET_BATTLE_SERVER, (System.Action<LO_ClientNetwork.WebResponseState>)HandlePakcetBattleServer);
        EventManager.StartListening(this, (UInt32)LO_ClientNetwork.W2C.W2C_FRIEND_CHATSERVER_INFO, (System.Action<LO_ClientNetwork.WebResponseState>)PacketHandleFriendChatserverInfo);

        EventManager.StartListening(this, (UInt32)LO_ClientNetwork.W2C.W2C_ACCOUNT_LINK, (System.Action<LO_ClientNetwork.WebResponseState>)PacketHandlerAccountLink);

        EventManager.ChatStartListening(this, (UInt32)LO_ClientNetwork.CH2C.CH2C_LOGIN, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetCh2cLogin);
        EventManager.ChatStartListening(this, (UInt32)LO_ClientNetwork.CH2C.CH2C_FRIEND_CREATE_ROOM_NTF, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetFriendCreateRoomNtf);
        EventManager.ChatStartListening(this, (UInt32)LO_ClientNetwork.CH2C.CH2C_FRIEND_ROOM_ENTER_NTF, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetFriendRoomEnterNtf);


        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_PACKET_VERSION_SUCCESS, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetVersionSuccess);
        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_PACKET_VERSION_FAIL, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetVersionFail);
       
        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_BATTLE_LOGIN_FAIL, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetLoginFail);
        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_ENTER_STAGE_FAIL, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetStageFail);
        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_LOAD_STAGE_RESOURCE, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlePakcetStageResource);

        EventManager.BattleStartListening(this, (UInt32)LO_ClientNetwork.S2C.S2C_PING_PONG, (System.Action<LO_ClientNetwork.IPacketHandler>)HandlerPacketPingPong);

        // Created here rather than at declaration, so the property is null until Awake has run.
        BattleSquadIndex = new List<int>();
    }

    /// <summary>
    /// Clears the four selected map tables. The daily-stage tab indexes are left unchanged.
    /// </summary>
    public void MapInit()
    {
        MapStage = null;
        MapChapter = null;
        MapDailyStage = null;
        MapEventChapter = null;
    }

    /// <summary>
    /// Answers a server ping by echoing its sendTick unchanged in a C2S_PING_PONG.
    /// </summary>
    void HandlerPacketPingPong(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_PING_PONG packet = obj as S2C_PING_PONG;
        C2S_PING_PONG response = new C2S_PING_PONG();
        response.sendTick = packet.sendTick;
        Network.Instance.SendBattle(C2S.C2S_PING_PONG, response);
    }


    /// <summary>
    /// Result of a request to link the account to Google sign-in. Error code 0 stores the Google
    /// identity, 18 falls back to device auth, and any other code resets the account and returns to
    /// the title scene.
    /// </summary>
    void PacketHandlerAccountLink(LO_ClientNetwork.WebResponseState obj)
    {
        W2C_ACCOUNT_LINK packet = obj as W2C_ACCOUNT_LINK;
        // Cleared before branching, so the wait overlay goes away on every result.
        SceneBase.Instance.ShowWaitMessage(false);
        if (packet.result.ErrorCode == 0)
        {
            // 성공
            DataManager.Instance.mAuthType = GlobalDefines.AUTH_TYPE.GOOGLE;
            DataManager.Instance.auth_id = GPGManager.Instance.Player.UserId;
            DataManager.Instance.auth_name = GPGManager.Instance.Player.DisplayName;
            DataManager.Instance.auth_email = GPGManager.Instance.Player.Email;

            // PlayerPrefs keys are the names of the option enum values. The last auth type and the
            // Google user id are stored so they persist across launches.
            PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)DataManager.Instance.mAuthType);

            PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_AUTH_GOOGLE.ToString(), DataManager.Instance.auth_id);
             SceneBase.Instance.ShowMessage(Localization.Get("628"),string.Empty, GlobalDefines.MessageType.OK);
             EventSystem.Handler.Broadcast( new EventSystem.Msg.GoogleBindSuccess() );
        }
        else if (packet.result.ErrorCode == 18)
        {
             // The fallback to DEVICE auth and the sign-out run only in the OK callback. Until the
             // player closes the message, mAuthType keeps its earlier value.
             SceneBase.Instance.ShowMessage(
                Localization.Get("627"), 
                string.Empty, 
                GlobalDefines.MessageType.OK, 
                delegate{
                    // 계정 연동 이미 해당계정이 다른 계정에 연동되어 있습니다.
                    DataManager.Instance.mAuthType = GlobalDefines.AUTH_TYPE.DEVICE;
                    PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)DataManager.Instance.mAuthType);
                    GPGManager.Instance.SignOut();
                });	
        }
        else
        {
            // Unity defers both Destroy calls and LoadScene until later in the frame, so the lines
            // after them, including the WaitingFast flag, still run on this object.
            DataManager.Instance.InitAccount();

            Destroy(DataManager.Instance.gameObject);

            Destroy(GameManager.Instance.gameObject);

            SceneManager.LoadScene("Scene_Title");

            GameOption.WaitingFast = true;
        }
    }


    void HandlePakcetFriendRoomEnterNtf(LO_ClientNetwork.IPacketHandler obj)
    {
        CH2C_FRIEND_ROOM_ENTER_NTF packet = obj as CH2C_FRIEND_ROOM_ENTER_NTF;
    }

    void HandlePakcetFriendCreateRoomNtf(LO_ClientNetwork.IPacketHandler obj)
    {
        CH2C_FRIEND_CREATE_ROOM_NTF packet = obj as CH2C_FRIEND_CREATE_ROOM_NTF;
    }

    void HandlePakcetCh2cLogin(LO_ClientNetwork.IPacketHandler obj)
    {
        CH2C_LOGIN packet = obj as CH2C_LOGIN;
        if (packet.nErrCode == 0)
        {
        }
    }

    /// <summary>
    /// When the friend's chat server matches the one already recorded, a create-room request goes
    /// straight over the current chat connection. Otherwise the code connects to the new server
    /// and, in the connect callback, logs in with the friend's WID and IsAfterCreateRoom set to 1.
    /// </summary>
    private void PacketHandleFriendChatserverInfo(WebResponseState obj)
    {
        W2C_FRIEND_CHATSERVER_INFO packet = obj as W2C_FRIEND_CHATSERVER_INFO;
        if (packet.result.ErrorCode == 0)
        {
            FriendChatServerInfoResult result = packet.result;

            if (string.Equals(result.ServerIP, DataManager.Instance.ChatServerIP) && result.ServerPort == DataManager.Instance.ChatServerPort)
            {
                C2CH_FRIEND_CREATE_ROOM request = new C2CH_FRIEND_CREATE_ROOM();
                request.TargetWid = result.FriendWID;
                Network.Instance.SendChat(C2CH.C2CH_FRIEND_CREATE_ROOM, request);
            }
            else
            {
                Network.Instance.OnConnectedToChatServer(result.ServerIP, result.ServerPort, () =>
                {
                    C2CH_LOGIN chatRequest = new C2CH_LOGIN();
                    chatRequest.Wid = DataManager.Instance.WID;
                    chatRequest.FriendWid = result.FriendWID;
                    chatRequest.IsAfterCreateRoom = 1;
                    Network.Instance.SendChat(C2CH.C2CH_LOGIN, chatRequest);
                });
            }

            // Stored after both branches, so the next response is compared against this server.
            DataManager.Instance.ChatServerIP = result.ServerIP;
            DataManager.Instance.ChatServerPort = result.ServerPort;
        }
    }

    /// <summary>
    /// On success, connects to the battle server with the returned address and instant key.
    /// CancelInvoke drops every pending Invoke on this behaviour, so only one re-request is ever
    /// scheduled.
    /// </summary>
    private void HandlePakcetBattleServer(LO_ClientNetwork.WebResponseState obj)
    {
        W2C_GET_BATTLE_SERVER packet = obj as W2C_GET_BATTLE_SERVER;
        if (packet.result.ErrorCode == 0)
        {
            Network.Instance.OnConnectedToBattleServer(packet.result.ServerIP, packet.result.ServerPort, packet.result.InstantKey);
            CancelInvoke();
            // Retries in 5 seconds unless HandlePakcetVersionSuccess calls CancelInvoke first.
            // Each retried response lands back here and schedules the next one.
            Invoke("InvokeReGetBattleServer", 5f);
        }
    }

    /// <summary>
    /// Re-sends the battle-server request with the current token, WID and server; the reply returns
    /// to HandlePakcetBattleServer.
    /// </summary>
    void InvokeReGetBattleServer()
    {
        C2WPacket.Send_C2W_GET_BATTLE_SERVER(DataManager.Instance.AccessToken, DataManager.Instance.WID, DataManager.Instance.BattleServer);
    } 
    
    /// <summary>
    /// Stores the battle participants and records the supporting friend, then decides between the
    /// start cutscene and the battle load.
    /// </summary>
    void HandlePakcetStageResource(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_LOAD_STAGE_RESOURCE battle = obj as S2C_LOAD_STAGE_RESOURCE;
        GameManager.Instance.SetBattleInfo(battle.PCEnterInfoList, battle.MonsterEnterInfoList, battle.FriendPCInfoList);
        // Find returns null when no friend in the list has the packet's FriendWid, so LastUseTime
        // is stamped only for a listed friend.
        _battleSupport = DataManager.Instance.GetFriendList().Find((FriendInfo p) => p.WID == battle.FriendWid);
        if (_battleSupport != null) _battleSupport.LastUseTime = DataManager.Instance.GetDBTimestamp();
        // Copies each entering PC's MaxHP onto the matching owned PC. A PCID that GetMyPCClient
        // does not return, such as one outside the player's roster, is skipped.
        foreach (PCEnterInfo pcInfo in battle.PCEnterInfoList)
        {
            PCInfo info = DataManager.Instance.GetMyPCClient(pcInfo.PCID);
            if (info != null)
            {
                info.MaxHP = pcInfo.MaxHP;
            }
        }

        Table_MapStage tablestage = DataManager.Instance.GetTableChapterStage(battle.StageKeyString);
        // The decision reads MapStage, so it must already hold the stage being entered. The
        // cutscene plays when its index is not "0" and either StoryReview is on or the stage has
        // no clear record. For example, index "0" always goes straight to BattleLoadeScene.
        GameManager.Instance.CutsceneIndex = GameManager.Instance.MapStage.StartCutsceneIndex;
        if (!string.Equals(GameManager.Instance.MapStage.StartCutsceneIndex, "0")
            && (GameOption.StoryReview || DataManager.Instance.GetStageClearInfo().Find((StageClearInfo p) => p.StageKeyString == battle.StageKeyString) == null))
        {
            GameManager.Instance.IsCutsceneStart = true;
            GameManager.Instance.CutsceneName = "Scene_StageBattle";
            // Records Scene_StageBattle in CutsceneName and broadcasts a change to the dialogue
            // scene instead of loading the battle.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", false, false));
        }
        else
        {
            GameManager.Instance.IsCutsceneStart = false;
            GameManager.Instance.ReqSceneName = "Scene_StageBattle";
            GameManager.Instance.BattleLoadeScene("Scene_StageBattle", GlobalDefines.eBattleLoadingType.LobbyOutScreen);
        }
    }

    /// <summary>
    /// By default the error code is formatted into the generic localized message. Codes 955 and 957
    /// replace it with their own strings.
    /// </summary>
    void HandlePakcetStageFail(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_ENTER_STAGE_FAIL packet = obj as S2C_ENTER_STAGE_FAIL;

        SceneBase.Instance.ShowWaitMessage(false);

        string msg = string.Format(Localization.Get("39"), packet.nErrCode);
        switch (packet.nErrCode)
        {
            case 955:
                msg = Localization.Get("830");
               break;
            case 957:
                msg = Localization.Get("829");
                break;
        }
        SceneBase.Instance.ShowMessage(msg, string.Empty, GlobalDefines.MessageType.OK);
    }


    void HandlePakcetLoginFail(LO_ClientNetwork.IPacketHandler obj)
    {
    }

    void HandlePakcetVersionFail(LO_ClientNetwork.IPacketHandler obj)
    {
    }
    /// <summary>
    /// Sent after the server accepts the packet version. CancelInvoke here stops the 5-second
    /// battle-server re-request.
    /// </summary>
    void HandlePakcetVersionSuccess(LO_ClientNetwork.IPacketHandler obj)
    {
        CancelInvoke();

        S2C_PACKET_VERSION_SUCCESS packet = obj as S2C_PACKET_VERSION_SUCCESS;

        C2S_BATTLE_LOGIN response = new C2S_BATTLE_LOGIN();

        response.InstantKey = DataManager.Instance.InstantKey;
        response.WID = DataManager.Instance.WID;
    
        // Friend fields are filled only when a friend was chosen (FriendWID is not 0); otherwise
        // they keep the request's defaults.
        if(FriendWID != 0)
        {
            response.FriendWID = FriendWID;
            response.FriendSquadIndex = FriendSquadIndex;
        }
        Network.Instance.SendBattle(C2S.C2S_BATTLE_LOGIN, response);

        // Reset after sending, so a later login does not carry over the same friend.
        FriendWID = 0;
        FriendSquadIndex = 0;
    }

    public void InitGameManager()
    {

    }

    /// <summary>
    /// Updates the three resource counts and broadcasts a refresh. It then releases the held scene
    /// activation, which lets the Scene_StageBattle load finish and coBattle move on.
    /// </summary>
    void HandlePakcetEnterStageSuccess(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_ENTER_STAGE_SUCCESS successPacket = obj as S2C_ENTER_STAGE_SUCCESS;

        DataManager.Instance.Metal = successPacket.CurrMetal;
        DataManager.Instance.Nutrient = successPacket.CurrNutrient;
        DataManager.Instance.Power = successPacket.CurrPower;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ResourceRefresh());
        m_asyncs.allowSceneActivation = true; 
    }

    /// <summary>
    /// Re-sends the 100% loading report, but only while the battle scene is the current load and
    /// its activation is still held. It returns whether anything was sent.
    /// </summary>
    public bool ReSendStage_resource_loading_state()
    {

        if (CurrentSceneName.Equals("Scene_StageBattle") && m_asyncs.allowSceneActivation == false)
        {
                C2S_STAGE_RESOURCE_LOADING_STATE request = new C2S_STAGE_RESOURCE_LOADING_STATE();
                request.ProgressValue = 100;
                Network.Instance.SendBattle(C2S.C2S_STAGE_RESOURCE_LOADING_STATE, request);
                return true;
        }

        return false;
    }

    void HandlePakcetLoadingStage(LO_ClientNetwork.IPacketHandler obj)
    {

    }


    /// <summary>
    /// Besides unregistering, destroys any running transition animation and empties the open-UI
    /// stack.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);

        if (null != AniAction)
        {
            GameObject.Destroy(AniAction.gameObject);
            AniAction = null;
        }

        _CurrentOpenUI.Clear();
    }

    public Stack<string> GetCurrentOpenUI()
    {
        return _CurrentOpenUI;
    }

    public void AddCurrentOpenUI(string name)
    {
        _CurrentOpenUI.Push(name);
    }

    public void RemoveAllOpenUI()
    {
        _CurrentOpenUI.Clear();
    }

    /// <summary>
    /// The lists passed in are stored by reference, not copied.
    /// </summary>
    public void SetBattleInfo(List<LO_ClientNetwork.PCEnterInfo> PCEnterInfoList, List<LO_ClientNetwork.MonsterEnterInfo> MonsterEnterInfoList, List<LO_ClientNetwork.PCInfo> PCEnterFriendList)
    {
        this.PCEnterInfoList = PCEnterInfoList;
        this.MonsterEnterInfoList = MonsterEnterInfoList;
		this.PCEnterFriendList = PCEnterFriendList;
    }

    /// <summary>
    /// Only stores the requested name. coLoading always loads Scene_Loading, never ReqSceneName
    /// directly.
    /// </summary>
    public void LoadScene(string ReqSceneName, bool bFade = true)
    {
        this.ReqSceneName = ReqSceneName;
        StartCoroutine(coLoading(bFade));
    }

    /// <summary>
    /// First-in, first-out queues of mail rewards waiting to be shown. Each SetMailView call shows
    /// one entry and returns false when its queue is empty, so a caller can repeat the call until
    /// false.
    /// </summary>
    private Queue<LO_ClientNetwork.PCInfo> _mailPcReward = new Queue<LO_ClientNetwork.PCInfo>();
    private Queue<LO_ClientNetwork.ItemInfo> _mailEquipReward = new Queue<LO_ClientNetwork.ItemInfo>();

    public void SetMailRewardPc(LO_ClientNetwork.PCInfo tPc)
    {
        _mailPcReward.Enqueue(tPc);
    }

    public void SetMailRewardEquip(LO_ClientNetwork.ItemInfo tEquip)
    {
        _mailEquipReward.Enqueue(tEquip);
    }

    public void DestoryAniAction()
    {
        if (null != AniAction)
        {
            GameObject.Destroy(AniAction.gameObject);
            AniAction = null;
        }
    }

    private LO_ClientNetwork.PCInfo GetMailRewardPc()
    {
        if (_mailPcReward.Count > 0)
        {
            return _mailPcReward.Dequeue();
        }

        return null;
    }

    private LO_ClientNetwork.ItemInfo GetMailRewardEquip()
    {
        if (_mailEquipReward.Count > 0)
        {
            return _mailEquipReward.Dequeue();
        }

        return null;
    }

    /// <summary>
    /// Dequeues one PC reward, looks up its table row and opens a result panel for it. Returns
    /// false and opens nothing when the queue is empty.
    /// </summary>
    public bool SetMailViewPc()
    {
        PCInfo tInfo = GetMailRewardPc();
        if (null != tInfo)
        {
            Table_PC tPC = Common.GetTablePC(tInfo);
            if (tPC.ActorBodyType == 1)
            {
                Panel_AndroidCreateResult tAndroidRes = NGUITools.AddChildRoot((GameObject)SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidCreateResult")).GetComponent<Panel_AndroidCreateResult>();
                tAndroidRes.SetResultPC(tInfo);
            }
            else
            {
                Panel_AndroidCreateResult tAndroidRes = NGUITools.AddChildRoot((GameObject)SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidCreateResult")).GetComponent<Panel_AndroidCreateResult>();
                tAndroidRes.SetResultPC(tInfo);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as SetMailViewPc, but for equipment rewards with the equipment result panel.
    /// </summary>
    public bool SetMailViewEquip()
    {
        ItemInfo tInfo = GetMailRewardEquip();
        if (null != tInfo)
        {
            Panel_EquipCreateResult tEquipRes = NGUITools.AddChildRoot((GameObject)SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EquipCreateResult")).GetComponent<Panel_EquipCreateResult>();
            tEquipRes.SetResultItem(tInfo);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts a wait panel under the first UIRoot with its indicator hidden and, if asked, fades out
    /// before switching to Scene_Loading. With time 4, fadeSpeed is 1/4 = 0.25. The loop polls once
    /// per frame until the fade reports completion; without a fade the scene loads at once.
    /// </summary>
    IEnumerator coLoading(bool bFade)
    {
        float time = 4f;
        Panel_Wait wait = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Wait")).GetComponent<Panel_Wait>();
        wait.HideIndicator();  
        if (bFade == true)
        {
            var objStartFade = new GameObject("EndFade");
            var fade = objStartFade.AddComponent<FadeInOutEx>();

            fade.fadeSpeed = 1f / time;
            fade.fadeOnStart = false;
            fade.sceneChange = true;
            fade.scene = "Loading";

            fade.fadeOutTexture = Resources.Load("Texture/blackdot_2",typeof(Texture2D)) as Texture2D;

            fade.fadeOut();

            while (fade.m_bComplete != true)
            {
                yield return null;
            }
        }

        SceneManager.LoadScene("Scene_Loading");

    }

    /// <summary>
    /// Replaces any running transition animation with the one for eType and plays a sound for the
    /// lobby-out and battle-out types. StopAllCoroutines cancels every coroutine on this object,
    /// including loads, fades and cutscenes, so an earlier load cannot finish over this one.
    /// </summary>
    public void BattleLoadeScene(string ReqSceneName, GlobalDefines.eBattleLoadingType eType, bool backKey = true)
    {
        if (null != AniAction)
        {
            GameObject.Destroy(AniAction.gameObject);
            AniAction = null;
        }

        AniAction = SingleTon<ResourceManager>.Instance.LoadBattleLoading(battleLoading[(int)eType]).GetComponent<AnimatorAction>();

        if (eType == GlobalDefines.eBattleLoadingType.LobbyOutScreen)
        {
            GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("stage_in"));      
        }
        if (eType == GlobalDefines.eBattleLoadingType.BattleOutScreen)
        {
            GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("Trainsition_out"));  
        }

        
        StopAllCoroutines();

        this.ReqSceneName = ReqSceneName;
        AniAction.SetEventEnd(() =>
        {
            // The order matters. coBattleAsync runs up to its first yield at once and assigns
            // m_asyncs, so coBattle finds the new operation when it yields on it.
            StartCoroutine(coBattleAsync());
            StartCoroutine(coBattle(eType));
        });

		// The active scene name is registered for back-key handling, except for the battle-out
		// step or when backKey is false.
		if (eType != GlobalDefines.eBattleLoadingType.BattleOutScreen && backKey)
			KeyListener.GetClass().AddSceneObj(SceneManager.GetActiveScene().name);
    }

    IEnumerator coBattle(GlobalDefines.eBattleLoadingType eType)
    {
        // Yielding an AsyncOperation waits until isDone. With activation held for
        // Scene_StageBattle, that happens only after HandlePakcetEnterStageSuccess releases it.
        yield return m_asyncs;

        if (null != AniAction)
        {
            GameObject.Destroy(AniAction.gameObject);
            AniAction = null;
        }

        // For Scene_StageBattle, coBattleAsync has already emptied ReqSceneName, so this assigns
        // string.Empty. ReSendStage_resource_loading_state then returns false.
        CurrentSceneName = ReqSceneName;
        // Plays the following transition step and tags the animation with that next type. For
        // example, a type with value 0 loads entry 1 and is tagged 1.
        AniAction = SingleTon<ResourceManager>.Instance.LoadBattleLoading(battleLoading[(int)eType + 1]).GetComponent<AnimatorAction>();
        AniAction.eType = (GlobalDefines.eBattleLoadingType)((int)eType + 1);

        AniAction.SetEventEnd(() =>
        {
            GameObject.Destroy(AniAction.gameObject);
            AniAction = null;
        });
    }

    /// <summary>
    /// CurrentSceneName is set as soon as the load starts, which is what
    /// ReSendStage_resource_loading_state checks. Only Scene_StageBattle holds activation; other
    /// scenes activate on their own.
    /// </summary>
    IEnumerator coBattleAsync()
    {
        m_asyncs = SceneManager.LoadSceneAsync(ReqSceneName);
        CurrentSceneName = ReqSceneName;

        if (ReqSceneName.Equals("Scene_StageBattle"))
        {
            ReqSceneName = string.Empty;
            m_asyncs.allowSceneActivation = false;
            while (m_asyncs != null)
            {
                // While activation is disallowed, Unity stops progress at 0.9. Reaching 0.9 means
                // everything but activation is done, so the 100% report is sent once and the
                // coroutine ends.
                if (m_asyncs.progress >= 0.9f)
                {
                    C2S_STAGE_RESOURCE_LOADING_STATE request = new C2S_STAGE_RESOURCE_LOADING_STATE();
                    request.ProgressValue = 100;
                    Network.Instance.SendBattle(C2S.C2S_STAGE_RESOURCE_LOADING_STATE, request);
                    yield break;
                }
                else
                    yield return null;
            }
        }
    }


    /// <summary>
    /// One mid-battle cutscene trigger: the cutscene index to play when the battle reaches the
    /// given wave and step.
    /// </summary>
    public class BattleCutScene
    {
        public string cutscene_index;
        public int cutscene_wave;
        public int cutscene_step;

    }

    /// <summary>
    /// Builds ListBattleCutScene from MapStage's three parallel lists, pairing element i of each.
    /// If any list is null or the counts differ, for example 2, 2 and 3, it returns without
    /// clearing, so the previous entries stay.
    /// </summary>
    public void SetBattleSceneData()
    {
        if (MapStage.MidCutsceneIndex == null || MapStage.MidCutsceneWave == null || MapStage.MidCutsceneTiming == null)
            return;

        if (MapStage.MidCutsceneTiming.Count != MapStage.MidCutsceneIndex.Count || MapStage.MidCutsceneTiming.Count != MapStage.MidCutsceneWave.Count)
            return;

        ListBattleCutScene.Clear();

        for (int i = 0; i < MapStage.MidCutsceneWave.Count; ++i)
        {
            var cutScene = new BattleCutScene();
            cutScene.cutscene_index = MapStage.MidCutsceneIndex[i];
            cutScene.cutscene_step = MapStage.MidCutsceneTiming[i];
            cutScene.cutscene_wave = MapStage.MidCutsceneWave[i];
            ListBattleCutScene.Add(cutScene);
        }
    }
    /// <summary>
    /// Unloads any earlier copy of the dialogue scene, then loads it additively and waits until
    /// ConversationManager reports the conversation finished. It then unloads the scene, sets the
    /// time scale from the default times the chosen battle-speed factor, and runs the continuation.
    /// </summary>
    IEnumerator coCutScene(BattleCutScene cut, System.Action action)
    {
        GameManager.Instance.CutsceneIndex = cut.cutscene_index;
        if (SceneManager.GetSceneByName("Scene_BattleDialogNovel").isLoaded)
        {
            yield return SceneManager.UnloadSceneAsync("Scene_BattleDialogNovel");
        }

        bool unloadAsync = false;
        SceneManager.LoadScene("Scene_BattleDialogNovel", LoadSceneMode.Additive);
        ConversationManager.Instance.destroy_when_finished = true;
        ConversationManager.Instance.callbackFinish = delegate()
        {
            unloadAsync = true;
        };
        while (unloadAsync == false)
            yield return null;


        yield return SceneManager.UnloadSceneAsync("Scene_BattleDialogNovel");
        Time.timeScale = BattleManager.Instance.DefalutTimeScale * Common.GameSpeedArray[GameOption.BattleSpeed];

        if (action != null)
        {
            action();
            action = null;
        }

    }
    /// <summary>
    /// Cutscenes are looked up only when StoryReview is on or the current stage has no clear
    /// record. The first entry matching both wave and step starts and returns, and the action then
    /// runs after the cutscene ends. With no match, the action runs at once. For example, with one
    /// entry at wave 2, step 1, a call for (2, 1) plays it, and a call for (2, 2) runs the action
    /// immediately.
    /// </summary>
    public void FindCutScene(int wave, int step, System.Action action)
    {
        if (GameOption.StoryReview || DataManager.Instance.GetStageClearInfo().Find((StageClearInfo p) => p.StageKeyString == GameManager.Instance.MapStage.Key) == null)
        {
            int count = ListBattleCutScene.Count;
            BattleCutScene info;

            for (int i = 0; i < count; i++)
            {
                info = ListBattleCutScene[i];

                if (info.cutscene_wave == wave && info.cutscene_step == step)
                {
                    StartCoroutine(coCutScene(info, action));

                    return;
                }
            }
        }

        if (action != null)
        {
            action();
            action = null;
        }
    }


    /// <summary>
    /// Only the first touch is read. On its Began phase a click effect is spawned under this object
    /// at the touch's world position through the UI camera.
    /// </summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            TouchPhase phase = touch.phase;
            bool TouchDown = phase == TouchPhase.Began;
            bool TouchUp = phase == TouchPhase.Canceled || phase == TouchPhase.Ended;


            if (TouchDown)
            {
                GameObject EasyEffect = (GameObject)GameObject.Instantiate(PrefabLoader.GetPrefab("UI_click_FX"));
                EasyEffect.transform.parent = this.transform;
                EasyEffect.transform.position = UICamera.mainCamera.ScreenToWorldPoint(touch.position);
            }
            else if (TouchUp)
            {

            }
        }
    }
    public LodgingCharacter LodgingCharacter { get; set; }
}
