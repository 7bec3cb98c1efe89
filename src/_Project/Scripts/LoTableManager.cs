/*
 * Loads one JSON file of game data tables into a typed dictionary for each table. The root of the
 * file is an object whose property names pick a table, and each property's value holds that
 * table's rows. LoadJsonFile walks those rows and turns each one into the record class whose name
 * equals the table name. It then stores the record in the matching public dictionary under the
 * record's Key. The dictionaries start empty and this class only ever adds to them, so loading a
 * second time into the same instance meets keys that are already present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

namespace LO_JsonReader
{
    /// <summary>
    /// Holds every loaded table as a public field, with nothing in between. Any code that has an
    /// instance reads rows straight from these dictionaries, and it can also add, replace or remove
    /// rows.
    /// </summary>
    [Serializable]
    public class LoTableManager
    {
        /// <summary>
        /// Starts at 1. No member of this class reads or changes it, so its value changes only if
        /// outside code assigns it.
        /// </summary>
        public int TABLE_VERSION = 1;

        /// <summary>
        /// Every table below has the same shape: a dictionary from a row's Key to its deserialized
        /// record, created empty when the instance is built. Because none of them is null, a lookup
        /// before LoadJsonFile runs, or in a table the file leaves out, just finds no entry. The
        /// indexer throws KeyNotFoundException on a missing key, while TryGetValue or ContainsKey
        /// report the miss without throwing.
        /// </summary>
        public Dictionary<string, Table_StartPackage> _Table_StartPackage = new Dictionary<string, Table_StartPackage>();

        public Dictionary<string, Table_GlobalValue> _Table_GlobalValue = new Dictionary<string, Table_GlobalValue>();

        public Dictionary<string, Table_ItemConsumable> _Table_ItemConsumable = new Dictionary<string, Table_ItemConsumable>();

        public Dictionary<string, Table_ItemEquip> _Table_ItemEquip = new Dictionary<string, Table_ItemEquip>();

        public Dictionary<string, Table_ItemMaterial> _Table_ItemMaterial = new Dictionary<string, Table_ItemMaterial>();

        public Dictionary<string, Table_Function> _Table_Function = new Dictionary<string, Table_Function>();

        public Dictionary<string, Table_MapChapter> _Table_MapChapter = new Dictionary<string, Table_MapChapter>();

        public Dictionary<string, Table_MapStage> _Table_MapStage = new Dictionary<string, Table_MapStage>();

        public Dictionary<string, Table_CutScene> _Table_CutScene = new Dictionary<string, Table_CutScene>();

        public Dictionary<string, Table_Localization> _Table_Localization = new Dictionary<string, Table_Localization>();

        public Dictionary<string, Table_Reward> _Table_Reward = new Dictionary<string, Table_Reward>();

        public Dictionary<string, Table_MobGroup> _Table_MobGroup = new Dictionary<string, Table_MobGroup>();

        public Dictionary<string, Table_PC> _Table_PC = new Dictionary<string, Table_PC>();

        public Dictionary<string, Table_PCAbility> _Table_PCAbility = new Dictionary<string, Table_PCAbility>();

        public Dictionary<string, Table_Monster> _Table_Monster = new Dictionary<string, Table_Monster>();

        public Dictionary<string, Table_MonsterAbility> _Table_MonsterAbility = new Dictionary<string, Table_MonsterAbility>();

        public Dictionary<string, Table_SkillGroup> _Table_SkillGroup = new Dictionary<string, Table_SkillGroup>();

        public Dictionary<string, Table_Skill> _Table_Skill = new Dictionary<string, Table_Skill>();

        public Dictionary<string, Table_SkillLevel> _Table_SkillLevel = new Dictionary<string, Table_SkillLevel>();

        public Dictionary<string, Table_Grid> _Table_Grid = new Dictionary<string, Table_Grid>();

        public Dictionary<string, Table_BuffEffect> _Table_BuffEffect = new Dictionary<string, Table_BuffEffect>();

        public Dictionary<string, Table_AccountExp> _Table_AccountExp = new Dictionary<string, Table_AccountExp>();

        public Dictionary<string, Table_PCExp> _Table_PCExp = new Dictionary<string, Table_PCExp>();

        public Dictionary<string, Table_EquipSlot> _Table_EquipSlot = new Dictionary<string, Table_EquipSlot>();

        public Dictionary<string, Table_UnlockCondition> _Table_UnlockCondition = new Dictionary<string, Table_UnlockCondition>();

        public Dictionary<string, Table_LobbyScript> _Table_LobbyScript = new Dictionary<string, Table_LobbyScript>();

        public Dictionary<string, Table_DialogScript> _Table_DialogScript = new Dictionary<string, Table_DialogScript>();

        public Dictionary<string, Table_PCMaking> _Table_PCMaking = new Dictionary<string, Table_PCMaking>();

        public Dictionary<string, Table_Enchant> _Table_Enchant = new Dictionary<string, Table_Enchant>();

        public Dictionary<string, Table_EnchantCost> _Table_EnchantCost = new Dictionary<string, Table_EnchantCost>();

        public Dictionary<string, Table_EquipMaking> _Table_EquipMaking = new Dictionary<string, Table_EquipMaking>();

        /// <summary>
        /// The four PCEnchant tables are independent dictionaries. LoadJsonFile fills each from its
        /// own top-level property, so a file may carry any subset of them and the rest stay empty.
        /// </summary>
        public Dictionary<string, Table_PCEnchant_Proportion> _Table_PCEnchant_Proportion = new Dictionary<string, Table_PCEnchant_Proportion>();

        public Dictionary<string, Table_PCEnchant_StatUpValue> _Table_PCEnchant_StatUpValue = new Dictionary<string, Table_PCEnchant_StatUpValue>();

        public Dictionary<string, Table_PCEnchant_ReinforValue> _Table_PCEnchant_ReinforValue = new Dictionary<string, Table_PCEnchant_ReinforValue>();

        public Dictionary<string, Table_PCEnchant_ReqReinforValue> _Table_PCEnchant_ReqReinforValue = new Dictionary<string, Table_PCEnchant_ReqReinforValue>();

        public Dictionary<string, Table_SkillLevelExp> _Table_SkillLevelExp = new Dictionary<string, Table_SkillLevelExp>();

        public Dictionary<string, Table_ServerErrString> _Table_ServerErrString = new Dictionary<string, Table_ServerErrString>();

        public Dictionary<string, Table_PCRestore> _Table_PCRestore = new Dictionary<string, Table_PCRestore>();

        public Dictionary<string, Table_Disassemble> _Table_Disassemble = new Dictionary<string, Table_Disassemble>();

        public Dictionary<string, Table_PCStory> _Table_PCStory = new Dictionary<string, Table_PCStory>();

        public Dictionary<string, Table_MissionObject> _Table_MissionObject = new Dictionary<string, Table_MissionObject>();

        public Dictionary<string, Table_RequireResource> _Table_RequireResource = new Dictionary<string, Table_RequireResource>();

        public Dictionary<string, Table_Summon> _Table_Summon = new Dictionary<string, Table_Summon>();

        public Dictionary<string, Table_SummonAbility> _Table_SummonAbility = new Dictionary<string, Table_SummonAbility>();

        public Dictionary<string, Table_CharCollection> _Table_CharCollection = new Dictionary<string, Table_CharCollection>();

        public Dictionary<string, Table_TroopCategory> _Table_TroopCategory = new Dictionary<string, Table_TroopCategory>();

        public Dictionary<string, Table_FixedSquadMember> _Table_FixedSquadMember = new Dictionary<string, Table_FixedSquadMember>();

        public Dictionary<string, Table_FavorReact> _Table_FavorReact = new Dictionary<string, Table_FavorReact>();

        public Dictionary<string, Table_Quest> _Table_Quest = new Dictionary<string, Table_Quest>();

        public Dictionary<string, Table_DailyStage> _Table_DailyStage = new Dictionary<string, Table_DailyStage>();

        public Dictionary<string, Table_EventChapter> _Table_EventChapter = new Dictionary<string, Table_EventChapter>();

        public Dictionary<string, Table_RobotMaking> _Table_RobotMaking = new Dictionary<string, Table_RobotMaking>();

        public Dictionary<string, Table_Research> _Table_Research = new Dictionary<string, Table_Research>();

        public Dictionary<string, Table_WaveEvent> _Table_WaveEvent = new Dictionary<string, Table_WaveEvent>();

        public Dictionary<string, Table_CharSkin> _Table_CharSkin = new Dictionary<string, Table_CharSkin>();

        public Dictionary<string, Table_LoginReward> _Table_LoginReward = new Dictionary<string, Table_LoginReward>();

        public Dictionary<string, Table_Gacha> _Table_Gacha = new Dictionary<string, Table_Gacha>();

        public Dictionary<string, Table_ShopDialog> _Table_ShopDialog = new Dictionary<string, Table_ShopDialog>();

        public Dictionary<string, Table_EventLoginReward> _Table_EventLoginReward = new Dictionary<string, Table_EventLoginReward>();

        public Dictionary<string, Table_EventDesc> _Table_EventDesc = new Dictionary<string, Table_EventDesc>();

        public Dictionary<string, Table_Tutorial> _Table_Tutorial = new Dictionary<string, Table_Tutorial>();

        public Dictionary<string, Table_TutorialDialog> _Table_TutorialDialog = new Dictionary<string, Table_TutorialDialog>();

        public Dictionary<string, Table_BattleCutIn> _Table_BattleCutIn = new Dictionary<string, Table_BattleCutIn>();

        public Dictionary<string, Table_ShopDesc> _Table_ShopDesc = new Dictionary<string, Table_ShopDesc>();

        public Dictionary<string, Table_Forbidden> _Table_Forbidden = new Dictionary<string, Table_Forbidden>();

        public Dictionary<string, Table_StageRewardView> _Table_StageRewardView = new Dictionary<string, Table_StageRewardView>();

        /// <summary>
        /// Last table declared. Each dictionary from _Table_StartPackage to here has one branch in
        /// LoadJsonFile, matched on the same name without the leading underscore.
        /// </summary>
        public Dictionary<string, Table_Announce> _Table_Announce = new Dictionary<string, Table_Announce>();

        /// <summary>
        /// Reads the whole file at filePath into memory, parses it and fills the dictionaries
        /// above. It returns nothing and reports problems only by throwing. File.ReadAllText throws
        /// if the file is missing or unreadable, and a malformed document makes the parse throw,
        /// both before any table is touched. Errors raised later, while converting or inserting a
        /// row, leave every row handled so far in place, so a failed call can leave the tables
        /// partly filled. Dictionary is not safe to read from another thread while rows are being
        /// added, so other code should read the tables only after this call returns.
        /// </summary>
        public void LoadJsonFile(string filePath)
        {
            // The whole text is parsed into an untyped JsonData tree first, and the loops below
            // work only on that tree. The file is therefore read from disk exactly once per call.
            JsonData _JsonReader = JsonMapper.ToObject(File.ReadAllText(filePath));
            // Keys lists the property names of the root, so the root has to be a JSON object, and
            // each name is one table. Tables are handled in the order they appear in the file.
            // Each one goes to its own dictionary, so that order does not change the result.
            foreach (string TableName in _JsonReader.Keys)
            {
                // Each table's value is walked as a collection of rows, normally a JSON array of
                // row objects. Rows are taken in file order, so when two rows share a Key, the
                // first is stored and the second is the one that throws. An empty array adds
                // nothing and leaves that table's dictionary as it was.
                foreach (JsonData Obj in _JsonReader[TableName])
                {
                    // Each row is written back to JSON text because the JsonMapper.ToObject<T>
                    // overload used below takes a string, not a JsonData node. As a result, every
                    // row is serialized once here and parsed again inside its branch. This happens
                    // before the table name is checked, so rows of a table with no branch are
                    // still serialized and then dropped.
                    string _Json = JsonMapper.ToJson(Obj);
                    // The name comparison is exact and case-sensitive, so a property such as
                    // table_startpackage in the file matches no branch. Example: a root of
                    // {"Table_StartPackage":[{"Key":"A"},{"Key":"B"}]} runs this branch twice.
                    // Each pass builds one record and adds it, leaving _Table_StartPackage with
                    // two entries, A and B.
                    if (TableName == "Table_StartPackage")
                    {
                        // JsonMapper builds the record by matching the row's JSON property names
                        // to members of Table_StartPackage. A member with no matching property
                        // keeps its default value.
                        Table_StartPackage Data = JsonMapper.ToObject<Table_StartPackage>(_Json);
                        // Add is used rather than the indexer, so a second row with the same Key
                        // in one table throws ArgumentException and ends the whole load. A null
                        // Key throws ArgumentNullException. The same happens when LoadJsonFile is
                        // called twice on one instance with overlapping data, because nothing
                        // clears the dictionaries before adding.
                        _Table_StartPackage.Add(Data.Key, Data);
                    }
                    // These are separate if statements, not an else-if chain, so every row is
                    // compared with every table name even after a match. The names all differ, so
                    // at most one branch runs for a row. Example: a file holding 1,000 rows makes
                    // 1,000 × 67 = 67,000 string comparisons, whichever tables the rows belong to.
                    if (TableName == "Table_GlobalValue")
                    {
                        Table_GlobalValue Data = JsonMapper.ToObject<Table_GlobalValue>(_Json);
                        _Table_GlobalValue.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ItemConsumable")
                    {
                        // A row whose values cannot be assigned to the record's members, such as
                        // text where a number is expected, makes JsonMapper throw here. That stops
                        // the load, and the rows already added to this and earlier tables are
                        // kept.
                        Table_ItemConsumable Data = JsonMapper.ToObject<Table_ItemConsumable>(_Json);
                        _Table_ItemConsumable.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ItemEquip")
                    {
                        Table_ItemEquip Data = JsonMapper.ToObject<Table_ItemEquip>(_Json);
                        _Table_ItemEquip.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ItemMaterial")
                    {
                        Table_ItemMaterial Data = JsonMapper.ToObject<Table_ItemMaterial>(_Json);
                        _Table_ItemMaterial.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Function")
                    {
                        Table_Function Data = JsonMapper.ToObject<Table_Function>(_Json);
                        _Table_Function.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_MapChapter")
                    {
                        Table_MapChapter Data = JsonMapper.ToObject<Table_MapChapter>(_Json);
                        _Table_MapChapter.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_MapStage")
                    {
                        Table_MapStage Data = JsonMapper.ToObject<Table_MapStage>(_Json);
                        _Table_MapStage.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_CutScene")
                    {
                        Table_CutScene Data = JsonMapper.ToObject<Table_CutScene>(_Json);
                        _Table_CutScene.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Localization")
                    {
                        Table_Localization Data = JsonMapper.ToObject<Table_Localization>(_Json);
                        _Table_Localization.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Reward")
                    {
                        Table_Reward Data = JsonMapper.ToObject<Table_Reward>(_Json);
                        _Table_Reward.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_MobGroup")
                    {
                        Table_MobGroup Data = JsonMapper.ToObject<Table_MobGroup>(_Json);
                        _Table_MobGroup.Add(Data.Key, Data);
                    }
                    // An equality test, not a prefix test, picks the branch. Rows under
                    // Table_PCAbility or Table_PCExp never land in _Table_PC even though their
                    // names begin with Table_PC.
                    if (TableName == "Table_PC")
                    {
                        Table_PC Data = JsonMapper.ToObject<Table_PC>(_Json);
                        // Data.Key goes straight into a Dictionary<string, ...>, so each record
                        // type's Key is a string. Callers later find a row with that same string,
                        // as in _Table_PC[key].
                        _Table_PC.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCAbility")
                    {
                        Table_PCAbility Data = JsonMapper.ToObject<Table_PCAbility>(_Json);
                        _Table_PCAbility.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Monster")
                    {
                        Table_Monster Data = JsonMapper.ToObject<Table_Monster>(_Json);
                        _Table_Monster.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_MonsterAbility")
                    {
                        Table_MonsterAbility Data = JsonMapper.ToObject<Table_MonsterAbility>(_Json);
                        _Table_MonsterAbility.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_SkillGroup")
                    {
                        Table_SkillGroup Data = JsonMapper.ToObject<Table_SkillGroup>(_Json);
                        _Table_SkillGroup.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Skill")
                    {
                        Table_Skill Data = JsonMapper.ToObject<Table_Skill>(_Json);
                        _Table_Skill.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_SkillLevel")
                    {
                        Table_SkillLevel Data = JsonMapper.ToObject<Table_SkillLevel>(_Json);
                        _Table_SkillLevel.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Grid")
                    {
                        Table_Grid Data = JsonMapper.ToObject<Table_Grid>(_Json);
                        _Table_Grid.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_BuffEffect")
                    {
                        Table_BuffEffect Data = JsonMapper.ToObject<Table_BuffEffect>(_Json);
                        _Table_BuffEffect.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_AccountExp")
                    {
                        Table_AccountExp Data = JsonMapper.ToObject<Table_AccountExp>(_Json);
                        _Table_AccountExp.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCExp")
                    {
                        Table_PCExp Data = JsonMapper.ToObject<Table_PCExp>(_Json);
                        _Table_PCExp.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EquipSlot")
                    {
                        Table_EquipSlot Data = JsonMapper.ToObject<Table_EquipSlot>(_Json);
                        _Table_EquipSlot.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_UnlockCondition")
                    {
                        Table_UnlockCondition Data = JsonMapper.ToObject<Table_UnlockCondition>(_Json);
                        _Table_UnlockCondition.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_LobbyScript")
                    {
                        Table_LobbyScript Data = JsonMapper.ToObject<Table_LobbyScript>(_Json);
                        _Table_LobbyScript.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_DialogScript")
                    {
                        Table_DialogScript Data = JsonMapper.ToObject<Table_DialogScript>(_Json);
                        _Table_DialogScript.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCMaking")
                    {
                        Table_PCMaking Data = JsonMapper.ToObject<Table_PCMaking>(_Json);
                        _Table_PCMaking.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Enchant")
                    {
                        Table_Enchant Data = JsonMapper.ToObject<Table_Enchant>(_Json);
                        _Table_Enchant.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EnchantCost")
                    {
                        Table_EnchantCost Data = JsonMapper.ToObject<Table_EnchantCost>(_Json);
                        _Table_EnchantCost.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EquipMaking")
                    {
                        Table_EquipMaking Data = JsonMapper.ToObject<Table_EquipMaking>(_Json);
                        _Table_EquipMaking.Add(Data.Key, Data);
                    }
                    // Names that contain an inner underscore are also matched in full. This branch
                    // runs only when the file's property is exactly Table_PCEnchant_Proportion.
                    if (TableName == "Table_PCEnchant_Proportion")
                    {
                        Table_PCEnchant_Proportion Data = JsonMapper.ToObject<Table_PCEnchant_Proportion>(_Json);
                        _Table_PCEnchant_Proportion.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCEnchant_StatUpValue")
                    {
                        Table_PCEnchant_StatUpValue Data = JsonMapper.ToObject<Table_PCEnchant_StatUpValue>(_Json);
                        _Table_PCEnchant_StatUpValue.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCEnchant_ReinforValue")
                    {
                        Table_PCEnchant_ReinforValue Data = JsonMapper.ToObject<Table_PCEnchant_ReinforValue>(_Json);
                        _Table_PCEnchant_ReinforValue.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCEnchant_ReqReinforValue")
                    {
                        Table_PCEnchant_ReqReinforValue Data = JsonMapper.ToObject<Table_PCEnchant_ReqReinforValue>(_Json);
                        _Table_PCEnchant_ReqReinforValue.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_SkillLevelExp")
                    {
                        Table_SkillLevelExp Data = JsonMapper.ToObject<Table_SkillLevelExp>(_Json);
                        _Table_SkillLevelExp.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ServerErrString")
                    {
                        Table_ServerErrString Data = JsonMapper.ToObject<Table_ServerErrString>(_Json);
                        _Table_ServerErrString.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCRestore")
                    {
                        Table_PCRestore Data = JsonMapper.ToObject<Table_PCRestore>(_Json);
                        _Table_PCRestore.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Disassemble")
                    {
                        Table_Disassemble Data = JsonMapper.ToObject<Table_Disassemble>(_Json);
                        _Table_Disassemble.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_PCStory")
                    {
                        Table_PCStory Data = JsonMapper.ToObject<Table_PCStory>(_Json);
                        _Table_PCStory.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_MissionObject")
                    {
                        Table_MissionObject Data = JsonMapper.ToObject<Table_MissionObject>(_Json);
                        _Table_MissionObject.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_RequireResource")
                    {
                        Table_RequireResource Data = JsonMapper.ToObject<Table_RequireResource>(_Json);
                        _Table_RequireResource.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Summon")
                    {
                        Table_Summon Data = JsonMapper.ToObject<Table_Summon>(_Json);
                        _Table_Summon.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_SummonAbility")
                    {
                        Table_SummonAbility Data = JsonMapper.ToObject<Table_SummonAbility>(_Json);
                        _Table_SummonAbility.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_CharCollection")
                    {
                        Table_CharCollection Data = JsonMapper.ToObject<Table_CharCollection>(_Json);
                        _Table_CharCollection.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_TroopCategory")
                    {
                        Table_TroopCategory Data = JsonMapper.ToObject<Table_TroopCategory>(_Json);
                        _Table_TroopCategory.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_FixedSquadMember")
                    {
                        Table_FixedSquadMember Data = JsonMapper.ToObject<Table_FixedSquadMember>(_Json);
                        _Table_FixedSquadMember.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_FavorReact")
                    {
                        Table_FavorReact Data = JsonMapper.ToObject<Table_FavorReact>(_Json);
                        _Table_FavorReact.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Quest")
                    {
                        Table_Quest Data = JsonMapper.ToObject<Table_Quest>(_Json);
                        _Table_Quest.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_DailyStage")
                    {
                        Table_DailyStage Data = JsonMapper.ToObject<Table_DailyStage>(_Json);
                        _Table_DailyStage.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EventChapter")
                    {
                        Table_EventChapter Data = JsonMapper.ToObject<Table_EventChapter>(_Json);
                        _Table_EventChapter.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_RobotMaking")
                    {
                        Table_RobotMaking Data = JsonMapper.ToObject<Table_RobotMaking>(_Json);
                        _Table_RobotMaking.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Research")
                    {
                        Table_Research Data = JsonMapper.ToObject<Table_Research>(_Json);
                        _Table_Research.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_WaveEvent")
                    {
                        Table_WaveEvent Data = JsonMapper.ToObject<Table_WaveEvent>(_Json);
                        _Table_WaveEvent.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_CharSkin")
                    {
                        Table_CharSkin Data = JsonMapper.ToObject<Table_CharSkin>(_Json);
                        _Table_CharSkin.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_LoginReward")
                    {
                        Table_LoginReward Data = JsonMapper.ToObject<Table_LoginReward>(_Json);
                        _Table_LoginReward.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Gacha")
                    {
                        Table_Gacha Data = JsonMapper.ToObject<Table_Gacha>(_Json);
                        _Table_Gacha.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ShopDialog")
                    {
                        Table_ShopDialog Data = JsonMapper.ToObject<Table_ShopDialog>(_Json);
                        _Table_ShopDialog.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EventLoginReward")
                    {
                        Table_EventLoginReward Data = JsonMapper.ToObject<Table_EventLoginReward>(_Json);
                        _Table_EventLoginReward.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_EventDesc")
                    {
                        Table_EventDesc Data = JsonMapper.ToObject<Table_EventDesc>(_Json);
                        _Table_EventDesc.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Tutorial")
                    {
                        Table_Tutorial Data = JsonMapper.ToObject<Table_Tutorial>(_Json);
                        _Table_Tutorial.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_TutorialDialog")
                    {
                        Table_TutorialDialog Data = JsonMapper.ToObject<Table_TutorialDialog>(_Json);
                        _Table_TutorialDialog.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_BattleCutIn")
                    {
                        Table_BattleCutIn Data = JsonMapper.ToObject<Table_BattleCutIn>(_Json);
                        _Table_BattleCutIn.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_ShopDesc")
                    {
                        Table_ShopDesc Data = JsonMapper.ToObject<Table_ShopDesc>(_Json);
                        _Table_ShopDesc.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_Forbidden")
                    {
                        Table_Forbidden Data = JsonMapper.ToObject<Table_Forbidden>(_Json);
                        _Table_Forbidden.Add(Data.Key, Data);
                    }
                    if (TableName == "Table_StageRewardView")
                    {
                        Table_StageRewardView Data = JsonMapper.ToObject<Table_StageRewardView>(_Json);
                        _Table_StageRewardView.Add(Data.Key, Data);
                    }
                    // Final branch. A table name that matches none of the 67 checks falls through
                    // without any error. Its rows are serialized and then discarded, so a misspelt
                    // or unknown table in the file leaves nothing behind in any dictionary.
                    if (TableName == "Table_Announce")
                    {
                        Table_Announce Data = JsonMapper.ToObject<Table_Announce>(_Json);
                        _Table_Announce.Add(Data.Key, Data);
                    }
                }
            }
        }
    }
}
