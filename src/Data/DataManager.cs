/*
 * Applies server responses to the client-side caches held by the DataManager singleton. Most web
 * handlers cast the response to its concrete type and act only when ErrorCode is 0. They then
 * merge the payload into a cached list and update reddot flags in AlramNotice, voice lines or
 * local notifications. Battle-server push packets arrive as IPacketHandler and are applied without
 * an error check. Stage-clear, PC-creation and wave-begin packets also gather triggered stories
 * and report them through SendStoryGet and DlgCompleteCheck. The public getters at the end read
 * from the same _StageClearInfo list that these handlers fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;
using Google;

using LO_ClientNetwork;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public partial class DataManager : SingleTon<DataManager> {
    /// <summary>
    /// Merges PC making slots into _pcMakingIngInfoList by SlotNo. A slot already cached has its
    /// fields overwritten in place, so any view holding that object sees the new times and status.
    /// A slot not yet cached is added as the received object.
    /// </summary>
    private void HandlePakcetPCMakingList(WebResponseState obj) {
        W2C_PCMAKING_LIST pcMakingListInfo = obj as W2C_PCMAKING_LIST;
        if (pcMakingListInfo.result.ErrorCode == 0) {
            for (int i = 0; i < pcMakingListInfo.result.IngInfoList.Count; i++) {
                PCMakingIngInfo pcMakingInfo = pcMakingListInfo.result.IngInfoList[i];
                PCMakingIngInfo existing = _pcMakingIngInfoList.Find(s => s.SlotNo == pcMakingInfo.SlotNo);
                if (existing != null) {
                    existing.EndTime = pcMakingInfo.EndTime;
                    existing.MakingType = pcMakingInfo.MakingType;
                    existing.SlotNo = pcMakingInfo.SlotNo;
                    existing.StartTime = pcMakingInfo.StartTime;
                    existing.Status = pcMakingInfo.Status;
                } else {
                    _pcMakingIngInfoList.Add(pcMakingInfo);
                }
            }

            if (_pcMakingIngInfoList == null) {
                _pcMakingIngInfoList = new List<PCMakingIngInfo>();
            }

            // Recomputed after the merge so that the flag in slot 7 reflects every slot, including
            // the ones just added.
            SingleTon<DataManager>.Instance.AlramNotice[7] = IsCheckPcMakerComplelte();
        }
    }

    /// <summary>
    /// Same merge by SlotNo as the PC making handler, for equipment making slots. Null entries in
    /// the received list are skipped, and MakingType is not copied onto an existing entry.
    /// </summary>
    private void HandlePakcetEquipMakingList(WebResponseState obj) {
        W2C_EQUIPMAKING_LIST equipMakingInfo = obj as W2C_EQUIPMAKING_LIST;
        if (equipMakingInfo.result.ErrorCode == 0) {
            for (int i = 0; i < equipMakingInfo.result.IngInfoList.Count; i++) {
                EquipMakingIngInfo equipMakingIngInfo = equipMakingInfo.result.IngInfoList[i];
                if (equipMakingIngInfo != null) {
                    EquipMakingIngInfo existing = _equipMakingIngInfoList.Find(s => s.SlotNo == equipMakingIngInfo.SlotNo);
                    if (existing != null) {
                        existing.EndTime = equipMakingIngInfo.EndTime;
                        existing.SlotNo = equipMakingIngInfo.SlotNo;
                        existing.StartTime = equipMakingIngInfo.StartTime;
                        existing.Status = equipMakingIngInfo.Status;
                    } else {
                        _equipMakingIngInfoList.Add(equipMakingIngInfo);
                    }
                }
            }
            
            if (_equipMakingIngInfoList == null) {
                _equipMakingIngInfoList = new List<EquipMakingIngInfo>();
            }

            // Slot 8 of AlramNotice is set from IsCheckEquipMakerComplelte once all slots are
            // merged.
            SingleTon<DataManager>.Instance.AlramNotice[8] = IsCheckEquipMakerComplelte();
        }
    }

    /// <summary>
    /// Grants the reward through UpdateGiveRewardInfo (second argument true), then sets Status to 0
    /// on the cached slot with the returned SlotNo. The slot object is kept rather than removed.
    /// </summary>
    private void HandlePakcetEquipMakingResult(WebResponseState obj) {
        W2C_EQUIPMAKING_RESULT res = obj as W2C_EQUIPMAKING_RESULT;
        if (res.result.ErrorCode == 0) {
            UpdateGiveRewardInfo(res.result.RewardInfo, true);

            EquipMakingIngInfo resultInfo = _equipMakingIngInfoList.Find(ing => ing.SlotNo == res.result.SlotNo);
            resultInfo.Status = 0;
        }
    }

    /// <summary>
    /// Handles the item-use variant of finishing equipment making. It grants the reward and sets
    /// the matching slot's Status to 0 in the same way as the result handler.
    /// </summary>
    private void HandlePakcetEquipMakingUseItem(WebResponseState obj) {
        W2C_EQUIPMAKING_USEITEM res = obj as W2C_EQUIPMAKING_USEITEM;
        if (res.result.ErrorCode == 0) {
            UpdateGiveRewardInfo(res.result.RewardInfo, true);
            EquipMakingIngInfo resultInfo = _equipMakingIngInfoList.Find(ing => ing.SlotNo == res.result.SlotNo);
            resultInfo.Status = 0;
        }
    }

    /// <summary>
    /// Equips an inventory item into a PC's equipment slot. If the slot already holds an item, that
    /// item's EquippedPCID and EquipSlot are cleared first, so it no longer counts as equipped. The
    /// slot object is reused and gets the new item, and it is appended to PCEquipSlotList only when
    /// it was newly created.
    /// </summary>
    private void HandlePakcetSetEquipItem(WebResponseState obj) {
        W2C_SET_EQUIPITEM res = obj as W2C_SET_EQUIPITEM;
        if (res.result.ErrorCode == 0) {
            ItemInfo item = GetItem(res.result.ItemSN);
            ItemSetEquipResult slotInfo = res.result;
            ClientPcInfo pcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(slotInfo.TargetPCID);
            // Creates the list on first use so that Find and Add below have a list to work on.
            if (pcInfo.PCEquipSlotList == null) {
                pcInfo.PCEquipSlotList = new List<PCEquipSlotInfo>();
            }

            PCEquipSlotInfo equipSlot = pcInfo.PCEquipSlotList.Find(s => s.SlotNo == slotInfo.TargetEquipSlotNo);

            bool newSlot = false;
            if (equipSlot == null) {
                equipSlot = new PCEquipSlotInfo();
                newSlot = true;
            } else {
                ItemInfo equiped = GetItem(equipSlot.EquippedItemInfo.ItemSN);
                equiped.EquippedPCID = 0;
                equiped.EquipSlot = 0;
            }

            equipSlot.SlotNo = slotInfo.TargetEquipSlotNo;
            equipSlot.EquippedItemInfo = item;

            if (newSlot) {
                pcInfo.PCEquipSlotList.Add(equipSlot);
            }

            // UpdateAttr runs after the slot holds the new item, so the recalculated attributes
            // include it.
            pcInfo.UpdateAttr(false);

            item.EquippedPCID = slotInfo.TargetPCID;
            item.EquipSlot = slotInfo.TargetEquipSlotNo;

            GameSoundManager.Instance.PlayVoice(pcInfo.Index, GlobalDefines.VOICETYPE.EQUIP, 1.0f, 0, true);
        }
    }

    /// <summary>
    /// Links a core PC into a target PC's core slot. The slot holds a new ItemInfo whose ItemSN is
    /// the CorePCID rather than an item serial. HandlePakcetUnSetCoreSlot relies on that value to
    /// find and remove the slot later. The link is also recorded in _coreLinkPcInfo.
    /// </summary>
    private void HandlePakcetSetCoreSlot(WebResponseState obj) {
        W2C_SET_CORESLOT res = obj as W2C_SET_CORESLOT;
        if (res.result.ErrorCode == 0) {
            CoreSetEquipResult resultInfo = res.result;
            ClientPcInfo myPcInfo = GetMyPCClient(resultInfo.TargetPCID);
            if (myPcInfo.PCEquipSlotList == null) {
                myPcInfo.PCEquipSlotList = new List<PCEquipSlotInfo>();
            }

            PCEquipSlotInfo slot = new PCEquipSlotInfo();
            slot.SlotNo = resultInfo.TargetCoreSlotNo;
            slot.EquippedItemInfo = new ItemInfo();
            slot.EquippedItemInfo.ItemSN = resultInfo.CorePCID;
            slot.EquippedItemInfo.ItemType = 3;
            slot.EquippedItemInfo.EquipSlot = resultInfo.TargetCoreSlotNo;
            myPcInfo.PCEquipSlotList.Add(slot);
            myPcInfo.UpdateAttr(false);

            CorePcInfo corePcInfo = new CorePcInfo();
            corePcInfo.CorePCID = resultInfo.CorePCID;
            corePcInfo.TargetPCID = resultInfo.TargetPCID;
            corePcInfo.TargetCoreSlotNo = resultInfo.TargetCoreSlotNo;

            _coreLinkPcInfo.Add(corePcInfo);
            GameSoundManager.Instance.PlayVoice(myPcInfo.Index, GlobalDefines.VOICETYPE.CORELINK, 1.0f, 0, true);
        }
    }

    /// <summary>
    /// Removes the core link by matching slot ItemSN to CorePCID, which is the value that
    /// HandlePakcetSetCoreSlot stored there. It also drops the entry from _coreLinkPcInfo and uses
    /// up one core-unlock consumable.
    /// </summary>
    private void HandlePakcetUnSetCoreSlot(WebResponseState obj) {
        W2C_UNSET_CORESLOT res = obj as W2C_UNSET_CORESLOT;
        if (res.result.ErrorCode == 0) {
            ClientPcInfo pcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(res.result.TargetPCID);
            pcInfo.PCEquipSlotList.RemoveAll(p => p.EquippedItemInfo.ItemSN == res.result.CorePCID);
            pcInfo.UpdateAttr(false);

            _coreLinkPcInfo.RemoveAll(p => p.CorePCID == res.result.CorePCID);

            // 코어해제권 감소
            ClientItemInfo clientItem = GetItemConsumable(ITEM_SUB_TYPE.UNLOCK_CORE) as ClientItemInfo;
            if (clientItem != null) {
                // The count is clamped at 0 and the item is removed from the inventory once it
                // reaches 0. For example, a stack of 1 becomes 0 and is removed; a stack of 3
                // becomes 2 and stays.
                clientItem.StackCount--;
                clientItem.StackCount = Mathf.Max(0, clientItem.StackCount);
                if (clientItem.StackCount == 0) {
                    RemoveItem(clientItem);
                }
            }
        }
    }

    /// <summary>
    /// Unequips only when both TargetPCID and ItemSN are positive. Every equip slot on that PC
    /// whose item has this serial is removed, attributes are recalculated, and the item's
    /// EquippedPCID is reset to 0.
    /// </summary>
    private void HandlePakcetUnSetEquipItem(WebResponseState obj) {
        W2C_UNSET_EQUIPITEM res = obj as W2C_UNSET_EQUIPITEM;
        if (res.result.ErrorCode == 0) {
            if (res.result.TargetPCID > 0 && res.result.ItemSN > 0) {
                ItemInfo item = GetItem(res.result.ItemSN);
                ClientPcInfo pcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(res.result.TargetPCID);
                pcInfo.PCEquipSlotList.RemoveAll(p => p.EquippedItemInfo.ItemSN == res.result.ItemSN);
                pcInfo.UpdateAttr(false);
                item.EquippedPCID = 0;
            }
        }
    }

    /// <summary>
    /// Appends each non-null received item to _invenItemInfo as a new ClientItemInfo. Items already
    /// in the list are not checked for, so repeated responses add entries again.
    /// </summary>
    private void HandlePakcetInvenItemList(WebResponseState obj) {
        W2C_INVEN_ITEMLIST inventoryInfo = obj as W2C_INVEN_ITEMLIST;
        if (inventoryInfo.result.ErrorCode == 0) {
            if (inventoryInfo.result.Result != null) {
                for (int i = 0; i < inventoryInfo.result.Result.Count; i++) {
                    ItemInfo item = inventoryInfo.result.Result[i];
                    if (item != null) {
                        _invenItemInfo.Add(new ClientItemInfo(item));
                    }
                }
            }

            if (inventoryInfo.result.SlotInfo != null) {
                // Slot limits are taken only while _invenMaxSlotInfo is empty. The first response
                // that carries SlotInfo fills it, and later ones are ignored.
                if (_invenMaxSlotInfo.Count == 0) {
                    _invenMaxSlotInfo.AddRange(inventoryInfo.result.SlotInfo);
                }
            }
        }
    }

    /// <summary>
    /// Records a newly started exploration, then schedules a local notification for its end if the
    /// player enabled exploration alarms. Finally the squad leader's start voice is played.
    /// </summary>
    private void HandlePakcetExplorationEnter(WebResponseState obj) {
        W2C_EXPLORATION_ENTER info = obj as W2C_EXPLORATION_ENTER;
        if (info.result.ErrorCode == 0) {
            _exPlorationInfo.Add(info.result.EnterInfo);
            // Duration is EndTime minus EnterTime, passed as the notification delay. For example,
            // EnterTime 1000 and EndTime 4600 give 3600. The result is unsigned, so EndTime must
            // not be earlier than EnterTime.
            ulong diff = info.result.EnterInfo.EndTime - info.result.EnterInfo.EnterTime;

            if (GameOption.ExplorationAlram) {
                // The notification id is 1000 plus the squad index, so squad 2 uses 1002. The
                // cancel and reward handlers cancel the same id.
                SingleTon<NotificationManager>.Instance.SetLocalNoti(1000 + (int)info.result.EnterInfo.SquadIndex, (int)diff, Localization.Get("630"), Localization.Get("630"));
            }

            SquadInfo squadInfo = GetSquad((byte)info.result.EnterInfo.SquadIndex);
            ClientPcInfo leader = Common.GetLeaderPcInfo(squadInfo);
            GameSoundManager.Instance.PlayVoice(leader.Index, GlobalDefines.VOICETYPE.EXPLORATIONSTART, 1.0f, 0, true);
        }
    }

    /// <summary>
    /// Drops every cached exploration with the returned stage key and cancels that squad's
    /// notification (1000 + SquadIndex).
    /// </summary>
    private void HandlePakcetExplorationCancel(WebResponseState obj) {
        W2C_EXPLORATION_CANCEL res = obj as W2C_EXPLORATION_CANCEL;
        if (res.result.ErrorCode == 0) {
            _exPlorationInfo.RemoveAll(p => p.StageKeyString == res.result.StageKeyString);
            SingleTon<NotificationManager>.Instance.CancelLocalNoti(1000 + res.result.SquadIndex);
        }
    }

    /// <summary>
    /// Grants the exploration reward with the second argument false, removes the exploration by
    /// stage key and cancels its notification. Then it plays the returning voice of the squad's
    /// leader.
    /// </summary>
    private void HandlePakcetExplorationReward(WebResponseState obj) {
        W2C_EXPLORATION_REWARD res = obj as W2C_EXPLORATION_REWARD;
        if (res.result.ErrorCode == 0) {
            UpdateGiveRewardInfo(res.result.RewardInfo, false);

            _exPlorationInfo.RemoveAll(p => p.StageKeyString == res.result.StageKeyString);
            SingleTon<NotificationManager>.Instance.CancelLocalNoti(1000 + (int)res.result.SquadIndex);

            SquadInfo squadInfo = GetSquad((byte)res.result.SquadIndex);
            ClientPcInfo leader = Common.GetLeaderPcInfo(squadInfo);

            GameSoundManager.Instance.PlayVoice(leader.Index, GlobalDefines.VOICETYPE.EXPLORATIONRETURN, 1.0f, 0, true);
        }
    }

    /// <summary>
    /// Merges the in-progress exploration list by StageKeyString. Matching entries get squad, times
    /// and status overwritten, and unknown stages are appended. The cache is created first if it is
    /// null.
    /// </summary>
    private void HandlePakcetExplorationIngInfo(WebResponseState obj) {
        W2C_EXPLORATION_INGINFO info = obj as W2C_EXPLORATION_INGINFO;
        if (info.result.ErrorCode == 0) {
            if (_exPlorationInfo == null) {
                _exPlorationInfo = new List<ExplorationInfo>();
            }

            List<ExplorationInfo> exploationInfo = info.result.ExplorationList;
            if (exploationInfo != null) {
                for (int i = 0; i < exploationInfo.Count; i++) {
                    ExplorationInfo explorationInfo = _exPlorationInfo.Find(ex => ex.StageKeyString.Equals(exploationInfo[i].StageKeyString));
                    if (explorationInfo != null) {
                        explorationInfo.SquadIndex = exploationInfo[i].SquadIndex;
                        explorationInfo.EnterTime = exploationInfo[i].EnterTime;
                        explorationInfo.EndTime = exploationInfo[i].EndTime;
                        explorationInfo.Status = exploationInfo[i].Status;
                    } else {
                        _exPlorationInfo.Add(exploationInfo[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the new nickname and sets IsChangeNickName to 1 after a successful change.
    /// </summary>
    private void HandlePakcetChangeNickName(WebResponseState obj) {
        W2C_CHANGE_NICKNAME info = obj as W2C_CHANGE_NICKNAME;
        if (info.result.ErrorCode == 0) {
            _userInfo.NickName = info.result.NickName;
            _userInfo.IsChangeNickName = 1;
        }
    }

    private void HandlerPacketGmMessage(IPacketHandler obj) {
    }

    /// <summary>
    /// Updates the clear count and mission list of a cached stage, or adds the received info if the
    /// stage is new. Stories whose start trigger is this stage clear are then requested. Stories
    /// whose end trigger is this stage are reported as complete.
    /// </summary>
    private void HandlerPacketStageClearUpdate(IPacketHandler obj) {
        S2C_STAGECLEAR_UPDATE info = obj as S2C_STAGECLEAR_UPDATE;
        StageClearInfo clearInfo = GetStageClearInfo(info.UpdateInfo.StageKeyString);
        if (clearInfo != null) {
            clearInfo.ClearCount = info.UpdateInfo.ClearCount;
            clearInfo.MissionInfoList = info.UpdateInfo.MissionInfoList;
        } else {
            _StageClearInfo.Add(info.UpdateInfo);
        }

        List<Table_PCStory> listStory = new List<Table_PCStory>();
        GetTablePcStoryTriggerType(listStory, DLG_START_TRIGGER_TYPE.STAGECLEAR, info.UpdateInfo.StageKeyString, string.Empty);
        SendStoryGet(listStory);

        // The newly triggered list is passed in, so a story that both starts and ends on this
        // clear is reported as complete at once.
        DlgCompleteCheck(DLG_END_TRIGGER_TYPE.STAGECLEAR, info.UpdateInfo.StageKeyString, listStory);
    }

    /// <summary>
    /// Adds the created PC to _myAllCharacter, requests stories that start when this PC exists and
    /// completes stories that end on getting it. It also updates the hero collection.
    /// </summary>
    private void HandlerPacketCreatePcSuccess(IPacketHandler obj) {
        S2C_CREATEPC_SUCCESS info = obj as S2C_CREATEPC_SUCCESS;
        ClientPcInfo createdPcInfo = new ClientPcInfo(info.pcInfo, true);
        _myAllCharacter.Add(createdPcInfo);

        List<Table_PCStory> listStory = new List<Table_PCStory>();
        GetTablePcStoryTriggerType(listStory, DLG_START_TRIGGER_TYPE.EXIST_PC, createdPcInfo.Index, string.Empty);
        SendStoryGet(listStory);

        DlgCompleteCheck(DLG_END_TRIGGER_TYPE.GETPC, createdPcInfo.Index, listStory);

        Table_CharCollection collection = GetTableCharCollection(createdPcInfo.Index);

        // The PC is added to the collection only if it has a collection table row and is not
        // already listed. This raises the new-collection reddot and rechecks the squad collection
        // reward for its troop category.
        if (null != collection
            && false == _listCollectionHero.Contains(createdPcInfo.Index)) {

            _listCollectionHero.Add(createdPcInfo.Index);
            _listReddotCollectionHero.Add(collection);

            AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_PC_COLLECTION] = true;

            // 새로운 기체가 생겼으니
            CheckReddotSquadCollectionReward(GetTableTroopCategory(collection.Troop_Category));
        }
    }

    /// <summary>
    /// 대화스토리 완료
    /// </summary>
    /// <param name="triggerType"></param>
    /// <param name="triggerValue"></param>
    /// <param name="listStory"></param>
    private static void DlgCompleteCheck(DLG_END_TRIGGER_TYPE triggerType, string triggerValue, List<Table_PCStory> listStory) {
        // Collects story numbers whose end trigger type and value both match. It checks the
        // stories in progress from GetPcStoryIng and also the optional newly triggered list. A
        // single STORY_COMPLETE packet is sent, and only when at least one story matched.
        List<int> listDlgCompleteCheckStory = new List<int>();
        Dictionary<int, Table_PCStory> DicPcStory = SingleTon<DataManager>.Instance.GetPcStoryIng();

        
        foreach (KeyValuePair<int, Table_PCStory> cur in DicPcStory) {
            Table_PCStory curTable = cur.Value;
            if (curTable.DgEndTriggerType == (int)triggerType
                && string.Equals(curTable.DgEndTriggerValue, triggerValue)) {
                listDlgCompleteCheckStory.Add(cur.Key);
            }
        }

        if (null != listStory) {
            foreach (var cur in listStory) {
                if (cur.DgEndTriggerType == (int)triggerType
                    && string.Equals(cur.DgEndTriggerValue, triggerValue)) {
                    listDlgCompleteCheckStory.Add(cur.StoryNo);
                }
            }
        }

        if (0 < listDlgCompleteCheckStory.Count) {
            C2WPacket.Send_C2W_STORY_COMPLETE(SingleTon<DataManager>.Instance.AccessToken,
                SingleTon<DataManager>.Instance.WID,
                listDlgCompleteCheckStory);
     
        }
    }

    /// <summary>
    /// Does nothing for an empty list. Otherwise the new story numbers are appended to
    /// _listStoryGetList and the whole accumulated list is sent, not just the new numbers.
    /// </summary>
    private void SendStoryGet(List<Table_PCStory> sendList) {
        if (0 == sendList.Count)
            return;

        _listStoryGetList.AddRange(sendList.Select(s=>s.StoryNo).ToList());

        C2WPacket.Send_C2W_STORY_GET(AccessToken, WID, _listStoryGetList);
    }

    /// <summary>
    /// Only the Destroyed flag is copied, and only when the PC is one of the player's own.
    /// </summary>
    private void HandlerPacketPcInfo(IPacketHandler obj) {
        S2C_PCINFO info = obj as S2C_PCINFO;
        ClientPcInfo myPC = GetMyPCClient(info.PCInfo.PCId);
        if (myPC != null) {
            myPC.Destroyed = info.PCInfo.Destroyed;
        }
    }

    /// <summary>
    /// 기체레벨 변경
    /// </summary>
    /// <param name="obj"></param>
    private void HanderPacketPcLevelNotiy(IPacketHandler obj) {
        // The reddot checks run only when the level actually changes. The stored level, enchant
        // cap and attributes are updated in every case.
        S2C_PC_LEVEL info = obj as S2C_PC_LEVEL;
        ClientPcInfo pcInfo = GetMyPCClient(info.PCID);
        if (pcInfo.Level != info.CurrentLevel) {
            // Each index stands for an unlock level of (i + 1) * 10, and its parity picks the
            // feature. For example, i = 0 is level 10 for equip slots, i = 1 is level 20 for core
            // link and i = 2 is level 30 for equip slots. A flag is set for every threshold at or
            // below CurrentLevel, not only for newly crossed ones.
            for (int i = 0; i < (int)PC_LEVEL_UP_NOTICE.LAST; i++) {
                uint notiType = (uint)i % 2;
                uint level = (uint)(i + 1) * 10;

                // 코어링크해금 레벨 체크
                if (1 == notiType) {
                    if(info.CurrentLevel >= level) {
                        AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_CORELINKOPEN] = true;
                        pcInfo.RedDotCoreLink = true;
                    }
                }
                // 장비장착 최대치해금 레벨 체크
                else {
                    if (info.CurrentLevel >= level) {
                        AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_ITEMSLOTOPEN] = true;
                        pcInfo.RedDotEquipSlotOpen = true;
                    }
                }
            }
            

            // 10강화개구 해금 체크
            List<PCEnchantAttrInfo> pcEnchantInfoList = pcInfo.PCEnchantAttrInfoList;
            // Uses MaxEnchantCount as stored before this packet, because it is overwritten only
            // below. For example, a cap of 25 with 12 enchants spent leaves 13, which is over 10,
            // so the reddot is raised.
            int needEnchantCount = pcInfo.MaxEnchantCount; ;
            needEnchantCount -= pcEnchantInfoList.Sum(l => (int)l.EnchantAfterCount);
            if (needEnchantCount > 10) {
                AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_ENCHANT10OVER] = true;
                pcInfo.RedDotEnchant10Over = true;
            }
        }
        pcInfo.Level = info.CurrentLevel;
        pcInfo.MaxEnchantCount = info.MaxEnchantCount;
        pcInfo.UpdateAttr(true);
        // MaxHP is read back from the attribute text after UpdateAttr(true). ushort.Parse throws
        // if that text is not a whole number from 0 to 65535.
        pcInfo.MaxHP = ushort.Parse(pcInfo.GetAttrPcHp(true));
    }

    /// <summary>
    /// Applies PC experience and level results from the wave change, recalculating attributes and
    /// MaxHP for each PC. It collects level-triggered stories along the way and sends them once at
    /// the end. Skill experience is copied only onto skills the PC already has, matched by key
    /// string.
    /// </summary>
    private void HandlerPacketChangeWaveBegin(IPacketHandler obj) {
        S2C_CHANGE_WAVE_BEGIN info = obj as S2C_CHANGE_WAVE_BEGIN;
        List<PCExpAndLevelupInfo> pcExpList = info.pcExpAndLevelupList;
        List<PCSkillExpAndLevelupInfo> skillExpList = info.SkillExpAndLevelupList;
        List<Table_PCStory> listStory = new List<Table_PCStory>();

        for (int i = 0; i < pcExpList.Count; i++) {
            ClientPcInfo pcInfo = GetMyPCClient(pcExpList[i].PCID);
            pcInfo.Level = pcExpList[i].AfterLevel;
            pcInfo.CurrentExp = (uint)pcExpList[i].AfterExp;
            pcInfo.UpdateAttr(true);
            pcInfo.MaxHP = ushort.Parse(pcInfo.GetAttrPcHp(true));
            GetTablePcStoryTriggerType(listStory, DLG_START_TRIGGER_TYPE.PCLEVEL, pcInfo.Index, pcInfo.Level.ToString());
        }

        for (int i = 0; i < skillExpList.Count; i++) {
            PCSkillExpAndLevelupInfo skillExp = skillExpList[i];
            ClientPcInfo pcInfo = GetMyPCClient(skillExp.PCID);
            for (int j = 0; j < skillExp.SkillInfo.Count; j++) {
                SkillInfo finded = pcInfo.HaveSkillList.Find(s => string.Equals(s.SkillKeyString, skillExp.SkillInfo[j].SkillKeyString));
                if (finded != null) {
                    finded.SkillExp = skillExp.SkillInfo[j].AfterExp;
                    finded.SkillLevel = skillExp.SkillInfo[j].AfterLevel;
                }
            }
        }

        SendStoryGet(listStory);
    }
    
  
    private void HandlePakcetStageResource(IPacketHandler obj) {
    }
    
    private void HandlePakcetStageFail(IPacketHandler obj) {
    }

    private void HandlePakcetLoginFail(IPacketHandler obj) {
        S2C_BATTLE_LOGIN_FAIL info = obj as S2C_BATTLE_LOGIN_FAIL;
    }

    private void HandlePakcetLoginSuccess(IPacketHandler obj) {
    }

    private void HandlePakcetVersionFail(IPacketHandler obj) {
    }

    private void HandlePakcetVersionSuccess(IPacketHandler obj) {
    }

    /// <summary>
    /// Copies the new skill level and experience onto the PC's matching skill and queues that skill
    /// object in _listSkillLevelUP.
    /// </summary>
    private void HandlerPakcetSkillLevelUP(IPacketHandler obj) {
        S2C_SKILL_LEVELUP res = obj as S2C_SKILL_LEVELUP;
        PCInfo pcInfo = GetMyPCClient(res.PCID);
        if (pcInfo != null) {
            SkillInfo finded = pcInfo.HaveSkillList.Find(s => s.SkillKeyString == res.UpdateSkillInfo.SkillKeyString);
            finded.SkillLevel = res.UpdateSkillInfo.SkillLevel;
            finded.SkillExp = res.UpdateSkillInfo.SkillExp;

            _listSkillLevelUP.Add(finded);
        }

    }

    /// <summary>
    /// Shows a confirmation popup when the GM command succeeds. On failure it shows a popup with
    /// the numeric error code appended to the text.
    /// </summary>
    private void HandlePakcetGmMessage(WebResponseState obj) {
        W2C_GM_MESSAGE res = obj as W2C_GM_MESSAGE;
        if (res.result.ErrorCode == 0) {
            MonoSingleton<SceneBase>.Instance.ShowMessage("치트 완료 게임 재시작 하세요", string.Empty, GlobalDefines.MessageType.OK, null, null);
        } else {
            string text = "치트 실패 : " + res.result.ErrorCode;
            MonoSingleton<SceneBase>.Instance.ShowMessage(text, string.Empty, GlobalDefines.MessageType.OK, null, null);
        }
    }

    /// <summary>
    /// Keeps the instant key and the whole battle server result for connecting. It then cancels
    /// pending calls of InvokeCurrencyInfo on this object.
    /// </summary>
    void HandlePakcetBattleServer(WebResponseState obj) {
        W2C_GET_BATTLE_SERVER res = obj as W2C_GET_BATTLE_SERVER;
        if (res.result.ErrorCode == 0) {
            InstantKey = res.result.InstantKey;
            BattleServer = res.result;

            CancelInvoke("InvokeCurrencyInfo");
        }
    }

    /// <summary>
    /// RemoveSquadMember receives the squad index narrowed to a byte.
    /// </summary>
    private void HandlePakcetUnsetPcToSquad(WebResponseState obj) {
        W2C_UNSET_PC_TO_SQUAD res = obj as W2C_UNSET_PC_TO_SQUAD;
        if (res.result.ErrorCode == 0) {
            RemoveSquadMember(res.result.PCID, (byte)res.result.SquadIndex, res.result.SlotNo);
        }
    }

    /// <summary>
    /// Hides the wait popup before checking the result, so it closes on failure as well. For each
    /// returned squad that is cached locally, the leader is copied and the slot list is replaced.
    /// </summary>
    private void HandlePakcetSetPcToSquad(WebResponseState obj) {
        W2C_SET_PC_TO_SQUAD res = obj as W2C_SET_PC_TO_SQUAD;
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);
        if (res.result.ErrorCode == 0) {
            List<SquadInfo> UpdateSquadInfo = res.result.UpdateSquadInfo;
            for (int i = 0; i < UpdateSquadInfo.Count; i++) {
                SquadInfo squad = _mySquadInfo.Find(squad1 => squad1.SquadIndex == UpdateSquadInfo[i].SquadIndex);
                if (squad != null) {
                    squad.LeaderPCID = UpdateSquadInfo[i].LeaderPCID;

                    // A PC counts as newly entered when it is absent from the old slot list. For
                    // those PCs the squad-enter voice plays. This check must run before the list
                    // is replaced below.
                    foreach (SquadSlotInfo slot in UpdateSquadInfo[i].SquadSlotList) {
                        if (slot.PCId > 0) {
                            SquadSlotInfo finded = squad.SquadSlotList.Find(s => s.PCId == slot.PCId);
                            ClientPcInfo pcInfo = null;
                            if (finded == null) {
                                pcInfo = Common.GetPcInfo(slot);
                                if (pcInfo != null) {
                                    GameSoundManager.Instance.PlayVoice(pcInfo.Index, GlobalDefines.VOICETYPE.SQUADENTER, 1.0f, 0, true);
                                }
                            }
                        }
                    }

                    squad.SquadSlotList = UpdateSquadInfo[i].SquadSlotList;
                }
            }
        }
    }

    /// <summary>
    /// Writes metal, nutrient and power into the three labels as comma-grouped numbers.
    /// </summary>
    public void SetResource(UILabel lblMetal, UILabel lblNutrient, UILabel lblPower) {
        lblMetal.text = Common.ConvertCommaNumber((long)Metal);
        lblNutrient.text = Common.ConvertCommaNumber((long)Nutrient);
        lblPower.text = Common.ConvertCommaNumber((long)Power);
    }

    /// <summary>
    /// Replaces the cached free-set list with the received list object.
    /// </summary>
    private void HandlePakcetFreesetList(WebResponseState arg1) {
        W2C_FREESET_LIST res = arg1 as W2C_FREESET_LIST;
        if (res.result.ErrorCode == 0) {
            _FreeSetList = res.result.FreeSetList;
        }
    }

    /// <summary>
    /// Merges stage clear records by stage key. A new stage is added, and an existing record is
    /// replaced only when the received ClearCount is higher. For example, a cached 3 against a
    /// received 5 is replaced, while a cached 5 against a received 5 stays.
    /// </summary>
    private void HandlePakcetStageClearList(WebResponseState arg1) {
        W2C_STAGECLEAR_LIST res = arg1 as W2C_STAGECLEAR_LIST;
        if (res.result.ErrorCode == 0) {
            if (res.result.Result != null) {
                for (int i = 0; i < res.result.Result.Count; i++) {
                    StageClearInfo info = res.result.Result[i];
                    int index = _StageClearInfo.FindIndex(s => s.StageKeyString.Equals(info.StageKeyString) == true);
                    if (index == -1) {
                        _StageClearInfo.Add(info);
                    } else if (_StageClearInfo[index].ClearCount < info.ClearCount) {
                        _StageClearInfo[index] = info;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 모든 스테이지 클리어 정보
    /// </summary>
    /// <returns></returns>
    public List<StageClearInfo> GetStageClearInfo() {
        // Returns the live list itself, so changes by the caller affect the cache.
        return _StageClearInfo;
    }

    /// <summary>
    /// 게임모드
    /// </summary>
    /// <param name="gameMode"></param>
    /// <returns></returns>
    public List<StageClearInfo> GetStageClearInfo(GAME_MODE gameMode) {
        // Looks up each stage's chapter table row on every call and keeps the stages whose
        // GameModeType matches.
        return _StageClearInfo.FindAll(s => SingleTon<DataManager>.Instance.GetTableChapterStage(s.StageKeyString).GameModeType == (int)gameMode);
    }

    /// <summary>
    /// 챕터
    /// </summary>
    /// <param name="chapterIndex"></param>
    /// <returns></returns>
    public List<StageClearInfo> GetChapterStageClearInfo(byte chapterIndex) {
        // The chapter number is zero-padded to two digits, so 3 becomes "Ch03". Stages are matched
        // by whether their key contains that text.
        string key = string.Format("Ch{0:00}", chapterIndex);
        return _StageClearInfo.FindAll(s => s.StageKeyString.Contains(key));
    }

    /// <summary>
    /// 특정 스테이지의 정보
    /// </summary>
    /// <param name="stageIndex"></param>
    /// <returns></returns>
    public StageClearInfo GetStageClearInfo(string stageIndex) {
        // Matches the stage key exactly and returns null when the stage has no clear record.
        return _StageClearInfo.Find(s => s.StageKeyString == stageIndex);
    }
}
