/*
 * Lookup helpers for the DataManager singleton that read the game's data tables in _TableManager
 * and a few client-side lists and caches. Most methods filter a table dictionary by one field and
 * return the first match, every match, or null. Methods that use Single throw unless exactly one
 * row matches. The character collection and troop category tables load lazily the first time they
 * are found empty. The story trigger lookup checks table rows against the in-progress and
 * completed story state kept elsewhere in this class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LO_JsonReader;

public partial class DataManager : SingleTon<DataManager> {

    /// <summary>
    /// Returns every story row whose DialogPCKeyString equals the key, in table enumeration order,
    /// or an empty list when none match.
    /// </summary>
    public List<Table_PCStory>   GetTablePcStory(string tablePcKey)
    {
        return _TableManager._Table_PCStory.Where(b => b.Value.DialogPCKeyString == tablePcKey).Select(b => b.Value).ToList();
    }
    public Table_PCStory   GetTablePcStory(int storyNo)
    {
        // Single throws unless exactly one row has this StoryNo, so an unknown number and a
        // duplicated number both raise an exception.
        return _TableManager._Table_PCStory.Where(b => storyNo == b.Value.StoryNo).Select(b => b.Value).Single();
    }

    /// <summary>
    /// Takes the first row of each grouped list in _Table_PCStory_Client, giving one entry per key;
    /// First throws if any group is empty.
    /// </summary>
    public List<Table_PCStory>   GetTablePcStartStory()
    {
        List<Table_PCStory> list = new List<Table_PCStory>();
        foreach (int key in _Table_PCStory_Client.Keys) 
        {
            list.Add(_Table_PCStory_Client[key].First());
        }

        return list;
    }

    /// <summary>
    /// Scans every group and returns the whole group that contains the story, not just the row.
    /// Returns null when no group has it; if several groups do, the first one in dictionary
    /// enumeration order wins.
    /// </summary>
    public List<Table_PCStory> GetTablePcStoryList(int storyNo)
    {
        foreach (var key in _Table_PCStory_Client) 
        {
            for (int i = 0, icount = key.Value.Count; i < icount; i++) 
            {
                Table_PCStory tableStory = key.Value[i];
                if (tableStory.StoryNo == storyNo) 
                {
                    return key.Value;
                }
            }
        }

        return null;
    }

    public List<Table_PCStory>   GetTablePcStory(List<int> storyNo)
    {
        // Keeps rows whose StoryNo appears in the given list. Comparing with check, which is
        // always true, gives the same result as the plain Contains.
        return _TableManager._Table_PCStory.Where(b => { var check = true; return storyNo.Contains(b.Value.StoryNo) == check;}).Select(b => b.Value).ToList();
    }


    /// <summary>
    /// Adds the stories that can start on this trigger to the caller's list and returns that same
    /// list. A row is a candidate when any of its three trigger types equals type. It is added only
    /// if every one of its three trigger slots passes DlgStartTriggerCheck against the same value
    /// and sub value.
    /// </summary>
    public List<Table_PCStory>   GetTablePcStoryTriggerType(List<Table_PCStory> list, DLG_START_TRIGGER_TYPE type, string triggerValue, string triggerValueSub = "")
    {
        var        enumer = _TableManager._Table_PCStory.GetEnumerator();
        // For STORYCLEAR the incoming value is a story number as text, and it is swapped for that
        // story's Key before comparing. int.Parse throws on non-numeric text, and the lookup
        // throws unless exactly one row has that number.
        if (type == DLG_START_TRIGGER_TYPE.STORYCLEAR)
            triggerValue = GetTablePcStory(int.Parse(triggerValue)).Key;

        while (enumer.MoveNext())
        {
            var kv = enumer.Current;
            var data = kv.Value;

            if (data.DgStartTriggerType1 == (int)type || data.DgStartTriggerType2 == (int)type || data.DgStartTriggerType3 == (int)type)
            {
                // The slots are checked in order, and the first failing slot skips the row through
                // continue.
                bool      checker = DlgStartTriggerCheck((DLG_START_TRIGGER_TYPE)data.DgStartTriggerType1, data.DgStartTriggerValue1, data.DgStartTriggerValueSub1, triggerValue, triggerValueSub);
                if (!checker) continue;
                checker = DlgStartTriggerCheck((DLG_START_TRIGGER_TYPE)data.DgStartTriggerType2, data.DgStartTriggerValue2, data.DgStartTriggerValueSub2, triggerValue, triggerValueSub);
                if (!checker)  continue;
                checker = DlgStartTriggerCheck((DLG_START_TRIGGER_TYPE)data.DgStartTriggerType3, data.DgStartTriggerValue3, data.DgStartTriggerValueSub3, triggerValue, triggerValueSub);
                if (!checker) continue;

                // Skips rows already in the list, stories in progress in _dicStoryIng and stories
                // completed in _listSuccessStoryIdx, so repeated calls add no duplicates.
                if (!list.Contains(data) && !_dicStoryIng.ContainsKey(data.StoryNo) && !_listSuccessStoryIdx.Contains(data.StoryNo))
                    list.Add(data);
            }
        }

        return list;
    }

    #region TABLE CutScene
    public List<string> GetCutSceneKeys(string chapter)
    {
        // Builds a prefix, for example chapter "3" gives "Cut_Ch3". StartsWith then matches any
        // key beginning with that text.
        string chap = "Cut_Ch" + chapter;
        // Filters on the dictionary key but returns each row's own Key field.
        return _TableManager._Table_CutScene.Where(k => { var check = true; return k.Key.StartsWith(chap) == check; }).Select(b => b.Value.Key).ToList();
    }
    public List<string> GetCutScene()
    {
        // Returns the FileName of every cutscene row with no filter.
        return _TableManager._Table_CutScene.Select(b => b.Value.FileName).ToList();
    }
    public List<string> GetCutScenekey(string key)
    {
        // Uses the same prefix test as GetCutSceneKeys with a caller-given prefix, and returns
        // file names.
        return _TableManager._Table_CutScene.Where(k => { var check = true; return k.Key.StartsWith(key) == check; }).Select(b => b.Value.FileName).ToList();
    }

    public Table_CutScene GetCutScene(string cutSceneIndex)
    {
        // Compares the row's Key field, not the dictionary key, and returns the first match or
        // null.
        List<Table_CutScene> list = _TableManager._Table_CutScene.Where(b => b.Value.Key == cutSceneIndex).Select(b => b.Value).ToList();
        return list.Count > 0 ? list[0] : null;
    }
    #endregion


    public Table_MissionObject GetTableMission(string key)
    {
        // Checking the key first returns null for an unknown key instead of letting the indexer
        // throw KeyNotFoundException.
        if (_TableManager._Table_MissionObject.ContainsKey(key))
            return _TableManager._Table_MissionObject [key];

        return null;
    }

    public Table_RequireResource GetTableRequireResource(int ActorBodyType, int ActorClassType, int RoleType, int Grade, int CoreLink)
    {
        // Returns the first row, in enumeration order, that matches all five values exactly, or
        // null if none does.
        var enume = _TableManager._Table_RequireResource.GetEnumerator();
        while (enume.MoveNext()) {
            var data = enume.Current.Value;
            if (data.ActorBodyType == ActorBodyType && data.ActorClassType == ActorClassType && data.RoleType == RoleType && data.Grade == Grade && data.CoreLink == CoreLink) {
                return data;
            }
        }
        return null;
    }

    #region TABLE CharCollection
    public Dictionary<string, Table_CharCollection> GetTableCharCollection()
    {
        // When the table is empty it is loaded before returning. The table instance itself is
        // returned, so caller edits change it.
        if (_TableManager._Table_CharCollection.Count == 0)
            LoadJsonFileCharCollection();
        return _TableManager._Table_CharCollection;
    }

    public Dictionary<string, Table_CharCollection> GetTableCharCollectionSortNumber()
    {
        // Builds a new dictionary, inserting entries in ascending Char_Number order.
        return GetTableCharCollection().OrderBy(p => p.Value.Char_Number).ToDictionary(p => p.Key, p => p.Value);
    }

    public Dictionary<string, Table_CharCollection> GetTableCharCollectionSortNumberReverse()
    {
        // Same as the method above, but inserts in descending Char_Number order.
        return GetTableCharCollection().OrderByDescending(p => p.Value.Char_Number).ToDictionary(p => p.Key, p => p.Value);
    }

    public Table_CharCollection GetTableCharCollection(string key)
    {
        if (_TableManager._Table_CharCollection.Count == 0)
            LoadJsonFileCharCollection();
        
        // Matches on the Char_Key field and returns the first match, or null when nothing matches.
        List<Table_CharCollection> list = _TableManager._Table_CharCollection.Where(p => { var check = true; return string.Equals(p.Value.Char_Key, key) == check; }).Select(c => c.Value).ToList();
        if (list == null || list.Count == 0)
            return null;

        return list [0];
    }
    #endregion

    #region TABLE TroopCategory
    public Dictionary<string, Table_TroopCategory> GetTableTroopCategory()
    {
        // Lazy load: an empty troop table is filled by LoadJsonFileTroops on first access.
        if (_TableManager._Table_TroopCategory.Count == 0)
            LoadJsonFileTroops();
        return _TableManager._Table_TroopCategory;
    }
    public Table_TroopCategory GetTableTroopCategory(string key)
    {
        if (_TableManager._Table_TroopCategory.Count == 0)
            LoadJsonFileTroops();
        
        // Single throws when no row or more than one row has this Key.
        return _TableManager._Table_TroopCategory.Where(p => { var check = true; return string.Equals(p.Value.Key, key) == check; }).Select(c => c.Value).Single();
    }
    #endregion

    //--------------------------------------------------------------
    // TABLE Reward
    //--------------------------------------------------------------
    public Table_Reward   GetTableReward(string key)
    {
        // Returns the first row whose Key field matches, or null.
        List<Table_Reward> list = _TableManager._Table_Reward.Where(p => { var check = true; return string.Equals(p.Value.Key, key) == check; }).Select(p => p.Value).ToList();
        return list.Count > 0 ? list [0] : null;
    }

    public List<Table_Reward>   GetTableRewardList(string key)
    {
        // Returns every row sharing the Key field, or an empty list when none do.
        return _TableManager._Table_Reward.Where(p => { var check = true; return string.Equals(p.Value.Key, key) == check; }).Select(p => p.Value).ToList();
    }

    internal ClientPcInfo   GetMater()
    {
        // Finds the owned character whose PCId equals the user's MasterPCID; Find returns null
        // when there is none.
        return _myAllCharacter.Find(p => p.PCId == _userInfo.MasterPCID);
    }

    //--------------------------------------------------------------
    // TABLE DailyDungeon
    //--------------------------------------------------------------
    public List<Table_DailyStage> GetTableDailyStage(WEEKDAY day)
    {
        // An OpeningDayType containing 0 makes a stage appear for every day. Otherwise the
        // weekday's integer value must be present, for example a stage with {1,3} appears only for
        // days whose enum value is 1 or 3.
        return _TableManager._Table_DailyStage.Where(t => { bool check = true; return (t.Value.OpeningDayType.Contains(0) || t.Value.OpeningDayType.Contains((int)day)) == check; }).Select(t => t.Value).ToList();
    }

    //--------------------------------------------------------------
    // TABLE EventChapter
    //--------------------------------------------------------------
    public List<Table_EventChapter> GetTableEventChapterApplyEvent()
    {
        // The result is cached after the first non-empty build. If no chapter has Apply_Event ==
        // 1, the list stays empty and the query runs again on every call.
        if (_listEventChapter.Count == 0)
            _listEventChapter = _TableManager._Table_EventChapter.Where(t => t.Value.Apply_Event == 1).Select(t => t.Value).ToList();
        
        return _listEventChapter;
    }

    // TABLE - MapChapter ---------------------------------------------
    public List<Table_MapChapter> GetTableMapChapter(GAME_MODE gameMode, int chaptIndex)
    {
        // A row matches when its game mode equals gameMode and Common.GetChapterIndexfromChapter
        // maps it to chaptIndex.
        return _TableManager._Table_MapChapter.Where(t => t.Value.GameModeType == (int)gameMode && Common.GetChapterIndexfromChapter(t.Value) == chaptIndex).Select(t => t.Value).ToList();
    }

    //--------------------------------------------------------------
    // TABLE Research
    //--------------------------------------------------------------
    public List<Table_Research> GetTableResearch(RESEARCH_CATEGORY rCategory)
    {
        return _TableManager._Table_Research.Where(t => t.Value.Research_Category == (int)rCategory).Select(t => t.Value).ToList();
    }
    public Table_Research GetTableResearch(string key)
    {
        // Returns null for an unknown key.
        if (_TableManager._Table_Research.ContainsKey(key) == false) return null;

        return _TableManager._Table_Research [key];
    }
    public Table_Research GetTableResearch(RESEARCH_RESULT eResult)
    {
        // SingleOrDefault returns null when no row has this result and throws when more than one
        // does.
        return _TableManager._Table_Research.Where(p => p.Value.Research_Result == (int)eResult).Select(p => p.Value).SingleOrDefault();
    }

    //--------------------------------------------------------------
    // TABLE ROBOT MAKING
    //--------------------------------------------------------------
    public List<Table_RobotMaking> GetTableRobotMaking()
    {
        return _TableManager._Table_RobotMaking.Select(t => t.Value).ToList();
    }

    //--------------------------------------------------------------
    // TABLE Skin
    //--------------------------------------------------------------

    public List<Table_CharSkin> GetTableSkin(string pcKey)
    {
        // Returns every skin whose Skin_Equip_Char equals pcKey.
        return _TableManager._Table_CharSkin.Where(p => { var check = true; return string.Equals(p.Value.Skin_Equip_Char, pcKey) == check; }).Select(p => p.Value).ToList();
    }

    public Table_CharSkin GetTableSkinDefault(string pcKey)
    {
        // The default skin is found by the dictionary key prefix "default_". The method returns
        // null when there is none and throws when several match.
        return _TableManager._Table_CharSkin.Where(p => { var check = true; return p.Key.StartsWith("default_") && string.Equals(p.Value.Skin_Equip_Char, pcKey) == check; }).Select(p => p.Value).SingleOrDefault();
    }

    //--------------------------------------------------------------
    // TABLE  - LoginReward
    //--------------------------------------------------------------
    public List<Table_LoginReward> GetTableLoginReward(int Login_Reward_Year, int Login_Reward_Month)
    {
        // A row is returned only when both its year and its month match.
        return _TableManager._Table_LoginReward.Where(p => p.Value.Login_Reward_Year == Login_Reward_Year && p.Value.Login_Reward_Month == Login_Reward_Month).Select(p => p.Value).ToList();
    }

    public List<Table_EventLoginReward> GetTableEventLoginReward(int AttendanceType)
    {
        return _TableManager._Table_EventLoginReward.Where(p => p.Value.AttendanceType == AttendanceType).Select(p => p.Value).ToList();
    }
    //--------------------------------------------------------------
    // TABLE ShopDesc
    //--------------------------------------------------------------
    public Table_ShopDesc GetTableShopDesc(string key)
    {
        // Returns null for an unknown key.
        if (_TableManager._Table_ShopDesc.ContainsKey(key))
            return _TableManager._Table_ShopDesc [key];

        return null;
    }


    public List<Table_Shop> GetTableShop(SHOP_CATEGORY category)
    {
        // Reads _listShopData rather than _TableManager, and FindAll returns an empty list when
        // nothing matches.
        return _listShopData.FindAll(p => p.ProductType == (int)category);
    }

    public Table_Shop GetTableShop(string key) 
    {
        // Returns the first product with this Key, or null.
        return _listShopData.Find(p => { var check = true; return string.Equals(p.Key, key) == check; });
    }

    public Table_Shop GetTableShopSKU(string sku) 
    {
        // Returns the first product whose BillingID equals sku, or null.
        return _listShopData.Find(p => { var check = true; return string.Equals(p.BillingID, sku) == check; });
    }
    //--------------------------------------------------------------
    // TABLE Account
    //--------------------------------------------------------------
    public Table_AccountExp   GetTableAccount(int level)
    {
        // Scans linearly and returns the first row with this Level, or null.
        var        enume = _TableManager._Table_AccountExp.GetEnumerator();
        while (enume.MoveNext())
        {
            var data = enume.Current.Value;
            if (data.Level == level)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the equipment, consumable and material tables in that order, and the first table
    /// holding the key wins. For equipment, itemType comes from the row; the other two tables set
    /// fixed constants. With no match the method returns null and leaves itemType unchanged, so
    /// callers cast the result by itemType.
    /// </summary>
    public object   GetTableItem(string key, ref ITEM_TYPE itemType)
    {
        if (_TableManager._Table_ItemEquip.ContainsKey(key))
        {
            var item = _TableManager._Table_ItemEquip [key];
            itemType = (ITEM_TYPE)item.ItemType;
            return item;
        }
        else if (_TableManager._Table_ItemConsumable.ContainsKey(key))
        {
            itemType = ITEM_TYPE.CONSUMABLE;
            return _TableManager._Table_ItemConsumable [key];
        }
        else if (_TableManager._Table_ItemMaterial.ContainsKey(key))
        {
            itemType = ITEM_TYPE.MATERIAL;
            return _TableManager._Table_ItemMaterial [key];
        }

        return    null;
    }

    //--------------------------------------------------------------
    // 2DALL
    //--------------------------------------------------------------
    public List<string> GetTable2dall()
    {
        // Returns the PC2DModelID of every PC row, keeping duplicates.
        return _TableManager._Table_PC.Select(p => p.Value.PC2DModelID).ToList();
    }
}
