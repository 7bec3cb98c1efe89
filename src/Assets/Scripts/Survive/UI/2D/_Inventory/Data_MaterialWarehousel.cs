/*
 * Holds the data for one material warehouse cell: index, item, consumable table row, a callback
 * taking the warehouse cell and a selection flag. Every stat and grade getter returns a fixed zero
 * or an empty string; only these properties carry data.
 */
using LO_ClientNetwork;
using System;
using UnityEngine;

public class ItemCellMaterialData : IReuseCellData
{
    /// <summary>
    /// Public backing field for Index; writes through either one change the same value.
    /// </summary>
    public int m_Index;
    
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public Table_ItemConsumable TabelItemConsumable { get; set; }
    public ItemInfo ItemInfo { get; set; }

    public Action<UIMaterialWarehouse> callback { get; set; }
    /// <summary>
    /// Selection state kept with the data, so it can outlive the reuse of any single cell
    /// component.
    /// </summary>
    public bool IsSelect { get; set; }

    public int GetGrade()
    {
        return 0;
    }

    public int GetLevel()
    {
        return 0;
    }

    public int GetUse()
    {
        return 0;
    }

    public string GetName()
    {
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

    public int GetTargetType()
    {
        return 0;
    }
}
