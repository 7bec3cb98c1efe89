/*
 * Shows one character card in a profile squad list and exposes it through IUIInven. The
 * ClientPcInfo overload of SetSquadInfo stores the character and resolves its squad number. The
 * table overload fills the same widgets from plain values without storing anything, and the
 * IUIInven getters read only the stored ClientPcInfo. Notifiy refreshes the squad number for the
 * stored character and marks every child widget changed so NGUI rebuilds them.
 */
using UnityEngine;

public class UIProFileSquad : MonoBehaviour, IUIInven
{
    [SerializeField]
    private UITexture _texPCIcon;
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UILabel _lblSquadNumber;
    [SerializeField]
    private UILabel _lblLevel;
    [SerializeField]
    private UISprite _sprGrade;

    /// <summary>
    /// Collected in Start, including inactive children, and used by Notifiy to force a redraw.
    /// </summary>
    private UIWidget[] _uiWidgets;
    private ClientPcInfo _pcInfo;

    void Start()
    {
        _uiWidgets = GetComponentsInChildren<UIWidget>(true);
    }

    ///////////////////////////////////////////////
    // public
    ///////////////////////////////////////////////
    public void SetSquadInfo(ClientPcInfo pcInfo)
    {
        _pcInfo = pcInfo;
        _texPCIcon.gameObject.SetActive(true);
        _texPCIcon.mainTexture = ResourceManager.Instance.LoadPcInvenTexture(pcInfo.CurrentSkin.PCInvenIconID);
        int squadIndex = DataManager.Instance.GetSquadNumber(pcInfo.PCId);
        // GetSquadNumber returns -1 for a character in no squad, and that case shows "-".
        if (squadIndex != -1)
        {
            _lblSquadNumber.text = squadIndex.ToString();
        }
        else
        {
            _lblSquadNumber.text = "-";
        }
        _lblLevel.text = pcInfo.Level.ToString();
        _lblName.text = pcInfo.PCTable.Name;
        _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)pcInfo.PCTable.RoleType, pcInfo.Grade);
    }

    /// <summary>
    /// Unlike the other overload, this one leaves _pcInfo untouched and prints the squad number as
    /// given, so -1 appears as "-1".
    /// </summary>
    public void SetSquadInfo(Table_PC pcTable, byte level, byte grade, int squadindex)
    {
        _texPCIcon.gameObject.SetActive(true);
        _texPCIcon.mainTexture = ResourceManager.Instance.LoadPcInvenTexture(pcTable.PCInvenIconID);
        _lblLevel.text = level.ToString();
        _lblName.text = pcTable.Name;
        _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)pcTable.RoleType, grade);
        _lblSquadNumber.text = squadindex.ToString();

    }

    ///////////////////////////////////////////////
    // IUIInven
    ///////////////////////////////////////////////
    public int GetLevel()
    {
        return _pcInfo.Level;
    }

    public int GetRank()
    {
        return _pcInfo.Grade;
    }

    public ulong GetPCID()
    {
        // Returns 0 when no character has been stored.
        return ( _pcInfo==null) ? 0 : _pcInfo.PCId;
    }

    public string GetName()
    {
        return Common.GetPCName(_pcInfo);
    }

    public int GetUse()
    {
        // This card always reports 0.
        return 0;
    }

	public string GetTableIndex()
	{
		return _pcInfo.Index;
	}

    public ClientPcInfo GetPcInfo()
    {
        return _pcInfo;
    }
    public void Notifiy()
    {
        int squadIndex = DataManager.Instance.GetSquadNumber(_pcInfo.PCId);
        if ( squadIndex != -1 )
        {
            _lblSquadNumber.text = squadIndex.ToString();
        }
        else
        {
            _lblSquadNumber.text = "-";
        }

        // _uiWidgets stays null until Start has run, so a call before then only updates the label.
        if (_uiWidgets != null && _uiWidgets.Length > 0)
        {
            foreach (var wiget in _uiWidgets)
            {
                wiget.MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// pcInven
    /// </summary>
    public uint GetFavor()
    {
        return _pcInfo.FavorPoint;
    }
    public int GetHp()
    {
        return _pcInfo.HP;
    }
    /// <summary>
    /// Attack and defence are read as absolute values, while apply, evade and critical below are
    /// read as rates.
    /// </summary>
    public float GetAtt()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.ATK);
    }
    public float GetDef()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.DEF);
    }
    public float GetApply()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.APPLY);
    }
    public float GetEvade()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.EVADE);
    }
    public float GetCri()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.RATE, ACTOR_ATTR_TYPE.CRI);
    }
    /// <summary>
    /// param : VALUE_TYPE(UNIT,ABS,RATE), ACTOR_ATTR_TYPE(TURNSPEED)
    /// </summary>
    public float GetActivePoint()
    {
        return _pcInfo.GetfloatAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.TURNSPEED);
    }
    public ulong GetGetTime()
    {
        return _pcInfo.CreateTime;
    }
}
