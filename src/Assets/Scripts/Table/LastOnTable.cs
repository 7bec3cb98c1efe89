/*
 * Reads one JSON text asset that holds many named game-data tables and fills the table stores with
 * typed rows. LoadJsonFile walks each top-level key and turns every row under it back into a JSON
 * string. It maps that string to the row class for that key and adds the row by its Key to the
 * matching store in _TableManager. Some tables get extra work: "&n" in text fields becomes a line
 * break, each PC row also yields a default skin row, buff rows are expanded into per-slot
 * descriptions and kept in a second lookup, and story rows are grouped by category. Nothing is
 * cleared before loading, so the stores keep growing across calls.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Holds the loaded tables. _TableManager has one store per table key, and the two dictionaries
/// below are extra client-side views built during the same load.
/// </summary>
[System.Serializable]
public class LastOnTable
{
	/// <summary>
	/// Receives every row from LoadJsonFile. This class only adds to its stores and never empties
	/// them.
	/// </summary>
	public LO_JsonReader.LoTableManager _TableManager = new LO_JsonReader.LoTableManager();
	
	/// <summary>
	/// Holds the derived Table_BuffEffect_Client rows by Key, each already expanded by InitBuffDesc
	/// before it is added here.
	/// </summary>
	public Dictionary<string, Table_BuffEffect_Client> _Table_BuffEffect_Client = new Dictionary<string, Table_BuffEffect_Client>();

	/// <summary>
	/// Story rows grouped by StoryFileCategoryNo, each list in the order the rows appear in the
	/// JSON. For example, rows with categories 2, 1, 2 give {2: [first, third], 1: [second]}.
	/// </summary>
	public Dictionary<int, List<Table_PCStory>> _Table_PCStory_Client = new Dictionary<int, List<Table_PCStory>>();

	/// <summary>
	/// Expects a top-level JSON object whose keys are table names and whose values are arrays of
	/// row objects. A key that matches no branch below is skipped without any message. textAsset
	/// must not be null, because its text is read at once.
	/// </summary>
	public void LoadJsonFile(TextAsset textAsset)
	{
		// Parses the whole asset in one step with LitJson into a JsonData tree.
		JsonData js = JsonMapper.ToObject(textAsset.text);

		// Each key names one table. The ifs below are not chained with else, so every name is
		// compared for every row, but at most one matches because the names all differ.
		foreach(string key in js.Keys)
		{
			// Each element is one row of the table named by key. It is handled in array order,
			// which decides list order in _Table_PCStory_Client.
			foreach(JsonData data in js[key] as JsonData)
			{
                // Re-serializes just this row so JsonMapper.ToObject<T> can map it onto the
                // concrete row class picked by the key.
                string jsonMessage = JsonMapper.ToJson(data);

                // Every branch follows the same pattern: map the row to its class, then store it
                // under its own Key field.
                if (key == "Table_StartPackage")
                {
                    Table_StartPackage table = JsonMapper.ToObject<Table_StartPackage>(jsonMessage);
                    _TableManager._Table_StartPackage.Add(table.Key, table);
                }

                if (key == "Table_GlobalValue")
                {
                    Table_GlobalValue table = JsonMapper.ToObject<Table_GlobalValue>(jsonMessage);
                    _TableManager._Table_GlobalValue.Add(table.Key, table);
                }

                if (key == "Table_ItemConsumable")
                {
                    Table_ItemConsumable table = JsonMapper.ToObject<Table_ItemConsumable>(jsonMessage);
                    // In the raw text "&n" marks a line break and is turned into "\n" for display.
                    // Every row must carry ItemDesc, since Replace is called on it directly.
                    table.ItemDesc = table.ItemDesc.Replace("&n", "\n");
                    _TableManager._Table_ItemConsumable.Add(table.Key, table);
                }

                if (key == "Table_ItemEquip")
                {
                    Table_ItemEquip table = JsonMapper.ToObject<Table_ItemEquip>(jsonMessage);
                    // Both description fields get the same "&n" to newline conversion, so both
                    // must be present in each equipment row.
                    table.ItemDesc = table.ItemDesc.Replace("&n", "\n");
                    table.ItemDesc_Detail = table.ItemDesc_Detail.Replace("&n", "\n");
                    _TableManager._Table_ItemEquip.Add(table.Key, table);
                }

                if (key == "Table_ItemMaterial")
                {
                    Table_ItemMaterial table = JsonMapper.ToObject<Table_ItemMaterial>(jsonMessage);
                    _TableManager._Table_ItemMaterial.Add(table.Key, table);
                }

                if (key == "Table_Function")
                {
                    Table_Function table = JsonMapper.ToObject<Table_Function>(jsonMessage);
                    _TableManager._Table_Function.Add(table.Key, table);
                }
                
                if (key == "Table_MapChapter")
                {
                    Table_MapChapter table = JsonMapper.ToObject<Table_MapChapter>(jsonMessage);
                    _TableManager._Table_MapChapter.Add(table.Key, table);
                }

                if (key == "Table_MapStage")
                {
                    Table_MapStage table = JsonMapper.ToObject<Table_MapStage>(jsonMessage);
                    _TableManager._Table_MapStage.Add(table.Key, table);
                }

                if (key == "Table_CutScene")
                {
                    Table_CutScene table = JsonMapper.ToObject<Table_CutScene>(jsonMessage);
                    _TableManager._Table_CutScene.Add(table.Key, table);
                }
				
                // Mapped field for field with no "&n" conversion, so any "&n" in localization text
                // stays literal.
                if (key == "Table_Localization")
				{
                    Table_Localization table = JsonMapper.ToObject<Table_Localization>(jsonMessage);
                    _TableManager._Table_Localization.Add(table.Key, table);
				}

                if (key == "Table_Reward")
                {
                    Table_Reward table = JsonMapper.ToObject<Table_Reward>(jsonMessage);
                    _TableManager._Table_Reward.Add(table.Key, table);
                }
				
                if (key == "Table_MobGroup")
				{
                    Table_MobGroup table = JsonMapper.ToObject<Table_MobGroup>(jsonMessage);
					_TableManager._Table_MobGroup.Add(table.Key, table);
				}
				
                // Each PC row adds two entries: the PC row itself and a generated skin row keyed
                // "default_" plus the PC Key. For example, PC key "c01" gives skin key
                // "default_c01".
                if (key == "Table_PC")
				{
                    Table_PC table = JsonMapper.ToObject<Table_PC>(jsonMessage);
					_TableManager._Table_PC.Add(table.Key, table);

                    //2017-01-25 skin에서 기본 캐릭터 테이블 정보를 참고해야해서, skin 테이블 정보도 생성
                    Table_CharSkin skinData = new Table_CharSkin();
                    // The "default_" prefix keeps generated skin keys apart from skin rows whose
                    // keys lack that prefix.
                    skinData.Key = "default_" + table.Key;
                    skinData.Skin_Equip_Char = table.Key;
                    skinData.Skin_Idx = -1; //Skin index -1은 기본캐릭터 스킨을 의미.
                    skinData.SkinName = "default";
                    skinData.SkinDesc = "default";
                    // The generated skin copies the model, image and icon IDs straight from the PC
                    // row, so it uses exactly the assets the PC table lists.
                    skinData.PCModelID = table.PCModelID;
                    skinData.PCModelID_CH = table.PCModelID_CH;
                    skinData.PCFullbodyID = table.PCFullbodyID;
                    skinData.PCLongIMGID = table.PCLongIMGID;
                    skinData.PCInvenIconID = table.PCInvenIconID;
                    skinData.PCTbarIconID = table.PCTbarIconID;
                    skinData.PCTbarIconID_CH = table.PCTbarIconID_CH;
                    skinData.PCETCIconID = table.PCETCIconID;
                    skinData.PCETCIconID_CH = table.PCETCIconID_CH;
                    skinData.PC2DModelID = table.PC2DModelID;
                    skinData.PC2DModelID_Damage = table.PC2DModelID_Damage;
                    // Shares _Table_CharSkin with the rows under the Table_CharSkin key. A skin
                    // row whose Key equals "default_" plus a PC Key would collide with the
                    // generated entry.
                    _TableManager._Table_CharSkin.Add(skinData.Key, skinData);
                }
				
                if (key == "Table_PCAbility")
				{
                    Table_PCAbility table = JsonMapper.ToObject<Table_PCAbility>(jsonMessage);
					_TableManager._Table_PCAbility.Add(table.Key, table);
				}

                if (key == "Table_Monster")
				{
                    Table_Monster table = JsonMapper.ToObject<Table_Monster>(jsonMessage);
                    // Monster info text gets the same "&n" to newline conversion, so Mob_Info must
                    // be present in each monster row.
                    table.Mob_Info = table.Mob_Info.Replace("&n", "\n");
					_TableManager._Table_Monster.Add(table.Key, table);
				}

                if (key == "Table_MonsterAbility")
				{
                    Table_MonsterAbility table = JsonMapper.ToObject<Table_MonsterAbility>(jsonMessage);
					_TableManager._Table_MonsterAbility.Add(table.Key, table);
				}
				
                if (key == "Table_SkillGroup")
				{
                    Table_SkillGroup table = JsonMapper.ToObject<Table_SkillGroup>(jsonMessage);
					_TableManager._Table_SkillGroup.Add(table.Key, table);
				}
				
                if (key == "Table_Skill")
				{
                    Table_Skill table = JsonMapper.ToObject<Table_Skill>(jsonMessage);
					_TableManager._Table_Skill.Add(table.Key, table);
				}
				
                if (key == "Table_SkillLevel")
				{
                    Table_SkillLevel table = JsonMapper.ToObject<Table_SkillLevel>(jsonMessage);
					_TableManager._Table_SkillLevel.Add(table.Key, table);
				}

                if (key == "Table_Grid")
				{
                    Table_Grid table = JsonMapper.ToObject<Table_Grid>(jsonMessage);
					_TableManager._Table_Grid.Add(table.Key, table);
				}
				
                // The JSON key is Table_BuffEffect, but rows are mapped to the derived
                // Table_BuffEffect_Client so they can carry the per-slot description lookup.
                if (key == "Table_BuffEffect")
				{
                    Table_BuffEffect_Client table = JsonMapper.ToObject<Table_BuffEffect_Client>(jsonMessage);
					_TableManager._Table_BuffEffect.Add(table.Key, table);
                    // Expands the five numbered effect slots into _dic_BuffDesc. This runs once
                    // per row here, and a second run on the same row would try to add the same
                    // slot numbers again.
                    table.InitBuffDesc();
                    // The same row also goes into the client dictionary. A Key already present
                    // there makes Dictionary.Add throw ArgumentException.
                    _Table_BuffEffect_Client.Add(table.Key, table);
				}

                if (key == "Table_AccountExp")
                {
                    Table_AccountExp table = JsonMapper.ToObject<Table_AccountExp>(jsonMessage);
                    _TableManager._Table_AccountExp.Add(table.Key, table);
                }
				
                if (key == "Table_PCExp")
				{
                    Table_PCExp table = JsonMapper.ToObject<Table_PCExp>(jsonMessage);
					_TableManager._Table_PCExp.Add(table.Key, table);
				}

                if (key == "Table_EquipSlot")
			    {
                    Table_EquipSlot table = JsonMapper.ToObject<Table_EquipSlot>(jsonMessage);
                    _TableManager._Table_EquipSlot.Add(table.Key, table);
			    }


                if (key == "Table_UnlockCondition")
		        {
                    Table_UnlockCondition table = JsonMapper.ToObject<Table_UnlockCondition>(jsonMessage);
                    _TableManager._Table_UnlockCondition.Add(table.Key, table);
		        }

                // Lobby script rows get no "&n" conversion, unlike the item and monster text
                // above.
                if (key == "Table_LobbyScript")
		        {
                    Table_LobbyScript table = JsonMapper.ToObject<Table_LobbyScript>(jsonMessage);
                    _TableManager._Table_LobbyScript.Add(table.Key, table);
		        }

                // Dialog rows are stored as mapped, with no text conversion.
                if (key == "Table_DialogScript")
                {
                    Table_DialogScript table = JsonMapper.ToObject<Table_DialogScript>(jsonMessage);
                    _TableManager._Table_DialogScript.Add(table.Key, table);
                }
                

                if (key == "Table_PCMaking")
                {
                    Table_PCMaking table = JsonMapper.ToObject<Table_PCMaking>(jsonMessage);
                    _TableManager._Table_PCMaking.Add(table.Key, table);
                }

                if (key == "Table_Enchant")
                {
                    Table_Enchant table = JsonMapper.ToObject<Table_Enchant>(jsonMessage);
                    _TableManager._Table_Enchant.Add(table.Key, table);
                }

                if (key == "Table_EnchantCost")
                {
                    Table_EnchantCost table = JsonMapper.ToObject<Table_EnchantCost>(jsonMessage);
                    _TableManager._Table_EnchantCost.Add(table.Key, table);
                }

                if (key == "Table_EquipMaking")
                {
                    Table_EquipMaking table = JsonMapper.ToObject<Table_EquipMaking>(jsonMessage);
                    _TableManager._Table_EquipMaking.Add(table.Key, table);
                }
               
                if( key == "Table_PCEnchant_Proportion")
                {
                    Table_PCEnchant_Proportion table = JsonMapper.ToObject<Table_PCEnchant_Proportion>(jsonMessage);
                    _TableManager._Table_PCEnchant_Proportion.Add(table.Key, table);
                }

                if (key == "Table_PCEnchant_StatUpValue")
                {
                    Table_PCEnchant_StatUpValue table = JsonMapper.ToObject<Table_PCEnchant_StatUpValue>(jsonMessage);
                    _TableManager._Table_PCEnchant_StatUpValue.Add(table.Key, table);
                }

                if (key == "Table_PCEnchant_ReinforValue")
                {
                    Table_PCEnchant_ReinforValue table = JsonMapper.ToObject<Table_PCEnchant_ReinforValue>(jsonMessage);
                    _TableManager._Table_PCEnchant_ReinforValue.Add(table.Key, table);
                }

                if (key == "Table_PCEnchant_ReqReinforValue")
                {
                    Table_PCEnchant_ReqReinforValue table = JsonMapper.ToObject<Table_PCEnchant_ReqReinforValue>(jsonMessage);
                    _TableManager._Table_PCEnchant_ReqReinforValue.Add(table.Key, table);
                }

                if (key == "Table_SkillLevelExp")
                {
                    Table_SkillLevelExp table = JsonMapper.ToObject<Table_SkillLevelExp>(jsonMessage);
                    _TableManager._Table_SkillLevelExp.Add(table.Key, table);
                }

                // Server error strings are stored as mapped, so any "&n" in them stays literal.
                if (key == "Table_ServerErrString")
                {
                    Table_ServerErrString table = JsonMapper.ToObject<Table_ServerErrString>(jsonMessage);
                    _TableManager._Table_ServerErrString.Add(table.Key, table);
                }

                if (key == "Table_PCRestore")
                {
                    Table_PCRestore table = JsonMapper.ToObject<Table_PCRestore>(jsonMessage);
                    _TableManager._Table_PCRestore.Add(table.Key, table);
                }

                if (key == "Table_Disassemble")
                {
                    Table_Disassemble table = JsonMapper.ToObject<Table_Disassemble>(jsonMessage);
                    _TableManager._Table_Disassemble.Add(table.Key, table);
                }


                // Story rows go into two places: the manager store by Key and the category lists
                // below.
                if (key == "Table_PCStory")
                {
                    Table_PCStory table = JsonMapper.ToObject<Table_PCStory>(jsonMessage);
                    _TableManager._Table_PCStory.Add(table.Key, table);

                    // Creates the category list the first time a category number is seen, so later
                    // rows of that category append to the same list.
                    if (!_Table_PCStory_Client.ContainsKey(table.StoryFileCategoryNo))
                    {
                        _Table_PCStory_Client.Add(table.StoryFileCategoryNo, new List<Table_PCStory>());
                    }
                    // Appends to the list, so rows with the same category keep their file order.
                    _Table_PCStory_Client[table.StoryFileCategoryNo].Add(table);
                }
                
                if( key == "Table_MissionObject")
                {
                    Table_MissionObject table = JsonMapper.ToObject<Table_MissionObject>(jsonMessage);
                    _TableManager._Table_MissionObject.Add(table.Key, table);
                }

                if (key == "Table_RequireResource")
                {
                    Table_RequireResource table = JsonMapper.ToObject<Table_RequireResource>(jsonMessage);
                    _TableManager._Table_RequireResource.Add(table.Key, table);

                }

                if (key == "Table_Summon")
                {
                    Table_Summon table = JsonMapper.ToObject<Table_Summon>(jsonMessage);
                    _TableManager._Table_Summon.Add(table.Key, table);
                }

                if (key == "Table_SummonAbility")
                {
                    Table_SummonAbility table = JsonMapper.ToObject<Table_SummonAbility>(jsonMessage);
                    _TableManager._Table_SummonAbility.Add(table.Key, table);
                }
                
                if (key == "Table_CharCollection")
                {
                    Table_CharCollection table = JsonMapper.ToObject<Table_CharCollection>(jsonMessage);
                    // Collection descriptions get the "&n" to newline conversion, so Char_Desc
                    // must be present in every row.
                    table.Char_Desc = table.Char_Desc.Replace("&n", "\n");
                    _TableManager._Table_CharCollection.Add(table.Key, table);
                }

                if (key == "Table_TroopCategory")
                {
                    Table_TroopCategory table = JsonMapper.ToObject<Table_TroopCategory>(jsonMessage);
                    _TableManager._Table_TroopCategory.Add(table.Key, table);
                }

                if (key == "Table_FixedSquadMember")
                {
                    Table_FixedSquadMember table = JsonMapper.ToObject<Table_FixedSquadMember>(jsonMessage);
                    _TableManager._Table_FixedSquadMember.Add(table.Key, table);
                }

                if (key == "Table_FavorReact")
                {
                    Table_FavorReact table = JsonMapper.ToObject<Table_FavorReact>(jsonMessage);
                    _TableManager._Table_FavorReact.Add(table.Key, table);
                }

                // Quest rows are stored as mapped, with no text conversion.
                if (key == "Table_Quest")
                {
                    Table_Quest table = JsonMapper.ToObject<Table_Quest>(jsonMessage);
                    _TableManager._Table_Quest.Add(table.Key, table);
                }

                if (key == "Table_DailyStage")
                {
                    Table_DailyStage table = JsonMapper.ToObject<Table_DailyStage>(jsonMessage);
                    _TableManager._Table_DailyStage.Add(table.Key, table);
                }

                if (key == "Table_EventChapter")
		        {
                    Table_EventChapter table = JsonMapper.ToObject<Table_EventChapter>(jsonMessage);
                    _TableManager._Table_EventChapter.Add(table.Key, table);

                }

                if (key == "Table_RobotMaking")
                {
                    Table_RobotMaking table = JsonMapper.ToObject<Table_RobotMaking>(jsonMessage);
                    _TableManager._Table_RobotMaking.Add(table.Key, table);

                }

                if (key == "Table_Research")
                {
                    Table_Research table = JsonMapper.ToObject<Table_Research>(jsonMessage);
                    _TableManager._Table_Research.Add(table.Key, table);
                }
                
                if (key == "Table_WaveEvent")
                {
                    Table_WaveEvent table = JsonMapper.ToObject<Table_WaveEvent>(jsonMessage);
                    _TableManager._Table_WaveEvent.Add(table.Key, table);

                }

		        // Rows from the file go into the same store as the default skins generated in the
		        // Table_PC branch. Which arrives first depends on the order the two keys are
		        // enumerated.
		        if(key == "Table_CharSkin")
				{
					Table_CharSkin table = JsonMapper.ToObject<Table_CharSkin>(jsonMessage);
					_TableManager._Table_CharSkin.Add(table.Key, table);
				}

                if (key == "Table_LoginReward")
                {
                    Table_LoginReward table = JsonMapper.ToObject<Table_LoginReward>(jsonMessage);
                    _TableManager._Table_LoginReward.Add(table.Key, table);
                }

                if (key == "Table_Gacha")
		        {
                    Table_Gacha table = JsonMapper.ToObject<Table_Gacha>(jsonMessage);
                    _TableManager._Table_Gacha.Add(table.Key, table);

                }

                if (key == "Table_ShopDialog")
                {
                    Table_ShopDialog table = JsonMapper.ToObject<Table_ShopDialog>(jsonMessage);
                    _TableManager._Table_ShopDialog.Add(table.Key, table);

                }

                if (key == "Table_EventLoginReward")
				{
                    Table_EventLoginReward table = JsonMapper.ToObject<Table_EventLoginReward>(jsonMessage);
                    _TableManager._Table_EventLoginReward.Add(table.Key, table);
                }

                if (key == "Table_EventDesc")
                {
                    Table_EventDesc table = JsonMapper.ToObject<Table_EventDesc>(jsonMessage);
                    // Event descriptions get the "&n" to newline conversion, so Event_Desc must be
                    // present in every event row.
                    table.Event_Desc = table.Event_Desc.Replace("&n", "\n");
                    _TableManager._Table_EventDesc.Add(table.Key, table);
                }

                if (key == "Table_Tutorial")
                {
                    Table_Tutorial table = JsonMapper.ToObject<Table_Tutorial>(jsonMessage);
                    _TableManager._Table_Tutorial.Add(table.Key, table);
                }
                
                if (key == "Table_TutorialDialog")
                {
                    // Tutorial dialog rows are stored as mapped, with no "&n" conversion.
                    Table_TutorialDialog table = JsonMapper.ToObject<Table_TutorialDialog>(jsonMessage);
                    _TableManager._Table_TutorialDialog.Add(table.Key, table);
                }

                if (key == "Table_BattleCutIn")
                {
                    Table_BattleCutIn table = JsonMapper.ToObject<Table_BattleCutIn>(jsonMessage);
                    _TableManager._Table_BattleCutIn.Add(table.Key, table);
                }

                if (key == "Table_ShopDesc")
                {
                    // Shop descriptions are stored as mapped. Unlike event and announce text, they
                    // get no "&n" conversion.
                    Table_ShopDesc table = JsonMapper.ToObject<Table_ShopDesc>(jsonMessage);
                    _TableManager._Table_ShopDesc.Add(table.Key, table);

                }
                if (key == "Table_Forbidden")
                {
                    Table_Forbidden table = JsonMapper.ToObject<Table_Forbidden>(jsonMessage);
                    _TableManager._Table_Forbidden.Add(table.Key, table);
                }

                if (key == "Table_StageRewardView")
                {
                    Table_StageRewardView table = JsonMapper.ToObject<Table_StageRewardView>(jsonMessage);
                    _TableManager._Table_StageRewardView.Add(table.Key, table);
                }
                
                if (key == "Table_Announce")
                {
                    Table_Announce table = JsonMapper.ToObject<Table_Announce>(jsonMessage);
                    // Announcement text gets the "&n" to newline conversion, so Announce_Desc must
                    // be present in each row.
                    table.Announce_Desc = table.Announce_Desc.Replace("&n", "\n");
                    _TableManager._Table_Announce.Add(table.Key, table);

                }
                
            }
		}
	}
}
