/*
 * Client-side wrapper around a server PC record that adds table lookups and computed stats.
 * SetData copies the server fields and fetches the PC and ability tables once. It then optionally
 * calls UpdateAttr and rebuilds the skin list, the current skin, the skill table list and the
 * cut-in list. UpdateAttr splits the equip slots into item and core-piece lists and asks
 * AttrHandler to fill three 2x16 stat arrays, indexed by VALUE_TYPE and ACTOR_ATTR_TYPE. The stat
 * getters and GetPower read those arrays, so their values change only when UpdateAttr runs.
 * GetAttr formats a stat as a base value plus a coloured change by comparing attrValue with
 * attrValueBase.
 */
using UnityEngine;
using System.Collections;
using LO_ClientNetwork;
using System.Collections.Generic;
using System;

public class ClientPcInfo : PCInfo
{

    #region field

    List<EquippedItemMok> equippedItemList = new List<EquippedItemMok>();
    List<Table_PC> equippedCorePCList = new List<Table_PC>();

    Table_PCAbility _pcAbility;
    List<Table_CharSkin> listCharSkin = new List<Table_CharSkin>();
    List<Table_BattleCutIn> listPcCutin = new List<Table_BattleCutIn>();
    List<Table_Skill> listSkillTable = new List<Table_Skill>();

    Table_PC _pcTable;
    int _currentSkinIndex;
    Table_CharSkin defaultSkin = new Table_CharSkin();
    Table_CharSkin currentSkin = new Table_CharSkin();

    /// <summary>
    /// The first index is VALUE_TYPE (ABS or RATE) and the second is ACTOR_ATTR_TYPE, both cast to
    /// byte. This array is filled by UpdateAttrPC, which is also given the enchant attribute list.
    /// </summary>
    public float[,] attrValue = new float[2, 16];
    /// <summary>
    /// Filled by UpdateAttrBase without the enchant list. GetAttr uses it as the base from which
    /// the shown change is measured.
    /// </summary>
    public float[,] attrValueBase = new float[2, 16];
    public float[,] attrValueWithOutEnchant = new float[2, 16];

    #endregion

    #region Constructor

    /// <summary>
    /// Passing updateAttr false skips UpdateAttr, so the stat arrays stay at zero and MaxHP and HP
    /// keep the server values.
    /// </summary>
    public ClientPcInfo(PCInfo pcInfo, bool updateAttr = true)
    {
        SetData(pcInfo, updateAttr);
    }
    #endregion

    #region Property

    /// <summary>
    /// True only when Destroyed is 1 and DataManager returns no recovery slot info for this PCId.
    /// </summary>
    public bool RedDotRecovery
    {
        get
        {
            //파괴된 상태일때
            if (Destroyed == 1 && SingleTon<DataManager>.Instance.GetRecoverySlotInfo(PCId) == null)
                return true;
            else
                return false;
        }
    }

    public bool RedDotCoreLink { get; set; }
    public bool RedDotEquipSlotOpen { get; set; }
    public bool RedDotEnchant10Over { get; set; }

    #endregion

    #region Public methods

