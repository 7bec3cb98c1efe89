/*
 * Holds the per-row data objects that reusable grid cells display through the IReuseCellData
 * interface, one class each for friends, mail, quests and shop entries. Each class keeps its row
 * index in a public field that the Index property reads and writes, a callback that the row's cell
 * invokes, and the game record it shows. Most of the interface getters return a fixed zero or
 * empty string; only the friend class derives values from its record, through its level and its
 * time since last contact.
 */
using LO_ClientNetwork;


/// <summary>
/// Row data for a friend entry; FriendInfo must be assigned before GetFinalContact or GetLevel is
/// called, since both read it directly.
/// </summary>
public class ItemCellFriendData : IReuseCellData
{
    public int m_Index;

    /// <summary>
    /// Index and m_Index are the same storage, so writing either one changes what the other
    /// returns.
    /// </summary>
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public System.Action<int> callbackfunc;
    public FriendInfo FriendInfo { get; set; }

    /// <summary>
    /// Returns the DB timestamp minus the friend's last connect time, in whatever unit both values
    /// share. For example, a timestamp of 1000 and a last connect of 400 give 600.
    /// </summary>
    public ulong GetFinalContact()
    {
        // A last connect time later than the DB timestamp is clamped to 0, so the unsigned result
        // never goes below zero; for example, 1000 against 1200 gives 0.
        if(SingleTon<DataManager>.Instance.GetDBTimestamp() < FriendInfo.LastConnectTime)
        {
            return 0;
        }
        return SingleTon<DataManager>.Instance.GetDBTimestamp() - FriendInfo.LastConnectTime;
    }
    public int GetGrade()
    {
        return 0;
    }

    public int GetLevel()
    {
        return FriendInfo.AccountLevel;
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
        return 0f;
    }
    public float GetDef()
    {
        return 0f;
    }
    public float GetApply()
    {
        return 0f;
    }
    public float GetEvade()
    {
        return 0f;
    }
    public float GetCri()
    {
        return 0f;
    }
    public float GetActivePoint()
    {
        return 0f;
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

/// <summary>
/// Row data for a mail entry; MailInfo holds the mail, and IsSelect holds the row's selected state
/// for whoever sets it.
/// </summary>
public class ItemCellMail : IReuseCellData
{
    public int m_Index;
    /// <summary>
    /// The callback is typed on UIMailList, so the cell hands back a mail-list object rather than
    /// an index.
    /// </summary>
    public System.Action<UIMailList> callbackfunc;
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

    public MailInfo MailInfo { get; set; }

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
        return 0f;
    }
    public float GetDef()
    {
        return 0f;
    }
    public float GetApply()
    {
        return 0f;
    }
    public float GetEvade()
    {
        return 0f;
    }
    public float GetCri()
    {
        return 0f;
    }
    public float GetActivePoint()
    {
        return 0f;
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

/// <summary>
/// Row data for a quest entry, carrying both the quest's table row (tQuest) and its client-side
/// progress (QuestInfo); the callback takes no arguments.
/// </summary>
public class ItemCellQuest : IReuseCellData
{
    public int m_Index;
    public System.Action callbackfunc;
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }
    public Table_Quest tQuest { get; set; }
    public ClientQuestInfo QuestInfo { get; set; }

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
        return 0f;
    }
    public float GetDef()
    {
        return 0f;
    }
    public float GetApply()
    {
        return 0f;
    }
    public float GetEvade()
    {
        return 0f;
    }
    public float GetCri()
    {
        return 0f;
    }
    public float GetActivePoint()
    {
        return 0f;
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



/// <summary>
/// Row data for a shop entry; shopBuyInfo holds the buy information for the shopData table row, and
/// callbackSend passes that table row back when invoked.
/// </summary>
public class ItemCellShopData : IReuseCellData
{
    public int m_Index;
    public Table_Shop shopData;
    public ShopBuyInfo shopBuyInfo;
    public System.Action<Table_Shop> callbackSend;
    public int Index
    {
        get { return m_Index; }
        set { m_Index = value; }
    }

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
        return 0f;
    }
    public float GetDef()
    {
        return 0f;
    }
    public float GetApply()
    {
        return 0f;
    }
    public float GetEvade()
    {
        return 0f;
    }
    public float GetCri()
    {
        return 0f;
    }
    public float GetActivePoint()
    {
        return 0f;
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
