/*
 * Adapts a ClientPcInfo to the IReuseCellData getters used by reusable list cells. Grade, level,
 * favor, HP and creation time are read directly. Attack, defense and active point come from
 * GetfloatAttr as ABS values, and apply, evade and critical as RATE values. Squad number and name
 * come from Common helpers. pcInfo must be set before any getter is called, except GetTargetType,
 * which always returns 0.
 */
using UnityEngine;
using System;

public class ItemCellInvenCharacter : IReuseCellData
{
    public int m_Index = 0;
    public ClientPcInfo pcInfo = null;
    public ClientPcInfo coreTargetPcInfo = null;
    public Action callbackSelect = null;
    public bool IsSelect = false;
    public bool IsDefault = false;
    public bool IsCostView = false;
    public bool IsEnchantView = false;

    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public int GetGrade()
    {
        return pcInfo.Grade;
    }

    public int GetLevel()
    {
        return pcInfo.Level;
    }

    public int GetUse()
    {
        return Common.GetPCSquadNumber(pcInfo);
    }

    public string GetName()
    {
        return Common.GetPCName(pcInfo);
    }

    public uint GetFavor()
    {
        return pcInfo.FavorPoint;
    }

    public int GetHp()
    {
        return pcInfo.HP;
    }

    public float GetAtt()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.ATK);
    }

    public float GetDef()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF);
    }

    public float GetApply()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY);
    }

    public float GetEvade()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE);
    }

    public float GetCri()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.CRI);
    }

    public float GetActivePoint()
    {
        return pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.TURNSPEED);
    }

    public ulong GetGetTime()
    {
        return pcInfo.CreateTime;
    }

    public int GetTargetType()
    {
        return 0;
    }
}
