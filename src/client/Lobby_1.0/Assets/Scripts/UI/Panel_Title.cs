/*
 * Takes the title screen from first connection to the first game scene. Start connects and
 * registers packet handlers. The server list response either picks a login server or places the
 * player in a queue, and the version check sends a login using the last saved auth type. A
 * successful login starts a fixed chain of requests: each response handler, mostly after a shared
 * 0.2 s delay, either asks for the next page of the same list or sends the next kind of request.
 * The chain ends with the shop purchase info, which switches to the gate server and picks the
 * start scene from the tutorial state. _loadCount rises once per step of the chain, and Update
 * turns it into the percentage shown on the login panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LO_ClientNetwork;
using UnityEngine;


public class Panel_Title : Panel_Base
{
    [SerializeField]
    private UIInput _inputAccount;

    [SerializeField]
    private GameObject _goFailed;
    [SerializeField]
    private GameObject _goTitle;

    /// <summary>
    /// One-shot login continuation. SetLoginCallback sets it, and OnBtnGuestBind, a successful
    /// Google login or OnBtnLogin each invoke it and then clear it, so it runs at most once per
    /// assignment.
    /// </summary>
    [SerializeField]
    private System.Action callbackLogin;

    [SerializeField]
    private GameObject _lblTouch;
    [SerializeField]
    private GameObject _goTouch;

    [SerializeField]
    private GameObject _btnAccountChange;

    [SerializeField]
    private UIProgressBar _barPatch;
    [SerializeField]
    private UILabel _lblVersion;

    [SerializeField]
    private GameObject _goLogin;

    /// <summary>
    /// Created when the version check response arrives; while it exists, Update writes the load
    /// percentage to it every frame.
    /// </summary>
    private Panel_Login _panelLogin;

    /// <summary>
    /// The queue message box now on screen. Each queue update resets and destroys the old box
    /// before building a new one, so at most one is kept here.
    /// </summary>
    private GameObject _panelMsgWaiting;

    /// <summary>
    /// Terms panel opened when login reports terms not yet accepted; it is destroyed when the
    /// accept-terms response arrives.
    /// </summary>
    private Panel_Terms _terms;

    /// <summary>
    /// Queue position from the latest queue response, sent back on each poll by InvokeWaitingCheck.
    /// </summary>
    private ulong _waitingIndex = 0;

    /// <summary>
    /// Counts finished steps of the version check, login and data-loading chain. A full run has 26
    /// increments, the same number Update divides by.
    /// </summary>
    private int _loadCount = 0;

    /// <summary>
    /// Step of the tutorial squad setup: 0 places the first unit, 1 the second, and reaching 2
    /// means both placements succeeded.
    /// </summary>
    private int _setSquadCount = 0;

    /// <summary>
    /// One cached 0.2 s delay shared by every response coroutine, so no new WaitForSeconds is
    /// allocated per yield.
    /// </summary>
    private UnityEngine.WaitForSeconds wait02 = new WaitForSeconds(0.2f);

    /// <summary>
    /// Block-reason texts, indexed by the BlockType of a blocked login.
    /// </summary>
    private readonly List<string> blockString = new List<string>();
    /// <summary>
    /// Quest types still to fetch after the first time-quest request. It is filled with WEEK then
    /// MONTH in Start, and each time-quest response removes one.
    /// </summary>
    private readonly Queue<QUEST_TYPE> _quResQuestType = new Queue<QUEST_TYPE>();

    private void Start()
    {
        // The first time-quest request uses type 0, so only the two later types are queued here.
        _quResQuestType.Enqueue(QUEST_TYPE.WEEK);
        _quResQuestType.Enqueue(QUEST_TYPE.MONTH);

        // The touch prompt, login choices and account-change button stay hidden until bundle
        // loading finishes or an auth choice is needed.
        _lblTouch.SetActive(false);
        _goTouch.SetActive(false);
        _goLogin.SetActive(false);
        _btnAccountChange.SetActive(false);

        SingleTon<Network>.Instance.InitConnect();
        // Every handler below is registered with this panel as owner, which is what OnDestroy
        // passes to StopListening.
        EventManager.StartListening(this, PacketEventName.E_W2C_GET_SERVER_LIST, HandlePakcetServerList);
        EventManager.StartListening(this, PacketEventName.E_W2C_CHECK_WAITING, HandlePakcetCheckWaiting);
        EventManager.StartListening(this, PacketEventName.E_W2C_CHECK_VERSION, HandlePakcetVersionCheck);
        EventManager.StartListening(this, PacketEventName.E_W2C_LOGIN, HandlePakcetLogin);

        // These handlers form the data-loading chain. Each one sends the next request, so the
        // order of requests comes from the handlers, not from the order of registration here.
        EventManager.StartListening(this, PacketEventName.E_W2C_PC2S_LIST, HandlePakcetPcList);
        EventManager.StartListening(this, PacketEventName.E_W2C_CURRENCY_INFO, HandlePakcetCurrencyInfo);
        EventManager.StartListening(this, PacketEventName.E_W2C_SQUAD_LIST, HandlePakcetSquadList);
        EventManager.StartListening(this, PacketEventName.E_W2C_STAGECLEAR_LIST, HandlePakcetStageClearList);
        EventManager.StartListening(this, PacketEventName.E_W2C_EXPLORATION_INGINFO, HandlePakcetExplorationIngInfo);
        EventManager.StartListening(this, PacketEventName.E_W2C_INVEN_ITEMLIST, HandlePakcetInvenItemList);
        EventManager.StartListening(this, PacketEventName.E_W2C_EQUIPMAKING_LIST, HandlePakcetEquipMakingList);
        EventManager.StartListening(this, PacketEventName.E_W2C_PCMAKING_LIST, HandlePakcetPCMakingList);
        EventManager.StartListening(this, PacketEventName.E_W2C_PCRESTORE_SLOTLIST, HandlePakcetUnitRestoreSlotList);
        EventManager.StartListening(this, PacketEventName.E_W2C_STORY_INGLIST, HandlePacketStoryIngList);
        EventManager.StartListening(this, PacketEventName.E_W2C_STORY_SUCCESSLIST, HandlePacketStorySuccessList);
        EventManager.StartListening(this, PacketEventName.E_W2C_FRIEND_LIST, HandlePacketFriendList);
        EventManager.StartListening(this, PacketEventName.E_W2C_FRIEND_RECVLIST, PacketHandleFriendRecvList);
        EventManager.StartListening(this, PacketEventName.E_W2C_SET_MASTER_SQUAD, PacketHandleSetMasterSquad);
        EventManager.StartListening(this, PacketEventName.E_W2C_COLLECTION_LIST, HandlePakcetCollectionList);
        EventManager.StartListening(this, PacketEventName.E_W2C_COLLECTION_REWARD_SQLIST, HandlePakcetCollectionRewardSqList);
        EventManager.StartListening(this, PacketEventName.E_W2C_SHOP_BUY_INFO, HandlePakcetShopBuyInfo);
        EventManager.StartListening(this, PacketEventName.E_W2C_TIMEQUEST_LIST, HandlePakcetTimeQuestList);
        EventManager.StartListening(this, PacketEventName.E_W2C_ACHIEVEMENT_COMPLETE_LIST, HandlePakcetAchievementCompleteList);
        EventManager.StartListening(this, PacketEventName.E_W2C_RESEARCHQUEST_LIST, HandlePakcetResearchQuestList);
        EventManager.StartListening(this, PacketEventName.E_W2C_ACHIEVEMENT_ING_LIST, HandlePakcetAchievementIngList);
        EventManager.StartListening(this, PacketEventName.E_W2C_RESEARCH_LIST, HandlePakcetResearchList);
        EventManager.StartListening(this, PacketEventName.E_W2C_SHOP_DATA, PacketHandlerShopData);
        EventManager.StartListening(this, PacketEventName.E_W2C_MAIL_INFO, HandlePakcetMailInfo);
        EventManager.StartListening(this, PacketEventName.E_W2C_ACCEPT_TERMS, HandlePakcetAcceptTerms);

        // Squad set and unset responses are only used on the tutorial squad-edit start path.
        EventManager.StartListening(this, PacketEventName.E_W2C_SET_PC_TO_SQUAD, HandlePacketSetPcToSquad);
        EventManager.StartListening(this, PacketEventName.E_W2C_UNSET_PC_TO_SQUAD, HandlePacketUnSetPcToSquad);
        // A login packet also prepares the tutorial battle, through a separate battle listener,
        // besides the normal login handler.
        EventManager.BattleStartListening(this, PacketEventName.E_W2C_LOGIN, HandlePakcetLoginSuccess);
        _lblVersion.text = "version : " + Application.version;
        // The account field is prefilled with the stored auth id.
        _inputAccount.value = SingleTon<DataManager>.Instance.auth_id;
    }

    private void HandlePakcetLoginSuccess(IPacketHandler obj)
    {
        SingleTon<TutorialManager>.Instance.SetTutorialBattle();
    }

    /// <summary>
    /// Public entry point that starts the bundle check and download; the touch prompt appears only
    /// after every bundle reports loaded.
    /// </summary>
    public void OnFinish()
    {
        StartCoroutine(CoLoadBundle());
    }

    private IEnumerator CoLoadBundle()
    {
        var rm = SingleTon<ResourceManager>.Instance;

        // 번들 다운시 번들 총 크기를 알려줍니다.
        rm.StartLoadBundles(_barPatch, (broken, count, totalSize) => {
            // A broken bundle set offers only one answer, and that answer quits the app.
            if (broken == true)
            {
                ShowMessage(Localization.Get(Defines.StringIndex_11), GlobalDefines.MessageType.OK, eventQuit);
            }
            else
            {
                // The reported size is divided by 1024 and shown in KB, or in MB once it passes
                // 1024, rounded up. For example, 3,145,728 becomes 3072 and is shown as "3 MB",
                // while 819,200 becomes 800 and is shown as "800 KB".
                totalSize = totalSize / 1024;
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    string addSize = string.Empty;
                    if(totalSize > 1024)
                    {
                        addSize = Math.Ceiling(totalSize / 1024) + " MB";
                    }
                    else
                    {
                        addSize = Math.Ceiling(totalSize) + " KB";
                    }
                    // On mobile data the download waits for the player. Yes runs eventLTE_OK,
                    // which sets the same confirm flag and shows the bar as the other branch; no
                    // quits.
                    ShowMessage(Localization.Format(Defines.StringIndex_12, addSize), GlobalDefines.MessageType.YESNO, eventLTE_OK, eventQuit);
                }
                else
                {
                    // 다운 로드를 시작합니다.
                    rm.isConfirmDownload = true;
                    _barPatch.gameObject.SetActive(true);
                }
            }
        });

        // Polls once per frame until ResourceManager reports every bundle loaded; only then is the
        // bar hidden and the touch prompt shown.
        while (rm.IsAllBundleLoadedComplete() == false)
        {
            yield return new WaitForEndOfFrame();
        }

        _barPatch.gameObject.SetActive(false);
        _lblTouch.SetActive(true);
        _goTouch.SetActive(true);
    }

    private void Update()
    {
        if (_panelLogin != null)
        {
            // Percentage of the 26-step chain, truncated to an int. For example, 13 finished steps
            // give (13 / 26) * 100 = 50, shown as "50%", and a full run reaches 100%.
            _panelLogin.SetPersent((int)((_loadCount / 26.0f) * 100) + "%");
        }
    }

    #region Event Function
    private void eventMaintenanceOK()
    {
        Application.Quit();
    }

    private void eventUpdateOK()
    {

    }

    private void eventQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Yes-button of the mobile-data prompt; it does what the non-mobile branch of the bundle
    /// callback does.
    /// </summary>
    private void eventLTE_OK()
    {
        // 다운 로드를 시작합니다.
        SingleTon<ResourceManager>.Instance.isConfirmDownload = true;
        _barPatch.gameObject.SetActive(true);
    }
    #endregion

    #region Packet Process
    private void HandlePakcettest(WebResponseState arg1)
    {                
    }

    /// <summary>
    /// Login counts as a chain step as soon as the response arrives; the result itself is handled
    /// after the shared delay.
    /// </summary>
    public void HandlePakcetLogin(WebResponseState arg1)
    {
        _loadCount++;
        StartCoroutine(coHandlePakcetLogin(arg1));
    }

    private IEnumerator coHandlePakcetLogin(WebResponseState arg1)
    {
        yield return wait02;

        // The five reason texts are appended on every login response, so indexes 0 to 4 keep the
        // same meaning even as the list grows.
        blockString.Add(Localization.Get(Defines.StringIndex_601));
        blockString.Add(Localization.Get(Defines.StringIndex_602));
        blockString.Add(Localization.Get(Defines.StringIndex_603));
        blockString.Add(Localization.Get(Defines.StringIndex_604));
        blockString.Add(Localization.Get(Defines.StringIndex_605));

        var packet = arg1 as W2C_LOGIN;
        var result = packet.result;

        // A blocked account gets a message built from the block reason, the end time and two fixed
        // labels, and its OK button quits the app.
        if (result.ErrorCode == (byte)ERROR_CODE.ID_BLOCK)
        {
            ShowWaitMessage(false, false);

            StringBuilder sb = new StringBuilder();
            sb.Append(Localization.Format(Defines.StringIndex_600, blockString[result.BlockType]));
            sb.Append("\n");
            sb.Append(Localization.Get(Defines.StringIndex_806));
            // PadLeft(1) on an empty string gives a single space between the label and the time.
            sb.Append(string.Empty.PadLeft(1));
            sb.Append(Common.ConverTimeString(result.BlockEndTime));
            sb.Append(" ");
            sb.Append(Localization.Get(Defines.StringIndex_807));

            ShowMessage(sb.ToString(), GlobalDefines.MessageType.OK, () =>
            {
                Application.Quit();
            });

            yield break;
        }
        else if (result.ErrorCode == (byte)ERROR_CODE.ADULT_NOT)
        {
            // The underage message has no callback, so closing it starts nothing further.
            ShowWaitMessage(false, false);
            ShowMessage(Localization.Get(Defines.StringIndex_814), GlobalDefines.MessageType.OK);
            yield break;
        }
        else if (result.ErrorCode == (byte)ERROR_CODE.USER_STATUS_WITHDRAW)
        {
            // For a withdrawn account, closing the message resets the local account and shows the
            // login choices again.
            ShowMessage(Localization.Get(Defines.StringIndex_847), GlobalDefines.MessageType.OK, () =>
            {
                SingleTon<DataManager>.Instance.InitAccount();
                _goLogin.SetActive(true);
            });
            yield break;
        }
        else if (result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // With AcceptTerms at 0 the chain is held. The terms panel callback sends
            // ACCEPT_TERMS, and that response's handler sends the first unit list request instead
            // of this branch.
            if (result.Result.AcceptTerms == 0)
            {
                ShowWaitMessage(false, false);
                // The terms panel is loaded from a UI bundle and kept in _terms so the
                // accept-terms handler can destroy it.
                _terms = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabBundle("Panel_Terms")).GetComponent<Panel_Terms>();
                _terms.SetCallback(() =>
                {
                    C2WPacket.Send_C2W_ACCEPT_TERMS(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
                    ShowWaitMessage(true, false);
                });
            }
            else
            {
                // Start of the data-loading chain: the first unit list page, requested with 1 and
                // 0 and a page size of 20.
                C2WPacket.Send_C2W_PC2S_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
            }
        }
    }

    /// <summary>
    /// Creates the login panel that Update reports progress to and counts the version check as the
    /// first chain step; the result is handled after the delay.
    /// </summary>
    public void HandlePakcetVersionCheck(WebResponseState arg1)
    {
        // 버전 체크 통과
        _panelLogin = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Login")).GetComponent<Panel_Login>();
        _loadCount++;

        StartCoroutine(coHandlePakcetVersionCheck(arg1));
    }

    private IEnumerator coHandlePakcetVersionCheck(WebResponseState arg1)
    {
        yield return wait02;

        var packet = arg1 as W2C_CHECK_VERSION;
        var result = packet.result;
        if (result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            ShowWaitMessage(true, false);
            //기존 계정 로그인 타입 
            int tmpLoginMode = PlayerPrefs.GetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)GlobalDefines.AUTH_TYPE.DEVICE);
            // The last auth type saved in PlayerPrefs decides which login is sent; if none is
            // saved it is DEVICE.
            GlobalDefines.AUTH_TYPE loginMode = (GlobalDefines.AUTH_TYPE)tmpLoginMode;

            if (loginMode == GlobalDefines.AUTH_TYPE.GOOGLE)
            {
                // The Google login sends the Google player's user id and auth code with 1 as the
                // sixth argument. The device login below sends the stored or hardware id with 2 in
                // that place.
                C2WPacket.Send_C2W_LOGIN(SingleTon<GPGManager>.Instance.Player.UserId, string.Empty, SingleTon<GPGManager>.Instance.Player.AuthCode,
                                            "KR", 1, 1, "KR", SystemInfo.deviceModel, SystemInfo.deviceUniqueIdentifier,
                                            SingleTon<DataManager>.Instance.FrontAccessToken);
            }
            else if (loginMode == GlobalDefines.AUTH_TYPE.DEVICE)
            {
                // The device auth id saved in PlayerPrefs comes first and the hardware id is only
                // the fallback; the result is written to DataManager before sending.
                SingleTon<DataManager>.Instance.auth_id  = PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_AUTH_DEVICE.ToString(), SystemInfo.deviceUniqueIdentifier);
                C2WPacket.Send_C2W_LOGIN(SingleTon<DataManager>.Instance.auth_id, string.Empty, string.Empty,
                                            "KR", 1, 2, "KR", SystemInfo.deviceModel, SystemInfo.deviceUniqueIdentifier,
                                            SingleTon<DataManager>.Instance.FrontAccessToken);
            }
        }
        // 앱이 구버전입니다
        else if (result.ErrorCode == (byte)ERROR_CODE.APP_VERSION_ERROR)
        {
            ShowWaitMessage(false, false);
            // An outdated app only opens the store from the message callback on this path.
            ShowMessage(Localization.Get(Defines.StringIndex_810), GlobalDefines.MessageType.OK, () =>
            {
                Common.GoMarket();
            });
        }
    }

    public void HandlePakcetServerList(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetServerList(arg1));
    }

    private IEnumerator coHandlePakcetServerList(WebResponseState arg1)
    {
        yield return wait02;

        // The scene-wide wait message is cleared before any branch runs.
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        var packet = arg1 as W2C_GET_SERVER_LIST;
        var serverList = packet.result;

        // Stored before the error check, so the queue handler can choose a server from it once the
        // wait ends.
        SingleTon<DataManager>.Instance.ServerInfo = serverList;

        // 성공
        if (serverList.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            var serverLists = serverList.Result;
            // With exactly one server it is chosen automatically: its login address becomes the
            // web URL and the version check is sent. Any other count opens the server list panel.
            if (serverLists.Count == 1)
            {
                SingleTon<DataManager>.Instance.SelectServerInfo = serverLists[0];
                ShowWaitMessage(true, false);
                WebManager.Instance.SetURL("http://" + serverLists[0].LoginServerIP, serverLists[0].LoginServerPort);
                C2WPacket.Send_C2W_CHECK_VERSION(366, (byte)PLATFORM_CODE.ANDROID, SystemInfo.deviceUniqueIdentifier, SingleTon<DataManager>.Instance.FrontAccessToken);
            }
            else
            {
                GameObject dragObject = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_ServerList"));
                Panel_ServerList object2D = dragObject.GetComponent<Panel_ServerList>();
                object2D.SetServerList(serverList);
            }
        }
        else if (serverList.ErrorCode == (byte)ERROR_CODE.PARENT_COUNTRY)
        {
            ShowWaitMessage(false, false);
            // PARENT_COUNTRY shows the message with its cafe button, and OK quits.
            var panelMsg = ShowMessage(Localization.Get(Defines.StringIndex_19), string.Empty, Localization.Get(Defines.StringIndex_836), string.Empty,
                            string.Empty, GlobalDefines.MessageType.OK, () =>
            {
                Application.Quit();
            });
            panelMsg.ShowCafe();
        }
        // 구글 플레이 상점으로 보냄
        else if (serverList.ErrorCode == (byte)ERROR_CODE.APP_VERSION_ERROR)
        {
            ShowWaitMessage(false, false);
            // Unlike the version-check path, this branch quits right after opening the store.
            ShowMessage(Localization.Get(Defines.StringIndex_810), GlobalDefines.MessageType.OK, () =>
            {
                Common.GoMarket();
                Application.Quit();
            });
        }
        // 대기열 등록
        else if (serverList.ErrorCode == (byte)ERROR_CODE.WAITING_OPEN)
        {
            // Any earlier queue box has its callback reset through InitCallback and is destroyed
            // before the new one is made.
            if(_panelMsgWaiting != null)
            {
                var msgBox = _panelMsgWaiting.GetComponent<Panel_MessageBox>();
                if (msgBox != null)
                {
                    msgBox.InitCallback();
                }
                Destroy(_panelMsgWaiting);
                _panelMsgWaiting = null;
            }

            _panelMsgWaiting = ShowMessageBoxSubMsg(Localization.Get(Defines.StringIndex_828), Localization.Get(Defines.StringIndex_840), Localization.Get(Defines.StringIndex_168),
                                            Localization.Format(Defines.StringIndex_831, serverList.WaitingPeopleCount), GlobalDefines.MessageType.OK, () =>
                                            {
                                                Application.Quit();
                                            }, null);
            // The next poll waits 5 s plus 5 s per 500 people in line. For example, 1000 waiting
            // gives 5 + 1000 / 500 * 5 = 15 s, and 0 waiting gives 5 s. Invoke finds the method by
            // its name as a string, so renaming InvokeWaitingCheck stops the poll.
            Invoke("InvokeWaitingCheck", 5f + (serverList.WaitingPeopleCount / 500 * 5));
            // Storing the index after scheduling is enough, since it is only read when the delayed
            // poll fires.
            _waitingIndex = serverList.WaitingIndex;
        }
    }

    /// <summary>
    /// Answer to a queue poll. On SUCCESS the queue box closes and the same server choice as the
    /// first server list response runs on the stored ServerInfo. On WAITING_OPEN the box is rebuilt
    /// with the new count and another poll is scheduled.
    /// </summary>
    private void HandlePakcetCheckWaiting(WebResponseState obj)
    {
        var packet = obj as W2C_CHECK_WAITING;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            if (_panelMsgWaiting != null)
            {
                var msgBox = _panelMsgWaiting.GetComponent<Panel_MessageBox>();
                if (msgBox != null)
                {
                    msgBox.InitCallback();
                }
                Destroy(_panelMsgWaiting.gameObject);
                _panelMsgWaiting = null;
            }

            // More than one stored server opens the picker; otherwise the first server's login
            // address is used, as in the single-server branch of the server list handler.
            if (SingleTon<DataManager>.Instance.ServerInfo.Result.Count > 1)
            {
                GameObject dragObject = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_ServerList"));
                Panel_ServerList object2D = dragObject.GetComponent<Panel_ServerList>();
                object2D.SetServerList(SingleTon<DataManager>.Instance.ServerInfo);
            }
            else
            {
                SingleTon<DataManager>.Instance.SelectServerInfo = SingleTon<DataManager>.Instance.ServerInfo.Result[0];
                ShowWaitMessage(true, false);
                WebManager.Instance.SetURL("http://" + SingleTon<DataManager>.Instance.ServerInfo.Result[0].LoginServerIP, SingleTon<DataManager>.Instance.ServerInfo.Result[0].LoginServerPort);
                C2WPacket.Send_C2W_CHECK_VERSION(366, (byte)PLATFORM_CODE.ANDROID, SystemInfo.deviceUniqueIdentifier, SingleTon<DataManager>.Instance.FrontAccessToken);
            }
        }
        // 대기열 인원 갱신
        else if (packet.result.ErrorCode == (byte)ERROR_CODE.WAITING_OPEN)
        {
            if (_panelMsgWaiting != null)
            {
                var msgBox = _panelMsgWaiting.GetComponent<Panel_MessageBox>();
                if (msgBox != null)
                {
                    msgBox.InitCallback();
                }
                Destroy(_panelMsgWaiting);
                _panelMsgWaiting = null;
            }

            _panelMsgWaiting = ShowMessageBoxSubMsg(Localization.Get(Defines.StringIndex_828), Localization.Get(Defines.StringIndex_840), Localization.Get(Defines.StringIndex_168),
                                            Localization.Format(Defines.StringIndex_831, packet.result.WaitingPeopleCount), GlobalDefines.MessageType.OK, () =>
                                            {
                                                Application.Quit();
                                            }, null);
            _waitingIndex = packet.result.WaitingIndex;
            // Same delay rule as the first queue response: 5 s plus 5 s per 500 waiting.
            Invoke("InvokeWaitingCheck", 5f + (packet.result.WaitingPeopleCount / 500 * 5));
        }
    }

    private void InvokeWaitingCheck()
    {
        // Polls the queue with the device id and the index from the last queue response.
        C2WPacket.Send_C2W_CHECK_WAITING(SystemInfo.deviceUniqueIdentifier, _waitingIndex, SingleTon<DataManager>.Instance.FrontAccessToken);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Base cleanup runs first, then the handlers registered under this panel in Start are
        // released.
        EventManager.StopListening(this);
    }

    #endregion

    #region UI Callback

    /// <summary>
    /// The touch prompt goes on with the saved auth type and hides the title art.
    /// </summary>
    public void OnBtnTouch()
    {
        LastAuthTypeCheck();

        _goTitle.SetActive(false);
    }

    private IEnumerator coTouch()
    {
        var rm = SingleTon<ResourceManager>.Instance;
        // Clears ResourceManager's Initialized flag before loading. The download prompt is the
        // same as in CoLoadBundle, but when loading ends this runs the auth check instead of
        // showing the touch prompt.
        rm.Initialized = false;
        // 번들 다운시 번들 총 크기를 알려줍니다.
        rm.StartLoadBundles(_barPatch, (broken, count, totalSize) => {
            if (broken == true)
            {
                ShowMessage(Localization.Get(Defines.StringIndex_11), GlobalDefines.MessageType.OK, eventQuit);
            }
            else
            {
                totalSize = totalSize / 1024;
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    string addSize = string.Empty;
                    if(totalSize > 1024)
                    {
                        addSize = Math.Ceiling(totalSize / 1024) + " MB";
                    }
                    else
                    {
                        addSize = Math.Ceiling(totalSize) + " KB";
                    }
                    ShowMessage(Localization.Format(Defines.StringIndex_12, addSize), GlobalDefines.MessageType.YESNO, eventLTE_OK, eventQuit);
                }
                else
                {
                                // 다운 로드를 시작합니다.
                    rm.isConfirmDownload = true;
                    _barPatch.gameObject.SetActive(true);
                }
            }
        });

        while (rm.IsAllBundleLoadedComplete() == false)
        {
            yield return new WaitForEndOfFrame();
        }

        _barPatch.gameObject.SetActive(false);
        LastAuthTypeCheck();

        _goTitle.SetActive(false);
    }

    /// <summary>
    /// Routes by the auth type held in DataManager. NONE shows the login choices, GOOGLE signs in
    /// again and saves the type, and DEVICE takes the guest path.
    /// </summary>
    public void LastAuthTypeCheck()
    {
        if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.NONE)
        {
            _goLogin.SetActive(true);
        }
        else if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
        {
            SingleTon<DataManager>.Instance.mAuthType = GlobalDefines.AUTH_TYPE.GOOGLE;
            ShowWaitMessage(true, false);
            OnClickGoogleLogin();
            _goLogin.SetActive(false);
            // Saving the last auth type here is what the version check reads to choose between the
            // Google and device login requests.
            PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)SingleTon<DataManager>.Instance.mAuthType);
            PlayerPrefs.Save();
        }
        else if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.DEVICE)
        {
            OnBtnGuestBind();
        }
    }


    /// <summary>
    /// Google choice from the login panel. The wait message shown here is hidden by the Google
    /// login callback, whether sign-in succeeds or fails.
    /// </summary>
    public void OnBtnGoogleBind()
    {
        ShowWaitMessage(true, false);

        SingleTon<DataManager>.Instance.mAuthType = GlobalDefines.AUTH_TYPE.GOOGLE;
        OnClickGoogleLogin();
        _goLogin.SetActive(false);
        PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)SingleTon<DataManager>.Instance.mAuthType);
        PlayerPrefs.Save();
    }

    public void OnBtnGuestBind()
    {
        // Guest path: the auth id is the one saved for device auth, falling back to the hardware
        // id, and name and email are cleared. The type is then saved as the last auth type for the
        // version check to read.
        SingleTon<DataManager>.Instance.mAuthType       = GlobalDefines.AUTH_TYPE.DEVICE;
        SingleTon<DataManager>.Instance.auth_id       = PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_AUTH_DEVICE.ToString(), SystemInfo.deviceUniqueIdentifier);
        SingleTon<DataManager>.Instance.auth_name     = string.Empty;
        SingleTon<DataManager>.Instance.auth_email    = string.Empty;
        PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)SingleTon<DataManager>.Instance.mAuthType);
        PlayerPrefs.Save();
        // Runs the pending login callback once and clears it, so a second press cannot repeat it.
        if (callbackLogin != null)
        {
            callbackLogin();
            callbackLogin = null;
        }

        _goLogin.SetActive(false);
    }

    public void SetLoginCallback(System.Action callback)
    {
        callbackLogin = callback;
    }

    public void OnClickGoogleLogin()
    {
        // The result callback hides the wait message first. On failure, closing the message resets
        // the account and brings back the login choices.
        SingleTon<GPGManager>.Instance.AccountGoolgeLogin(success => {
            ShowWaitMessage(false, false);
            if (success)
            {
                if (callbackLogin != null)
                {
                    callbackLogin();
                    callbackLogin = null;
                }
            }
            else
            {
                ShowMessage(Localization.Get(Defines.StringIndex_848), GlobalDefines.MessageType.OK, () =>
                {
                    SingleTon<DataManager>.Instance.InitAccount();
                    _goLogin.SetActive(true);
                });
            }
        });
    }

    public void OnBtnLogin()
    {
        if (callbackLogin != null)
        {
            callbackLogin();
            callbackLogin = null;
        }
    }

    /// <summary>
    /// Signs out of Google only when Google was the current type, then sets NONE so the next
    /// LastAuthTypeCheck shows the login choices.
    /// </summary>
    public void OnBtnAccountChange()
    {
        if(SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
        {
            SingleTon<GPGManager>.Instance.SignOut();
        }

        SingleTon<DataManager>.Instance.mAuthType = GlobalDefines.AUTH_TYPE.NONE;

        _goLogin.SetActive(true);
        _btnAccountChange.SetActive(false);
        _goTitle.SetActive(false);
    }


    /// <summary>
    /// Called with a server's address: web requests are pointed at it and the version check is
    /// sent, as on the single-server path.
    /// </summary>
    public void OnBtnServerSelect(string serverIp, string serverPort)
    {
        WebManager.Instance.SetURL("http://" + serverIp, serverPort);
        C2WPacket.Send_C2W_CHECK_VERSION(366, (byte)PLATFORM_CODE.ANDROID, SystemInfo.deviceUniqueIdentifier, SingleTon<DataManager>.Instance.FrontAccessToken);
    }
    #endregion

    #region Network Response

    /// <summary>
    /// Last step of the chain and one of the few without the shared delay.
    /// </summary>
    private void HandlePakcetShopBuyInfo(WebResponseState obj)
    {
        var packet = obj as W2C_SHOP_BUY_INFO;

        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // From here on, web requests go to the selected server's gate address instead of the
            // login server, and the start scene is chosen.
            WebManager.Instance.SetURL("http://" + SingleTon<DataManager>.Instance.SelectServerInfo.GateServerIP, SingleTon<DataManager>.Instance.SelectServerInfo.GateServerPort);
            _loadCount++;
            CheckStartScene();
        }
    }

    private void HandlePakcetMailInfo(WebResponseState obj)
    {
        var packet = obj as W2C_MAIL_INFO;

        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Mail info leads to the shop purchase info, again without the shared delay.
            C2WPacket.Send_C2W_SHOP_BUY_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void PacketHandlerShopData(WebResponseState obj)
    {
        StartCoroutine(coPacketHandlerShopData(obj));
    }

    private IEnumerator coPacketHandlerShopData(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_SHOP_DATA;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Shop data leads to mail info.
            C2WPacket.Send_C2W_MAIL_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void HandlePakcetResearchList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetResearchList(obj));
    }

    private IEnumerator coHandlePakcetResearchList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_RESEARCH_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // The research list leads to shop data, which also carries the device id.
            C2WPacket.Send_C2W_SHOP_DATA(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SystemInfo.deviceUniqueIdentifier);
        }
    }

    private void HandlePakcetCollectionRewardSqList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetCollectionRewardSqList(obj));
    }

    private IEnumerator coHandlePakcetCollectionRewardSqList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_COLLECTION_REWARD_SQLIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Collection rewards lead to the research list.
            C2WPacket.Send_C2W_RESEARCH_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void HandlePakcetCollectionList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetCollectionList(obj));
    }

    private IEnumerator coHandlePakcetCollectionList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_COLLECTION_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Collections come in pages of 50. A full page, judged by CollectPCKeyString, asks for
            // the next one after the last entry of UIDList, with 0 as the first argument. A
            // shorter, empty or null page counts the step and moves on; for example, 120 entries
            // take pages of 50, 50 and 20.
            if (res.result.CollectPCKeyString != null && res.result.CollectPCKeyString.Count == 50)
            {
                ulong sq = res.result.UIDList[res.result.UIDList.Count - 1];
                C2WPacket.Send_C2W_COLLECTION_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 50);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_COLLECTION_REWARD_SQLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void HandlePakcetResearchQuestList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetResearchQuestList(obj));
    }

    private IEnumerator coHandlePakcetResearchQuestList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_RESEARCHQUEST_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Research quests lead to the first collection page, requested with 1 and 0 and a page
            // size of 50.
            C2WPacket.Send_C2W_COLLECTION_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 50);
        }
    }

    private void HandlePakcetAchievementIngList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetAchievementIngList(obj));
    }
    private IEnumerator coHandlePakcetAchievementIngList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_ACHIEVEMENT_ING_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // In-progress achievements lead to research quests.
            C2WPacket.Send_C2W_RESEARCHQUEST_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void HandlePakcetAchievementCompleteList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetAchievementCompleteList(obj));
    }

    private IEnumerator coHandlePakcetAchievementCompleteList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_ACHIEVEMENT_COMPLETE_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Completed achievements come in pages of 50, continuing after the last quest's UID; a
            // short or missing list moves on to in-progress achievements.
            if (res.result.QuestList != null && res.result.QuestList.Count == 50)
            {
                QuestInfo lastData = res.result.QuestList.Last();
                C2WPacket.Send_C2W_ACHIEVEMENT_COMPLETE_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, lastData.UID, 50);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_ACHIEVEMENT_ING_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void HandlePakcetTimeQuestList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetTimeQuestList(obj));
    }
    private IEnumerator coHandlePakcetTimeQuestList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_TIMEQUEST_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Three time-quest requests in all: type 0 from the restore-slot handler, then WEEK
            // and MONTH from the queue. Only the response that finds the queue empty counts the
            // step. The queue is filled only in Start, so a repeated chain on the same panel
            // advances after one time-quest response.
            if (_quResQuestType.Count > 0)
            {
                QUEST_TYPE tmpType = _quResQuestType.Dequeue();
                C2WPacket.Send_C2W_TIMEQUEST_LIST(SingleTon<DataManager>.Instance.AccessToken, (byte)tmpType, SingleTon<DataManager>.Instance.WID);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_ACHIEVEMENT_COMPLETE_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 50);
            }
        }
    }

    private void HandlePakcetUnitRestoreSlotList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetUnitRestoreSlotList(obj));
    }
    private IEnumerator coHandlePakcetUnitRestoreSlotList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_PCRESTORE_SLOTLIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Restore slots lead to time quests, first with type 0.
            C2WPacket.Send_C2W_TIMEQUEST_LIST(SingleTon<DataManager>.Instance.AccessToken, 0, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void PacketHandleFriendRecvList(WebResponseState obj)
    {
        StartCoroutine(coPacketHandleFriendRecvList(obj));
    }

    private IEnumerator coPacketHandleFriendRecvList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_FRIEND_RECVLIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Received friend requests come in pages of 10. The cursor for the next page comes
            // from DataManager.GetLastRecvFriendWID rather than from this response.
            if (res.result.FriendRecvList != null && res.result.FriendRecvList.Count == 10)
            {
                C2WPacket.Send_C2W_FRIEND_RECVLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, SingleTon<DataManager>.Instance.GetLastRecvFriendWID(), 10);
            }
            else
            {
                _loadCount++;
                // When received friend requests are done, the restore slot list is next.
                C2WPacket.Send_C2W_PCRESTORE_SLOTLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void HandlePacketFriendList(WebResponseState obj)
    {
        StartCoroutine(coHandlePacketFriendList(obj));
    }

    private IEnumerator coHandlePacketFriendList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_FRIEND_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Friends come in pages of 10, continuing after the last friend's WID, then the
            // received-request list starts with 1 and 0.
            if (res.result.FriendList != null && res.result.FriendList.Count == 10)
            {
                FriendInfo info = res.result.FriendList.Last();
                C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, info.WID, 10);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_FRIEND_RECVLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 10);
            }
        }
    }
    private void HandlePacketStorySuccessList(WebResponseState obj)
    {
        StartCoroutine(coHandlePacketStorySuccessList(obj));
    }

    private IEnumerator coHandlePacketStorySuccessList(WebResponseState obj)
    {
        yield return wait02;

        W2C_STORY_SUCCESSLIST res = obj as W2C_STORY_SUCCESSLIST;
        if (res.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            // Completed stories come in pages of 20, using the last story index in the page as the
            // cursor.
            if (res.result.SuccessStoryIdxList != null && res.result.SuccessStoryIdxList.Count == 20)
            {
                int sq = res.result.SuccessStoryIdxList[res.result.SuccessStoryIdxList.Count - 1];
                C2WPacket.Send_C2W_STORY_SUCCESSLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 20);
            }
            else
            {
                _loadCount++;
                // When completed stories are done, the first friend page is requested, 10 at a
                // time.
                C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 10);
            }
        }
    }

    private void HandlePacketStoryIngList(WebResponseState obj)
    {
        StartCoroutine(coHandlePacketStoryIngList(obj));
    }
    private IEnumerator coHandlePacketStoryIngList(WebResponseState obj)
    {
        yield return wait02;

        W2C_STORY_INGLIST res = obj as W2C_STORY_INGLIST;
        if (res.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            // In-progress stories come in pages of 20, using the last story index as the cursor,
            // then completed stories start with 1 and 0.
            if (res.result.IngStoryIdxList != null && res.result.IngStoryIdxList.Count == 20)
            {
                int sq = res.result.IngStoryIdxList[res.result.IngStoryIdxList.Count - 1];
                C2WPacket.Send_C2W_STORY_INGLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 20);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_STORY_SUCCESSLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20); 
            }
        }
    }

    private void HandlePakcetPCMakingList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetPCMakingList(obj));
    }

    private IEnumerator coHandlePakcetPCMakingList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_PCMAKING_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // The unit making list leads to the first in-progress story page.
            C2WPacket.Send_C2W_STORY_INGLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
        }
    }

    private void HandlePakcetEquipMakingList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetEquipMakingList(obj));
    }

    private IEnumerator coHandlePakcetEquipMakingList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_EQUIPMAKING_LIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // The equipment making list leads to the unit making list.
            C2WPacket.Send_C2W_PCMAKING_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
        }
    }

    private void HandlePakcetInvenItemList(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetInvenItemList(obj));
    }

    private IEnumerator coHandlePakcetInvenItemList(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_INVEN_ITEMLIST;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Inventory comes in pages of 20 after the last ItemUID. For example, 45 items take
            // pages of 20, 20 and 5, and the third page counts the step. Exactly 40 items need a
            // third, empty page before the chain moves on.
            if (res.result.Result != null && res.result.Result.Count == 20)
            {
                ulong sq = res.result.Result[res.result.Result.Count - 1].ItemUID;
                C2WPacket.Send_C2W_INVEN_ITEMLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 20);
            }
            else
            {
                // Item Craft Packet
                _loadCount++;
                C2WPacket.Send_C2W_EQUIPMAKING_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void HandlePakcetExplorationIngInfo(WebResponseState obj)
    {
        StartCoroutine(coHandlePakcetExplorationIngInfo(obj));
    }

    private IEnumerator coHandlePakcetExplorationIngInfo(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_EXPLORATION_INGINFO;
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Exploration info leads to the first inventory page.
            C2WPacket.Send_C2W_INVEN_ITEMLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
        }
    }

    private void HandlePakcetStageClearList(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetStageClearList(arg1));
    }

    private IEnumerator coHandlePakcetStageClearList(WebResponseState arg1)
    {
        yield return wait02;

        var packet = arg1 as W2C_STAGECLEAR_LIST;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Stage clears come in pages of 20 after the last UID; a short page leads to the squad
            // list.
            if (packet.result.Result != null && packet.result.Result.Count == 20)
            {
                ulong sq = packet.result.Result[packet.result.Result.Count - 1].UID;
                C2WPacket.Send_C2W_STAGECLEAR_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 20);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_SQUAD_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void PacketHandleSetMasterSquad(WebResponseState obj)
    {
        StartCoroutine(coPacketHandleSetMasterSquad(obj));
    }

    private IEnumerator coPacketHandleSetMasterSquad(WebResponseState obj)
    {
        yield return wait02;

        var res = obj as W2C_SET_MASTER_SQUAD;
        // This error check has an empty body: the step counts and exploration info is requested
        // whatever the result.
        if (res.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            
        }
        _loadCount++;
        C2WPacket.Send_C2W_EXPLORATION_INGINFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
    }

    private void HandlePakcetSquadList(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetSquadList(arg1));
    }

    private IEnumerator coHandlePakcetSquadList(WebResponseState arg1)
    {
        yield return wait02;

        var packet = arg1 as W2C_SQUAD_LIST;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // MasterSquadIndex is treated as 1-based, so index 1 reads Result[0]. The power of
            // that squad is sent along with the index.
            int masterIndex = SingleTon<DataManager>.Instance.GetUserInfo().MasterSquadIndex;
            C2WPacket.Send_C2W_SET_MASTER_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, (uint)masterIndex, (uint)Common.GetSquadPower(packet.result.Result[masterIndex - 1]));
        }
    }

    private void HandlePakcetCurrencyInfo(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetCurrencyInfo(arg1));
    }

    private IEnumerator coHandlePakcetCurrencyInfo(WebResponseState arg1)
    {
        yield return wait02;

        var packet = arg1 as W2C_CURRENCY_INFO;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _loadCount++;
            // Currency info leads to the first stage-clear page.
            C2WPacket.Send_C2W_STAGECLEAR_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
        }
    }

    private void HandlePakcetPcList(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetPcList(arg1));
    }

    private IEnumerator coHandlePakcetPcList(WebResponseState arg1)
    {
        yield return wait02;

        var packet = arg1 as W2C_PCLIST;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            // Units come in pages of 20 after the last PCId; a short or missing page counts the
            // step and asks for currency info.
            if (packet.result.Result != null && packet.result.Result.Count == 20)
            {
                ulong sq = packet.result.Result[packet.result.Result.Count - 1].PCId;
                C2WPacket.Send_C2W_PC2S_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, sq, 20);
            }
            else
            {
                _loadCount++;
                C2WPacket.Send_C2W_CURRENCY_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
            }
        }
    }

    private void HandlePakcetAcceptTerms(WebResponseState arg1)
    {
        StartCoroutine(coHandlePakcetAcceptTerms(arg1));
    }

    private IEnumerator coHandlePakcetAcceptTerms(WebResponseState arg1)
    {
        yield return wait02;

        // Closes the terms panel if one was opened, then starts the chain as an accepting login
        // does; the response's error code is not checked.
        if (_terms != null)
        {
            Destroy(_terms.gameObject);
        }

        C2WPacket.Send_C2W_PC2S_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 20);
    }

    private void CheckStartScene()
    {
        // With no current tutorial the start type is LOBBY_MAIN. No case matches it, so the
        // default lobby load runs.
        Table_Tutorial tuto = SingleTon<TutorialManager>.Instance.GetTutorial();
        TUTORIAL_START_TYPE tutorialStart;
        if (tuto == null)
        {
            tutorialStart = TUTORIAL_START_TYPE.LOBBY_MAIN;
        }
        else
        {
            tutorialStart = (TUTORIAL_START_TYPE)tuto.Start_Type;
        }
        
        switch (tutorialStart)
        {
            case TUTORIAL_START_TYPE.STAGE_BATTLE:
                // A battle start only requests a battle server here; this method loads no scene
                // for that case.
                C2WPacket.Send_C2W_GET_BATTLE_SERVER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.BattleServer);
                break;
            case TUTORIAL_START_TYPE.SQUAD_EDIT:
                TutorialSquadSetting();
                break;
            case TUTORIAL_START_TYPE.WORK_BENCH:
                ShowScene("Scene_WorkBench");
                break;
            default:
                SingleTon<GameManager>.Instance.LoadScene("Scene_Lobby", true);
                break;
        }
    }

    /// <summary>
    /// First step of the tutorial squad edit. If a KEY_JOHANNA unit is in a squad it is removed
    /// first, and HandlePacketUnSetPcToSquad carries on; otherwise placement starts at once.
    /// </summary>
    void TutorialSquadSetting()
    {
        List<ClientPcInfo> pcList = SingleTon<DataManager>.Instance.GetAllClientPc();
        bool pcOn = false;
        foreach (ClientPcInfo pc in pcList)
        {
            if (pc.PCTable.Key == GlobalDefines.Const.KEY_JOHANNA &&
               SingleTon<DataManager>.Instance.GetSquadNumber(pc.PCId) != -1)
            {
                pcOn = true;
                // The squad number and slot are read from DataManager for the unit's current
                // place, and the return means only the first match is sent.
                C2WPacket.Send_C2W_UNSET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
                                                        pc.PCId, (uint)SingleTon<DataManager>.Instance.GetSquadNumber(pc.PCId),
                                                        SingleTon<DataManager>.Instance.GetSquadSlotNumber(pc.PCId));
                return;
            }
        }
        if (!pcOn)
        {
            TutorialSetSquadSetting();
        }
    }

    /// <summary>
    /// Places one unit per call according to _setSquadCount. Step 0 puts KEY_CONSTANTIA into squad
    /// 1 with 4 and 1, and step 1 puts KEY_GRIPON into squad 1 with 5 and 0. Each response comes
    /// back through HandlePacketSetPcToSquad.
    /// </summary>
    void TutorialSetSquadSetting()
    {
        List<ClientPcInfo> pcList = SingleTon<DataManager>.Instance.GetAllClientPc();

        foreach (ClientPcInfo pc in pcList)
        {
            if (_setSquadCount == 0 && pc.PCTable.Key == GlobalDefines.Const.KEY_CONSTANTIA)
            {
                C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pc.PCId, 1, (byte)4, 1);
            }
            else if (_setSquadCount == 1 && pc.PCTable.Key == GlobalDefines.Const.KEY_GRIPON)
            {
                C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pc.PCId, 1, (byte)5, 0);
            }
        }
    }

    private void HandlePacketSetPcToSquad(WebResponseState arg)
    {
        var packet = arg as W2C_SET_PC_TO_SQUAD;
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            _setSquadCount++;
            // After the second success the formation scene opens. A failed placement resets the
            // count to 0, so both placements are sent again from the start.
            if (_setSquadCount == 2)
            {
                // 스쿼드 설정 완료 스쿼드 씬으로 바로 이동
                ShowScene("Scene_Formation2");
            }
            else
            {
                TutorialSetSquadSetting();
            }
        }
        else
        {
            _setSquadCount = 0;
            TutorialSetSquadSetting();
        }
    }

    private void HandlePacketUnSetPcToSquad(WebResponseState arg)
    {
        var packet = arg as W2C_UNSET_PC_TO_SQUAD;
        // A successful removal moves on to placement; a failure scans and tries the removal again.
        if (packet.result.ErrorCode == (byte)ERROR_CODE.SUCCESS)
        {
            TutorialSetSquadSetting();
        }
        else
        {
            TutorialSquadSetting();
        }
    }
    #endregion
}
