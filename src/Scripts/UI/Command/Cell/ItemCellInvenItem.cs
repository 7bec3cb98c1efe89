/*
 * Adapts a ClientItemInfo to the same IReuseCellData getters. Grade and name come from
 * TableItemEquip and fall back to 0 and an empty string when it is null. Level is the enchant
 * level, the use flag is 1 when EquippedPCID is non-zero and 0 otherwise, and target type is
 * ItemType. Every character-only stat returns 0.
 */
using UnityEngine;
using System;

public class ItemCellInvenItem : IReuseCellData
{
    public int m_Index = 0;
    public ClientItemInfo itemInfo = null;
    public Action<bool, UIInvenItem> callbackSelect = null;
    public bool IsSelect = false;

    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public int GetGrade()
    {
        if(itemInfo.TableItemEquip != null) return itemInfo.TableItemEquip.ItemGrade;
        return 0;
    }

    public int GetLevel()
    {
        return itemInfo.EnchantLevel;
    }

    public int GetUse()
    {
        return ((itemInfo.EquippedPCID == 0) ? 0 : 1);
    }

    public string GetName()
    {
        if(itemInfo.TableItemEquip != null) return itemInfo.TableItemEquip.ItemName;
        return string.Empty;
    }

    public uint GetFavor()
    {
        return 0;
    }

    public int GetHp()
    {
        return 0;
    }

    public int GetTargetType()
    {
        return itemInfo.ItemType;
    }

    public float GetAtt()
    {
        return 0;
    }

    public float GetDef()
    {
        return 0;
    }

    public float GetApply()
    {
        return 0;
    }

    public float GetEvade()
    {
        return 0;
    }

    public float GetCri()
    {
        return 0;
    }

    public float GetActivePoint()
    {
        return 0;
    }

    public ulong GetGetTime()
    {
        return 0;
    }
}
