/*
 * Holds the data for one robot blueprint cell in a reusable list: its index, the robot-making
 * table row, info and select callbacks, and whether it starts active. The IReuseCellData stat
 * getters return fixed defaults.
 */
using System;
using UnityEngine;

public class itemCellRobotBluePrint : IReuseCellData
{
    public int m_Index;

    public int Index
    {
        get
        {
            return m_Index;
        }
        set
        {
            m_Index = value;
        }
    }
    public Table_RobotMaking TableRobotMaking { get; set; }
    public System.Action<UIResearchBlueprint> callbackInfo;
    public System.Action<UIResearchBlueprint> callbackSelect;
    /// <summary>
    /// Public flag that the list sets per cell.
    /// </summary>
    public bool startActive;

    /// <summary>
    /// Each getter returns zero or an empty string, whatever TableRobotMaking holds.
    /// </summary>
    public int GetGrade() { return 0; }
    public int GetLevel() { return 0; }
    public int GetUse() { return 0; }
    public string GetName() { return string.Empty;  }
    public uint GetFavor() { return 0;  }
    public int GetHp() { return 0;  }
    public float GetAtt() { return 0;  }
    public float GetDef() { return 0;  }
    public float GetApply() { return 0;  }
    public float GetEvade() { return 0;  }
    public float GetCri() { return 0;  }
    public float GetActivePoint() { return 0;  }
    public ulong GetGetTime() { return 0;  }
    public int GetTargetType() { return 0;  }
}