    // 서버에서 넘어온 값을 다시 넣어준다.
    public void SetData(PCInfo pcInfo, bool updateAttr = true)
    {
        PCId = pcInfo.PCId;
        Index = pcInfo.Index;

        Grade = pcInfo.Grade;
        Level = pcInfo.Level;
        CurrentExp = pcInfo.CurrentExp;
        HP = pcInfo.HP;
        MaxHP = pcInfo.MaxHP;

        ATK = pcInfo.ATK;
        DEF = pcInfo.DEF;
        EVADE = pcInfo.EVADE;
        TURNSPEED = pcInfo.TURNSPEED;
        RESFIRE = pcInfo.RESFIRE;
        RESICE = pcInfo.RESICE;
        RESLIGHTNING = pcInfo.RESLIGHTNING;

        CreateTime = pcInfo.CreateTime;

        HaveSkillList = pcInfo.HaveSkillList;

        IsFirstGainPC = pcInfo.IsFirstGainPC;

        PCEquipSlotList = pcInfo.PCEquipSlotList;
        // A null list is replaced with an empty one so UpdateAttr can loop over it without a
        // check.
        if (PCEquipSlotList == null)
            PCEquipSlotList = new List<PCEquipSlotInfo>();

        IsUseCoreslotRef = pcInfo.IsUseCoreslotRef;

        MaxEnchantCount = pcInfo.MaxEnchantCount;

        PCEnchantAttrInfoList = pcInfo.PCEnchantAttrInfoList;
        IsFirstGainPC = pcInfo.IsFirstGainPC;
        IsUseCoreslotRef = pcInfo.IsUseCoreslotRef;

        IsLock = pcInfo.IsLock;

        FavorPoint = pcInfo.FavorPoint;
        LastGiveFavorPointTime = pcInfo.LastGiveFavorPointTime;

        SetSkinKeyString = pcInfo.SetSkinKeyString;
        HaveSkinList = pcInfo.HaveSkinList;

        Destroyed = pcInfo.Destroyed;

        if (PCEnchantAttrInfoList == null)
            PCEnchantAttrInfoList = new List<PCEnchantAttrInfo>();

        // Both tables are fetched only while unset, so they stay bound to the Index seen on the
        // first SetData call.
        if (_pcAbility == null)
            _pcAbility = SingleTon<DataManager>.Instance.GetTablePCAbility(Index);

        if (_pcTable == null)
            _pcTable = SingleTon<DataManager>.Instance.GetTablePC(Index);

        // This runs after the table lookups because UpdateAttr passes _pcTable and _pcAbility to
        // AttrHandler.
        if (updateAttr == true)
            UpdateAttr();

        listCharSkin = SingleTon<DataManager>.Instance.GetTableSkin(Index);

        // Sorting by Skin_Idx makes _currentSkinIndex a position in skin order, so index 0 is the
        // lowest Skin_Idx.
        listCharSkin.Sort((Table_CharSkin a, Table_CharSkin b) => { return a.Skin_Idx.CompareTo(b.Skin_Idx); });

        if (string.IsNullOrEmpty(SetSkinKeyString))
        {
            _currentSkinIndex = 0;
            currentSkin = listCharSkin.Find(c => c.Key.StartsWith("default_") == true);
        }
        else
        {
            _currentSkinIndex = listCharSkin.FindIndex(c => string.Equals(SetSkinKeyString, c.Key) == true);

            // An unknown saved key (FindIndex returns -1) falls back to the first skin instead of
            // failing.
            if (_currentSkinIndex == -1)
            {
                _currentSkinIndex = 0;
            }
        }

        // Requires at least one skin row for this Index, since position 0 is read even in the
        // fallback cases.
        currentSkin = listCharSkin[_currentSkinIndex];

        // The list is rebuilt in the same order as HaveSkillList so that GetPower can pair the two
        // lists by position. Whatever the lookup returns is added, one entry per skill.
        listSkillTable.Clear();
        for (int i = 0; i < HaveSkillList.Count; ++i)
        {
            Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(HaveSkillList[i].SkillKeyString);
            listSkillTable.Add(skillTable);
        }

        listPcCutin = SingleTon<DataManager>.Instance.GetTableBattleCutin(Index);

    }

    /// <summary>
    /// Integer division drops the remainder, so a FavorPoint of 1250 shows as 12.
    /// </summary>
    public uint ViewFavorPoint
    {
        get { return this.FavorPoint / 100; }
    }

