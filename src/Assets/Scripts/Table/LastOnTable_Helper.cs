/*
 * Extends the buff table row with a lookup of per-slot effect descriptions. A row carries five
 * numbered groups of fields: icon, description, output type, values, type and left count.
 * InitBuffDesc turns each group whose description is not the string "0" into a BuffDesc stored
 * under its slot number, 1 to 5, and the two getters then read that lookup. Until InitBuffDesc has
 * run the lookup is empty; LastOnTable.LoadJsonFile calls it once per buff row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Table_BuffEffect_Client : Table_BuffEffect
{
    #region Property
    /// <summary>
    /// Maps slot number to description. Only slots whose description is not "0" appear, so keys can
    /// have gaps, for example slots 1 and 3 only.
    /// </summary>
    public Dictionary<byte, BuffDesc> _dic_BuffDesc = new Dictionary<byte, BuffDesc>();
 
    #endregion

    #region Method
    /// <summary>
    /// Returns null instead of throwing for a slot that was skipped or that lies outside 1 to 5.
    /// </summary>
    public BuffDesc GetBuffDesc(byte sortIndex)
    {
        if(!_dic_BuffDesc.ContainsKey(sortIndex))
        {
            return null;
        }

        return _dic_BuffDesc[sortIndex];
    }

    public List<BuffDesc> GetListBuffDesc()
    {
        // Builds a new list on each call, so changing the list does not touch the lookup. Its
        // order follows the dictionary's enumeration.
        return _dic_BuffDesc.Select(b => b.Value).ToList();
    }

    public void InitBuffDesc()
    {
        // "0" as a description marks an unused slot. A null description is not equal to "0", so it
        // still produces an entry.
        if(!string.Equals(BuffEffectType1_Desc, "0"))
        {
            BuffDesc buffDesc = new BuffDesc();
            buffDesc.BuffIcon = BuffIcon1;
            buffDesc.BuffEffectType_Desc = BuffEffectType1_Desc;
            // Every slot, not only slot 1, stores its output type in the property named
            // BuffEffectType1_DescOutput.
            buffDesc.BuffEffectType1_DescOutput = (NUM_OUTPUTTYPE)BuffEffectType1_DescOutput;
            buffDesc.BuffEffectLevelValue = BuffEffectLevelValue1;
            buffDesc.BuffEffectValue = BuffEffectValue1;
            buffDesc.BuffEffectType = BuffEffectType1;
            buffDesc.BuffEffectLeftCount = BuffEffectLeftCount1;
            // Dictionary.Add throws if slot 1 is already present, so a second call on the same row
            // throws here.
            _dic_BuffDesc.Add(1, buffDesc);
        }
        if (!string.Equals(BuffEffectType2_Desc, "0"))
        {
            BuffDesc buffDesc = new BuffDesc();
            buffDesc.BuffIcon = BuffIcon2;
            buffDesc.BuffEffectType_Desc = BuffEffectType2_Desc;
            buffDesc.BuffEffectType1_DescOutput = (NUM_OUTPUTTYPE)BuffEffectType2_DescOutput;
            buffDesc.BuffEffectLevelValue = BuffEffectLevelValue2;
            buffDesc.BuffEffectValue = BuffEffectValue2;
            buffDesc.BuffEffectType = BuffEffectType2;
            buffDesc.BuffEffectLeftCount = BuffEffectLeftCount2;
            _dic_BuffDesc.Add(2, buffDesc);
        }
        if (!string.Equals(BuffEffectType3_Desc, "0"))
        {
            BuffDesc buffDesc = new BuffDesc();
            buffDesc.BuffIcon = BuffIcon3;
            buffDesc.BuffEffectType_Desc = BuffEffectType3_Desc;
            buffDesc.BuffEffectType1_DescOutput = (NUM_OUTPUTTYPE)BuffEffectType3_DescOutput;
            buffDesc.BuffEffectLevelValue = BuffEffectLevelValue3;
            buffDesc.BuffEffectValue = BuffEffectValue3;
            buffDesc.BuffEffectType = BuffEffectType3;
            buffDesc.BuffEffectLeftCount = BuffEffectLeftCount3;
            _dic_BuffDesc.Add(3, buffDesc);
        }
        if (!string.Equals(BuffEffectType4_Desc, "0"))
        {
            BuffDesc buffDesc = new BuffDesc();
            buffDesc.BuffIcon = BuffIcon4;
            buffDesc.BuffEffectType_Desc = BuffEffectType4_Desc;
            buffDesc.BuffEffectType1_DescOutput = (NUM_OUTPUTTYPE)BuffEffectType4_DescOutput;
            buffDesc.BuffEffectLevelValue = BuffEffectLevelValue4;
            buffDesc.BuffEffectValue = BuffEffectValue4;
            buffDesc.BuffEffectType = BuffEffectType4;
            buffDesc.BuffEffectLeftCount = BuffEffectLeftCount4;
            _dic_BuffDesc.Add(4, buffDesc);
        }
        if (!string.Equals(BuffEffectType5_Desc, "0"))
        {
            BuffDesc buffDesc = new BuffDesc();
            buffDesc.BuffIcon = BuffIcon5;
            buffDesc.BuffEffectType_Desc = BuffEffectType5_Desc;
            buffDesc.BuffEffectType1_DescOutput  =(NUM_OUTPUTTYPE)BuffEffectType5_DescOutput;
            buffDesc.BuffEffectLevelValue = BuffEffectLevelValue5;
            buffDesc.BuffEffectValue = BuffEffectValue5;
            buffDesc.BuffEffectType = BuffEffectType5;
            buffDesc.BuffEffectLeftCount = BuffEffectLeftCount5;
            _dic_BuffDesc.Add(5, buffDesc);
        }
    }
    #endregion

    #region helpClass
    [System.Serializable]
    public class BuffDesc
    {
        public string BuffEffectValue { get; set;}
        public string BuffEffectLevelValue { get; set; }
        public string BuffIcon { get; set; }
        public string BuffEffectType_Desc { get; set; }
        public int BuffEffectLeftCount { get; set; }
        public int BuffEffectType { get; set; }
        public NUM_OUTPUTTYPE BuffEffectType1_DescOutput { get; set; }
    }
    #endregion
}
