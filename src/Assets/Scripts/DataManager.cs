/*
 * Keeps the client's copy of account data in one singleton and answers queries about it. Packet
 * handlers copy web responses into shared fields: the login reply stores AccessToken and WID, the
 * currency reply restarts a timed currency request that sends them, and the PC list reply fills
 * the character and core-link lists. Most other methods are read-only lookups over the squad list,
 * the character list, the restore-slot dictionary and the exploration list. OnDestroy clears and
 * nulls these collections, so nothing may query them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LO_ClientNetwork;
using UnityEngine;

public partial class DataManager : SingleTon<DataManager>
{
    #region Packet

    /// <summary>
    /// HandlePakcetCurrencyInfo schedules this method through Invoke by its string name, so
    /// renaming it silently stops the periodic refresh.
    /// </summary>
    public void InvokeCurrencyInfo()
    {
        LO_ClientNetwork.C2WPacket.Send_C2W_CURRENCY_INFO(AccessToken, WID);
    }

    /// <summary>
    /// Merges squads into _mySquadInfo by SquadIndex and never replaces an existing entry; with
    /// squad 1 already stored and a reply holding 1 and 2, only squad 2 is added.
    /// </summary>
    void HandlePakcetSquadList(LO_ClientNetwork.WebResponseState arg1)
    {
        var wResult = arg1 as W2C_SQUAD_LIST;
        if (wResult.result.ErrorCode == 0)
        {
            if (wResult.result.Result != null)
            {
                foreach (var squadInfo in wResult.result.Result)
                {
                    if (_mySquadInfo.Find(s => s.SquadIndex == squadInfo.SquadIndex) == null)
                    {
                        _mySquadInfo.Add(squadInfo);
                    }
                }
            }

            if (_mySquadInfo == null)
            {
                _mySquadInfo = new List<SquadInfo>();
            }
        }
    }
    
    /// <summary>
    /// A successful reply stores the ticket and cash values, passes metal, nutrient and power to
    /// UpdateResource, and re-arms the refresh timer.
    /// </summary>
    void HandlePakcetCurrencyInfo(LO_ClientNetwork.WebResponseState arg1)
    {
        var wResult = arg1 as W2C_CURRENCY_INFO;
        if (wResult.result.ErrorCode == 0)
        {
            var resultInfo = wResult.result;
            TrainingTicket = resultInfo.TrainingTicket;
            Cash = wResult.result.Cash;
            UpdateResource(resultInfo.Metal, resultInfo.Nutrient, resultInfo.Power);

            // Cancelling first keeps at most one refresh pending; each success restarts a
            // 300-second (five-minute) countdown, so handler and InvokeCurrencyInfo form a polling
            // loop.
            CancelInvoke("InvokeCurrencyInfo");
            Invoke("InvokeCurrencyInfo", 300f);
        }
    }

    /// <summary>
    /// Appends to _myAllCharacter, _FavorPCList and _coreLinkPcInfo without clearing them, so each
    /// reply adds to what earlier replies stored.
    /// </summary>
    void HandlePakcetPcList(LO_ClientNetwork.WebResponseState arg1)
    {
        var wResult = arg1 as W2C_PCLIST;

        if (wResult.result.ErrorCode == 0)
        {
            if (wResult.result.Result != null)
            {
                // The slot limit is only updated when the reply carries a result list.
                _invenPcMaxSlot = wResult.result.MaxHavePCSlot;
                if (wResult.result.FavorPCList != null)
                {
                    _FavorPCList.AddRange(wResult.result.FavorPCList);
                }

                foreach (var pcInfo in wResult.result.Result)
                {
                    var newClient = new ClientPcInfo(pcInfo);
                    _myAllCharacter.Add(newClient);
                    if (pcInfo.PCEquipSlotList != null)
                    {
                        foreach (var pcEquipslot in pcInfo.PCEquipSlotList)
                        {
                            // An equipment slot holding a PCITEM records a core link: the equipped
                            // item's serial as the core PC, the slot number, and the owning PC as
                            // target.
                            if (pcEquipslot.EquippedItemInfo.ItemType == (int) ITEM_TYPE.PCITEM)
                            {
                                // 추가시킬 코어장비 착용좌표
                                var corePcInfo = new CorePcInfo();
                                corePcInfo.CorePCID = pcEquipslot.EquippedItemInfo.ItemSN;
                                corePcInfo.TargetCoreSlotNo = pcEquipslot.SlotNo;
                                corePcInfo.TargetPCID = pcInfo.PCId;
                                _coreLinkPcInfo.Add(corePcInfo);
                            }
                        }
                    }
                }
            }

            // A reply with exactly 20 entries skips attribute recalculation; a null list or any
            // other count (for example 7) runs UpdateAttr on every character collected so far.
            if (wResult.result.Result == null || wResult.result.Result.Count != 20)
            {
                foreach (var target in _myAllCharacter)
                {
                    target.UpdateAttr();
                }
            }
        }
    }
    
    /// <summary>
    /// No error code is checked here; the front token and waiting-queue position and count are
    /// copied as received.
    /// </summary>
    void HandlePakcetServerList(LO_ClientNetwork.WebResponseState obj)
    {
        var wResult = obj as W2C_GET_SERVER_LIST;
        FrontAccessToken = wResult.result.FrontAccessToken;
        WaitingIndex = wResult.result.WaitingIndex;
        WaitingPersonCount = wResult.result.WaitingPeopleCount;
    }

    void HandlePakcetLogin(LO_ClientNetwork.WebResponseState arg1)
    {
        var wResult = arg1 as W2C_LOGIN;

        var result = wResult.result;
        if (result.ErrorCode == (int) ERROR_CODE.SUCCESS)
        {
            _userInfo = result.Result;
            AccessToken = _userInfo.AccessToken;
            WID = _userInfo.WID;
            // The server time is stored together with the local UTC moment the reply was handled.
            mDBTime = result.ServerTime;
            mStartDateTime = DateTime.UtcNow;
            ChatServerIP = result.ChatServerIP;
            // Resetting the port to 0 means a port string that fails to parse leaves 0, which
            // blocks the chat connection below.
            ChatServerPort = 0;
            int nChatServerPort = 0;
            if (int.TryParse(result.ChatServerPort, out nChatServerPort))
            {
                ChatServerPort = nChatServerPort;
            }

            IsMasterPCGiveToFavorPoint = result.IsMasterPCGiveToFavorPoint;
            TutorialManager.Instance.TutorialSqIndex = result.TutorialSqIndex;
            // The chat server is contacted only with a non-empty IP and a nonzero port; once
            // connected, the callback sends a chat login carrying this account's WID.
            if (string.IsNullOrEmpty(ChatServerIP) == false && ChatServerPort != 0)
            {
				Network.Instance.OnConnectedToChatServer(DataManager.Instance.ChatServerIP, DataManager.Instance.ChatServerPort,
				() => {
					C2CH_LOGIN req = new C2CH_LOGIN();
					req.Wid = DataManager.Instance.WID;
					Network.Instance.SendChat(C2CH.C2CH_LOGIN, req);
				});
			}
			
        }
    }

    /// <summary>
    /// 스킬 설정에 실패했으니 다시 세팅해 달라는 패킷
    /// </summary>
    /// <param name="obj"></param>
    private void HandlerPacketSkillSelectFail(LO_ClientNetwork.IPacketHandler obj) {
        var wResult = obj as S2C_SKILL_SELECT_FAIL;

        if (wResult.TargetPCID != 0)
        {
        }

    }

        #endregion Packet
        /// <summary>
        /// Stops event listening, then empties and nulls each cached collection; any query made
        /// after this point finds null fields.
        /// </summary>
        public override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);

        _listGameNotice.Clear();
        _listGameNotice = null;
        _mySquadInfo.Clear();
        _mySquadInfo = null;
        _myAllCharacter.Clear();
        _myAllCharacter = null;
        _CurrencyInfo = null;
        _StageClearInfo.Clear();
        _StageClearInfo = null;
        _dicStagePcStoryUnlock.Clear();
        _dicStagePcStoryUnlock = null;
        _FreeSetList.Clear();
        _FreeSetList = null;
        _exPlorationInfo.Clear();
        _exPlorationInfo = null;
        _invenMaxSlotInfo.Clear();
        _invenMaxSlotInfo = null;
        _invenItemInfo.Clear();
        _invenItemInfo = null;
        _coreLinkPcInfo.Clear();
        _coreLinkPcInfo = null;
        _equipMakingIngInfoList.Clear();
        _equipMakingIngInfoList = null;
        // This list is the only one cleared behind a null check; every other list here is cleared
        // directly, so each must still exist when the object is destroyed.
        if (_pcMakingIngInfoList != null)
        {
            _pcMakingIngInfoList.Clear();
        }

        _pcMakingIngInfoList = null;
        _friendList.Clear();
        _friendList = null;
        _friendRecvList.Clear();
        _friendRecvList = null;
        _dicPcResotreSlotInfo.Clear();
        _dicPcResotreSlotInfo = null;
        _dicStoryIng.Clear();
        _dicStoryIng = null;
        _listStoryIng.Clear();
        _listStoryIng = null;
        _listStoryRead.Clear();
        _listStoryRead = null;
        _listSuccessStoryIdx.Clear();
        _listSuccessStoryIdx = null;
        _listStoryGetList.Clear();
        _listStoryGetList = null;
        _dicStroyIngPcInfo.Clear();
        _dicStroyIngPcInfo = null;
        _chaptherKey.Clear();
        _chaptherKey = null;
        _listSkillLevelUP.Clear();
        _listSkillLevelUP = null;
        _listCollectionHero.Clear();
        _listCollectionHero = null;
        _SqIdxList.Clear();
        _SqIdxList = null;
        _listMailInfo.Clear();
        _listMailInfo = null;
        _dicChatRoom.Clear();
        _dicChatRoom = null;
        _dicQuestInfo.Clear();
        _dicQuestInfo = null;
        _listResearchList.Clear();
        _listResearchList = null;
        _listShopData.Clear();
        _listShopData = null;

        _TableManager = null;

        // The table references held by _TableLastOne are cleared before _TableLastOne itself is
        // nulled at the end, after which they could no longer be reached.
        _TableLastOne._TableManager = null;

        _Table_BuffEffect_Client = null;

        _TableLastOne._Table_BuffEffect_Client = null;

        _TableLastOne._Table_PCStory_Client = null;
        _TableLastOne = null;
    }

    /// <summary>
    /// Returns the first squad in list order; on an empty list the indexer throws.
    /// </summary>
    public SquadInfo GetMySquadInfo()
    {
        return _mySquadInfo[0];
    }

    public List<SquadInfo> GetAllSquadInfo()
    {
        return _mySquadInfo;
    }

    public SquadInfo GetCurrentSquad()
    {
        // Matches GameManager's CurrentSquadIndex; returns null when no stored squad has that
        // index.
        return _mySquadInfo.Find(s => s.SquadIndex == SingleTon<GameManager>.Instance.CurrentSquadIndex);
    }

    public SquadInfo GetSquad(byte squadIndex)
    {
        return _mySquadInfo.Find(s => s.SquadIndex == squadIndex);
    }

    /// <summary>
    /// Returns the first squad with any slot holding this PC, or null.
    /// </summary>
    public SquadInfo GetSquad(ulong pcid)
    {
        return _mySquadInfo.Find(s => s.SquadSlotList.Find(p => p.PCId == pcid) != null);
    }

    public List<SquadSlotInfo> GetPcIdSquadSlotInfo(ulong pcid)
    {
        // Yields one slot per squad that contains the PC, so a PC placed in two squads gives two
        // entries.
        return _mySquadInfo.Where(s => s.SquadSlotList.Find(p => p.PCId == pcid) != null).Select(p => p.SquadSlotList.Find(sq => sq.PCId == pcid)).ToList();
    }

    public ClientPcInfo GetSquadLeader(byte squadIndex)
    {
        var squad = SingleTon<DataManager>.Instance.GetSquad(squadIndex);
        if (squad != null)
        {
            // Only reached for an existing squad; an unknown index returns null instead.
            return Common.GetLeaderPcInfo(squad);
        }

        return null;
    }

    public string GetSquadLeaderSpriteName(byte squadIndex)
    {
        var squad = SingleTon<DataManager>.Instance.GetSquad(squadIndex);
        var leader = Common.GetLeaderPcInfo(squad);
        return leader.CurrentSkin.PCInvenIconID;
    }

    public string GetSquadLeaderSpriteNameTbar(byte squadIndex)
    {
        var squad = SingleTon<DataManager>.Instance.GetSquad(squadIndex);
        // Treats the first slot with a nonzero PCId as the leader and returns that character's
        // T-bar icon id.
        var squadLeader = squad.SquadSlotList.Find(sq => sq.PCId != 0);
        var target = SingleTon<DataManager>.Instance.GetMyPCClient(squadLeader.PCId);
        return target.CurrentSkin.PCTbarIconID;
    }

    #region Skill

    public bool IsSkillLevelUP(SkillInfo skillInfo)
    {
        // A skill counts as having a pending level-up when any entry shares its SkillKeyString;
        // RemoveSkillLevelUP drops every such entry.
        return _listSkillLevelUP.FindLast(s => s.SkillKeyString == skillInfo.SkillKeyString) != null;
    }

    public void RemoveSkillLevelUP(SkillInfo skillInfo)
    {
        _listSkillLevelUP.RemoveAll(s => s.SkillKeyString == skillInfo.SkillKeyString);
    }

    #endregion

    /// <summary>
    /// Returns the index of the first squad containing the PC, or -1 when it is in none; the
    /// filters below compare against -1 to mean "not in a squad".
    /// </summary>
    public int GetSquadNumber(ulong pcIndex)
    {

        foreach (var squadInfo in _mySquadInfo)
        {
            if (squadInfo.SquadSlotList.Find(s => s.PCId == pcIndex) != null)
            {
                return squadInfo.SquadIndex;
            }
        }
        return -1;
    }

    public byte GetSquadSlotNumber(ulong pcIndex)
    {

        foreach (var squadInfo in _mySquadInfo)
        {
            // FindIndex gives -1 for no match, which the byte cast turns into 255, so 255 is the
            // "not here" marker; a found slot returns its index.
            var targetIndex = (byte) squadInfo.SquadSlotList.FindIndex(s => s.PCId == pcIndex);
            if (targetIndex != 255)
            {
                return targetIndex;
            }
        }
        // 0 is returned both when no squad holds the PC and when it sits in slot 0.
        return 0;
    }

    public bool IsCurrentSquadPc(ulong pcIndex)
    {

        // Expects the current squad to exist; the slot list is read without a null check.
        var tagetSquad = _mySquadInfo.Find(s => s.SquadIndex == SingleTon<GameManager>.Instance.CurrentSquadIndex);
        if (tagetSquad.SquadSlotList.Find(s => s.PCId == pcIndex) != null)
        {
            return true;
        }

        return false;
    }

    public bool IsSquadContainPc(ulong pcIndex)
    {
        var nCount = _mySquadInfo.Count;
        for (var i = 0; i < nCount; i++)
        {
            var squadInfo = _mySquadInfo[i];
            if (squadInfo.SquadSlotList.Find(s => s.PCId == pcIndex) != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when the PC belongs to the master squad and that squad has at most one nonzero
    /// slot; with PCs in slots 0 and 2 the count is 2 and the result is false.
    /// </summary>
    public bool IsMasterSquadOnlyOneMember(ulong pcid)
    {
        if (SingleTon<DataManager>.Instance.GetSquadNumber(pcid) != _userInfo.MasterSquadIndex)
        {
            return false;
        }

        int nCount = 0;
        foreach (var slot in SingleTon<DataManager>.Instance.GetSquad((byte) _userInfo.MasterSquadIndex).SquadSlotList)
        {
            if (slot.PCId > 0)
            {
                nCount++;
            }
        }

        if (nCount > 1)
        {
            return false;
        }

        return true;
    }

    public ClientPcInfo GetMyPCClient(ulong PCID)
    {
        return _myAllCharacter.Find(c => c.PCId == PCID);
    }

    public ClientPcInfo GetMyPCClient(string index)
    {
        return _myAllCharacter.Find(c => string.Equals(c.Index, index) == true);
    }

    public List<ClientPcInfo> GetMyPCClientIndexAll(string index)
    {
        return _myAllCharacter.FindAll(c => string.Equals(c.Index, index) == true);
    }

    /// <summary>
    /// Returns the first character with this index whose level is at least the given value.
    /// </summary>
    public ClientPcInfo GetMyPCClient(string index, int level)
    {
        return _myAllCharacter.Find(c => (string.Equals(c.Index, index) && c.Level >= level));
    }

    /// <summary>
    /// 21부대, 시나리오돌을 제외한 모든 pc 받아오기
    /// </summary>
    /// <returns></returns>
    public List<ClientPcInfo> GetAllNot21Pc()
    {
        // Looks up each character's table row and keeps those whose Is21Squad flag is 0.
        return _myAllCharacter.Where(c => SingleTon<DataManager>.Instance.GetTablePC(c.Index).Is21Squad == 0 ).ToList();
    }

    public void RemovePC(ulong pcid)
    {
        _myAllCharacter.RemoveAll(p => p.PCId == pcid);
    }

    public List<ClientPcInfo> GetAllNot21PcNotSquad()
    {
        // Same table filter, also keeping only characters that GetSquadNumber reports in no squad.
        return _myAllCharacter.Where(c => SingleTon<DataManager>.Instance.GetTablePC(c.Index).Is21Squad == 0 && GetSquadNumber(c.PCId) == -1).ToList();
    }

    public List<ClientPcInfo> GetAllPc()
    {
        return _myAllCharacter;
    }

    public List<ClientPcInfo> GetAllPcNotCore()
    {
        return _myAllCharacter.FindAll(c => GetCorePc(c.PCId) == null );
    }

    public List<ClientPcInfo> GetAllPcNotExplorationContain21SquadNotCore()
    {
        // Keeps a character that is either not exploring or belongs to the 21 squad, and that also
        // has Enchant_Exclusive 0 and is not itself a core.
        return _myAllCharacter.FindAll(c => ((!IsExploration(c.PCId)) || Common.Is21Squad(c)) && c.PCTable.Enchant_Exclusive == 0 && GetCorePc(c.PCId) == null);
    }
    
    public List<ClientPcInfo> GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCoreNot21SquadNotHaveCore()
    {
        // Every condition must hold: unlocked, not restoring, not exploring, in no squad, not the
        // master PC, not a core, not in the 21 squad, and holding no core.
        return _myAllCharacter.FindAll(c => c.IsLock == 0 
                                            && !IsRecoveryIng(c.PCId) 
                                            && !IsExploration(c.PCId)  
                                            && GetSquadNumber(c.PCId) == -1 
                                            && c.PCId != _userInfo.MasterPCID
                                            && GetCorePc(c.PCId) == null 
                                            && !Common.Is21Squad(c) 
                                            && GetCorePcHave(c.PCId) == null);

    }  
    public List<ClientPcInfo> GetAllPcNotExplorationNotRecoveryNotSquadNotCoreNot21SquadNotHaveCore()
    {
        // Same as the previous filter except that lock state and the master PC are not checked and
        // Enchant_Exclusive must be 0.
        return _myAllCharacter.FindAll(c => !IsRecoveryIng(c.PCId) 
                                            && !IsExploration(c.PCId) 
                                            && GetSquadNumber(c.PCId) == -1 
                                            && c.PCTable.Enchant_Exclusive == 0 
                                            && GetCorePc(c.PCId) == null 
                                            && !Common.Is21Squad(c) 
                                            && GetCorePcHave(c.PCId) == null);

    }

    public List<ClientPcInfo> GetAllPcWithoutOverLap()
    {
        // Groups by Index and keeps the first character of each group, so duplicates collapse to
        // the earliest one in list order.
        return _myAllCharacter.GroupBy(x => x.Index).Select(e => e.First()).ToList();
    }
    
    public List<ClientPcInfo> GetAllPcWithoutOverLapCharCollection()
    {
        // After removing duplicates, keeps only indexes that have a character-collection table
        // row.
        return _myAllCharacter.GroupBy(x => x.Index).Select(e => e.First()).Where(w => GetTableCharCollection(w.Index) != null).ToList();
    }
    public List<string> GetCollectionHero()
    {
        return _listCollectionHero;
    }

    public bool IsNewCollectionHero(string index)
    {
        return _listNewCollectionHero.Contains(index);
    }

    public List<ClientPcInfo> GetAllClientPc()
    {
        return _myAllCharacter;
    }

    public List<ClientPcInfo> GetPCNeedRecovery()
    {
        // A character needs recovery when it is destroyed, is not a core, and occupies no restore
        // slot.
        return _myAllCharacter.FindAll(c => c.Destroyed == 1 && SingleTon<DataManager>.Instance.GetCorePc(c.PCId) == null && _dicPcResotreSlotInfo.Where(p => p.Value.PCID == c.PCId).ToList().Count == 0);
    }
    
    public int GetPcRestoreLockSlotCount()
    {
        // Counts restore slots whose SlotState is 0.
        return _dicPcResotreSlotInfo.Where(p => p.Value.SlotState == 0).ToList().Count();
    }

    public bool IsNeedRecovery(ulong pcid)
    {
        var info = GetMyPCClient(pcid);
        if (info == null)
        {
            return false;
        }

        // Returns false for an unknown PC; otherwise true while HP is below MaxHP.
        return info.HP < info.MaxHP;
    }

    public List<PCRestoreSlotInfo> GetRecoveryFinish()
    {
        // Returns occupied restore slots whose ExpireDate has reached the DB timestamp.
        return _dicPcResotreSlotInfo.Where(p => p.Value.PCID > 0 && p.Value.ExpireDate <= SingleTon<DataManager>.Instance.GetDBTimestamp()).Select(p => p.Value).ToList();
    }

    public PCRestoreSlotInfo GetRecoveryEmptySlot()
    {
        foreach (var pcRestore in _dicPcResotreSlotInfo)
        {
            // The first unlocked slot with no PC wins, in dictionary enumeration order; null when
            // every slot is locked or taken.
            if (pcRestore.Value.SlotState == (byte) RESTORE_STATE.UNLOCK && pcRestore.Value.PCID == 0)
            {
                return pcRestore.Value;
            }
        }

        return null;
    }

    public PCRestoreSlotInfo GetRecoverySlotInfo(ulong pcid)
    {
        foreach (var pcRestore in _dicPcResotreSlotInfo)
        {
            if (pcRestore.Value.SlotState == (byte) RESTORE_STATE.UNLOCK && pcRestore.Value.PCID == pcid)
            {
                return pcRestore.Value;
            }
        }

        return null;
    }

    public bool IsRecoveryIng(ulong pcid)
    {
        // Checks every restore slot regardless of its state.
        return _dicPcResotreSlotInfo.Where(p => p.Value.PCID == pcid).ToList().Count > 0;
    }

    public bool IsInabilitytoAct(SquadInfo squad)
    {
        for (var i = 0; i < squad.SquadSlotList.Count; i++)
        {
            var target = squad.SquadSlotList[i];
            if (target.PCId > 0)
            {
                var pc = GetMyPCClient(target.PCId);
                // Every nonzero slot is expected to name an owned character; a single member at 0
                // HP makes the whole squad unable to act.
                if (pc.HP == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsRecoveryIng(SquadInfo squad)
    {
        for (var i = 0; i < squad.SquadSlotList.Count; i++)
        {
            var target = squad.SquadSlotList[i];
            if (target.PCId > 0)
            {
                // The squad counts as restoring as soon as one member occupies any restore slot.
                var result = _dicPcResotreSlotInfo.Where(p => p.Value.PCID == target.PCId).ToList().Count > 0;
                if (result)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public List<ulong> GetFavorPCList()
    {
        return _FavorPCList;
    }

    /// <summary>
    /// Clears the PC's slot by PCId match and also clears LeaderPCID if that PC was the leader; an
    /// unknown squad index changes nothing.
    /// </summary>
    public void RemoveSquadMember(ulong pcid, byte SquadIndex, byte SlotNo)
    {

        var currentSquad = _mySquadInfo.Find(s => s.SquadIndex == SquadIndex);
        if (currentSquad != null)
        {
            var slot = currentSquad.SquadSlotList.Find(p => p.PCId == pcid);
            if (slot != null)
            {
                slot.PCId = 0;
            }

            if (currentSquad.LeaderPCID == pcid)
            {
                currentSquad.LeaderPCID = 0;
            }
        }
    }

    public string GetUserNickName()
    {
        return _userInfo.NickName;
    }

    public int GetUserLevel()
    {
        return _userInfo.AccountLevel;
    }

    public List<ExplorationInfo> GetExplorationInfo()
    {
        return _exPlorationInfo;
    }

    public ExplorationInfo GetExplorationInfo(string stageIndex)
    {
        return _exPlorationInfo.Find(p => p.StageKeyString.Equals(stageIndex));
    }

    public List<ExplorationInfo> GetExplorationFinish()
    {
        // Status 1 marks explorations the server reports as finished.
        return _exPlorationInfo.FindAll(p => p.Status == 1);
    }
    
    public List<ExplorationInfo> GetExplorationFinishClientCheck()
    {
        // Finds explorations still at status 0 whose end time has passed by the DB timestamp, so
        // the client can detect completion before the server reports it.
        return _exPlorationInfo.FindAll(p => p.Status == 0 && p.EndTime <= SingleTon<DataManager>.Instance.GetDBTimestamp());
    }
}
