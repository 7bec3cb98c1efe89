/*
 * Client-side copy of a server item record. SetData copies each field from a received ItemInfo and
 * keeps the previous stack count, so callers can compare the old and new counts through
 * BeforeStatckCount. The equipment table row is looked up from the item key string only while it
 * is unset, and it then stays the same across later SetData calls.
 */
using UnityEngine;
using System.Collections;
using LO_ClientNetwork;
using System.Collections.Generic;

public class ClientItemInfo : ItemInfo
{
    #region field

    int _beforeStackCount;
    #endregion

    #region Constructor

    public ClientItemInfo(ItemInfo itemInfo)
    {
        SetData(itemInfo);
    }
#endregion

#region Public methods

    // 서버에서 넘어온 값을 다시 넣어준다.
    public void SetData(ItemInfo itemInfo)
    {
        this.ItemUID = itemInfo.ItemUID;
        this.ItemSN = itemInfo.ItemSN;
        this.ItemType = itemInfo.ItemType;
        this.ItemKeyString = itemInfo.ItemKeyString;
        // This must run before the next line overwrites StackCount, or the old count is lost.
        this._beforeStackCount = this.StackCount;
        this.StackCount = itemInfo.StackCount;
        this.InvenCategory = itemInfo.InvenCategory;
        this.InvenPos = itemInfo.InvenPos;
        this.EnchantLevel = itemInfo.EnchantLevel;
        this.IsLock = itemInfo.IsLock;
        this.EnchantPoint = itemInfo.EnchantPoint;
        this.EquippedPCID = itemInfo.EquippedPCID;
        this.EquipSlot = itemInfo.EquipSlot;

        // The lookup runs only while the row is null, so after the first call the row stays tied
        // to the first key string seen.
        if (TableItemEquip == null)
            TableItemEquip = SingleTon<DataManager>.Instance.GetTableItemEquip(itemInfo.ItemKeyString);
    }
    /// <summary>
    /// This uses the same before/after bookkeeping as SetData but changes only the count.
    /// </summary>
    public void SetStackCount(ItemInfo itemInfo)
    {
        this._beforeStackCount = this.StackCount;
        this.StackCount = itemInfo.StackCount;
    }
    public void SetStackCount(int StackCount)
    {
        this._beforeStackCount = this.StackCount;
        this.StackCount = StackCount;
    }
#endregion

#region Private methods   

#endregion

#region IEnumerator methods

#endregion

#region Get & Set
    /// <summary>
    /// Holds the count from just before the latest SetData or SetStackCount call. For example, a
    /// count of 5 followed by SetStackCount(8) leaves 5 here and 8 in StackCount.
    /// </summary>
    public int BeforeStatckCount
    {
        get
        {
            return _beforeStackCount;
        }
    }

    public Table_ItemEquip TableItemEquip { get; set; }

#endregion
}
