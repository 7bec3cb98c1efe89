/*
 * Base row for friend lists in a reusable scroll view. UpdateData unwraps an ItemCellFriendData
 * and passes it to SetFriendInfo, which fills the icon, level, name, profile text and time since
 * last connection, and stores the callback. Buttons report an int code through that callback:
 * visit sends 1 here, derived rows add buttons using 2 and 3, and the receiver decides what each
 * code means. The info button opens a profile popup on its own.
 */
using UnityEngine;
using System;
public class UIFriendListBase : UIReuseScrollViewCell
{
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _lblLevel;
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UILabel _lblProfileText;
    [SerializeField]
    private UILabel _lblFinalContact;


    /// <summary>
    /// Seconds since the friend last connected, computed in SetFriendInfo and read back by
    /// GetFinalContact.
    /// </summary>
    private ulong _fianlContact;
    protected Action<int> callbackfunc;

    protected LO_ClientNetwork.FriendInfo _friendInfo;

    public virtual void SetFriendInfo(LO_ClientNetwork.FriendInfo friendInfo, Action<int> callbackfunc)
    {
        Table_PC pcTable = DataManager.Instance.GetTablePC(friendInfo.MasterPCKeyString);
        if (pcTable != null)
        {
            _texIcon.mainTexture = ResourceManager.Instance.LoadPcInvenTexture(pcTable.PCInvenIconID);
        }       
        _friendInfo = friendInfo;
        _lblLevel.text = friendInfo.AccountLevel.ToString();
        _lblName.text = friendInfo.NickName;
        _lblProfileText.text = friendInfo.ProfileText;

        // Both values are unsigned, so a connect time later than the server timestamp is clamped
        // to 0 instead of wrapping. For example, timestamp 1000 and last connect 400 give 600
        // seconds.
        if ( DataManager.Instance.GetDBTimestamp() < friendInfo.LastConnectTime)
        {
            _fianlContact = 0;
        }
        else
        {
            _fianlContact = DataManager.Instance.GetDBTimestamp() - friendInfo.LastConnectTime;
        }
        
        // The elapsed seconds are formatted after a localized prefix.
        _lblFinalContact.text = Localization.Get("394") +" " + Common.ConvertSecToTimeStringLast((long)_fianlContact);
        this.callbackfunc = callbackfunc;
    }

    public void OnBtnVisit()
    {
        if (callbackfunc != null)
        {
            callbackfunc(1);
        }
    }
    
    public void OnBtnInfo()
    {
        // Creates the profile panel under the first UIRoot, hands it this row's friend info and
        // registers it with KeyListener as a popup.
        GameObject popupObject = NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab("Panel_Profile"));
        Panel_Profile friendProfile = popupObject.GetComponent<Panel_Profile>();
        friendProfile.FriendInfo = _friendInfo;
        KeyListener.GetClass().AddPopupObj(popupObject);
    }

    public byte GetLevel()
    {
        return _friendInfo.AccountLevel;
    }

    public ulong GetFinalContact()
    {
        return _fianlContact;
    }

    public ulong GetWID()
    {
        return _friendInfo.WID;
    }

    /// <summary>
    /// Cell data of any other type is ignored and leaves the row unchanged.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellFriendData data = CellData as ItemCellFriendData;
        if (data != null)
        {
            SetFriendInfo(data.FriendInfo, data.callbackfunc);
        }
    }
}