    /// <summary>
    /// 장착슬롯/능력치가 변경되면 현재능력치도 곱해서 넣어주자.
    /// </summary>
    public void UpdateAttr(bool battle = false)
    {
        // New lists are built on every call, so equipment that has been removed no longer counts.
        equippedItemList = new List<EquippedItemMok>();
        equippedCorePCList = new List<Table_PC>(); ;

        for (int i = 0; i < PCEquipSlotList.Count; i++)
        {
            //코어조각이 아닐때
            if (PCEquipSlotList[i].EquippedItemInfo.ItemType != (int)ITEM_TYPE.PCITEM)
            {
                Table_ItemEquip itemEquipTable = SingleTon<DataManager>.Instance.GetTableItemEquip(PCEquipSlotList[i].EquippedItemInfo.ItemKeyString);
                EquippedItemMok item = new EquippedItemMok(itemEquipTable, PCEquipSlotList[i].EquippedItemInfo.EnchantLevel);
                equippedItemList.Add(item);                
            }
            else//코어조각일때
            {
                Table_PC corePCTable = SingleTon<DataManager>.Instance.GetTablePC(PCEquipSlotList[i].EquippedItemInfo.ItemSN);
                equippedCorePCList.Add(corePCTable);
            }            
        }

        // When _pcTable is null, the three arrays keep whatever values they already had.
        if (_pcTable != null)
        {
            AttrHandler.Instance.UpdateAttrPC(ref attrValue, _pcTable, _pcAbility, Grade, Level, equippedItemList, equippedCorePCList, PCEnchantAttrInfoList);
            AttrHandler.Instance.UpdateAttrBase(ref attrValueBase, _pcTable, _pcAbility, Grade, Level, equippedItemList, equippedCorePCList);
            AttrHandler.Instance.UpdateAttrBase(ref attrValueWithOutEnchant, _pcTable, _pcAbility, Grade, Level, equippedItemList, equippedCorePCList);
        }

        // MaxHP comes from the full HP stat string, which is floored, so 1234.7 becomes "1234".
        // ushort.Parse throws if that value is negative or above 65535.
        this.MaxHP = ushort.Parse(GetAttrPcHp(true));

        // Outside battle, a PC that is not destroyed is healed to full. In battle, or when
        // destroyed, HP is left unchanged.
        if (Destroyed == 0 && battle == false)
        {
            this.HP = this.MaxHP;
        }



    }

