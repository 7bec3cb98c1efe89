/*
 * Answers read-only questions about the player state cached on the DataManager singleton: quests,
 * story progress, research, shop purchases, mail and collection books, plus text formatting of
 * character stats. Most queries scan a list or dictionary field and return the first or last
 * match, null, or false. The red-dot ("Alram") methods OR together booleans in AlramNotice,
 * indexed by GlobalDefines.REDDOT values. The mail packet handler and the squad-collection check
 * are the writers shown here that raise those flags. The timestamp helpers estimate server time
 * from a stored value (mDBTime) plus the time elapsed since mStartDateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LO_ClientNetwork;
using UnityEngine;

public partial class DataManager : SingleTon<DataManager>
{
    #region Quest

    public List<ClientQuestInfo> GetAllQuest()
    {
        // Builds a new list on each call, so callers may reorder or trim it without touching the
        // dictionary; the ClientQuestInfo objects themselves are shared.
        return _dicQuestInfo.Select(q => q.Value).ToList();
    }

    public ClientQuestInfo GetQuest(string key)
    {
        // Returns null rather than throwing for an unknown key; callers such as
        // IsQuestCompleteResearch rely on that null.
        if (_dicQuestInfo.ContainsKey(key))
        {
            return _dicQuestInfo[key];
        }
        return null;
    }
    #endregion

    #region Story
    /// <summary>
    /// A quest counts as complete when its progress count exactly equals QuestCompleteValue, or
    /// otherwise when its status is COMPLETE. A quest with no client record is never complete.
    /// Example: IngCount 5 and QuestCompleteValue 5 gives true before the status is checked.
    /// </summary>
    public bool IsQuestCompleteResearch(Table_Quest quest)
    {
        uint nowIngCount = 0;
        ClientQuestInfo clientQuestInfo = SingleTon<DataManager>.Instance.GetQuest(quest.Key);
        if (clientQuestInfo != null)
        {
            nowIngCount = clientQuestInfo.IngCount;
        }
        else
        {
            return false;
        }


        // Exact equality only; a count that has passed the target falls through to the status
        // check.
        if (nowIngCount == quest.QuestCompleteValue)
        {
            return true;
        }
        else
        {
            return clientQuestInfo != null && clientQuestInfo.Status == (byte)QUEST_STATUS.COMPLETE;
        }
    }

    /// <summary>
    /// True if any completed story number is the last StoryNo in its story list (the whole story
    /// has been seen), or if any in-progress story is present.
    /// </summary>
    public bool IsPcStoryView()
    {
        List<int> completeList = SingleTon<DataManager>.Instance.GetPcStoryComplete();
        for (int i = 0, size = completeList.Count; i < size; i++)
        {
            int no = completeList[i];
            //이야기가 다 봤는지
            if (SingleTon<DataManager>.Instance.GetTablePcStoryList(no).Last().StoryNo == no)
            {
                return true;
            }
        }

        Dictionary<int, Table_PCStory> incompleteList = SingleTon<DataManager>.Instance.GetPcStoryIng();
        //진행에서 이야기가 조건을 충족했는지
        if (incompleteList.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Collects one chapter stage for each completed story that names a stage in DgStageOpen.
    /// Stories with no table row or an empty DgStageOpen are skipped. The result follows the order
    /// of the completed list.
    /// </summary>
    public List<Table_MapStage> GetPcStroyMapStage()
    {
        List<Table_MapStage> lists = new List<Table_MapStage>();
        List<int> completeList = SingleTon<DataManager>.Instance.GetPcStoryComplete();
        for (int i = 0, size = completeList.Count; i < size; i++)
        {
            int no = completeList[i];
            Table_PCStory pcStory = GetTablePcStory(no);
            if (pcStory != null)
            {
                if (string.IsNullOrEmpty(pcStory.DgStageOpen) == false)
                {
                    lists.Add(GetTableChapterStage(pcStory.DgStageOpen));
                }
            }
        }

        return lists;
    }
    #endregion

    #region Reserach
    /// <summary>
    /// An empty condition list, or one whose first entry is "0", means no requirement. Otherwise
    /// every key must match a research entry whose status is anything other than ING. Example:
    /// ["A","B"] with A complete and B still ING gives false.
    /// </summary>
    public bool IsResearchUnLock(List<string> condition)
    {
        if (condition.Count == 0 || string.Equals(condition[0], "0"))
        {
            return true;
        }
        for (int i = 0; i < condition.Count; i++)
        {
            int index = _listResearchList.FindIndex(l => string.Equals(l.ResearchKeyString, condition[i]) && l.Status != (byte)RESEARCH_STATUS.ING);
            if (index == -1)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the first in-progress research whose table row has the given category, or null if
    /// none does.
    /// </summary>
    public ResearchInfo IsResearchIng(RESEARCH_CATEGORY category)
    {
        for (int i = 0; i < _listResearchList.Count; i++)
        {
            ResearchInfo inp = _listResearchList[i];
            if (inp.Status == (byte)RESEARCH_STATUS.ING)
            {
                if (GetTableResearch(inp.ResearchKeyString).Research_Category == (int)category)
                {
                    return inp;
                }
            }
        }

        return null;
    }

    public ResearchInfo IsResearchIng(string key)
    {
        for (int i = 0; i < _listResearchList.Count; i++)
        {
            ResearchInfo inp = _listResearchList[i];
            if (inp.Status == (byte)RESEARCH_STATUS.ING)
            {
                if (inp.ResearchKeyString.Equals(key))
                {
                    return inp;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only COMPLETE entries count; a key that is still ING returns false.
    /// </summary>
    public bool IsResearchCompleteRobot(string needResearch)
    {
        for (int i = 0; i < _listResearchList.Count; i++)
        {
            ResearchInfo inp = _listResearchList[i];
            if (inp.Status == (byte)RESEARCH_STATUS.COMPLETE)
            {
                if (inp.ResearchKeyString == needResearch)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// First in-progress research of any category, in list order.
    /// </summary>
    public ResearchInfo IsResearchIng()
    {
        for (int i = 0; i < _listResearchList.Count; i++)
        {
            ResearchInfo inp = _listResearchList[i];
            if (inp.Status == (byte)RESEARCH_STATUS.ING)
            {
                    return inp;
            }
        }
        return null;
    }
    
    public string GetResourceSearchValue(RESEARCH_RESULT rResult)
    {
        // FindLast picks the match nearest the end of the list when several completed entries
        // share the result type. "0" is returned instead of null so callers always get a value
        // string.
        ResearchInfo inp = _listResearchList.FindLast(r => r.Status == (byte)RESEARCH_STATUS.COMPLETE && r.ResultType == (byte)rResult);
        if (inp != null)
        {
            return inp.EffectValue;
        }
        else
        {
            return "0";
        }
    }
    public ResearchInfo GetResourceSearchInfo(RESEARCH_RESULT rResult)
    {
        ResearchInfo inp = _listResearchList.FindLast(r => r.Status == (byte)RESEARCH_STATUS.COMPLETE && r.ResultType == (byte)rResult);
        return inp;
    }

    public ResearchInfo GetResourceSearchInfo(string key)
    {
        ResearchInfo inp = _listResearchList.FindLast(r => r.Status == (byte)RESEARCH_STATUS.COMPLETE && string.Equals(r.ResearchKeyString, key)==true);
        return inp;
    }    
    #endregion

    // Mail 
    public List<MailInfo> GetMailList()
    {
        // Returns the field itself, so callers see and share later changes to this list.
        return _listMailInfo;
    }

    #region Shop

    public ShopBuyInfo GetShopBuyInfo(string key)
    {
        if (_dicShopBuyInfo.ContainsKey(key))
        {
            return _dicShopBuyInfo[key];
        }
        return null;
    }

    public List<ShopBuyInfo> GetShopBuyInfoType(SHOP_ITEM_TYPE type)
    {
        List<ShopBuyInfo> lists = new List<ShopBuyInfo>();
        foreach (KeyValuePair<string, ShopBuyInfo> pair in _dicShopBuyInfo)
        {
            if (pair.Value.ShopItemType == (byte)type)
            {
                lists.Add(pair.Value);
            }
        }

        return lists;
    }


    #endregion

    /// <summary>
    /// Replaces the list instead of clearing it, so a list handed out earlier by GetMailList keeps
    /// its old contents.
    /// </summary>
    public void MailListInit()
    {
        _listMailInfo = null;
        _listMailInfo = new List<MailInfo>();
    }

    public bool IsAlramResearch()
    {
        // Reports no research alarm whatever the research state is.
        return false;
    }

    public bool IsAlramWorld()
    {
        bool flag = true;
        // == binds tighter than ||, so only the last flag is compared with true; since it is
        // already a bool, the result is a plain OR of the three flags.
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_DAILYTRAINING] || AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_STORYDUNGEON] || AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_EVENTDUNGEON] == flag;
    }


    public bool IsAlramSquad()
    {
        // Lights the squad button if Common.IsRedDotSquad flags any one squad; it stops at the
        // first hit.
        List<SquadInfo> squadInfos = GetAllSquadInfo();
        for (int i = 0; i < squadInfos.Count; i++)
        {
            SquadInfo info = squadInfos[i];
            if(Common.IsRedDotSquad(info))
                return true;   
        }
        return false;
    }

    public bool IsAlramWorkShot()
    {
        bool flag = true;
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_CREATEPCCOMPELTE] || AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_CREATE_ITEM_COMPELTE] == flag;
    }

    public bool IsAlramBase()
    {
        bool flag = true;
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_RESEARCH_COMPELTE] || AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_RESEARCH_POSSIBLE] == flag;
    }

    public bool IsAlramFriend()
    {
        bool flag = true;
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_FRIEND] == flag;
    }

    public bool IsAlramMail()
    {
        bool flag = true;
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_NORMAL_MAIL] ||  AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_SYSTEM_MAIL] == flag;
    }

    public bool IsAlramQuest()
    {
        bool flag = true;
        return IsReddotQuestCompelte() == flag;
    }

    public bool IsAlramShop()
    {
        bool flag = true;
        return AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_SHOPITEM] == flag;
    }

    public bool IsAlramCollectionBook()
    {
        // Lit when any hero is still marked new in the collection, or when a squad collection
        // reward is waiting.
        return _listReddotCollectionHero.Count > 0 || AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_SQUAD_COLLECTION_REWARD];
    }

    public bool IsAlramRecovery()
    {
        return GetPCNeedRecovery().Count > 0;
    }

    public bool IsNewReddotCollectionHero(Table_CharCollection tCharCollection)
    {
        return _listReddotCollectionHero.Contains(tCharCollection);
    }

    public bool IsNewReddotCollectionHeroType(ACTOR_BODY_TYPE type)
    {
        return _listReddotCollectionHero.Find(l => l.Char_BodyType == (byte) type) != null;
    }

    public void RemoveNewReddotCollectionHero(Table_CharCollection tCharCollection)
    {
        // The NotiReddot broadcast fires only when an entry was actually removed, so repeated
        // calls do not re-notify listeners.
        if (_listReddotCollectionHero.Count > 0 && _listReddotCollectionHero.Contains(tCharCollection))
        {
            _listReddotCollectionHero.Remove(tCharCollection);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NotiReddot());
        }
    }


    public bool IsNewReddotCollectionReward()
    {
        return !(_listReddotCollectionReward.Count == 0);
    }

    private void HandlePakcetMailInfo(WebResponseState obj)
    {
        // Mail flags are raised only when a server count is higher than the count saved in
        // GameOption. Example: saved 3 system mails and 5 from the server sets
        // REDDOT_NEW_SYSTEM_MAIL, and 5 becomes the saved count. Nothing here clears a flag.
        LO_ClientNetwork.W2C_MAIL_INFO packet = obj as LO_ClientNetwork.W2C_MAIL_INFO;
        if (packet.result.ErrorCode == (ushort)ERROR_CODE.SUCCESS)
        {
            if (packet.result.SystemMailCount > GameOption.SystemMailCount)
            {
                AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_SYSTEM_MAIL] = true;
            }

            if (packet.result.NormalMailCount > GameOption.NormalMailCount)
            {
                AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_NEW_NORMAL_MAIL] = true;
            }

            // The counts are saved even when they dropped, so the next packet compares against the
            // latest server values.
            GameOption.SystemMailCount = (int)packet.result.SystemMailCount;
            GameOption.NormalMailCount = (int)packet.result.NormalMailCount;

            GameOption.SaveReddot();
        }
    }

    public bool IsReddotQuestCompelte()
    {
        return !(_CompleteQuestList.Count == 0);
    }

    public bool IsReddotQuestCompelte(QUEST_TYPE questType)
    {
        // True if any completed quest has the given type.
        return (_CompleteQuestList.Find(q => q.QuestType == (byte) questType) != null);
    }

    public bool IsCheckNetGiftItem(ItemInfo newGift)
    {
        // Matches on ItemSN, so a different ItemInfo object for the same serial still counts.
        return _newGiftItemInfo.Find(p => p.ItemSN == newGift.ItemSN) != null;
    }
    
    //상점 상단 레드닷
    public bool IsReddotShopCategory(SHOP_CATEGORY category)
    {
        return _listNewShopData.Find(p => p.ProductType == (byte)category) != null;
    }

    public bool IsReddotShopItem(Table_Shop shopItem)
    {
        return _listNewShopData.Contains(shopItem);
    }

    public void RemoveReddotShopCategory(SHOP_CATEGORY category)
    {
        // Unlike RemoveNewReddotCollectionHero, this sends no NotiReddot broadcast.
        _listNewShopData.RemoveAll(p => p.ProductType == (byte) category);
    }

    public void RemoveNewGiftItme()
    {
        _newGiftItemInfo.Clear();
    }

    public void CheckReddotSquadCollectionReward(Table_TroopCategory troop)
    {
        if (troop == null)
            return;
        // Does nothing once the reward for this squad index has been taken. Otherwise it gathers
        // every collection row whose Troop_Category equals the troop key. If any row's Char_Key is
        // missing from _listCollectionHero it returns without a flag. If no rows match, the loop
        // never runs and the flag is raised.
        if (!SingleTon<DataManager>.Instance.IsCollectionReward(troop.Squad_Index))
        {
            List<Table_CharCollection> lists = GetTableCharCollection().Where(w => w.Value.Troop_Category.Equals(troop.Key) == true).Select(s => s.Value).ToList();
            foreach (Table_CharCollection collection in lists)
            {
                if (string.IsNullOrEmpty(_listCollectionHero.Find(p => p.Equals(collection.Char_Key))))
                {
                    return;
                }
            }
            AlramNotice[(int) GlobalDefines.REDDOT.REDDOT_SQUAD_COLLECTION_REWARD] = true;
            // Keeps each troop in the pending-reward list only once.
            if (!_listReddotCollectionReward.Contains(troop))
            {
                _listReddotCollectionReward.Add(troop);
            }
        }
    }

    public ulong GetDBTimestamp()
    {
        DateTime nowDateTime = DateTime.UtcNow;
        TimeSpan ts = nowDateTime - mStartDateTime;

        // Adds whole elapsed seconds to the stored time; the ulong cast drops the fraction.
        // Example: mDBTime 1000 and 2.7 s elapsed gives 1002.
        return mDBTime + (ulong)ts.TotalSeconds;
    }

    public double GetDBTimestampMil()
    {
        DateTime nowDateTime = DateTime.UtcNow;
        TimeSpan ts = nowDateTime - mStartDateTime;

        // Uses only the millisecond part (0–999) of the elapsed time, divided with integer
        // division. Example: 250 ms gives 99 - 25 = 74; the result runs from 99 down to 0 within
        // each second.
        return (99 - (ts.Milliseconds/10));
    }

    /// <summary>
    /// 인자값 아름다운 숫자로
    /// </summary>
    public static string GetAttr(float[,] attrValue, VALUE_TYPE valueType, ACTOR_ATTR_TYPE actorType)
    {
        // The array is indexed [value type, attribute]. RATE values are stored as fractions, so
        // they are multiplied by 100. Example: 0.15 becomes "15"; callers add "%" themselves.
        float res = attrValue[(byte)valueType, (byte)actorType];
        {
            if(valueType == VALUE_TYPE.RATE)
                res = res * 100f;
   
            return res.ToString();
        }

    }

    public static string GetAttrWithOutEnchant(ulong pcid, ACTOR_ATTR_TYPE actorType)
    {
        ClientPcInfo myPCClient = SingleTon<DataManager>.Instance.GetMyPCClient(pcid);
        // APPLY, CRI and EVADE are read from row 1 as rates, scaled by 100, passed through
        // Common.Get3float and given "%". Every other attribute comes from row 0, rounded down.
        // Example: 1234.7 becomes "1234".
        if (actorType == ACTOR_ATTR_TYPE.APPLY ||
            actorType == ACTOR_ATTR_TYPE.CRI ||
            actorType == ACTOR_ATTR_TYPE.EVADE)
        {
            float rate = myPCClient.attrValueWithOutEnchant[1, (byte)actorType];
            rate = Common.Get3float(rate*100f);
            return rate + "%";
        }
        else
        {
            float value = myPCClient.attrValueWithOutEnchant[0, (byte)actorType];
            value = Mathf.Floor(value);
            return value.ToString();
        }
    }

    public static string GetAttrPcAttack(float[,] attrValue)
    {
        return GetAttr(attrValue, VALUE_TYPE.ABS,  ACTOR_ATTR_TYPE.ATK);
    }

    public static string GetAttrPcDef(float[,] attrValue)
    {
        return GetAttr(attrValue, VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF);
    }

    public static string GetAttrPcAtkRate(float[,] attrValue)
    {
        // The rate wrappers (attack rate, evade, crit) add the "%" that GetAttr leaves off; the
        // absolute ones (attack, defense, HP) return the bare number.
        return GetAttr(attrValue, VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY) + "%";
    }

    public static string GetAttrPcHp(float[,] attrValue)
    {
        return GetAttr(attrValue, VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.HP);
    }

    public static string GetAttrPcAvoid(float[,] attrValue)
    {
        return GetAttr(attrValue, VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE) + "%";
    }

    public static string GetAttrPcCri(float[,] attrValue)
    {
        return GetAttr(attrValue, VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.CRI) + "%";
    }

}


/// <summary>
/// Holds three values: a target PC id, a core slot number on that PC, and a second PC id named
/// CorePCID.
/// </summary>
public class CorePcInfo
{
    public ulong TargetPCID { get; set; }
    public byte TargetCoreSlotNo { get; set; }
    public ulong CorePCID { get; set; }
}


/// <summary>
/// [Serializable] lets Unity's and .NET serializers handle these public fields, for example when
/// notice data is stored or inspected.
/// </summary>
[Serializable]
public class GameNotice
{
    public NOTICE_TYPE NoticeType;      //0==>WebToken없는메시지 1==>token메세지
    public string Title;                //공지의 제목
    public string NoticeMsg;            //공지의 메시지
    public bool Instant;                //다이얼로그를 바로 출력하느냐?
}
