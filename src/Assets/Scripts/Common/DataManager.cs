/*
 * Applies server responses to the client-side caches held by this singleton: shop purchase records
 * and the shop table, attendance, mail, quests, research, notices, chat rooms, collection rewards
 * and friends. Each handler casts the generic response to its concrete packet type. Web responses
 * are mostly acted on only when ErrorCode is 0, while socket packets are applied without that
 * check. The handlers then change private collections shared across the partial class, and
 * responses that grant rewards go through UpdateGiveRewardInfo. Quest handlers keep _dicQuestInfo
 * and _CompleteQuestList in step through QuestAdd and QuestComplete, and several handlers set
 * red-dot flags in AlramNotice or broadcast NotiReddot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EventSystem.Msg;
using LO_ClientNetwork;
using System.Linq;
using System.Diagnostics.SymbolStore;
using JetBrains.Annotations;

/// <summary>
/// 데이터 통합 관리 클래스. 게임의 다양한 정보를 중앙에서 관리합니다.
/// </summary>
public partial class DataManager : SingleTon<DataManager>
{
    /// <summary>
    /// Merges purchase records keyed by ShopKeyString. An unseen key stores the received entry. A
    /// known key keeps its cached entry and copies only EndTime and BuyCount onto it. A non-zero
    /// ErrorCode or a null list leaves the cache as it was.
    /// </summary>
    private void HandlePakcetShopBuyInfo(WebResponseState obj)
    {
        W2C_SHOP_BUY_INFO packet = (W2C_SHOP_BUY_INFO)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.ShopAddInfoList != null)
            {
                for (int i = 0; i < packet.result.ShopAddInfoList.Count; ++i)
                {
                    if (!_dicShopBuyInfo.ContainsKey(packet.result.ShopAddInfoList[i].ShopKeyString))
                        _dicShopBuyInfo[packet.result.ShopAddInfoList[i].ShopKeyString] = packet.result.ShopAddInfoList[i];
                    else
                    {
                        ShopBuyInfo sinfo = _dicShopBuyInfo[packet.result.ShopAddInfoList[i].ShopKeyString];
                        sinfo.EndTime = packet.result.ShopAddInfoList[i].EndTime;
                        sinfo.BuyCount = packet.result.ShopAddInfoList[i].BuyCount;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the shop table from the JSON text in the response and marks entries whose Key was
    /// absent before as new. Example: previous keys {A,B} and received keys {B,C} give
    /// _listShopData {B,C} and _listNewShopData {C}, and the new-shop-item red dot is set.
    /// </summary>
    private void PacketHandlerShopCheckVer(WebResponseState obj)
    {
        W2C_SHOP_CHECK_VER packet = (W2C_SHOP_CHECK_VER)obj;
        if (packet.result.ErrorCode == 0)
        {
            Version = packet.result.NewVersion;
            _shopData = packet.result.ShopData;

            // Returning here happens before the lists are cleared, so an empty payload keeps the
            // previous shop table while still storing the version and the empty text.
            if (string.IsNullOrEmpty(_shopData))
                return;

            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(_shopData);

            // The copy is taken before Clear because the new-item check below compares against the
            // previous contents.
            List<Table_Shop> oldShopList = new List<Table_Shop>(_listShopData);
            _listShopData.Clear();
            _listNewShopData.Clear();

            // Every top-level key is walked, but only elements under "Table_Shop" are used. Each
            // element is serialized back to JSON and then mapped to a Table_Shop.
            foreach (string jsonKey in jd.Keys)
            {
                foreach (object serverVal in jd[jsonKey])
                {
                    string strJson = LitJson.JsonMapper.ToJson(serverVal);
                    if (jsonKey == "Table_Shop")
                    {
                        var _data = LitJson.JsonMapper.ToObject<Table_Shop>(strJson);
                        _listShopData.Add(_data);

                        if (oldShopList.Find(p => p.Key.Equals(_data.Key) == true) == null)
                        {
                            _listNewShopData.Add(_data);
                            // This handler only sets the flag to true, so a later response with no
                            // new items leaves an earlier true in place.
                            AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_SHOPITEM] = true;
                        }
                    }
                }
            }

        }
    }
    /// <summary>
    /// Performs the same rebuild as PacketHandlerShopCheckVer but takes Version instead of
    /// NewVersion. It also clears both lists before parsing the JSON, so an exception from ToObject
    /// leaves them empty.
    /// </summary>
    private void PacketHandlerShopData(WebResponseState obj)
    {
        W2C_SHOP_DATA packet = (W2C_SHOP_DATA)obj;
        if (packet.result.ErrorCode == 0)
        {
            Version = packet.result.Version;
            _shopData = packet.result.ShopData;

            if (string.IsNullOrEmpty(_shopData))
                return;

            List<Table_Shop> oldShopList = new List<Table_Shop>(_listShopData);
            _listShopData.Clear();
            _listNewShopData.Clear();
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(_shopData);

            foreach (string jsonKey in jd.Keys)
            {
                foreach (object serverVal in jd[jsonKey])
                {
                    string strJson = LitJson.JsonMapper.ToJson(serverVal);
                    if (jsonKey == "Table_Shop")
                    {
                        var _data = LitJson.JsonMapper.ToObject<Table_Shop>(strJson);
                        _listShopData.Add(_data);
                        if (oldShopList.Find(p => p.Key.Equals(_data.Key) == true) == null)
                        {
                            _listNewShopData.Add(_data);
                            AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_SHOPITEM] = true;
                        }
                    }
                }
            }
        }
    }
  
    #region Attendance

    /// <summary>
    /// AttendanceType is replaced before the ErrorCode check, so a failed response leaves it as an
    /// empty list.
    /// </summary>
    private void PacketHandlerAttendanceCheck(WebResponseState obj)
    {
        W2C_ATTENDANCE_CHECK packet = (W2C_ATTENDANCE_CHECK)obj;
        AttendanceType = new List<int>();
        if (packet.result.ErrorCode == 0)
        {
            // Sorts RewardList in place by ascending Type, so AttendanceType comes out ordered and
            // index 0 is the lowest Type. Example: types [3,1] become [1,3].
            packet.result.RewardList.Sort(
                delegate (AttendanceInfo a, AttendanceInfo b)
                {
                    return a.Type.CompareTo(b.Type);
                });

            for (int i = 0; i < packet.result.RewardList.Count; ++i)
            {
                AttendanceType.Add(packet.result.RewardList[i].Type);
            }

            // Rewards are applied only when the entry with the lowest Type has a non-zero
            // RewardDayCount. An empty list skips this.
            if (packet.result.RewardList.Count > 0 && packet.result.RewardList[0].RewardDayCount != 0)
            {
                UpdateGiveRewardInfo(packet.result.RewardInfo, false);
            }
        }
    }
        
    #endregion


    #region Mail Reward

    /// <summary>
    /// Applies the granted rewards, then removes from _listMailInfo each mail whose index the
    /// server reports as rewarded. Indexes with no matching mail are ignored.
    /// </summary>
    private void HandlePakcetMailRewardAll(WebResponseState obj)
    {
        W2C_MAIL_REWARD_ALL res = (W2C_MAIL_REWARD_ALL)obj;
        if (res.result.ErrorCode == 0)
        {
            UpdateGiveRewardInfo(res.result.RewardInfo, false);

            if (res.result.RewardMailIndexList != null 
                && res.result.RewardMailIndexList.Count > 0)
            {
                // The first index is removed here, so when the loop below reaches it, Find returns
                // null and that entry is skipped.
                MailInfo remainMailInfo = _listMailInfo.Find(m => m.MailIndex == res.result.RewardMailIndexList[0]);
                if (remainMailInfo != null)
                    _listMailInfo.Remove(remainMailInfo);
            }
            
            // 보상 받은 메일 클라에서 지우기
            if (res.result.RewardMailIndexList != null)
            {
                for (int i = 0; i < res.result.RewardMailIndexList.Count; ++i)
                {
                    MailInfo mailInfo = _listMailInfo.Find(m => m.MailIndex == res.result.RewardMailIndexList[i]);
                    if (mailInfo != null)
                        _listMailInfo.Remove(mailInfo);
                }
            }
        }
    }

    /// <summary>
    /// Applies the reward for one mail, then removes the cached mail that matches the first
    /// reported index.
    /// </summary>
    private void HandlePakcetMailReward(WebResponseState obj)
    {
        W2C_MAIL_REWARD res = (W2C_MAIL_REWARD)obj;
        if (res.result.ErrorCode == 0)
        {
            UpdateGiveRewardInfo(res.result.RewardInfo, false);

            if (res.result.RewardMailIndexList != null
                && res.result.RewardMailIndexList.Count > 0)
            {
                MailInfo mailInfo = _listMailInfo.Find(m => m.MailIndex == res.result.RewardMailIndexList[0]);
                _listMailInfo.Remove(mailInfo);
            }
        }
    }

    #endregion

    #region Mail List

    /// <summary>
    /// Appends the received mails to whatever is already cached. Existing entries are kept and
    /// duplicates are not checked.
    /// </summary>
    private void HandlePakcetMailList(WebResponseState obj)
    {
        W2C_MAIL_LIST packet = (W2C_MAIL_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.MailList != null)
            {
                _listMailInfo.AddRange(packet.result.MailList);
            }
        }
    }

    #endregion

    #region FavorpointSystem

    /// <summary>
    /// A TargetPCID of 0, or one with no owned PC, changes nothing. Otherwise the PC's favor point
    /// and last-give time are updated and the ID is dropped from _FavorPCList.
    /// </summary>
    private void HandlePakcetGiveFavorpoint(WebResponseState obj)
    {
        W2C_GIVE_FAVORPOINT packet = (W2C_GIVE_FAVORPOINT)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.TargetPCID != 0)
            {
                ClientPcInfo info = GetMyPCClient(packet.result.TargetPCID);
                if (info != null)
                {
                    info.FavorPoint = packet.result.CurrentFavorPoint;
                    // The stored time comes from GetDBTimestamp rather than from the packet.
                    info.LastGiveFavorPointTime = SingleTon<DataManager>.Instance.GetDBTimestamp();
                    _FavorPCList.Remove(packet.result.TargetPCID);
                }
            }
        }
    }

    #endregion FavorpointSystem

    /// <summary>
    /// Stores the weekday without checking ErrorCode.
    /// </summary>
    private void HandlePakcetServerTime(WebResponseState obj)
    {
        W2C_SERVER_TIME packet = (W2C_SERVER_TIME)obj;
        Weekday = packet.result.Weekday;
    }

    #region Quest

    /// <summary>
    /// A known quest key has IngCount and Status overwritten, and reaching COMPLETE adds the cached
    /// object to _CompleteQuestList and broadcasts NotiReddot. An unknown key goes to the
    /// single-quest QuestAdd, which broadcasts only if the new quest is already complete.
    /// </summary>
    private void HandlePakcetQuestUpdate(WebResponseState obj)
    {
        W2C_QUEST_UPDATE packet = (W2C_QUEST_UPDATE)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.QuestList != null && packet.result.QuestList.Count > 0)
            {
                for (int i = 0; i < packet.result.QuestList.Count; ++i)
                {
                    QuestInfo info = packet.result.QuestList[i];
                    if (_dicQuestInfo.ContainsKey(info.QuestKeyString))
                    {
                        _dicQuestInfo[info.QuestKeyString].IngCount = info.IngCount;
                        _dicQuestInfo[info.QuestKeyString].Status = info.Status;
                        if (info.Status == (int)QUEST_STATUS.COMPLETE)
                        {
                            _CompleteQuestList.Add(_dicQuestInfo[info.QuestKeyString]);
                            EventSystem.Handler.Broadcast(new EventSystem.Msg.NotiReddot());
                        }
                            
                    }
                    else
                    {
                        QuestAdd(info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies rewards, adds any follow-up quests, then marks the rewarded quest UIDs as paid.
    /// QuestAdd runs first so the added quests are already cached when QuestComplete scans
    /// _dicQuestInfo.
    /// </summary>
    private void HandlePakcetQuestRewardAll(WebResponseState obj)
    {
        W2C_QUEST_REWARD_ALL packet = (W2C_QUEST_REWARD_ALL)obj;
        if (packet.result.ErrorCode == 0)
        {
            QuestRewardResult reward = packet.result;
            UpdateGiveRewardInfo(reward.RewardInfo, false);

            if (reward.NewQuestList != null)
            {
                QuestAdd(reward.NewQuestList);
            }
            QuestComplete(reward.RewardQuestIdxList);
        }
    }

    /// <summary>
    /// Bulk overload: adds only keys not yet cached and records complete ones, but unlike the
    /// single overload it broadcasts no NotiReddot. Keys already cached keep their old progress.
    /// </summary>
    private void QuestAdd(List<QuestInfo> QuestList)
    {
        for (int i = 0; i < QuestList.Count; i++)
        {
            QuestInfo info = QuestList[i];
            if (!_dicQuestInfo.ContainsKey(info.QuestKeyString))
            {
                _dicQuestInfo.Add(info.QuestKeyString, new ClientQuestInfo(info));
                if (info.Status == (int)QUEST_STATUS.COMPLETE)
                {
                    _CompleteQuestList.Add(_dicQuestInfo[info.QuestKeyString]);
                }
            }
        }
    }

    /// <summary>
    /// Single overload: adds the quest only if its key is new. A complete quest is recorded and a
    /// NotiReddot broadcast is sent.
    /// </summary>
    private void QuestAdd(QuestInfo questInfo)
    {
        if (!_dicQuestInfo.ContainsKey(questInfo.QuestKeyString))
        {
            _dicQuestInfo.Add(questInfo.QuestKeyString, new ClientQuestInfo(questInfo));

            if (questInfo.Status == (int)QUEST_STATUS.COMPLETE)
            {
                _CompleteQuestList.Add(_dicQuestInfo[questInfo.QuestKeyString]);
                EventSystem.Handler.Broadcast(new NotiReddot());
            }
        }
    }

    /// <summary>
    /// Scans every cached quest. Each one whose UID appears in the list gets PAYMENT status, and
    /// all _CompleteQuestList entries with that UID are removed. Only the values are changed, not
    /// the dictionary, so the enumerator stays valid.
    /// </summary>
    private void QuestComplete(List<ulong> RewardQuestIdxList)
    {
        var itor = _dicQuestInfo.GetEnumerator();
        while (itor.MoveNext())
        {
            // List.Contains is a linear search, so the cost grows with cached quests times
            // rewarded UIDs.
            if (RewardQuestIdxList.Contains(itor.Current.Value.UID))
            {
                itor.Current.Value.Status = (int)QUEST_STATUS.PAYMENT;
                int cnt = _CompleteQuestList.RemoveAll(q => q.UID == itor.Current.Value.UID);
            }
        }
    }

    /// <summary>
    /// Single-quest reward follows the same order as HandlePakcetQuestRewardAll: rewards first,
    /// then new quests, then PAYMENT marking.
    /// </summary>
    private void HandlePakcetQuestReward(WebResponseState obj)
    {
        W2C_QUEST_REWARD packet = (W2C_QUEST_REWARD)obj;
        if (packet.result.ErrorCode == 0)
        {
            QuestRewardResult reward = packet.result;
            UpdateGiveRewardInfo(reward.RewardInfo, false);
            if (reward.NewQuestList != null)
            {
                QuestAdd(reward.NewQuestList);
            }
            QuestComplete(reward.RewardQuestIdxList);
        }
    }

    /// <summary>
    /// Receives the event quest list response and changes no state.
    /// </summary>
    private void HandlePakcetEventQuestList(WebResponseState obj)
    {
    }

    /// <summary>
    /// Feeds in-progress achievements through the bulk QuestAdd, so already-cached keys are not
    /// refreshed and no red dot is broadcast.
    /// </summary>
    private void HandlePakcetAchievementIngList(WebResponseState obj)
    {
        W2C_ACHIEVEMENT_ING_LIST packet = (W2C_ACHIEVEMENT_ING_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.QuestList != null && packet.result.QuestList.Count > 0)
            {
                QuestAdd(packet.result.QuestList);
            }
        }
    }

    /// <summary>
    /// Completed achievements also go through the bulk QuestAdd. Those with COMPLETE status land in
    /// _CompleteQuestList.
    /// </summary>
    private void HandlePakcetAchievementCompleteList(WebResponseState obj)
    {
        W2C_ACHIEVEMENT_COMPLETE_LIST packet = (W2C_ACHIEVEMENT_COMPLETE_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.QuestList != null && packet.result.QuestList.Count > 0)
            {
                QuestAdd(packet.result.QuestList);
            }
        }
    }

    /// <summary>
    /// Time quests are merged the same way, and only unseen keys are added.
    /// </summary>
    private void HandlePakcetTimeQuestList(WebResponseState obj)
    {
        W2C_TIMEQUEST_LIST packet = (W2C_TIMEQUEST_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.QuestList != null && packet.result.QuestList.Count > 0)
            {
                QuestAdd(packet.result.QuestList);
            }
        }
    }

    /// <summary>
    /// Research quests are merged the same way through the bulk QuestAdd.
    /// </summary>
    private void HandlePakcetResearchQuestList(WebResponseState obj)
    {
        W2C_RESEARCHQUEST_LIST packet = (W2C_RESEARCHQUEST_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.QuestList != null && packet.result.QuestList.Count > 0)
            {
                QuestAdd(packet.result.QuestList);
            }
        }
    }
    #endregion Quest

    /// <summary>
    /// Socket packet applied without an error check. The level is compared before it is
    /// overwritten, so AccountLevelUp is broadcast only when the level actually changes.
    /// </summary>
    private void HandlerPakcetAccountExp(IPacketHandler obj)
    {
        S2C_ACCOUNT_EXP packet = (S2C_ACCOUNT_EXP)obj;

        if (_userInfo.AccountLevel != packet.AccountLevel)
            EventSystem.Handler.Broadcast(new AccountLevelUp(packet.AccountLevel));

        _userInfo.AccountLevel = packet.AccountLevel;
        _userInfo.AccountExp = packet.AccountExp;
    }

    /// <summary>
    /// After leaving battle, requests fresh currency data and recalculates the attributes of every
    /// PC in each battle squad.
    /// </summary>
    private void HandlerPacketBattleLogOut(IPacketHandler obj)
    {
        C2WPacket.Send_C2W_CURRENCY_INFO(AccessToken, WID);

        foreach (int i in GameManager.Instance.BattleSquadIndex)
        {
            // Each squad index is cast to byte, so values above 255 wrap around.
            var squadInfo = GetSquad((byte)i);
            var pcs = Common.GetSquadClientPcsInfo(squadInfo);
            foreach (var pc in pcs)
            {
                pc.UpdateAttr(false);
            }
        }
    }

    // 아이템 업데이트 공통팩킷
    private void HandlerPacketItemUpdate(IPacketHandler obj)
    {
        // Item changes from the socket server are passed unchanged to ItemUpdate together with
        // their update type.
        S2C_ITEM_UPDATE packet = (S2C_ITEM_UPDATE)obj;

        ItemUpdate(packet.Info, packet.UpdateType);
    }

    #region Quest
    /// <summary>
    /// Overwrites progress and status only for quests already cached. Unlike
    /// HandlePakcetQuestUpdate, it adds no unknown quests and does not touch _CompleteQuestList.
    /// </summary>
    private void HandlerPakcetQuestUPdateNtf(IPacketHandler obj)
    {
        S2C_QUEST_UPDATE_NTF packet = (S2C_QUEST_UPDATE_NTF)obj;
        if (packet.UpdateQuestInfo != null)
        {
            QuestInfo info = packet.UpdateQuestInfo;
            if (_dicQuestInfo.ContainsKey(info.QuestKeyString))
            {
                _dicQuestInfo[info.QuestKeyString].IngCount = info.IngCount;
                _dicQuestInfo[info.QuestKeyString].Status = info.Status;
            }
        }
    }
    #endregion Quest

    /// <summary>
    /// Drops the left chat room from _dicChatRoom. An unknown room index is ignored.
    /// </summary>
    private void HandlePakcetFriendRoomLeaveNtf(IPacketHandler obj)
    {
        CH2C_FRIEND_ROOM_LEAVE_NTF packet = (CH2C_FRIEND_ROOM_LEAVE_NTF)obj;

        if (_dicChatRoom.ContainsKey(packet.LeaveChatRoomIdx))
        {
            _dicChatRoom.Remove(packet.LeaveChatRoomIdx);
        }
    }

    #region EventSquest

    /// <summary>
    /// Creates the research list if it is missing, appends the started research and applies its
    /// reward with the flag set to true.
    /// </summary>
    private void HandlePakcetResearchBegin(WebResponseState obj)
    {
        W2C_RESEARCH_BEGIN packet = (W2C_RESEARCH_BEGIN)obj;
        if (packet.result.ErrorCode == 0)
        {
            if(_listResearchList == null)
                _listResearchList = new List<ResearchInfo>();

            _listResearchList.Add(packet.result.NewInfo);
            UpdateGiveRewardInfo(packet.result.RewardInfo, true);
        }
    }

    /// <summary>
    /// Stores the applied skin key, then points CurrentSkin at the ListCharSkin entry with that
    /// Key. If there is no match, it falls back to the first entry (index 0).
    /// </summary>
    private void HandlePakcetSetSkin(WebResponseState obj)
    {
        W2C_SET_SKIN res = (W2C_SET_SKIN)obj;
        if (res.result.ErrorCode == 0)
        {
            ClientPcInfo info = GetMyPCClient(res.result.ApplyPCID);
            if (info != null)
            {
                info.SetSkinKeyString = res.result.ApplySkinKeyString;

                int nidx = info.ListCharSkin.FindIndex(c => string.Equals(c.Key, res.result.ApplySkinKeyString) == true);
                if (nidx >= 0)
                {
                    info.CurrentSkinIndex = nidx;
                    info.CurrentSkin = info.ListCharSkin[nidx];
                }
                else
                {
                    info.CurrentSkinIndex = 0;
                    info.CurrentSkin = info.ListCharSkin[0];
                }
            }
        }
    }

    /// <summary>
    /// After applying rewards, adds each granted skin key to the target PC's HaveSkinList and plays
    /// its gift voice. It then adds the same keys to every PC returned by GetMyPCClientIndexAll for
    /// the same table key.
    /// </summary>
    private void HandlePakcetGift(WebResponseState obj)
    {
        W2C_GIFT packet = (W2C_GIFT)obj;
        if (packet.result.ErrorCode == 0)
        {
            UpdateGiveRewardInfo(packet.result.RewardInfo, true);

            ClientPcInfo info = GetMyPCClient(packet.result.TargetPCID);
            if (info != null)
            {
                // HaveSkinList is created on demand so the Add calls below have a list to append
                // to.
                if (info.HaveSkinList == null)
                    info.HaveSkinList = new List<SkinInfo>();

                if (packet.result.RewardInfo.PCSkinKeyList != null)
                {
                    for (int i = 0; i < packet.result.RewardInfo.PCSkinKeyList.Count; ++i)
                    {
                        SkinInfo skinInfo = new SkinInfo();
                        skinInfo.SkinKeyString = packet.result.RewardInfo.PCSkinKeyList[i];
                        info.HaveSkinList.Add(skinInfo);
                    }
                }

                GameSoundManager.Instance.PlayVoice(info.Index, GlobalDefines.VOICETYPE.GIFT, 1.0f, 0f, true);

                List<ClientPcInfo> list = GetMyPCClientIndexAll(info.PCTable.Key);
                for (int i = 0; i < list.Count; ++i)
                {
                    ClientPcInfo ainfo = list[i];
                    if (ainfo.HaveSkinList == null)
                        ainfo.HaveSkinList = new List<SkinInfo>();

                    if (packet.result.RewardInfo.PCSkinKeyList != null)
                    {
                        for (int j = 0; j < packet.result.RewardInfo.PCSkinKeyList.Count; ++j)
                        {
                            SkinInfo skinInfo = new SkinInfo();
                            skinInfo.SkinKeyString = packet.result.RewardInfo.PCSkinKeyList[j];
                            ainfo.HaveSkinList.Add(skinInfo);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies status, times, effect and result from SuccessInfo onto the cached research with the
    /// same UID, then applies the reward.
    /// </summary>
    private void HandlePakcetResearchUseItem(WebResponseState obj)
    {
        W2C_RESEARCH_USEITEM res = (W2C_RESEARCH_USEITEM)obj;
        if (res.result.ErrorCode == 0)
        {
            ResearchInfo info = _listResearchList.Find(l => l.UID == res.result.SuccessInfo.UID);
            info.Status = res.result.SuccessInfo.Status;
            info.StartTime = res.result.SuccessInfo.StartTime;
            info.EndTime = res.result.SuccessInfo.EndTime;
            info.EffectValue = res.result.SuccessInfo.EffectValue;
            info.ResultType = res.result.SuccessInfo.ResultType;
            UpdateGiveRewardInfo(res.result.RewardInfo, true);
            

            // Only the research with this key also raises the daily-training red dot. The
            // research-complete dot is always raised.
            if (info.ResearchKeyString.Equals("Research_AI_Simulator_Lv1"))
                AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_DAILYTRAINING] = true;

            AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_RESEARCH_COMPELTE] = true;

            // Looks up the finished research's table row so that research in its category can be
            // checked for new unlocks.
            Table_Research complete = GetTableResearch(info.ResearchKeyString);
            CheckResearchAlram(complete);
        }
    }

    /// <summary>
    /// Walks every research in the same category as the finished one. A met Unlock_Condition raises
    /// the new-research dot. A required quest that counts as complete raises the research-possible
    /// dot. Flags are only set to true here.
    /// </summary>
    private void CheckResearchAlram(Table_Research complete)
    {
        List<Table_Research> list =
            SingleTon<DataManager>.Instance.GetTableResearch((RESEARCH_CATEGORY)complete.Research_Category);
        for (int ix = 0; ix < list.Count; ++ix)
        {
            if (IsResearchUnLock(list[ix].Unlock_Condition))
            {
                AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_RESEARCH_NEW] = true;
            }
            for(int iReqi = 0;iReqi < list[ix].Research_ReqQuest.Length; ++iReqi)
            {
                // Empty slots in Research_ReqQuest are skipped, so an array padded with empty keys
                // is fine.
                if (!string.IsNullOrEmpty(list[ix].Research_ReqQuest[iReqi]))
                {
                    Table_Quest tableQuest =
                        SingleTon<DataManager>.Instance.GetTableQuest(list[ix].Research_ReqQuest[iReqi]);
                    if (IsQuestCompleteResearch(tableQuest))
                    {
                        AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_RESEARCH_POSSIBLE] = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each non-null entry, copies the server values onto the cached research with the same
    /// UID, raises the same red dots as HandlePakcetResearchUseItem and rechecks its category.
    /// </summary>
    private void HandlePakcetResearchUpdate(WebResponseState obj)
    {
        W2C_RESEARCH_UPDATE packet = (W2C_RESEARCH_UPDATE)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.UpdateResearchList == null)
                return;

            for (int i = 0; i < packet.result.UpdateResearchList.Count; ++i)
            {
                ResearchInfo r = packet.result.UpdateResearchList[i];
                if (r != null)
                {
                    ResearchInfo info = _listResearchList.Find(l => l.UID == r.UID);
                    info.Status = r.Status;
                    info.StartTime = r.StartTime;
                    info.EndTime = r.EndTime;
                    info.EffectValue = r.EffectValue;
                    info.ResultType = r.ResultType;

                    if (info.ResearchKeyString.Equals("Research_AI_Simulator_Lv1"))
                        AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_DAILYTRAINING] = true;

                    AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_RESEARCH_COMPELTE] = true;

                    Table_Research complete = GetTableResearch(info.ResearchKeyString);
                    CheckResearchAlram(complete);
                }
            }
        }
    }

    /// <summary>
    /// Removes the cancelled research by UID. An unknown UID leaves the list unchanged.
    /// </summary>
    private void HandlePakcetResearchCancel(WebResponseState obj)
    {
        W2C_RESEARCH_CANCEL res = (W2C_RESEARCH_CANCEL)obj;
        if (res.result.ErrorCode == 0)
        {
            int idx = _listResearchList.FindIndex(r => r.UID == res.result.UID);
            if (idx != -1)
                _listResearchList.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Replaces the whole list reference, and turns null into an empty list so later Add and Find
    /// calls have a list.
    /// </summary>
    private void HandlePakcetResearchList(WebResponseState obj)
    {
        W2C_RESEARCH_LIST packet = (W2C_RESEARCH_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            _listResearchList = packet.result.ResearchList;

            if (_listResearchList == null)
                _listResearchList = new List<ResearchInfo>();
        }
    }
    #endregion EventSquest

    /// <summary>
    /// Instant notices are kept at the front. A new SHUTDOWN notice replaces any earlier instant
    /// shutdown and goes to index 0. Other notices go right after the last instant one. Example:
    /// [I1, I2, S1] gives index 2, which makes [I1, I2, new, S1]. With no instant notice,
    /// FindLastIndex returns -1, so the notice is inserted at 0.
    /// </summary>
    private void HandlePakcetInstantNotice(IPacketHandler obj)
    {
        var packet = (CH2C_INSTANT_NOTICE)obj;

        GameNotice notice = new GameNotice();
        notice.NoticeType = (NOTICE_TYPE)packet.NoticeType;
        notice.NoticeMsg = packet.NoticeMsg;
        notice.Title = packet.Title;
        notice.Instant = true;

        if (notice.NoticeType == NOTICE_TYPE.SHUTDOWN)
        {
            _listGameNotice.RemoveAll(a => a.Instant == true && a.NoticeType == NOTICE_TYPE.SHUTDOWN);
            _listGameNotice.Insert(0, notice);
        }
        else
        {
            int lastInstantIdx = _listGameNotice.FindLastIndex(a => a.Instant == true);
            _listGameNotice.Insert(lastInstantIdx+1, notice);
        }
    }

    /// <summary>
    /// System notices: a non-shutdown notice is appended at the end.
    /// </summary>
    private void HandlePakcetSystemNotice(IPacketHandler obj)
    {
        var packet = (CH2C_SYSTEM_NOTICE)obj;

        GameNotice notice = new GameNotice();
        notice.NoticeType = (NOTICE_TYPE)packet.NoticeType;
        notice.NoticeMsg = packet.NoticeMsg;
        notice.Title = packet.Title;
        notice.Instant = false;

        if (notice.NoticeType == NOTICE_TYPE.SHUTDOWN)
        {
            // Any earlier system shutdown is removed, then the new one goes after the first
            // remaining system notice. Example: [I1, S1, S2] gives firstSysIdx 1, so it is
            // inserted at 2. With no system notice, -1 + 1 puts it at 0.
            _listGameNotice.RemoveAll(a => a.Instant == false && a.NoticeType == NOTICE_TYPE.SHUTDOWN);
            int firstSysIdx = _listGameNotice.FindIndex(a => a.Instant == false);
            _listGameNotice.Insert(firstSysIdx + 1, notice);
        }
        else
        {
            _listGameNotice.Add(notice);
        }
    }

    /// <summary>
    /// Removes the left room from _dicChatRoom the same way as the leave notification.
    /// </summary>
    private void HandlePakcetFriendRoomLeave(IPacketHandler obj)
    {
        CH2C_FRIEND_ROOM_LEAVE packet = (CH2C_FRIEND_ROOM_LEAVE)obj;

        if (_dicChatRoom.ContainsKey(packet.LeaveChatRoomIdx))
        {
            _dicChatRoom.Remove(packet.LeaveChatRoomIdx);
        }
    }

    /// <summary>
    /// Creates the member list the first time a room index appears, then appends the entering
    /// user's WID without a duplicate check.
    /// </summary>
    private void HandlePakcetFriendRoomEnterNtf(IPacketHandler obj)
    {
        CH2C_FRIEND_ROOM_ENTER_NTF packet = (CH2C_FRIEND_ROOM_ENTER_NTF)obj;

        if (!_dicChatRoom.ContainsKey(packet.EnterChatRoomIdx))
        {
            _dicChatRoom.Add(packet.EnterChatRoomIdx, new List<ulong>());
        }

        _dicChatRoom[packet.EnterChatRoomIdx].Add(packet.EnterUserWid);
    }

    /// <summary>
    /// Receives the room-creation notification and changes no state.
    /// </summary>
    private void HandlePakcetFriendCreateRoomNtf(IPacketHandler obj)
    {
    }

    /// <summary>
    /// Checks the error code but changes no state in either case.
    /// </summary>
    private void HandlePakcetFriendCreateRoom(IPacketHandler obj)
    {
        CH2C_FRIEND_CREATE_ROOM packet = (CH2C_FRIEND_CREATE_ROOM)obj;

        if (packet.nErrCode == 0)
        {
        }
    }
    /// <summary>
    /// Appends the collected PC keys to _listCollectionHero, keeping existing entries.
    /// </summary>
    private void HandlePakcetCollectionList(WebResponseState obj)
    {
        W2C_COLLECTION_LIST packet = (W2C_COLLECTION_LIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            if (packet.result.CollectPCKeyString != null)
            {
                _listCollectionHero.AddRange(packet.result.CollectPCKeyString);
            }
        }
    }
    /// <summary>
    /// The troop category is looked up from the response key. When it is found, its Squad_Index is
    /// recorded as rewarded. If the category had a pending collection red dot, it is removed and
    /// NotiReddot is broadcast.
    /// </summary>
    private void HandlePakcetCollectionReward(WebResponseState obj)
    {
        W2C_COLLECTION_REWARD packet = (W2C_COLLECTION_REWARD)obj;
        if (packet.result.ErrorCode == 0)
        {
            Table_TroopCategory reward_troop = GetTableTroopCategory(packet.result.TroopKeyString);
            UpdateGiveRewardInfo(packet.result.RewardInfo, true);
            if (reward_troop != null)
            {
                _SqIdxList.Add(reward_troop.Squad_Index);
                if (_listReddotCollectionReward.Contains(reward_troop))
                {
                    _listReddotCollectionReward.Remove(reward_troop);
                    EventSystem.Handler.Broadcast(new NotiReddot());
                }
            }
        }
    }
    /// <summary>
    /// Replaces _SqIdxList with the server's list instead of merging.
    /// </summary>
    private void HandlePakcetCollectionRewardSqList(WebResponseState obj)
    {
        W2C_COLLECTION_REWARD_SQLIST packet = (W2C_COLLECTION_REWARD_SQLIST)obj;
        if (packet.result.ErrorCode == 0)
        {
            _SqIdxList = packet.result.SqIdxList;
        }
    }

    #region Friend

    /// <summary>
    /// Removes the pending received request from the denied WID. A WID not in the list is ignored.
    /// </summary>
    private void PacketHandleFriendDeny(WebResponseState obj)
    {
        W2C_FRIEND_DENY res = (W2C_FRIEND_DENY)obj;
        if (res.result.ErrorCode == 0)
        {
            FriendInfo rInfo = _friendRecvList.Find(p => p.WID == res.result.RemoveFriendWID);

            if (rInfo != null)
            {
                _friendRecvList.Remove(rInfo);
            }
        }
    }

    /// <summary>
    /// Adds the accepted friend to _friendList and drops that WID's entry from the received-request
    /// list.
    /// </summary>
    private void PacketHandleFriendAccept(WebResponseState obj)
    {
        W2C_FRIEND_ACCEPT res = (W2C_FRIEND_ACCEPT)obj;
        if (res.result.ErrorCode == 0)
        {
            _friendList.Add(res.result.AcceptFriendInfo);

            FriendInfo rInfo = _friendRecvList.Find(p => p.WID == res.result.AcceptFriendInfo.WID);

            if (rInfo != null)
            {
                _friendRecvList.Remove(rInfo);
            }
        }
    }

    /// <summary>
    /// Removes the friend whose WID the server reports as removed, by its index in _friendList.
    /// </summary>
    private void PacketHandleFriendRemove(WebResponseState obj)
    {
        W2C_FRIEND_REMOVE res = (W2C_FRIEND_REMOVE)obj;
        if (res.result.ErrorCode == 0)
        {
            int iIdx = _friendList.FindIndex(p => p.WID == res.result.RemoveFriendWID);
            _friendList.RemoveAt(iIdx);
        }
    }
    #endregion Friend
}