    public string GetAttrPcAttack(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.ATK, returnValue);
    }
    public string GetAttrPcDef(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF, returnValue);
    }
    /// <summary>
    /// Rate stats come back already multiplied by 100, so only the percent sign is added here.
    /// </summary>
    public string GetAttrPcAtkRate(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY, returnValue) + "%";
    }
    public string GetAttrPcHp(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.HP, returnValue);
    }
    public string GetAttrPcAvoid(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE, returnValue) + "%";
    }
    public string GetAttrPcCri(bool returnValue = false)
    {
        return GetAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.CRI, returnValue) + "%";
    }
    public string GetAttrTurnSpeed(bool returanValue = false)
    {
        return GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.TURNSPEED, returanValue);
    }

    /// <summary>
    /// APPLY, CRI and EVADE are shown as percentages, and every other stat as an absolute value.
    /// Both use the base-plus-change format from GetAttr.
    /// </summary>
    public string GetAttr(ACTOR_ATTR_TYPE actorType)
    {
        if (actorType == ACTOR_ATTR_TYPE.APPLY ||
            actorType == ACTOR_ATTR_TYPE.CRI ||
            actorType == ACTOR_ATTR_TYPE.EVADE)
        {
            return GetAttr(VALUE_TYPE.RATE, actorType) + "%";
        }
        else
        {
            return GetAttr(VALUE_TYPE.ABS, actorType);
        }

    }

    /// <summary>
    /// 출력 단위만 지정하고 데이터는 0.#이라도 소수의 폼은 유지 하도록 하자
    /// </summary>
    public float GetfloatAttr(VALUE_TYPE valueType, ACTOR_ATTR_TYPE actorType)
    {
        // Returns the raw current value with no rounding or scaling, so rate stats stay as
        // fractions such as 0.15.
        return attrValue[(byte)valueType, (byte)actorType];

    }

    /// <summary>
    /// Shows only the current value, without the base/change split. Rates get up to two decimals
    /// (0.1234 gives "12.34%"), and absolute stats are truncated to an int.
    /// </summary>
    public string GetChangeAttr(ACTOR_ATTR_TYPE actorType)
    {
        if (actorType == ACTOR_ATTR_TYPE.APPLY ||
            actorType == ACTOR_ATTR_TYPE.CRI ||
            actorType == ACTOR_ATTR_TYPE.EVADE)
        {
            return string.Format("{0:0.##}", attrValue[(byte)VALUE_TYPE.RATE, (byte)actorType] * 100) + "%";
        }
        else
        {
            return ((int)(attrValue[(byte)VALUE_TYPE.ABS, (byte)actorType])).ToString();
        }

    }

    /// <param name="conditionValue">skill이면 hash값을, ex) skill_286473228 </param>
    public Table_BattleCutIn OnBattleCutin(CUT_IN_CONDITION condition, string conditionValue)
    {
        // Returns null when there are no cut-in rows for this PC.
        if (listPcCutin == null || listPcCutin.Count == 0)
        {
            return null;
        }
        else
        {
            // Both the condition enum and its value string must match, and only the first matching
            // row is used.
            var cutin = listPcCutin.Find(p => p.CutIn_Condition == (int)condition && p.CutIn_Condition_Value.Equals(conditionValue) == true);
            // With cut-in effects turned off in the options, the match is still returned but no
            // event is sent and no voice is played.
            if (cutin != null && GameOption.CutinEffect == true)
            {                
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleCutin(cutin, currentSkin));
                GameSoundManager.Instance.PlayVoice(Index, GlobalDefines.VOICETYPE.SKILL, 1.0f, 0f, true);
            }
            return cutin;
        }
    }

    /// <summary>
    /// The same red-dot check as the three flags, leaving out RedDotRecovery.
    /// </summary>
    internal bool IsRedDotWithOutRecovery()
    {
        return RedDotCoreLink || RedDotEquipSlotOpen || RedDotEnchant10Over;
    }

    public void OnBattleCutinAnimEvent()
    {
        // Sends a cut-in with no table row, only the current skin, and then plays the skill voice.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleCutin(null, currentSkin));
        GameSoundManager.Instance.PlayVoice(Index, GlobalDefines.VOICETYPE.SKILL, 1.0f, 0f, true);
    }
    #endregion

    #region Private methods   
    /// <param name="returnValue">true : 캐릭터 소지한 전체 수치 , false : 기본 수치</param>
    public string GetAttr(VALUE_TYPE valueType, ACTOR_ATTR_TYPE actorType, bool returnValue = false)
    {
        // Values are converted to decimal before scaling and rounding. Rates are scaled by 100, so
        // 0.125 becomes 12.5.
        decimal oldValue = (decimal)attrValueBase[(byte)valueType, (byte)actorType];
        decimal newValue = (decimal)attrValue[(byte)valueType, (byte)actorType];

        if (valueType == VALUE_TYPE.RATE)
        {
            oldValue *= 100;
            newValue *= 100;
        }

        // TURNSPEED values are absolute, but from here on they are rounded with Common.Get3Decimal
        // instead of Floor.
        if (actorType == ACTOR_ATTR_TYPE.TURNSPEED)
        {
            valueType = VALUE_TYPE.RATE;
        }


        // 버프 디버프 적용된 수치만 반환하는 거이면
        if (returnValue == true)
        {
            // Full-value mode returns only the rounded current value and skips the comparison with
            // the base array.
            if (valueType == VALUE_TYPE.ABS)
            {
                newValue = decimal.Floor(newValue);
            }
            else
            {
                newValue = Common.Get3Decimal(newValue);
            }

            return decimal.ToSingle(newValue).ToString();
        }

        // The change is computed before rounding, then the base and the change are rounded
        // separately. For example, an ABS base of 100.6 and a current value of 120.2 give base 100
        // and change 19, shown as "119" followed by the green "(+19)".
        decimal value = newValue - oldValue;

        if (valueType == VALUE_TYPE.ABS)
        {
            oldValue = decimal.Floor(oldValue);
            value = decimal.Floor(value);
        }
        else
        {
            oldValue = Common.Get3Decimal(oldValue);
            value = Common.Get3Decimal(value);
        }

        float baseValue = decimal.ToSingle(oldValue);
        float changeValue = decimal.ToSingle(value);

        // A change of zero returns just the base number, with no colour tags.
        if (changeValue != 0)
        {
            if (changeValue > 0)
            {
                return baseValue + changeValue + Common.COLOR_GREEN + "(+" + changeValue + Common.COLOR_END + ")";
            }
            else
            {
                // A negative change is flipped so the text reads "(-n)" and the total is the base
                // minus n. Both branches use COLOR_GREEN.
                changeValue = -changeValue;
                return baseValue - changeValue + Common.COLOR_GREEN + "(-" + changeValue + Common.COLOR_END + ")"; ;
            }

        }
        else
        {
            return "" + baseValue;
        }
    }

    #endregion

    #region IEnumerator methods

    #endregion

    #region Get & Set

    public Table_CharSkin CurrentSkin
    {
        get { return currentSkin; }
        set { currentSkin = value; }
    }

    public List<Table_Skill> TableSkills
    {
        get { return listSkillTable; }
        set { listSkillTable = value; }
    }

    public int CurrentSkinIndex
    {
        get { return _currentSkinIndex; }
        set { _currentSkinIndex = value; }
    }

    /// <summary>
    /// True at or below a quarter of MaxHP. With MaxHP 400, HP 100 counts as wounded and HP 101
    /// does not.
    /// </summary>
    public bool IsWound
    {
        get
        {
            return (MaxHP * 0.25f >= this.HP);
        }
    }

    public float GetPower()
    {
        float attackValues = GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.ATK);
        float criRate = GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.CRI);
        float applyValues = GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY);
        float turnspeedValues = GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.TURNSPEED);

        // Worked example: ATK 100, CRI 0.2, APPLY 0 and TURNSPEED 4 give 100*0.625*1.2*1*1 = 75.
        float attackPower = attackValues * 0.625f * (1 + criRate) * (1 + applyValues * 0.1f) * (turnspeedValues / 4);

        float defValues = GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF);
        float hpValues = GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.HP);
        float avoidRate = GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE);

        // With DEF 40, HP 1000 and EVADE 0.1 this is (30+150)*1.1 = 198.
        float defensePower = (defValues * 0.75f + hpValues * 0.15f) * (1 + avoidRate);

        int skillPower = 0;
        // Adds the levels of skills whose SkillSlotType is 1 to 5. The Count check skips positions
        // that have no matching table entry.
        for (int i = 0; i < HaveSkillList.Count; i++)
        {
            if (TableSkills.Count > i)
            {
                //패시브가 아닌 스킬만
                if (TableSkills[i].SkillSlotType >= 1 && TableSkills[i].SkillSlotType <= 5)
                    skillPower += HaveSkillList[i].SkillLevel;
            }
        }

        // Continuing the example with skill levels 3 and 2: (75+198)*1.05*2 = 573.3.
        return (attackPower + defensePower) * (1 + skillPower / 100f) * 2;
    }

    public List<Table_CharSkin> ListCharSkin
    {
        get { return listCharSkin; }
    }

    public List<Table_BattleCutIn> ListCutIn
    {
        get { return listPcCutin; }
    }

    public Table_PC PCTable
    {
        get { return _pcTable; }
    }
    #endregion

    /// <summary>
    /// Experience gained from this record to dest, adding what remains of each level crossed. For
    /// example, level 3 with 50 exp moving to level 5 with 20 exp, with level maxima of 100 and
    /// 150, gives (100-50)+(150-0)+20 = 220. If dest.Level is lower, the loop does not run and only
    /// dest.CurrentExp is returned.
    /// </summary>
    internal uint GetChangeExp(PCInfo dest)
    {
        int diffLevel = dest.Level - this.Level;
        if (diffLevel == 0)
            return dest.CurrentExp - this.CurrentExp;

        uint diffExp = 0;
        uint beforeExp = this.CurrentExp;
        for ( int i = this.Level; i < dest.Level; ++i )
        {
            uint levelMaxExp = (uint)SingleTon<DataManager>.Instance.GetMaxExp(i, this.Grade);
            diffExp += levelMaxExp - beforeExp;
            beforeExp = 0;
        }
        diffExp += dest.CurrentExp;

        return diffExp;
    }

    /// <summary>
    /// Uses the same accumulation for the first skill only (index 0 of both lists). Both lists must
    /// be non-empty. Each level's requirement is looked up by the level as a string together with
    /// the target level.
    /// </summary>
    internal uint GetChangeSkillExp(UpdatePCSkillInfo dest)
    {
        byte beforeLevel = this.HaveSkillList[ 0 ].SkillLevel;
        byte afterLevel = dest.HaveSkillList[ 0 ].SkillLevel;
        uint beforeExp = this.HaveSkillList[ 0 ].SkillExp;
        uint afterExp = dest.HaveSkillList[ 0 ].SkillExp;

        int diffLevel = afterLevel - beforeLevel;
        if ( diffLevel == 0 )
            return afterExp - beforeExp;

        uint diffExp = 0;
        uint currentExp = beforeExp;

        for ( int i = beforeLevel ; i < afterLevel ; ++i )
        {
            uint levelMaxExp = (uint)SingleTon<DataManager>.Instance.GetSkillExpRequire(i.ToString(), afterLevel);
            diffExp += levelMaxExp - currentExp;
            currentExp = 0;
        }
        diffExp += afterExp;

        return diffExp;
    }
}
