/*
 * Keeps the client's account, inventory, shop and battle-sync state up to date from server
 * messages. Awake registers handlers on three EventManager channels: web responses arrive as
 * WebResponseState, while chat and battle control packets use ControlPakcetID. It then initializes
 * GameManager, restores the saved login type and language from PlayerPrefs, and fills fixed
 * resource arrays. The web handlers shown change state only when result.ErrorCode is 0. They
 * update items, PC locks and the _dicShopBuyInfo purchase records, and pass rewards to
 * UpdateGiveRewardInfo. In battle, a reconnect sends C2S_SYNC_START, and the S2C_SYNC_END_NTF
 * reply is answered with C2S_SYNC_COMPLETE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LO_ClientNetwork;

public partial class DataManager : SingleTon<DataManager>
{
    /// <summary>
    /// Every listener is registered with this instance as the owner before any other setup runs.
    /// The rest of Awake then initializes GameManager, resolves the auth type, sets the language
    /// and fills the resource arrays, in that order.
    /// </summary>
    void Awake()
    {
        // Web-response handlers are keyed by PacketID, and each one receives the response as
        // WebResponseState and casts it to its own W2C_ type.
        EventManager.StartListening(this, PacketID.S2C_SERVERLIST, HandlePakcetServerList);
        EventManager.StartListening(this, PacketID.S2C_LOGIN, HandlePakcetLogin);

        EventManager.StartListening(this, PacketID.S2C_PCLIST, HandlePakcetPcList);
        EventManager.StartListening(this, PacketID.S2C_CURRENCY_INFO, HandlePakcetCurrencyInfo);
        EventManager.StartListening(this, PacketID.S2C_SQUADLIST, HandlePakcetSquadList);
        EventManager.StartListening(this, PacketID.S2C_STAGE_CLEAR_LIST, HandlePakcetStageClearList);
        EventManager.StartListening(this, PacketID.S2C_FREESET_LIST, HandlePakcetFreesetList);
        EventManager.StartListening(this, PacketID.S2C_SET_PC_TO_SQUAD, HandlePakcetSetPcToSquad);
        EventManager.StartListening(this, PacketID.S2C_UNSET_PC_TO_SQUAD, HandlePakcetUnsetPcToSquad);
        EventManager.StartListening(this, PacketID.S2C_BATTLESERVER, HandlePakcetBattleServer);
        EventManager.StartListening(this, PacketID.S2C_CHANGE_NICKNAME, HandlePakcetChangeNickName);

		EventManager.StartListening(this, PacketID.S2C_EXPLORATION_INGREQ, HandlePakcetExplorationIngInfo);
		EventManager.StartListening(this, PacketID.S2C_EXPLORATION_ENTERREQ, HandlePakcetExplorationEnter);
		EventManager.StartListening(this, PacketID.S2C_EXPLORATION_REWARDREQ, HandlePakcetExplorationReward);

		// The cancel response goes to the exploration cancel handler, next to the other
		// exploration entries.
		EventManager.StartListening(this, PacketID.S2C_CANCELREQ, HandlePakcetExplorationCancel);

		EventManager.StartListening(this, PacketID.S2C_INVEN_ITEMLIST, HandlePakcetInvenItemList);
        EventManager.StartListening(this, PacketID.S2C_SET_EQUIPITEM_SLOT, HandlePakcetSetEquipItem);        
        EventManager.StartListening(this, PacketID.S2C_UNSET_EQUIPITEM_SLOT, HandlePakcetUnSetEquipItem);
        EventManager.StartListening(this, PacketID.S2C_SET_COREITEM_SLOT, HandlePakcetSetCoreSlot);
        EventManager.StartListening(this, PacketID.S2C_UNSET_COREITEM_SLOT, HandlePakcetUnSetCoreSlot);
        EventManager.StartListening(this, PacketID.S2C_ENCHANT, HandlePakcetEnchant);
        EventManager.StartListening(this, PacketID.S2C_EQUIPMAKING_CREATE, HandlePakcetEquipMakingCreate);
        EventManager.StartListening(this, PacketID.S2C_EQUIPMAKING_LIST, HandlePakcetEquipMakingList);
        EventManager.StartListening(this, PacketID.S2C_EQUIPMAKING_RESULT, HandlePakcetEquipMakingResult);
        EventManager.StartListening(this, PacketID.S2C_EQUIPMAKING_USEITEM, HandlePakcetEquipMakingUseItem);

        EventManager.StartListening(this, PacketID.S2C_PCMAKING_CREATE, HandlePakcetPCMakingCreate);
        EventManager.StartListening(this, PacketID.S2C_PCMAKING_ROBOTCREATE, HandlePakcetPCMakingRobotCreate);
        EventManager.StartListening(this, PacketID.S2C_PCMAKING_LIST, HandlePakcetPCMakingList);
        EventManager.StartListening(this, PacketID.S2C_PCMAKING_RESULT, HandlePakcetPCMakingResult);
        EventManager.StartListening(this, PacketID.S2C_PCMAKING_USEITEM, HandlePakcetPCMakingUseItem);

        EventManager.StartListening(this, PacketID.S2C_UNIT_ENCHANT, HandlePakcetUnitEnchant);
        EventManager.StartListening(this, PacketID.S2C_UNIT_ENCHANT_RESET, HandlePakcetUnitEnchantReset);

        EventManager.StartListening(this, PacketID.S2C_UNIT_RESTORE_SLOT_LIST, HandlePakcetUnitRestoreSlotList);
        EventManager.StartListening(this, PacketID.S2C_UNIT_RESTORE_OPEN_SLOT, HandlePakcetUnitRestoreOpenSlot);
        EventManager.StartListening(this, PacketID.S2C_UNIT_RESTORE_SUCCESS_CHECK, HandlePakcetUnitRestoreCheckSuccess);
        EventManager.StartListening(this, PacketID.S2C_UNIT_RESTORE_USE_ITEM, HandlePakcetUnitRestoreUseItem);
        EventManager.StartListening(this, PacketID.S2C_UNIT_RESTORE_ADD, HandlePakcetUnitRestoreAdd);

        EventManager.StartListening(this, PacketID.S2C_DISASSEMBLE_PC, HandlePakcetDisassemblePC);
        EventManager.StartListening(this, PacketID.S2C_DISASSEMBLE_ITEM, HandlePakcetDisassembleItem);

        EventManager.StartListening(this, PacketID.S2C_STORY_COMPLETE_LIST, HandlePacketStorySuccessList);
        EventManager.StartListening(this, PacketID.S2C_STORY_ING_LIST, HandlePacketStoryIngList);
        EventManager.StartListening(this, PacketID.S2C_STORY_GET, HandlePacketStoryGet);
        EventManager.StartListening(this, PacketID.S2C_STORY_COMPLETE, HandlePacketStoryComplete);
        EventManager.StartListening(this, PacketID.S2C_STORY_READ, HandlePacketStoryRead);

        EventManager.StartListening(this, PacketID.S2C_SET_LEADER, HandlePacketSetLeader);
        EventManager.StartListening(this, PacketID.S2C_PROFILE_TEXT, HandlePacketSetProFileText);

        // Main PC and main squad results go to handlers named PacketHandler/PacketHandle rather
        // than HandlePakcet, but they are registered on the same web-response channel.
        EventManager.StartListening(this, PacketID.S2C_SET_MAINPC, PacketHandlerSetMasterPc);
        EventManager.StartListening(this, PacketID.S2C_SET_MAINSQUAD, PacketHandleSetMasterSquad);

        EventManager.StartListening(this, PacketID.S2C_FRIEND_LIST, PacketHandleFriendList);
        EventManager.StartListening(this, PacketID.S2C_FRIEND_RECV_LIST, PacketHandleFriendRecvList);
        EventManager.StartListening(this, PacketID.S2C_FRIEND_REMOVE, PacketHandleFriendRemove);
        EventManager.StartListening(this, PacketID.S2C_FRIEND_ACCEPT, PacketHandleFriendAccept);
        EventManager.StartListening(this, PacketID.S2C_FRIEND_DENY, PacketHandleFriendDeny);

        EventManager.StartListening(this, PacketID.S2C_COLLECTION_LIST, HandlePakcetCollectionList);
        EventManager.StartListening(this, PacketID.S2C_COLLECTION_REWARD, HandlePakcetCollectionReward);
        EventManager.StartListening(this, PacketID.S2C_COLLECTION_REWARD_SQUADLIST, HandlePakcetCollectionRewardSqList);

        EventManager.StartListening(this, PacketID.S2C_TIME_QUEST_LIST, HandlePakcetTimeQuestList);
        EventManager.StartListening(this, PacketID.S2C_RESEARCH_QUEST_LIST, HandlePakcetResearchQuestList);
        EventManager.StartListening(this, PacketID.S2C_ACHIEVE_COMPLETE_LIST, HandlePakcetAchievementCompleteList);
        EventManager.StartListening(this, PacketID.S2C_ACHIEVE_ING_LIST, HandlePakcetAchievementIngList);
        EventManager.StartListening(this, PacketID.S2C_EVENT_QUEST_LIST, HandlePakcetEventQuestList);
        EventManager.StartListening(this, PacketID.S2C_QUEST_REWARD, HandlePakcetQuestReward);
        EventManager.StartListening(this, PacketID.S2C_QUEST_REWARD_ALL, HandlePakcetQuestRewardAll);
        // This is the only entry keyed by a C2W value instead of a PacketID. It is cast to uint so
        // it fits the same StartListening channel.
        EventManager.StartListening(this, (uint)C2W.C2W_QUEST_UPDATE, HandlePakcetQuestUpdate);

        EventManager.StartListening(this, PacketID.S2C_TIME_INFO, HandlePakcetServerTime);
        EventManager.StartListening(this, PacketID.S2C_GIVE_FAVORPOINT, HandlePakcetGiveFavorpoint);

        EventManager.StartListening(this, PacketID.S2C_RESEARCH_BEGIN, HandlePakcetResearchBegin);
        EventManager.StartListening(this, PacketID.S2C_RESEARCH_LIST, HandlePakcetResearchList);
        EventManager.StartListening(this, PacketID.S2C_RESEARCH_CANCEL, HandlePakcetResearchCancel);
        EventManager.StartListening(this, PacketID.S2C_RESEARCH_UPDATE, HandlePakcetResearchUpdate);
        EventManager.StartListening(this, PacketID.S2C_RESEARCH_USE_ITEM, HandlePakcetResearchUseItem);

        EventManager.StartListening(this, PacketID.S2C_GIFT, HandlePakcetGift);

        EventManager.StartListening(this, PacketID.S2C_PC_SET_SKIN, HandlePakcetSetSkin);

        EventManager.StartListening(this, PacketID.S2C_MAILLIST, HandlePakcetMailList);
        EventManager.StartListening(this, PacketID.S2C_MAIL_REWARD, HandlePakcetMailReward);
        EventManager.StartListening(this, PacketID.S2C_MAIL_REWARD_ALL, HandlePakcetMailRewardAll);

        // Shop, attendance and coupon responses are routed here. The three purchase handlers at
        // the end of the file share the purchase-record update pattern.
        EventManager.StartListening(this, PacketID.S2C_ATTENDANCE_CHECK, PacketHandlerAttendanceCheck);

        EventManager.StartListening(this, PacketID.S2C_SHOP_DATA, PacketHandlerShopData);
        EventManager.StartListening(this, PacketID.S2C_SHOP_CHECKVER, PacketHandlerShopCheckVer);
        EventManager.StartListening(this, PacketID.S2C_SHOP_BUY_CASH, PacketHandlerShopBuyCash);
        EventManager.StartListening(this, PacketID.S2C_SHOP_BUY_WON, PacketHandlerShopBuyWon);
        EventManager.StartListening(this, PacketID.S2C_SHOP_BUY_ONESTORE, PacketHandlerShopBuyOneStore);

        EventManager.StartListening(this, PacketID.S2C_SET_COUPON, HandlePakcetUsecoupon);

        EventManager.StartListening(this, PacketID.S2C_SET_PCLOCK_CHANGE, HandlePakcetPcLockChangeState);
        EventManager.StartListening(this, PacketID.S2C_SET_ITEMLOCK_CHANGE, HandlePakcetItemLockChangeState);
        EventManager.StartListening(this, PacketID.S2C_REMOVE_CONSUMABLEITEM, HandlePakcetRemoveConsumableItem);

        EventManager.StartListening( this, PacketID.S2C_MAILINFO, HandlePakcetMailInfo );

        EventManager.StartListening( this, PacketID.S2C_SHOP_BUYINFO_LIST, HandlePakcetShopBuyInfo );
        
        // Chat control packets use a separate channel. Both the room-create and room-invite
        // packets go to the same HandlePakcetFriendCreateRoomNtf handler.
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_PRIVATE_ROOM_CREATE, HandlePakcetFriendCreateRoomNtf);
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_PRIVATE_ROOM_INVIT, HandlePakcetFriendCreateRoomNtf);
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_PRIVATE_ROOM_ENTER, HandlePakcetFriendRoomEnterNtf);
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_PRIVATE_ROOM_LEAVE, HandlePakcetFriendRoomLeaveNtf);
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_PRIVATE_ROOM_LEAVE_OK, HandlePakcetFriendRoomLeave);

        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_SYSTEM_NOTICE, HandlePakcetSystemNotice);
        EventManager.ChatStartListening(this, ControlPakcetID.S2C_CHAT_INSTANT_NOTICE, HandlePakcetInstantNotice);

        // Battle-server control packets use a third channel. Version and login results come first,
        // followed by in-battle notifications.
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_VERSION_CHECK_OK, HandlePakcetVersionSuccess);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_VERSION_CHECK_FAIL, HandlePakcetVersionFail);

        EventManager.BattleStartListening(this, ControlPakcetID.S2C_LOGIN_OK, HandlePakcetLoginSuccess);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_LOGIN_FAIL, HandlePakcetLoginFail);
        // S2C_STAGE_CLEAR is routed to HandlePakcetStageFail.
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_STAGE_CLEAR, HandlePakcetStageFail);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_STAGE_RESOURCE_SYNC, HandlePakcetStageResource);

        EventManager.BattleStartListening(this, ControlPakcetID.S2C_SKILL_SELECT_FAIL, HandlerPacketSkillSelectFail);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_PCINFO_LEVEL_NTF, HanderPacketPcLevelNotiy);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_PCINFO_EXP_NTF, HandlerPacketPcInfo );

        EventManager.BattleStartListening(this, ControlPakcetID.S2C_GAME_WAVE_BEGIN, HandlerPacketChangeWaveBegin);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_PCINFO_CREATE_OK, HandlerPacketCreatePcSuccess);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_STAGEINFO_CLEAR_NTF, HandlerPacketStageClearUpdate);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_GAME_GM_CONTENTS_ACK, HandlerPacketGmMessage);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_SKILL_LEVELUP_OK, HandlerPakcetSkillLevelUP);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_PCBASE_HP_NTF, HandlerPacketHP);

        EventManager.BattleStartListening(this, ControlPakcetID.S2C_RESTORE_ADD_OK, HandlerPakcetFastPcRestore);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_BATTLE_QUEST_UPDATE_NTF, HandlerPakcetQuestUPdateNtf);
        
        EventManager.BattleStartListening( this, ControlPakcetID.S2C_GAME_BATTLE_END, HandlerPacketBattleLogOut );
        
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_GAME_ITEMTABLE_UPDATE_NTF, HandlerPacketItemUpdate);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_EXP_UPDATE_NTF, HandlerPakcetAccountExp);

        // The reconnect result and the two sync notifications below form the resync sequence
        // handled by HandlerPakcetReconnect and HandlerPakcetSyncEndNtf.
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_RECONNECT, HandlerPakcetReconnect);

        EventManager.BattleStartListening(this, ControlPakcetID.S2C_SYNC_ACTORINFO_NTF, HandlerPakcetActorInfoNtf);
        EventManager.BattleStartListening(this, ControlPakcetID.S2C_SYNC_END_NTF, HandlerPakcetSyncEndNtf );

        // GameManager is initialized before ProcessLogin, so it already exists if the GOOGLE
        // branch calls into GPGManager.
        GameManager.Instance.InitGameManager();
        ProcessLogin();
        // Reads "lastone_Lang" with "ko" as the fallback, then writes the result back. After the
        // first run the key always exists in PlayerPrefs.
        Localization.language = PlayerPrefs.GetString("lastone_Lang", "ko");
        PlayerPrefs.SetString("lastone_Lang", Localization.language);

        // Five fixed values fill _androidResource, using indices 0 through 4.
        _androidResource[0] = 90;
        _androidResource[1] = 30;
        _androidResource[2] = 30;
        _androidResource[3] = 30;
        _androidResource[4] = 90;

        // Each special value is ten times the regular one at the same index: 90 becomes 900 and 30
        // becomes 300.
        _SpecialandroidResource[0] = 900;
        _SpecialandroidResource[1] = 300;
        _SpecialandroidResource[2] = 300;
        _SpecialandroidResource[3] = 300;
        _SpecialandroidResource[4] = 900;

        // All three _equipResource slots start at GlobalDefines.Const.MIN_EQUIPMAKER.
        _equipResource[0] = GlobalDefines.Const.MIN_EQUIPMAKER;
        _equipResource[1] = GlobalDefines.Const.MIN_EQUIPMAKER;
        _equipResource[2] = GlobalDefines.Const.MIN_EQUIPMAKER;
    }

    #region DEBUG METHOD
    /// <summary>
    /// Sets a consumable's stack to the count the server reports and drops the item from the
    /// inventory once that count reaches zero.
    /// </summary>
    void HandlePakcetRemoveConsumableItem(WebResponseState obj)
    {
        W2C_REMOVE_CONSUMABLE_ITEM recv = obj as W2C_REMOVE_CONSUMABLE_ITEM;

        if (recv.result.ErrorCode == 0)
        {
            var cunsumItem = GetItem(recv.result.ItemSN);
            // The server count replaces the local value rather than being subtracted from it. For
            // example, a stack of 5 with a reported count of 3 becomes 3.
            cunsumItem.StackCount = recv.result.StackCount;

            // A count of 0 removes the item through RemoveItem, so empty stacks don't linger in
            // the inventory.
            if (cunsumItem.StackCount == 0)
            {
                RemoveItem(cunsumItem);
            }
        }
    }

    /// <summary>
    /// Copies the server's lock state onto the matching inventory item.
    /// </summary>
    void HandlePakcetItemLockChangeState(WebResponseState obj)
    {
        W2C_ITEMLOCK_CHANGE_STATE recv = obj as W2C_ITEMLOCK_CHANGE_STATE;

        if (recv.result.ErrorCode == 0)
        {
            var item = GetItem(recv.result.ItemSN);

            // If GetItem finds no item with that serial number, the lock update is ignored.
            if (null != item)
            {
                item.IsLock = recv.result.State;
            }
        }
    }

    /// <summary>
    /// Copies the server's lock state onto the player's PC, looked up by Pcid through
    /// GetMyPCClient.
    /// </summary>
    void HandlePakcetPcLockChangeState(WebResponseState obj)
    {
        W2C_PCLOCK_CHANGE_STATE recv = obj as W2C_PCLOCK_CHANGE_STATE;

        if (recv.result.ErrorCode == 0)
        {
            var unit = GetMyPCClient(recv.result.Pcid);

            unit.IsLock = recv.result.State;
        }        
    }

    //////////////////////////////////////////////////////////////////////////
    void HandlerPakcetSyncEndNtf(IPacketHandler obj)
    {        
        // This handler answers S2C_SYNC_END_NTF, which follows the C2S_SYNC_START sent from
        // HandlerPakcetReconnect. It first hides the wait indicator.
        SceneBase.Instance.ShowWaitMessage(false);

        C2S_SYNC_COMPLETE req = new C2S_SYNC_COMPLETE();
        // IsSkipNewturn is set to 1 only when GameManager allows scene activation. Otherwise the
        // request goes out as constructed.
        if (GameManager.Instance.AllowSceneActivation)
            req.IsSkipNewturn = 1;
        // The completion is sent on the battle connection before the stage loading state is
        // re-sent and SwapPacket is called.
        Network.Instance.SendBattle(C2S.C2S_SYNC_COMPLETE, req);        

        GameManager.Instance.ReSendStage_resource_loading_state();
        Network.Instance.SwapPacket();
    }

    void HandlerPakcetActorInfoNtf(IPacketHandler obj)
    {        
        S2C_SYNC_ACTORINFO_NTF actionInfo = obj as S2C_SYNC_ACTORINFO_NTF;
    }

    /// <summary>
    /// Decides what happens after a battle reconnect attempt, based on nErrCode.
    /// </summary>
    void HandlerPakcetReconnect(IPacketHandler obj)
    {
        S2C_RECONNECT actionInfo = obj as S2C_RECONNECT;

        // Error codes 960 and 959 end the session. A message dialog is shown, and its OK callback
        // tears down state and returns to the title scene. Any other code starts a resync instead.
        if ( actionInfo.nErrCode == 960 || actionInfo.nErrCode == 959 )
        {
            SceneBase.Instance.ShowMessage( "연결이 원활하지 않아 진행할 수 없습니다. 타이틀 화면으로 돌아갑니다", string.Empty, GlobalDefines.MessageType.OK , new MessageDialogCallBack(() => 
            {
                // Both DataManager's and GameManager's game objects are destroyed before
                // "Scene_Title" is loaded. GameOption.WaitingFast is set afterwards.
                Destroy(SingleTon<DataManager>.Instance.gameObject);
                Destroy( GameManager.Instance.gameObject );
                SceneManager.LoadScene( "Scene_Title" );
                GameOption.WaitingFast = true;
            }), null);


            // The wait indicator is hidden right after the dialog opens, before the user presses
            // OK.
            SceneBase.Instance.ShowWaitMessage( false );
        }
        else
        {
            // Asks the battle server to resync. The server's S2C_SYNC_END_NTF then arrives in
            // HandlerPakcetSyncEndNtf.
            C2S_SYNC_START  req = new C2S_SYNC_START();
            Network.Instance.SendBattle(C2S.C2S_SYNC_START, req);
        }
    }
    #endregion


    /// <summary>
    /// Restores the last auth type from PlayerPrefs and prepares auth_id, auth_email and auth_name
    /// for it.
    /// </summary>
    void ProcessLogin()
    {
        // If nothing has been stored, the value defaults to AUTH_TYPE.NONE.
        var temp = PlayerPrefs.GetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)GlobalDefines.AUTH_TYPE.NONE);
        // Any stored value of 5 or more falls back to NONE, so a saved 7 becomes NONE. Lower
        // values are cast to AUTH_TYPE unchanged.
        if (temp >= 5)
		{
            temp = (int)GlobalDefines.AUTH_TYPE.NONE;
		}

        mAuthType = (GlobalDefines.AUTH_TYPE)temp;
        // The email and name are cleared on every call, whatever the auth type.
        auth_email = string.Empty;
        auth_name = string.Empty;

        if (mAuthType == GlobalDefines.AUTH_TYPE.DEVICE)
        {
            // Reuses the saved device id if there is one, or falls back to
            // SystemInfo.deviceUniqueIdentifier. Both the type and the id are then written back,
            // so later runs find them stored.
            auth_id = PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_AUTH_DEVICE.ToString(), SystemInfo.deviceUniqueIdentifier);

            PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), temp);
            PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_AUTH_DEVICE.ToString(), auth_id);
        }
        else if (mAuthType == GlobalDefines.AUTH_TYPE.FACEBOOK)
        {
        }
        else if (mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
        {
            // For GOOGLE, login continues through GPGManager.Check. FACEBOOK sets nothing here.
            SingleTon<GPGManager>.Instance.Check();
        }
    }

    /// <summary>
    /// Signs out of the provider if needed and erases every stored auth key, leaving the account in
    /// the NONE state.
    /// </summary>
    public void InitAccount()
    {
        // Unlike ProcessLogin, a missing key defaults to DEVICE here. Only GOOGLE triggers a
        // provider sign-out; every other type falls through with no call.
        var authType = (GlobalDefines.AUTH_TYPE)PlayerPrefs.GetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)GlobalDefines.AUTH_TYPE.DEVICE);

        switch (authType)
        {
            case GlobalDefines.AUTH_TYPE.FACEBOOK:
                break;
            case GlobalDefines.AUTH_TYPE.GOOGLE:
                SingleTon<GPGManager>.Instance.SignOut();
                break;
            case GlobalDefines.AUTH_TYPE.NONE:
            default:
                break;
        }
        
        // The last-type, device-id and Google keys are all deleted, so no stored credential
        // survives the reset.
        PlayerPrefs.DeleteKey(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString());
        PlayerPrefs.DeleteKey(GlobalDefines.OPTION_TYPE.OPTION_AUTH_DEVICE.ToString());
        PlayerPrefs.DeleteKey(GlobalDefines.OPTION_TYPE.OPTION_AUTH_GOOGLE.ToString());

        auth_id = string.Empty;
        mAuthType = GlobalDefines.AUTH_TYPE.NONE;

        // NONE is written back after the delete. The next ProcessLogin therefore reads NONE and
        // fills no device id.
        PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (int)GlobalDefines.AUTH_TYPE.NONE);
    }

    //////////////////////////////////////////////////////////////////////////
    void HandlePakcetUsecoupon(WebResponseState obj)
    {
        // On success, a coupon's rewards go straight to UpdateGiveRewardInfo with false as the
        // second argument.
        W2C_USE_COUPON recv = obj as W2C_USE_COUPON;

        if (recv.result.ErrorCode == 0)
        {
            UpdateGiveRewardInfo(recv.result.RewardInfo, false);
        }
    }

    /// <summary>
    /// Records a purchase and applies its rewards. The purchase record is updated only when the
    /// server sends ShopAddInfo.
    /// </summary>
    void PacketHandlerShopBuyWon( WebResponseState obj )
    {
        W2C_SHOP_BUY_WON    recv = obj as W2C_SHOP_BUY_WON;

        if ( recv.result.ErrorCode == 0 )
        {
            if ( recv.result.ShopAddInfo != null )
            {
                // Purchase records are keyed by ShopKeyString. For a known key, only EndTime and
                // BuyCount are copied from the server onto buyInfo.
                if (_dicShopBuyInfo.ContainsKey(recv.result.ShopAddInfo.ShopKeyString))
                {
                    ShopBuyInfo buyInfo = _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString];

                    buyInfo.EndTime = recv.result.ShopAddInfo.EndTime;
                    buyInfo.BuyCount = recv.result.ShopAddInfo.BuyCount;
                }
                else
                {
                    // For a new key, the received ShopAddInfo object itself is stored as the
                    // record.
                    _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString] = recv.result.ShopAddInfo;
                }

                // A ShopItemType of 1 also broadcasts DutaionUiUpdate. Other types update the
                // record silently.
                if (recv.result.ShopAddInfo.ShopItemType == 1)
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.DutaionUiUpdate());
            }

            // Rewards are applied even when ShopAddInfo is null, as long as ErrorCode is 0.
            UpdateGiveRewardInfo( recv.result.RewardInfo, false );
        }
    }

    /// <summary>
    /// Follows the same record-then-reward steps as PacketHandlerShopBuyWon, for the
    /// W2C_SHOP_BUY_ONESTORE response.
    /// </summary>
    void PacketHandlerShopBuyOneStore(WebResponseState obj)
    {
        W2C_SHOP_BUY_ONESTORE recv = obj as W2C_SHOP_BUY_ONESTORE;

        if (recv.result.ErrorCode == 0)
        {
            // ShopAddInfo is checked for null before it is used as a dictionary key.
            if (recv.result.ShopAddInfo != null)
            {
                if (_dicShopBuyInfo.ContainsKey(recv.result.ShopAddInfo.ShopKeyString))
                {
                    ShopBuyInfo buyInfo = _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString];

                    buyInfo.EndTime = recv.result.ShopAddInfo.EndTime;
                    buyInfo.BuyCount = recv.result.ShopAddInfo.BuyCount;
                }
                else
                {
                    _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString] = recv.result.ShopAddInfo;
                }

                // The DutaionUiUpdate broadcast is sent only for ShopItemType 1, as in the WON
                // handler.
                if (recv.result.ShopAddInfo.ShopItemType == 1)
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.DutaionUiUpdate());
            }

            UpdateGiveRewardInfo(recv.result.RewardInfo, false);
        }
    }

    /// <summary>
    /// Records a cash purchase and then applies its rewards.
    /// </summary>
    void PacketHandlerShopBuyCash( WebResponseState obj )
    {
        W2C_SHOP_BUY_CASH   recv = obj as W2C_SHOP_BUY_CASH;

        if ( recv.result.ErrorCode == 0 )
        {
            // ShopAddInfo is read here without a null check, and no DutaionUiUpdate broadcast
            // follows the record update.
            if (_dicShopBuyInfo.ContainsKey(recv.result.ShopAddInfo.ShopKeyString))
            {
                ShopBuyInfo buyInfo = _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString];

                buyInfo.EndTime = recv.result.ShopAddInfo.EndTime;
                buyInfo.BuyCount = recv.result.ShopAddInfo.BuyCount;
            }
            else
            {
                _dicShopBuyInfo[recv.result.ShopAddInfo.ShopKeyString] = recv.result.ShopAddInfo;
            }

            // The rewards are applied through UpdateGiveRewardInfo with false as the second
            // argument, as in the other purchase handlers.
            UpdateGiveRewardInfo( recv.result.RewardInfo, false );
        }
    }
}
