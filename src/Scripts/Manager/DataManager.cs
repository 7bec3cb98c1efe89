/*
 * Answers game-data queries against the tables held in _TableManager, turning keys, enum values or
 * field matches into table rows or lists of rows. The ContainsKey and TryGetValue lookups return
 * null on a miss. The scans that end in Single throw when no row or several rows match, so a
 * caller must know which kind of lookup it is using. Several methods build a key from numbers
 * before the lookup. Others chain one lookup into another and read fields of the result without a
 * null check. Numbered slot fields are handled one by one: skills 1 to 10, grid positions 1 to 9
 * and upgrade levels 01 to 10.
 */
using System.Collections.Generic;
using System.Linq;
using LO_JsonReader;

public partial class DataManager : SingleTon<DataManager>
{
    /// <summary>
    /// Builds the usable skills of one skill group by checking its ten numbered slots in order, 1
    /// to 10. A slot is kept only when its SkillActiveType is at most activeType, its
    /// SkillActiveValue is at most grade, and its SkillIndex is neither empty nor "0". Each kept
    /// index is resolved through the single-key GetTableSkill overload, so the list keeps slot
    /// order. An unknown group key gives an empty list, not null.
    /// </summary>
    public List<Table_Skill> GetTableSkillGroup(string key, int activeType = 0 , byte grade = 0)
    {
        List<Table_Skill> listTableSkill = new List<Table_Skill>();

        if (_TableManager._Table_SkillGroup.ContainsKey(key))
        {
            Table_SkillGroup skillGroupInfo = _TableManager._Table_SkillGroup[key] as Table_SkillGroup;

            // A SkillIndex of "0" marks an unused slot in the same way as an empty one, so both
            // are skipped before any skill lookup is made.
            if (skillGroupInfo.SkillActiveType1 <= activeType && skillGroupInfo.SkillActiveValue1 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex1) == false && string.Equals(skillGroupInfo.SkillIndex1, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex1));
            if (skillGroupInfo.SkillActiveType2 <= activeType && skillGroupInfo.SkillActiveValue2 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex2) == false && string.Equals(skillGroupInfo.SkillIndex2, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex2));
            if (skillGroupInfo.SkillActiveType3 <= activeType && skillGroupInfo.SkillActiveValue3 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex3) == false && string.Equals(skillGroupInfo.SkillIndex3, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex3));
            if (skillGroupInfo.SkillActiveType4 <= activeType && skillGroupInfo.SkillActiveValue4 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex4) == false && string.Equals(skillGroupInfo.SkillIndex4, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex4));
            if (skillGroupInfo.SkillActiveType5 <= activeType && skillGroupInfo.SkillActiveValue5 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex5) == false && string.Equals(skillGroupInfo.SkillIndex5, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex5));
            if (skillGroupInfo.SkillActiveType6 <= activeType && skillGroupInfo.SkillActiveValue6 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex6) == false && string.Equals(skillGroupInfo.SkillIndex6, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex6));
            if (skillGroupInfo.SkillActiveType7 <= activeType && skillGroupInfo.SkillActiveValue7 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex7) == false && string.Equals(skillGroupInfo.SkillIndex7, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex7));
            if (skillGroupInfo.SkillActiveType8 <= activeType && skillGroupInfo.SkillActiveValue8 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex8) == false && string.Equals(skillGroupInfo.SkillIndex8, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex8));
            if (skillGroupInfo.SkillActiveType9 <= activeType && skillGroupInfo.SkillActiveValue9 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex9) == false && string.Equals(skillGroupInfo.SkillIndex9, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex9));
            if (skillGroupInfo.SkillActiveType10 <= activeType && skillGroupInfo.SkillActiveValue10 <= grade && string.IsNullOrEmpty(skillGroupInfo.SkillIndex10) == false && string.Equals(skillGroupInfo.SkillIndex10, "0") == false)
                listTableSkill.Add(GetTableSkill(skillGroupInfo.SkillIndex10));
        }

        return listTableSkill;
    }

    /// <summary>
    /// Derives activeType from grade: any grade above zero unlocks type 1. For example, grade 3
    /// becomes GetTableSkillGroup(key, 1, 3) and keeps slots with type at most 1 and value at most
    /// 3. Grade 0 becomes (key, 0, 0) and keeps only slots whose type and value are both 0 or less.
    /// </summary>
    public List<Table_Skill> GetTableSkill(string key, byte grade)
    {
        return GetTableSkillGroup(key, grade > 0 ? 1 : 0, grade);
    }

    public Table_GlobalValue GetTableGlobalValue(GLOBAL_VALUE_TYPE type)
    {
        // Scans every global value for a Type equal to the enum's integer value. Single throws if
        // that type is missing or appears more than once, so each GLOBAL_VALUE_TYPE needs exactly
        // one row.
        return _TableManager._Table_GlobalValue.Where(t => t.Value.Type == (int)type).Select(v => v.Value).Single();
    }

    public Table_Grid GetTableGrid(string index)
    {
        Table_Grid Table_GridInfo = null;
        if (_TableManager._Table_Grid.ContainsKey(index))
        {
            Table_GridInfo = _TableManager._Table_Grid[index];
        }
        return Table_GridInfo;
    }

    public Table_SkillLevel GetTableSkillLevel(string skillIndex, int skillLevel)
    {
        Table_SkillLevel findSkillLevel = null;

        // Runs a linear scan over all skill-level rows, matching on both SkillIndex and SkillLevel
        // rather than on the dictionary key. On no match, FirstOrDefault yields a default pair
        // whose Key is null, and the next check uses that to return null.
        KeyValuePair<string, Table_SkillLevel> keyValue = _TableManager._Table_SkillLevel.FirstOrDefault(p => (p.Value as Table_SkillLevel).SkillIndex == skillIndex && (p.Value as Table_SkillLevel).SkillLevel == skillLevel);
        if (keyValue.Key != null)
            findSkillLevel = keyValue.Value as Table_SkillLevel;

        return findSkillLevel;
    }

    public Table_Monster GetTableMonster(string key)
    {
        Table_Monster table_MonsterInfo = null;
        if (_TableManager._Table_Monster.ContainsKey(key))
        {
            table_MonsterInfo = _TableManager._Table_Monster[key];
        }
        return table_MonsterInfo;
    }
    /// <summary>
    /// Turns the nine Pos fields of a grid row into (slot number, value) pairs. Positions whose
    /// text is exactly "0" are skipped. For example, Pos1 "0" and Pos2 "1.5" give a single entry
    /// (2, 1.5) from those two fields. Any other text goes to decimal.Parse, so a null or
    /// non-numeric Pos throws, and parsing follows the current culture.
    /// </summary>
    public List<Common.TargetGridData> GetTargetGridData(Table_Grid tableGrid)
    {
        List<Common.TargetGridData> listTargetGridData = new List<Common.TargetGridData>();

        if (string.Equals(tableGrid.Pos1, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(1, decimal.Parse(tableGrid.Pos1)));
        if (string.Equals(tableGrid.Pos2, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(2, decimal.Parse(tableGrid.Pos2)));
        if (string.Equals(tableGrid.Pos3, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(3, decimal.Parse(tableGrid.Pos3)));
        if (string.Equals(tableGrid.Pos4, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(4, decimal.Parse(tableGrid.Pos4)));
        if (string.Equals(tableGrid.Pos5, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(5, decimal.Parse(tableGrid.Pos5)));
        if (string.Equals(tableGrid.Pos6, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(6, decimal.Parse(tableGrid.Pos6)));
        if (string.Equals(tableGrid.Pos7, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(7, decimal.Parse(tableGrid.Pos7)));
        if (string.Equals(tableGrid.Pos8, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(8, decimal.Parse(tableGrid.Pos8)));
        if (string.Equals(tableGrid.Pos9, "0") == false)
            listTargetGridData.Add(new Common.TargetGridData(9, decimal.Parse(tableGrid.Pos9)));

        return listTargetGridData;
    }

    public Table_LobbyScript GetTableLobbyScript(string key)
    {
        // Matches on the CharName field rather than the dictionary key. It returns the first match
        // in enumeration order, or null when none exists.
        Dictionary<string, Table_LobbyScript>.Enumerator ui = _TableManager._Table_LobbyScript.GetEnumerator();
        while (ui.MoveNext())
        {
            Table_LobbyScript info = ui.Current.Value;
            if (string.Equals(info.CharName, key))
                return info;
        }

        return null;
    }

    public Table_MapStage GetTableChapterStage(string key)
    {
        Table_MapStage table_MapChpaterStageInfo;
        // On a miss, TryGetValue leaves the out variable null, so an unknown key returns null
        // without throwing.
        _TableManager._Table_MapStage.TryGetValue(key, out table_MapChpaterStageInfo);
        return table_MapChpaterStageInfo;
    }

    public Table_MapStage GetTableChapterStage(int chapter, int stageNumber)
    {
        Table_MapStage table_MapChpaterStageInfo;
        // The 00 format pads each number to at least two digits. Chapter 3, stage 12 gives
        // "Ch03Stage12", and chapter 123 gives "Ch123Stage..." without any truncation.
        string key = string.Format("Ch{0:00}Stage{1:00}", chapter, stageNumber);
        _TableManager._Table_MapStage.TryGetValue(key, out table_MapChpaterStageInfo);
        return table_MapChpaterStageInfo;
    }

    public List<Table_MapStage> GetTableChapterAllStage(int chapter)
    {
        // Builds the chapter text and compares it with each stage's ChapterIndex field, not with
        // the stage key. Chapter 5 gives "Chapter_05N". No match gives an empty list.
        string key = string.Format("Chapter_{0:00}N", chapter);
        return _TableManager._Table_MapStage.Where(t => string.Equals(t.Value.ChapterIndex, key) == true).Select(t => t.Value).ToList();
    }

    public List<Table_MapStage> GetTableChapterAllStage(Table_MapChapter mapChapter)
    {
        // A stage is kept when its ChapterIndex equals the chapter's key and its mode fits the
        // current GameManager mode. The mode fits when it equals the current mode, or when the
        // current mode is STORY and the stage mode is HARD. So a STORY session also lists HARD
        // stages of that chapter.
        return _TableManager._Table_MapStage.Where(t => ((t.Value.GameModeType == (int)SingleTon<GameManager>.Instance.GameMode) || ((int)SingleTon<GameManager>.Instance.GameMode == (int)GAME_MODE.STORY && t.Value.GameModeType == (int)GAME_MODE.HARD)) && string.Equals(t.Value.ChapterIndex, mapChapter.Key) == true).Select(t => t.Value).ToList();
    }

    public Table_MapStage GetTableChapterOpenNeedStage(string clickStageIndex)
    {
        Table_MapStage table_Info = null;

        // The clicked stage must exist, because its NeedClearStageIndex is read on the next step
        // with no null check. An unknown index throws a NullReferenceException.
        Table_MapStage clickStageInfo = GetTableChapterStage(clickStageIndex);

        table_Info = GetTableChapterStage(clickStageInfo.NeedClearStageIndex);

        return table_Info;
    }

    /// <summary>
    /// 다음 챕터
    /// </summary>
    /// <param name="curChapterIndex">현재 챕터 인덱스</param>
    /// <returns></returns>
    public int GetNextChapter(string curChapterIndex)
    {
        int count = 0;
        // Counts entries in the chapter table's enumeration order and returns the 1-based position
        // of curChapterIndex. That number is also the zero-based position of the entry after it.
        // For example, if the current key is the third entry, the result is 3. An unknown key
        // returns 0.
        foreach (var data in _TableManager._Table_MapChapter)
        {
            count++;

            if (data.Key == curChapterIndex)
                return count;
        }

        return 0;
    }

    public List<Table_MapChapter> GetTableMapChapter(GAME_MODE gameMode)
    {
        return _TableManager._Table_MapChapter.Where(t => t.Value.GameModeType == (int)gameMode).Select(t => t.Value).ToList();
    }

    public Table_MapChapter GetTableMapChapter(string key)
    {
        Table_MapChapter table_MapChapter;
        _TableManager._Table_MapChapter.TryGetValue(key, out table_MapChapter);
        return table_MapChapter;
    }

    public Table_MapChapter GetTableMapChapter(byte chapterIndex, GAME_MODE gameMode)
    {
        // Returns the first chapter in enumeration order whose Common.GetMapChapter value equals
        // chapterIndex and whose GameModeType matches gameMode. It returns null if none does.
        Dictionary<string, Table_MapChapter>.Enumerator ui = _TableManager._Table_MapChapter.GetEnumerator();
        while (ui.MoveNext())
        {
            Table_MapChapter info = ui.Current.Value;
            if (Common.GetMapChapter(info) == chapterIndex && info.GameModeType == (int)gameMode)
                return info;
        }

        return null;
    }

    public Table_BuffEffect_Client GetTableBuffEffect(string key)
    {
        // Reads _Table_BuffEffect_Client directly rather than through _TableManager. It matches
        // each row's Key field, not the dictionary key, and returns null when nothing matches.
        Dictionary<string, Table_BuffEffect_Client>.Enumerator ui = _Table_BuffEffect_Client.GetEnumerator();
        while (ui.MoveNext())
        {
            Table_BuffEffect_Client info = ui.Current.Value;
            if (string.Equals(info.Key, key))
                return info;
        }
        return null;
    }

    public Table_PCRestore GetTablePCRestore(ROLE_TYPE roleType, ACTOR_CLASS actorClass)
    {
        // Single enforces exactly one restore row per role and class pair. Any other count throws.
        return _TableManager._Table_PCRestore.Where(b => (b.Value as Table_PCRestore).ActorClassType == (int)actorClass && (b.Value as Table_PCRestore).RoleType == (int)roleType).Select(b => b.Value as Table_PCRestore).Single();
    }

    public Table_SkillLevelExp GetTableSkillLevelExp(string key)
    {
        // The ContainsKey guard only checks the dictionary key. The query that follows matches the
        // row's own Key field, so Single still throws if no row or more than one row carries that
        // Key value.
        if(_TableManager._Table_SkillLevelExp.ContainsKey(key))
        {
            return _TableManager._Table_SkillLevelExp.Where(b => (b.Value as Table_SkillLevelExp).Key == key).Select(b => b.Value as Table_SkillLevelExp).Single();
        }

        return null;
    }
   
    public Table_ItemEquip GetTableItemEquip(string key)
    {
        Table_ItemEquip table_ItemEquip = null;
        if (_TableManager._Table_ItemEquip.ContainsKey(key))
        {
            table_ItemEquip = _TableManager._Table_ItemEquip[key];
        }
        return table_ItemEquip;
    }
    public Table_ItemConsumable GetTableItemConsumable(string key)
    {
        Table_ItemConsumable itemConsumable = null;
        if (_TableManager._Table_ItemConsumable.ContainsKey(key))
        {
            itemConsumable = _TableManager._Table_ItemConsumable[key];
        }
        return itemConsumable;
    }
    public Table_ItemMaterial GetTableItemMatrial(string key)
    {
        Table_ItemMaterial itemMatrial = null;
        if (_TableManager._Table_ItemMaterial.ContainsKey(key))
        {
            itemMatrial = _TableManager._Table_ItemMaterial[key];
        }
        return itemMatrial;
    }

    /// <summary>
    /// The ...BySpr lookups scan their whole table for the first row whose image name equals
    /// sprName. They return null when no row matches, and enumeration order decides which row wins
    /// if several match.
    /// </summary>
    public Table_ItemEquip GetTableItemEquipBySpr(string sprName)
    {
        return _TableManager._Table_ItemEquip.Where(p => p.Value.ImgName == sprName).Select(p => p.Value).FirstOrDefault();
    }

    public Table_ItemConsumable GetTableItemConsumableBySpr(string sprName)
    {
        return _TableManager._Table_ItemConsumable.Where(p => p.Value.ImgName == sprName).Select(p => p.Value).FirstOrDefault();
    }

    public Table_ItemMaterial GetTableItemMatrialBySpr(string sprName)
    {
        return _TableManager._Table_ItemMaterial.Where(p => p.Value.ImgName == sprName).Select(p => p.Value).FirstOrDefault();
    }

    public Table_PC GetTablePCBySpr(string sprName)
    {
        return _TableManager._Table_PC.Where(p => p.Value.PCInvenIconID == sprName).Select(p => p.Value).FirstOrDefault();
    }

    public Table_ItemConsumable GetTableItemConsumable(ITEM_SUB_TYPE subType)
    {
        // Takes the first consumable of the given sub type in enumeration order. Indexing [0] on
        // an empty list throws ArgumentOutOfRangeException when no consumable has that sub type.
        return _TableManager._Table_ItemConsumable.Where(c => c.Value.ItemSubType == (int)subType).Select(c => c.Value).ToList()[0];
    }

    public List<Table_ItemEquip> GetTableItemEquip()
    {
        // Each call builds a new list, so callers can add or remove items freely. The row objects
        // inside it are the same ones held by the table.
        return _TableManager._Table_ItemEquip.Select(b => b.Value).ToList();
    }
    public List<Table_ItemConsumable> GetTableItemConsumable()
    {
        return _TableManager._Table_ItemConsumable.Select(b => b.Value).ToList();
    }
    public Dictionary<string, Table_ServerErrString> GetTableServerErrString()
    {
        // Hands out the table's own dictionary instance rather than a copy. Any change a caller
        // makes is seen by every later lookup.
        return _TableManager._Table_ServerErrString;
    }
    public Table_Enchant GetTableEnchant(string key)
    {
        Table_Enchant table_Enchant = null;
        if (_TableManager._Table_Enchant.ContainsKey(key))
        {
            table_Enchant = _TableManager._Table_Enchant[key];
        }
        return table_Enchant;
    }
    public Table_EnchantCost GetTableEnchantCost(string key)
    {
        Table_EnchantCost table_EnchantCost = null;
        if (_TableManager._Table_EnchantCost.ContainsKey(key))
        {
            table_EnchantCost = _TableManager._Table_EnchantCost[key];
        }
        return table_EnchantCost;
    }
    public Table_PCEnchant_ReqReinforValue GetTablePCEnchantReqReinforValue(string key)
    {
        Table_PCEnchant_ReqReinforValue table_EnchantCost = null;
        if (_TableManager._Table_PCEnchant_ReqReinforValue.ContainsKey(key))
        {
            table_EnchantCost = _TableManager._Table_PCEnchant_ReqReinforValue[key];
        }
        return table_EnchantCost;
    }
    public Table_PCEnchant_Proportion GetTablePCEnchantProportion(int actorClass, int roleType)
    {
        // Single requires exactly one proportion row for each class and role pair. Note that
        // actorClass is compared with ClassType.
        Table_PCEnchant_Proportion table_PC_Enchant = _TableManager._Table_PCEnchant_Proportion.Where(p => p.Value.ClassType == actorClass && p.Value.RoleType == roleType).Select(p => p.Value).Single();
        return table_PC_Enchant;
    }
    public Table_PCEnchant_StatUpValue GetTablePCEnchantStatUpValue(string key)
    {
        Table_PCEnchant_StatUpValue table_PC_Enchant_StatUpValue = null;
        if (_TableManager._Table_PCEnchant_StatUpValue.ContainsKey(key))
        {
            table_PC_Enchant_StatUpValue = _TableManager._Table_PCEnchant_StatUpValue[key];
        }
        return table_PC_Enchant_StatUpValue;
    }
    public Table_PCEnchant_ReinforValue GetTablePCEnchantReinforValue(string key)
    {
        Table_PCEnchant_ReinforValue table_PCEnchantReinforValue = null;

        if (_TableManager._Table_PCEnchant_ReinforValue.ContainsKey(key))
        {
            table_PCEnchantReinforValue = _TableManager._Table_PCEnchant_ReinforValue[key];
        }

        return table_PCEnchantReinforValue;
    }
    public Table_Disassemble GetTableDisassemble(int DisassembleType, int Grade)
    {
        // Single requires exactly one disassemble row for each type and grade pair. Any other
        // count throws.
        return _TableManager._Table_Disassemble.Where(d => (d.Value as Table_Disassemble).DisassembleType == DisassembleType && (d.Value as Table_Disassemble).Grade == Grade).Select(d => d.Value as Table_Disassemble).Single();
    }
    public int GetEnchantCost(string key)
    {

        // Resolves the item first, then uses its ItemGrade as text for the enchant key, so grade 3
        // looks up "3". An unknown item key or a missing grade row leaves a null that is
        // dereferenced, which throws.
        Table_ItemEquip tItemEquip = GetTableItemEquip(key);
        Table_Enchant table_Enchant = null;
        string gradeIndex = tItemEquip.ItemGrade.ToString();

        if (_TableManager._Table_Enchant.ContainsKey(gradeIndex))
        {
            table_Enchant = _TableManager._Table_Enchant[gradeIndex];
        }

        return table_Enchant.OfferUpgradeValue;
    }

    /// <summary>
    /// 강화에 필요한 값
    /// </summary>
    /// <param name="key">
    /// 레벨에 해당하는 강화석 스프라이트 테이블 key 값
    /// </param>
    /// <param name="enchantLevel">현재 레벨</param>
    /// <param name="tItemEquip">강화하려는 템의 테이블 정보</param>
    /// <returns></returns>
    public int GetEnchantRequire(string key, int enchantLevel, Table_ItemEquip tItemEquip)
    {
        Table_Enchant table_Enchant = null;
        if (_TableManager._Table_Enchant.ContainsKey(key))
        {
            table_Enchant = _TableManager._Table_Enchant[key];
        }

        // Levels above 10 are clamped so they reuse the level-10 requirement. For example, level
        // 12 reads RequireUpgrade10. Levels of 0 or less match no case and fall through to return
        // 0.
        if (enchantLevel > 10)
            enchantLevel = 10;

        switch (enchantLevel)
        {
            case 1:
                // Scales the level's base requirement by the item's EnchantUpgRate and casts to
                // int, which truncates toward zero. For example, a base of 100 at rate 1.255 gives
                // 125.5, which becomes 125. The enchant row must exist, since table_Enchant stays
                // null on a missing key.
                return (int)(table_Enchant.RequireUpgrade01 * tItemEquip.EnchantUpgRate);
            case 2:
                return (int)(table_Enchant.RequireUpgrade02 * tItemEquip.EnchantUpgRate);
            case 3:
                return (int)(table_Enchant.RequireUpgrade03 * tItemEquip.EnchantUpgRate);
            case 4:
                return (int)(table_Enchant.RequireUpgrade04 * tItemEquip.EnchantUpgRate);
            case 5:
                return (int)(table_Enchant.RequireUpgrade05 * tItemEquip.EnchantUpgRate);
            case 6:
                return (int)(table_Enchant.RequireUpgrade06 * tItemEquip.EnchantUpgRate);
            case 7:
                return (int)(table_Enchant.RequireUpgrade07 * tItemEquip.EnchantUpgRate);
            case 8:
                return (int)(table_Enchant.RequireUpgrade08 * tItemEquip.EnchantUpgRate);
            case 9:
                return (int)(table_Enchant.RequireUpgrade09 * tItemEquip.EnchantUpgRate);
            case 10:
                return (int)(table_Enchant.RequireUpgrade10 * tItemEquip.EnchantUpgRate);
        }
        
        return 0;
    }
    public int GetEnchantRequireTotal(string key, Table_ItemEquip tItemEquip)
    {
        Table_Enchant table_Enchant = null;
        if (_TableManager._Table_Enchant.ContainsKey(key))
        {
            table_Enchant = _TableManager._Table_Enchant[key];
        }

        // Each level is truncated separately before summing, matching what GetEnchantRequire
        // returns for levels 1 to 10. The total can therefore be below a truncated sum of the
        // whole. For example, ten bases of 10 at rate 1.15 give 11 each, 110 in total, not 115.
        return
                (int)(table_Enchant.RequireUpgrade01 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade02 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade03 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade04 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade05 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade06 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade07 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade08 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade09 * tItemEquip.EnchantUpgRate)
                + (int)(table_Enchant.RequireUpgrade10 * tItemEquip.EnchantUpgRate);
    }

    public int GetSkillExpRequire(string key, int skillLevel)
    {
        Table_SkillLevelExp table_SkillLevelExp = null;
        // The exp row is found by key alone. An unknown key makes GetTableSkillLevelExp return
        // null, and reading RequireSkillExp then throws.
        table_SkillLevelExp = GetTableSkillLevelExp(key);
        return table_SkillLevelExp.RequireSkillExp;
    }

    public List<Table_DialogScript> GetDialogScript(string Dialog_Group)
    {
        // Collects every dialog row whose Dialog_Group equals the argument, in enumeration order.
        // No match gives an empty list.
        return _TableManager._Table_DialogScript.Where(b => (b.Value as Table_DialogScript).Dialog_Group == Dialog_Group).Select(b => b.Value as Table_DialogScript).ToList();
    }
}
