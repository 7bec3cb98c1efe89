/*
 * Fills a creature's stat table, a float[,] indexed by VALUE_TYPE and then ACTOR_ATTR_TYPE, from
 * table rows. Every update clears the table and writes base stats scaled by level and grade. For
 * PCs, the core bonus then multiplies attack, defence and HP, equipment adds on top, and
 * UpdateAttrPC finally adds enchant attributes. Monsters and summons get the base only. A null
 * ability row leaves the table untouched.
 */
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

// The stats of a creature: attrValue[VALUE_TYPE, ACTOR_ATTR_TYPE]
// ABS = attack/defence/HP/turn speed, RATE = apply/critical/evade (0..1)
public class AttrHandler
{
    private const float GRADE_STEP = 0.2f;      // base stats +20% a grade above B
    private const float ENCHANT_STEP = 0.1f;    // an equip's value +EnchantUpgRate x 10% an enchant level

    private static AttrHandler _instance;

    /// <summary>
    /// The instance holds no fields; it only gives access to the methods.
    /// </summary>
    public static AttrHandler Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AttrHandler();
            return _instance;
        }
    }

    private static void SetBase(float[,] attrValue, int grade, int level, double atk, double atkUp, double def, double defUp, double hp, double hpUp,
                                double apply, double cri, double evade, double turnSpeed)
    {
        // The table must be at least [2, 7]. Clearing means stats not written below stay 0 and
        // nothing carries over from an earlier call.
        System.Array.Clear(attrValue, 0, attrValue.Length);
        // Grades at or below CHARACTER_B_RANK give 1; two grades above give 1 + 0.2 × 2 = 1.4.
        float gradeRate = 1f + GRADE_STEP * Mathf.Max(0, grade - GlobalDefines.Const.CHARACTER_B_RANK);
        // Level 1 or lower adds no growth. For example, atk 100, atkUp 5, level 10 and rate 1.4
        // give (100 + 5 × 9) × 1.4 = 203.
        int lv = Mathf.Max(0, level - 1);
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.ATK] = (float)(atk + atkUp * lv) * gradeRate;
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.DEF] = (float)(def + defUp * lv) * gradeRate;
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.HP] = (float)(hp + hpUp * lv) * gradeRate;
        // Rates aren't scaled by grade or level.
        attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.APPLY] = (float)apply;
        attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.CRI] = (float)cri;
        attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.EVADE] = (float)evade;
        // Turn speed is stored as an absolute value but isn't scaled.
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.TURNSPEED] = (float)turnSpeed;
    }

    // attack/defence/HP add to the absolute values, apply/critical/evade to the rates
    private static void Add(float[,] attrValue, int attrType, float value)
    {
        // Out-of-range types, MAX included, are ignored rather than thrown.
        if (attrType < 0 || attrType >= (int)ACTOR_ATTR_TYPE.MAX)
            return;
        // Turn speed also adds to the absolute row.
        bool rate = attrType == (int)ACTOR_ATTR_TYPE.APPLY || attrType == (int)ACTOR_ATTR_TYPE.CRI || attrType == (int)ACTOR_ATTR_TYPE.EVADE;
        attrValue[rate ? (int)VALUE_TYPE.RATE : (int)VALUE_TYPE.ABS, attrType] += value;
    }

    public void UpdateAttrBase(ref float[,] attrValue, Table_PC tablePC, Table_PCAbility ability, int grade, int level, List<EquippedItemMok> equips, List<Table_PC> cores)
    {
        if (ability == null)
            return;
        SetBase(attrValue, grade, level, ability.ATK, ability.ATK_LvUp, ability.DEF, ability.DEF_LvUp, ability.HP, ability.HP_LvUp,
                ability.Apply, ability.Cri, ability.Evade, ability.TurnSpeed);

        // each PC linked as a core raises attack/defence/HP
        float coreRate = 0f;
        if (cores != null)
        {
            foreach (Table_PC core in cores)
                coreRate += Common.UpdateEquippedCorePC(tablePC, core != null ? core.StartGrade : 0, core);
        }
        // Core rates are summed and applied once: 0.1 and 0.05 give ×1.15. This comes after grade
        // and level scaling and before equipment, so equipment values aren't multiplied.
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.ATK] *= 1f + coreRate;
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.DEF] *= 1f + coreRate;
        attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.HP] *= 1f + coreRate;

        if (equips != null)
        {
            foreach (EquippedItemMok equip in equips)
            {
                if (equip.TableItem == null)
                    continue;
                // For example, AttrValue 50, EnchantUpgRate 2 and level 3 give 50 × (1 + 2 × 0.1 ×
                // 3) = 80.
                float value = (float)equip.TableItem.AttrValue * (1f + equip.TableItem.EnchantUpgRate * ENCHANT_STEP * equip.EnchantLevel);
                Add(attrValue, equip.TableItem.AttrType, value);
            }
        }
    }

    public void UpdateAttrPC(ref float[,] attrValue, Table_PC tablePC, Table_PCAbility ability, int grade, int level, List<EquippedItemMok> equips, List<Table_PC> cores, List<PCEnchantAttrInfo> enchants)
    {
        UpdateAttrBase(ref attrValue, tablePC, ability, grade, level, equips, cores);
        // With a null ability the table was left untouched, and enchants are skipped too.
        if (ability == null || enchants == null)
            return;
        foreach (PCEnchantAttrInfo enchant in enchants)
            Add(attrValue, enchant.AttrType, enchant.AttrValue);
    }

    public void UpdateAttrMonster(ref float[,] attrValue, Table_MonsterAbility ability, int grade, int level)
    {
        if (ability == null)
            return;
        SetBase(attrValue, grade, level, ability.ATK, ability.ATK_LvUp, ability.DEF, ability.DEF_LvUp, ability.HP, ability.HP_LvUp,
                ability.Apply, ability.Cri, ability.Evade, ability.TurnSpeed);
    }

    public void UpdateAttrSummon(ref float[,] attrValue, Table_SummonAbility ability, int grade, int level)
    {
        if (ability == null)
            return;
        SetBase(attrValue, grade, level, ability.ATK, ability.ATK_LvUp, ability.DEF, ability.DEF_LvUp, ability.HP, ability.HP_LvUp,
                ability.Apply, ability.Cri, ability.Evade, ability.TurnSpeed);
    }
}
