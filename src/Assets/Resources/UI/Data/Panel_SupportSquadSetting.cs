/*
 * Lets the player pick a friend's squad as support from a scrollable list. Start requests up to 50
 * friends from the server. PacketHandleFriendList then builds one selectable row per friend who
 * has squad members. Selecting a row fills the detail area with the friend's master PC, nickname,
 * battle power and squad icons. OnBtnOK passes the chosen friend to the callback given in
 * SetFriend, or closes the panel if nothing is selected.
 */
using System;
using UnityEngine;
using LO_ClientNetwork;
using System.Collections.Generic;

public class Panel_SupportSquadSetting : Panel_Base
{
    [SerializeField]UIScrollView _scrollview;
    [SerializeField]UITable _table;
    [SerializeField]GameObject _golblNoFriend;
    [SerializeField]GameObject _goSelect;
    [SerializeField]UILabel _lblSelectName;
    [SerializeField]UILabel _lblBattlePower;
    [SerializeField]GameObject[] _goSlot;
    [SerializeField]UITexture[] _texSlotIcon;
    [SerializeField] UISprite _sprMasterPC;
    [SerializeField] UILabel _lblFriendName;

    /// <summary>
    /// Row currently highlighted; its _goSelect marker is switched off when another row is chosen.
    /// </summary>
    UISquadSelectSlot _selectSupport;
    List<FriendInfo> _listFriend = new List<FriendInfo>();

    /// <summary>
    /// True selects friend mode in OnBtnOK. Start and SetFriend both set it to true.
    /// </summary>
    bool _friedSquad;

    Action<FriendInfo> callbackSelect;

    void Start()
    {
        _friedSquad = true;
        Show(true);
        _goSelect.SetActive(false);
        KeyListener.GetClass().AddPopupObj(this.gameObject);
        _golblNoFriend.SetActive(false);

        ShowWaitMessage(true);
        LO_ClientNetwork.C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken,
            SingleTon<DataManager>.Instance.WID, (byte)GlobalDefines.FriendListType.Search, 0, 50);
        // The listener is added after the request is sent. The reply arrives later through
        // EventManager.
        EventManager.StartListening(this, (uint)SIGNALTYPE.SIGNALTYPE_S2C_FRIEND_LIST, PacketHandleFriendList);

        for (int i = 0; i < _goSlot.Length; i++)
        {
            _goSlot[i].SetActive(false);
        }
    }

    void PacketHandleFriendList(WebResponseState obj)
    {
        W2C_FRIEND_LIST packet = obj as W2C_FRIEND_LIST;
        ShowWaitMessage(false);

        if (packet.result.ErrorCode == 0)
        {
            // The list is read back from DataManager rather than from the packet.
            _listFriend = SingleTon<DataManager>.Instance.GetFriendList();

            // The no-friend label is hidden as soon as the list has any entry, including friends
            // skipped below for having an empty squad.
            _golblNoFriend.SetActive(true);
            for (int i = 0; i < _listFriend.Count; i++)
            {
                _golblNoFriend.SetActive(false);
                // Declared inside the loop so that each row's select lambda captures its own
                // friend.
                FriendInfo tempFriendInfo = _listFriend[i];

                if (tempFriendInfo.SquadInPCList == null || tempFriendInfo.SquadInPCList.Count == 0)
                {
                    continue;
                }

                UISquadSelectSlot support = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISquadSelectSlot")).GetComponent<UISquadSelectSlot>();
                support.SetSquadInfoFriend(tempFriendInfo);
                support.CallBackSelect(() =>
                {
                    // Returning false refuses the selection, so the previous highlight and details
                    // stay as they were.
                    if (Common.IsCheckSquadDoubleMember(tempFriendInfo) == true)
                    {
                        ShowMessage(Localization.Get("102"), GlobalDefines.MessageType.OK);
                        return false;
                    }

                    if (_selectSupport != null)
                    {
                        _selectSupport._goSelect.SetActive(false);
                    }
                    _selectSupport = support;
                    _selectSupport._goSelect.SetActive(true);
                    _goSelect.SetActive(true);

                    Table_PC masterPC = SingleTon<DataManager>.Instance.GetTablePC(tempFriendInfo.MasterPCKeyString);
                    _sprMasterPC.spriteName = masterPC.PCInvenIconID;
                    _lblFriendName.text = tempFriendInfo.NickName;

                    // Only the first SquadInPCList.Count slots are updated, so _goSlot and
                    // _texSlotIcon must have at least that many entries. A PCId of 0 or less
                    // leaves that slot hidden.
                    for (int j = 0; j < tempFriendInfo.SquadInPCList.Count; j++)
                    {
                        _goSlot[j].SetActive(false);
                        PCSimpleInfo pcInfo = tempFriendInfo.SquadInPCList[j];
                        if (pcInfo.PCId > 0)
                        {
                            _goSlot[j].SetActive(true);
                            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);
                            _texSlotIcon[j].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(tablePC.PCInvenIconID);
                        }
                    }

                    _lblBattlePower.text = tempFriendInfo.BattlePower.ToString();
                    _lblSelectName.text = tempFriendInfo.NickName;
                    return true;
                });
            }
            // Asks the UITable to lay out the newly added rows.
            _table.repositionNow = true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public void SetFriend(Action<FriendInfo> callbackSelect)
    {
        _friedSquad = true;
        this.callbackSelect = callbackSelect;
    }

    /// <summary>
    /// In friend mode the callback fires once and is then cleared, so a second press does nothing,
    /// and the panel is not closed here. Otherwise the squad index and computed power are sent as
    /// the master squad. With no selection, the panel simply closes.
    /// </summary>
    public void OnBtnOK()
    {
        if (_selectSupport != null)
        {
            if (!_friedSquad)
            {
                ShowWaitMessage(true);
                C2WPacket.Send_C2W_SET_MASTER_SQUAD(SingleTon<DataManager>.Instance.AccessToken,
                    SingleTon<DataManager>.Instance.WID,
                    _selectSupport.GetSquadInfo().SquadIndex, (uint)Common.GetSquadPower(_selectSupport.GetSquadInfo()));
            }
            else
            {
                if (callbackSelect != null)
                {
                    callbackSelect(_selectSupport.GetFriendInfo());
                    callbackSelect = null;
                }
            }
        }
        else
        {
            OnBack();
        }
    }
}
