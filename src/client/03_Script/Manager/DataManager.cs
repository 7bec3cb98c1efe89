/*
 * Query helpers and one reward handler for the DataManager singleton, all working on cached
 * client-side state: inventory items and slot limits, making-facility slots, character stories,
 * quests, friends and chat rooms. Most getters read or filter the shared lists in place, and
 * several hand back the live list or dictionary, so callers that change the result change the
 * cache. Some getters create a missing list first; others expect the server data to be loaded
 * already. UpdateGiveRewardInfo applies a server reward packet to this state. It overwrites
 * currencies, adds characters and updates skills and slots, then shows popups, broadcasts events
 * and sends follow-up requests.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using System.Xml.XPath;
using LO_ClientNetwork;

public partial class DataManager : SingleTon<DataManager>
{
    #region Exploration
    public bool IsExploration(ulong pcid)
    {
        // True when any exploration entry's squad has a slot holding this PC id. The squad index
        // is cast to byte before GetSquad is called.
        return _exPlorationInfo.Find(p => GetSquad((byte)p.SquadIndex).SquadSlotList.Find(s => s.PCId == pcid) != null) != null;
    }

    public bool IsExplorationSquad(uint squadIndex)
    {
        return _exPlorationInfo.Find(p => p.SquadIndex == squadIndex) != null;
    }

    #endregion Exploration

    #region Inventory
    /// <summary>
    /// 모든장비아이템리스트
    /// 보유중인 모든 아이템정보
    /// </summary>
    public List<ClientItemInfo> GetAllItem()
    {
        // Creates the list on first use so callers never get null. The field itself is returned,
        // not a copy, so adding to or removing from the result changes the inventory cache.
        if (_invenItemInfo == null)
        {
            _invenItemInfo = new List<ClientItemInfo>();
        }
        return _invenItemInfo;
    }

    public List<ClientItemInfo> GetAllEquipItem()
    {
        if (_invenItemInfo == null)
        {
            _invenItemInfo = new List<ClientItemInfo>();
        }
        // FindAll builds a new list, so changes to the result do not touch the cache; only entries
        // in the equipment category are kept.
        return _invenItemInfo.FindAll(p => p.InvenCategory == (byte)GlobalDefines.INVENTYPE.INVEN_EQUIP);
    }

    /// <summary>
    /// 출격중이 아닌 모든 장비아이템 리스트
    /// </summary>
    public List<ClientItemInfo> GetAllItemWithOutAction()
    {
        if (_invenItemInfo == null)
        {
            _invenItemInfo = new List<ClientItemInfo>();
        }
        // Keeps equipment that no character has equipped (EquippedPCID zero or less) and that is
        // not locked (IsLock == 0).
        return _invenItemInfo.FindAll(i => i.InvenCategory == (byte)GlobalDefines.INVENTYPE.INVEN_EQUIP && i.EquippedPCID <= 0 && i.IsLock == 0);
    }

    public ClientItemInfo GetItem(ulong ItemSN)
    {
        // Unlike GetAllItem, this does not create the list, so it expects the inventory to be
        // loaded already.
        return _invenItemInfo.Find(i => i.ItemSN == ItemSN);
    }

    /// <summary>
    /// 테이블 key값으로 아이템 데이터 리턴
    /// </summary>
    public ClientItemInfo GetItem(string itemKeyString)
    {
        // Returns only the first entry with this table key; when several stacks share a key, the
        // others are not reached.
        return _invenItemInfo.Find(i => i.ItemKeyString == itemKeyString);
    }

    public void RemoveItem(List<ulong> remove)
    {
        // Every cached item whose serial appears in the remove list is dropped. Serials in the
        // list that no item has are ignored.
        _invenItemInfo.RemoveAll(i => remove.Contains(i.ItemSN) == true);
    }

    public void RemoveItem(ClientItemInfo item)
    {
        // Removes the first entry equal to item and ignores whether anything was removed.
        _invenItemInfo.Remove(item);
    }

    public ItemInfo GetItemConsumable(ITEM_SUB_TYPE subType)
    {
        // First item whose consumable table row has this sub type; FindItem returns the item
        // itself on a match and null otherwise.
        return _invenItemInfo.Find(c => FindItem(c, subType) != null);
    }

    public List<ClientItemInfo> GetItemConsumableGift()
    {
        // The && short-circuits, so the consumable table is only consulted for items whose
        // ItemType is CONSUMABLE.
        return _invenItemInfo.FindAll(c => c.ItemType == (byte)ITEM_TYPE.CONSUMABLE
            && GetTableItemConsumable(c.ItemKeyString).IsGiftItem == 1);
    }

    public List<ClientItemInfo> GetItemConsumableNotGift()
    {
        // Complement of the gift list by IsGiftItem == 0. A consumable whose flag is neither 0 nor
        // 1 appears in neither list.
        return _invenItemInfo.FindAll(c => c.ItemType == (byte)ITEM_TYPE.CONSUMABLE
            && GetTableItemConsumable(c.ItemKeyString).IsGiftItem == 0);
    }

    public int GetItemConsumableStackCount(ITEM_SUB_TYPE subType)
    {
        int result = 0;
        // Adds StackCount over every stack of the sub type, e.g. two stacks of 5 and 3 give 8.
        var aa = _invenItemInfo.FindAll(c => FindItem(c, subType) != null);
        if (aa != null && aa.Count > 0)
        {
            foreach (var item in aa)
            {
                result += item.StackCount;
            }
        }
        return result;
    }

    public int GetItemConsumableStackCount(string key)
    {
        int result = 0;
        // Same summing as above, but matched by table key; an unknown key gives 0.
        var aa = _invenItemInfo.FindAll(c => string.Equals(key, c.ItemKeyString) == true);
        if (aa != null && aa.Count > 0)
        {
            foreach (var item in aa)
            {
                result += item.StackCount;
            }
        }
        return result;
    }

    public int GetItemEquipStackCount()
    {
        // Counts entries, not StackCount: each item with ItemType up to SUBEQ counts once,
        // whatever its stack size.
        return _invenItemInfo.FindAll(c => c.ItemType <= (byte)ITEM_TYPE.SUBEQ).Count;
    }

    public int GetItemEtcStackCount()
    {
        // Complement of the equipment count by ItemType: together the two counts cover every
        // cached item.
        return _invenItemInfo.FindAll(c => c.ItemType > (byte)ITEM_TYPE.SUBEQ).Count;
    }

    public bool IsMaxItemEquipInven()
    {
        // Full means count >= limit, e.g. 100 items with a limit of 100 returns true. With no slot
        // info for the category the limit is 0, so any count reads as full.
        var curCount = SingleTon<DataManager>.Instance.GetItemEquipStackCount();
        var maxCount = SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_EQUIP);
        if(curCount >= maxCount)
        {
            // 장비인벤 초과!
            return true;
        }
        return false;
    }

    public bool IsMaxPcInven()
    {
        // Same full test for characters; the PC limit can come from the separate _invenPcMaxSlot
        // fallback in GetInvenMaxCount.
        var curCount = SingleTon<DataManager>.Instance.GetAllPc().Count;
        var maxCount = SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_PC);
        if (curCount >= maxCount)
        {
            return true;
        }
        return false;
    }

    public bool IsMaxEtcItemInven()
    {
        // Same test against the etc limit, using the entry count of items above SUBEQ.
        var curCount = SingleTon<DataManager>.Instance.GetItemEtcStackCount();
        var maxCount = SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_ETC);
        if (curCount >= maxCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the given item when its consumable table row's ItemSubType equals subType, and null
    /// when the row is missing or the type differs.
    /// </summary>
    private ItemInfo FindItem(ItemInfo item, ITEM_SUB_TYPE subType)
    {
        var Item = GetTableItemConsumable(item.ItemKeyString);
        if (Item != null)
        {
            if (Item.ItemSubType == (int)subType)
            {
                return item;
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    public ClientItemInfo GetEquipItem(ulong ItemSN)
    {
        // Only matches when the item is equipped (EquippedPCID nonzero); an unequipped item with
        // this serial gives null.
        return _invenItemInfo.Find(i => i.ItemSN == ItemSN && i.EquippedPCID != 0);
    }

    public int GetInvenMaxCount(GlobalDefines.INVENTYPE invenType)
    {
        // Slot info found by category wins. The PC inventory then falls back to _invenPcMaxSlot,
        // which UpdateGiveRewardInfo sets from extend type 0, and any other missing category gives
        // 0.
        var InvenMaxSlotInfo = _invenMaxSlotInfo.Find(i => i.InvenCategory == (byte)invenType);

        if (InvenMaxSlotInfo != null)
        {
            return InvenMaxSlotInfo.Count;
        }
        else if (invenType == GlobalDefines.INVENTYPE.INVEN_PC)
        {
            return (int)_invenPcMaxSlot;
        }
        else
        {
            return 0;
        }
    }
    #endregion Inventory

    #region corePal
    public CorePcInfo GetCorePc(ulong corePCid)
    {
        // Looks up by the core link's own id; GetCorePcHave matches the target PC id instead.
        return _coreLinkPcInfo.Find(p => p.CorePCID == corePCid);
    }

    public CorePcInfo GetCorePcHave(ulong corePCid)
    {
        return _coreLinkPcInfo.Find(p => p.TargetPCID == corePCid);
    }
    #endregion corePal

    #region 제작시설
    public List<EquipMakingIngInfo> GetEquipMakerIngInfo()
    {
        // Returns the live list and does not create it, unlike the slot overload below.
        return _equipMakingIngInfoList;
    }
    public int GetEquipMakerLockSlotCount()
    {
        // Number of equipment slots whose status is LOCA_MAKING.
        return _equipMakingIngInfoList.FindAll(p => p.Status == (byte)GlobalDefines.eMakingStatus.LOCA_MAKING).Count;
    }
    public EquipMakingIngInfo GetEquipMakerIngInfo(byte slot)
    {
        if (_equipMakingIngInfoList == null)
        {
            _equipMakingIngInfoList = new List<EquipMakingIngInfo>();
        }

        // First slot with this number, or null when none; the list is created first if missing.
        return _equipMakingIngInfoList.Find(i => i.SlotNo == slot);
    }

    public List<PCMakingIngInfo> GetPCMakerIngInfo()
    {
        return _pcMakingIngInfoList;
    }

    public PCMakingIngInfo GetPCMakerEmptyInfo()
    {
        // First PC making slot in READY_MAKING status, or null when all are busy or locked.
        return _pcMakingIngInfoList.Find(p => p.Status == (byte)GlobalDefines.eMakingStatus.READY_MAKING);
    }

    public int GetPCMakerLockSlotCount()
    {
        return _pcMakingIngInfoList.FindAll(p => p.Status == (byte)GlobalDefines.eMakingStatus.LOCA_MAKING).Count;
    }

    public PCMakingIngInfo GetPCMakerIngInfo(byte slot)
    {
        if (_pcMakingIngInfoList == null)
        {
            _pcMakingIngInfoList = new List<PCMakingIngInfo>();
        }

        return _pcMakingIngInfoList.Find(i => i.SlotNo == slot);
    }

    public bool IsCheckPcMakerComplelte()
    {
        // True as soon as any PC making slot reports FINISH_MAKING.
        return _pcMakingIngInfoList.Find(i => i.Status == (byte)GlobalDefines.eMakingStatus.FINISH_MAKING) != null;
    }

    public bool IsCheckEquipMakerComplelte()
    {
        return _equipMakingIngInfoList.Find(i => i.Status == (byte)GlobalDefines.eMakingStatus.FINISH_MAKING) != null;
    }
    #endregion 제작시설

    #region 요원회복센터
    public Dictionary<byte, PCRestoreSlotInfo> GEtPCRetoreSlotInfo()
    {
        // Returns the live restore-slot dictionary keyed by byte slot.
        return _dicPcResotreSlotInfo;
    }
    #endregion 요원회복센터]

    #region 이벤트 스토리

    internal Dictionary<string, List<Table_PCStory>> GetPcStoryDic()
    {
        return _dicStroyIngPcInfo;
    }

    internal ClientPcInfo GetPcStoryBestFavor(string key)
    {
        // Among all owned copies of this character, returns the one with the most favor.
        // OrderByDescending is stable, so on a tie the earliest copy in _myAllCharacter wins.
        // First() throws if none is owned, so the caller must own at least one.
        var myPCList = _myAllCharacter.FindAll(m => m.Index == key);
        var bestPC = myPCList.OrderByDescending(m => m.FavorPoint).First();
        return bestPC;
    }

    internal List<ClientPcInfo> GetPcWithOutPcStory()
    {
        List<ClientPcInfo> resultPcList = new List<ClientPcInfo>();

        // Keeps one character per PCTable.Key and skips keys that already have a story in
        // progress; among duplicate copies, the first in the list is kept.
        for (int i = 0; i < _myAllCharacter.Count; i++)
        {
            if (_dicStroyIngPcInfo.ContainsKey(_myAllCharacter[i].PCTable.Key) == false)
            {
                if (resultPcList.Find(p => p.PCTable.Key == _myAllCharacter[i].PCTable.Key) == null)
                {
                    resultPcList.Add(_myAllCharacter[i]);
                }
            }
        }
        return resultPcList;
    }

    public List<SquadInfo> GetSquadInfo(params int[] squadIndex)
    {
        List<SquadInfo> squadinfo = new List<SquadInfo>();

        for (int i = 0; i < squadIndex.Length; i++)
        {
            // Indices past the end are skipped silently, e.g. with 3 squads the arguments (0, 5,
            // 2) return squads 0 and 2.
            if (_mySquadInfo.Count > squadIndex[i])
            {
                squadinfo.Add(_mySquadInfo[squadIndex[i]]);
            }
        }

        return squadinfo;
    }

    internal List<ClientPcInfo> GetPcWithOutPcStoryInSquad()
    {
        List<ClientPcInfo> resultPcList = new List<ClientPcInfo>();

        // First pass adds squad members in squad and slot order, without removing same-key
        // duplicates across squads. The second pass appends owned characters whose key is not yet
        // present, so squad members always come first.
        for (int sIdx = 0; sIdx < _mySquadInfo.Count; sIdx++)
        {
            SquadInfo squad = _mySquadInfo[sIdx];
            for (int pIdx = 0; pIdx < squad.SquadSlotList.Count; pIdx++)
            {
                SquadSlotInfo info = squad.SquadSlotList[pIdx];
                // A PCId of 0 marks an empty slot and is skipped.
                if (info.PCId != 0)
                {
                    ClientPcInfo pcInfo = Common.GetPcInfo(info);
                    if (_dicStroyIngPcInfo.ContainsKey(pcInfo.PCTable.Key) == false)
                    {
                        resultPcList.Add(pcInfo);
                    }
                }
            }
        }

        for (int i = 0; i < _myAllCharacter.Count; i++)
        {
            if (_dicStroyIngPcInfo.ContainsKey(_myAllCharacter[i].PCTable.Key) == false)
            {
                if (resultPcList.Find(p => p.PCTable.Key == _myAllCharacter[i].PCTable.Key) == null)
                {
                    resultPcList.Add(_myAllCharacter[i]);
                }
            }
        }
        return resultPcList;
    }

    public bool IsOverlapIsSquadPc(ClientPcInfo pc)
    {
        // -1 from GetPCSquadNumber means not in any squad; such a character can't overlap.
        if (Common.GetPCSquadNumber(pc) == -1)
        {
            return false;
        }

        for (int i = 0; i < _myAllCharacter.Count; i++)
        {
            // Reference comparison skips the character itself, so only other copies with the same
            // Index that are also in a squad make this true.
            if (pc != _myAllCharacter[i])
            {
                if (pc.Index == _myAllCharacter[i].Index)
                {
                    if (Common.GetPCSquadNumber(_myAllCharacter[i]) != -1)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    internal Dictionary<int, Table_PCStory> GetPcStoryIng()
    {
        return _dicStoryIng;
    }

    internal List<int> GetPcStoryComplete()
    {
        return _listSuccessStoryIdx;
    }

    public bool IsPCStoryRead(int idx)
    {
        // _listStoryIng and _listStoryRead are read as parallel lists: the read flag sits at the
        // same position as the story. E.g. ing [12, 40] and read [0, 1]: 40 is read, 12 is not,
        // and 99 (absent) is false.
        int listIdx = _listStoryIng.FindIndex(l => l == idx);
        return listIdx >= 0 && _listStoryRead[listIdx] != 0;
    }

    public bool DlgStartTriggerCheck(DLG_START_TRIGGER_TYPE DgStartTriggerType, string tableTriggerValue,
        string tableTriggerValueSub, string triggerValue, string triggerValueSub)
    {
        // Each trigger type rejects only on its own condition; UPGRADE_PC, PCGF_GAUGE and any
        // unlisted type pass.
        switch (DgStartTriggerType)
        {
            case DLG_START_TRIGGER_TYPE.EXIST_PC:
                if (GetMyPCClient(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.UPGRADE_PC:
                break;
            case DLG_START_TRIGGER_TYPE.PCLEVEL:
                int level = 0;
                // If the sub value is not an integer, the level requirement is skipped and the
                // trigger passes.
                if (int.TryParse(tableTriggerValueSub, out level) == true)
                {
                    if (GetMyPCClient(tableTriggerValue, level) == null)
                    {
                        return false;
                    }
                }
                break;
            case DLG_START_TRIGGER_TYPE.EXIST_EQUIP:
                if (GetItem(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.PLAYERLEVEL:
                // int.Parse throws FormatException on a non-numeric sub value, unlike the TryParse
                // used for PCLEVEL.
                if (_userInfo.AccountLevel < int.Parse(tableTriggerValueSub))
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.STAGECLEAR:
                if (GetStageClearInfo(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.STORYCLEAR:
                if (GetSuccessStory(tableTriggerValue) == false)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.KILLMONSTER:
                // Only this case compares against the runtime triggerValue; the table value must
                // match it exactly.
                if (string.Equals(tableTriggerValue, triggerValue) == false)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.PCGF_GAUGE:
                break;
            default:
                break;
        }
        return true;
    }

    public bool DlgStartTriggerCheckStep(DLG_START_TRIGGER_TYPE DgStartTriggerType, string tableTriggerValue,
        string tableTriggerValueSub)
    {
        // Same checks as DlgStartTriggerCheck without the runtime values: KILLMONSTER has no case
        // here and passes through default.
        switch (DgStartTriggerType)
        {
            case DLG_START_TRIGGER_TYPE.EXIST_PC:
                if (GetMyPCClient(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.UPGRADE_PC:
                break;
            case DLG_START_TRIGGER_TYPE.PCLEVEL:
                int level = 0;
                if (int.TryParse(tableTriggerValueSub, out level) == true)
                {
                    if (GetMyPCClient(tableTriggerValue, level) == null)
                    {
                        return false;
                    }
                }
                break;
            case DLG_START_TRIGGER_TYPE.EXIST_EQUIP:
                if (GetItem(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.PLAYERLEVEL:
                if (_userInfo.AccountLevel < int.Parse(tableTriggerValueSub))
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.STAGECLEAR:
                if (GetStageClearInfo(tableTriggerValue) == null)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.STORYCLEAR:
                if (GetSuccessStory(tableTriggerValue) == false)
                {
                    return false;
                }
                break;
            case DLG_START_TRIGGER_TYPE.PCGF_GAUGE:
                break;
            default:
                break;
        }
        return true;
    }

    private bool GetSuccessStory(string key)
    {
        if (_TableManager._Table_PCStory.ContainsKey(key))
        {
            Table_PCStory story = _TableManager._Table_PCStory[key];

            // List<int>.Find returns 0 when nothing matches, so the != 0 test treats an absent
            // story and a StoryNo of 0 alike.
            return _listSuccessStoryIdx.Find(l => l == story.StoryNo) != 0;
        }

        return false;
    }

    public bool IsSuccessStory(int storyNo)
    {
        // Linear scan of the completed story numbers; an empty list gives false.
        for (int i = 0, max = _listSuccessStoryIdx.Count; i < max; ++i)
        {
            if (_listSuccessStoryIdx[i] == storyNo)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsStoryIng(int storyNo)
    {
        for (int i = 0, max = _listStoryIng.Count; i < max; ++i)
        {
            if (_listStoryIng[i] == storyNo)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPcStoryStageUnLock(string key)
    {
        // Only the key's presence matters, not the stored value.
        return _dicStagePcStoryUnlock.ContainsKey(key) == true;
    }
    #endregion

    #region 퀘스트

    public Table_Quest GetTableQuest(string key)
    {
        // Matches on each row's Key property by scanning the whole table instead of indexing the
        // dictionary; null when no row matches.
        foreach (KeyValuePair<string, Table_Quest> kv in _TableManager._Table_Quest)
        {
            if (string.Equals(kv.Value.Key, key))
            {
                return kv.Value;
            }
        }

        return null;
    }

    public List<Table_Quest> GetTableQuestList(QUEST_TYPE type)
    {
        // Builds a new list on each call with the rows of this quest type.
        return _TableManager._Table_Quest.Where(t => t.Value.QuestType == (int)type).Select(t => t.Value).ToList();
    }

    public List<ClientQuestInfo> GetQuest(QUEST_TYPE questType)
    {
        // Filters the player's quest states by type; the byte cast must match how QuestType is
        // stored.
        return _dicQuestInfo.Where(q => q.Value.QuestType == (byte)questType).Select(q => q.Value).ToList();
    }

    #endregion

    #region 친구
    public List<FriendInfo> GetFriendList()
    {
        return _friendList;
    }

    internal ulong GetLastFriendWID()
    {
        // 0 stands for an empty friend list; otherwise the WID of the last entry is returned.
        if (_friendList.Count == 0)
        {
            return 0;
        }

        FriendInfo lastPost = _friendList.Last();

        return lastPost.WID;
    }


    internal ulong GetLastRecvFriendWID()
    {
        if (_friendRecvList.Count == 0)
        {
            return 0;
        }

        FriendInfo lastPost = _friendRecvList.Last();

        // Also guards against a null entry at the end of the received list.
        if (lastPost == null)
        {
            return 0;
        }

        return lastPost.WID;
    }

    internal ulong IsRoom(ulong targetWID)
    {
        // Returns the key of the first room, in dictionary enumeration order, whose members
        // include both the target and the player's own WID; 0 when none does.
        foreach (KeyValuePair<ulong, List<ulong>> pair in _dicChatRoom)
        {
            List<ulong> list = pair.Value;

            if (list.Exists(p => p == targetWID) && list.Exists(p => p == WID))
            {
                return pair.Key;
            }
        }

        return 0;
    }
    #endregion

    /// <summary>
    /// 즉시보상 더하기
    /// </summary>
    private void UpdateGiveRewardInfo(WebGiveRewardInfo rewardInfo, bool messageBox = true)
    {
        // Account exp is only touched when the reward added some; the level-up box appears only
        // when the levels before and after differ.
        if (rewardInfo.AddAccountExp != 0)
        {
            // Stores the server's current total, not a sum, so the client copy follows the packet.
            _userInfo.AccountExp = (int)rewardInfo.CurrAccountExp;

            if (rewardInfo.BeforAccountLevel != rewardInfo.CurrentAccountLevel)
            {
                Table_AccountExp t = GetTableAccount((int)rewardInfo.CurrentAccountLevel);
                Table_GlobalValue gt = GetTableGlobalValue(GLOBAL_VALUE_TYPE.RESOURCE_CHARGE_MAX_ACCLEVEL);
                // The second line scales the global value by the new level, e.g. a value of 5 at
                // level 12 shows 60.
                MonoSingleton<SceneBase>.Instance.ShowMessageBox(Localization.Format("610", rewardInfo.CurrentAccountLevel)
                    + "\n\n" + Localization.Format("611", gt.Value * rewardInfo.CurrentAccountLevel), Localization.Get("609"), GlobalDefines.MessageType.OK);
            }
        }

        // Currencies are overwritten with the server's totals, so an earlier local change is
        // replaced rather than added to.
        Cash = rewardInfo.CurrCash;
        Coin = rewardInfo.CurrCoin;
        Metal = rewardInfo.CurrMetal;
        Nutrient = rewardInfo.CurrNutrient;
        Power = rewardInfo.CurrPower;
        TrainingTicket = rewardInfo.CurrTriningTicket;

        if (rewardInfo.PCRewardList != null)
        {
            for (int i = 0; i < rewardInfo.PCRewardList.Count; i++)
            {
                PCInfo pc = rewardInfo.PCRewardList[i];
                // Each rewarded character is added to the roster before its stories and collection
                // entry are handled.
                ClientPcInfo pcInfo = new ClientPcInfo(pc, true);
                _myAllCharacter.Add(pcInfo);

                List<Table_PCStory> new_pcStoryTList = new List<Table_PCStory>();
                // Fills the list with stories whose start trigger is owning this character.
                GetTablePcStoryTriggerType(new_pcStoryTList, DLG_START_TRIGGER_TYPE.EXIST_PC, pcInfo.Index, string.Empty);

                //스토리 시작!~
                SendStoryGet(new_pcStoryTList);
                // The same list is first sent as new stories and then checked against the GETPC
                // end trigger.
                DlgCompleteCheck(DLG_END_TRIGGER_TYPE.GETPC, pcInfo.Index, new_pcStoryTList);


                Table_CharCollection charCollectionTable = GetTableCharCollection(pcInfo.Index);
                // A first acquisition of a collectable character marks it collected and new, adds
                // a red dot, flags the squad tab and checks the troop category's collection
                // reward.
                if (charCollectionTable != null && _listCollectionHero.Contains(pcInfo.Index) == false)
                {
                    _listCollectionHero.Add(pcInfo.Index);
                    _listNewCollectionHero.Add(pcInfo.Index);
                    _listReddotCollectionHero.Add(charCollectionTable);
                    AlramNotice[ReddotTag.INDEX_SQUAD] = true;
                    CheckReddotSquadCollectionReward(GetTableTroopCategory(charCollectionTable.Troop_Category));
                }
                else
                {
                    // With no collection row, or an already collected character, any existing new
                    // mark is cleared instead.
                    if (_listNewCollectionHero.Contains(pcInfo.Index) == true)
                    {
                        _listNewCollectionHero.Remove(pcInfo.Index);
                    }
                }
            }
        }

        // The resource popup needs messageBox true and at least one positive amount; it lists
        // nutrient, power and metal in that order, one line each.
        if (rewardInfo.AddMetal > 0 || rewardInfo.AddPower > 0 || rewardInfo.AddNutrient > 0)
        {
            if (messageBox == true)
            {
                Panel_MessageBox resourceMessageBox = NGUITools.AddChildRoot(PrefabLoader.GetPrefab("Panel_MessageBox")).GetComponent<Panel_MessageBox>();
                resourceMessageBox.SetMessage(Localization.Get("447"), Localization.Get("446"),
                    string.Empty, GlobalDefines.MessageType.OK);

                if (rewardInfo.AddNutrient > 0)
                {
                    resourceMessageBox.AddNeedItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, rewardInfo.AddNutrient.ToString(), Common.COLOR_NORMAL, true, string.Empty);
                }

                if (rewardInfo.AddPower > 0)
                {
                    resourceMessageBox.AddNeedItem(GlobalDefines.Const.POWER_RESOURCE_NAME, rewardInfo.AddPower.ToString(), Common.COLOR_NORMAL, true, string.Empty);
                }

                if (rewardInfo.AddMetal > 0)
                {
                    resourceMessageBox.AddNeedItem(GlobalDefines.Const.METAL_RESOURCE_NAME, rewardInfo.AddMetal.ToString(), Common.COLOR_NORMAL, true, string.Empty);
                }
            }
        }

        if (rewardInfo.FavorRewardList != null)
        {
            foreach (var fav in rewardInfo.FavorRewardList)
            {
                // Each entry adds favor to the owned character and sends its own gift event.
                ClientPcInfo pc = GetMyPCClient(fav.PCID);
                pc.FavorPoint += fav.GiveFavorPoint;
                EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGiftFavor(pc, fav.GiveFavorPoint));
            }
        }

        if (rewardInfo.ItemRewardList != null)
        {
            ItemUpdate(rewardInfo.ItemRewardList);
        }

        if (rewardInfo.InvenExtendList != null)
        {
            for (int i = 0; i < rewardInfo.InvenExtendList.Count; i++)
            {
                InvenExtendInfo invenExtendInfo = rewardInfo.InvenExtendList[i];

                // Type 0 sets the PC slot limit, 1 sets category 1 and 2 sets category 0. Types 3
                // to 6 ask the server for fresh restore, making, equip making or squad lists.
                // Other values are ignored.
                if (invenExtendInfo.InvenType == 0)
                {
                    _invenPcMaxSlot = invenExtendInfo.AfterSlotCount;
                }
                else if (invenExtendInfo.InvenType == 1)
                {
                    // The slot info for that category must already exist; the new count is cast to
                    // ushort.
                    _invenMaxSlotInfo.Find(p => p.InvenCategory == 1).Count = (ushort)invenExtendInfo.AfterSlotCount;
                }
                else if (invenExtendInfo.InvenType == 2)
                {
                    _invenMaxSlotInfo.Find(p => p.InvenCategory == 0).Count = (ushort)invenExtendInfo.AfterSlotCount;
                }
                else if (invenExtendInfo.InvenType == 3)
                {
                    C2WPacket.Send_C2W_PCRESTORE_SLOTLIST(AccessToken, WID);
                }
                else if (invenExtendInfo.InvenType == 4)
                {
                    C2WPacket.Send_C2W_PCMAKING_LIST(AccessToken, WID);
                }
                else if (invenExtendInfo.InvenType == 5)
                {
                    C2WPacket.Send_C2W_EQUIPMAKING_LIST(AccessToken, WID);
                }
                else if (invenExtendInfo.InvenType == 6)
                {
                    C2WPacket.Send_C2W_SQUAD_LIST(AccessToken, WID);
                }
            }
        }

        if (rewardInfo.PCUpdateList != null)
        {
            uint expSum = 0;
            ClientPcInfo updatePC = null;

            for (int i = 0; i < rewardInfo.PCUpdateList.Count; i++)
            {
                updatePC = GetMyPCClient(rewardInfo.PCUpdateList[i].PCId);
                // The change is measured before SetData overwrites the character, so this order is
                // needed for the difference to be right.
                uint exp = updatePC.GetChangeExp(rewardInfo.PCUpdateList[i]);
                expSum += exp;
                updatePC.SetData(rewardInfo.PCUpdateList[i], true);
            }

            // Exp is summed over all entries, but the event carries only the last character
            // updated.
            if (updatePC != null)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGiftExp(updatePC, expSum));
            }
        }

        if (rewardInfo.UpdateSkillUpList != null)
        {
            uint skillExpSum = 0;
            ClientPcInfo updateSkillPC = null;

            for (int i = 0; i < rewardInfo.UpdateSkillUpList.Count; i++)
            {
                UpdatePCSkillInfo updateSkillInfo = rewardInfo.UpdateSkillUpList[i];
                updateSkillPC = GetMyPCClient(rewardInfo.UpdateSkillUpList[i].PCId);
                // Entries for characters that are not owned are skipped and add no exp.
                if (updateSkillPC != null)
                {
                    uint skillExp = updateSkillPC.GetChangeSkillExp(rewardInfo.UpdateSkillUpList[i]);
                    skillExpSum += skillExp;

                    // Copies skill exp and level position by position, and only where the keys at
                    // the same index match.
                    for (int j = 0; j < updateSkillInfo.HaveSkillList.Count; j++)
                    {
                        if (updateSkillPC.HaveSkillList[j].SkillKeyString == updateSkillInfo.HaveSkillList[j].SkillKeyString)
                        {
                            updateSkillPC.HaveSkillList[j].SkillExp = updateSkillInfo.HaveSkillList[j].SkillExp;
                            updateSkillPC.HaveSkillList[j].SkillLevel = updateSkillInfo.HaveSkillList[j].SkillLevel;
                        }
                    }
                }
            }

            // updateSkillPC holds only the last lookup, so if the last entry's character isn't
            // owned, no event is sent even when earlier ones were.
            if (updateSkillPC != null)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGiftSkillExp(updateSkillPC, skillExpSum));
            }
        }

        // Sent after every reward, whatever it contained.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ResourceRefresh());

        // Only in the lobby are quest and research updates requested from the server.
        if (GameManager.Instance.CurrentSceneType == GlobalDefines.eSceneType.LOBBY)
        {
            C2WPacket.Send_C2W_QUEST_UPDATE(AccessToken, WID);
            C2WPacket.Send_C2W_RESEARCH_UPDATE(AccessToken, WID);
        }
    }

    #region 연대도감
    public bool IsCollectionReward(int idx)
    {
        // True when the index is in _SqIdxList.
        return _SqIdxList.Contains(idx);
    }
    #endregion
}
