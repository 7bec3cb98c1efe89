/*
 * Runs a one-to-one chat room with a friend: SetChatRoomInfo stores the friend and room index, and
 * Start subscribes to three chat-server events. Outgoing messages and leave requests are sent with
 * that room index. Incoming message notifications add a chat bubble to the table. Leave replies
 * and notifications show a message whose OK removes the panel through KeyListener. SetChatRoomInfo
 * has to run before any message arrives, because the incoming-message handler reads the friend
 * fields it sets.
 */
using UnityEngine;
using LO_ClientNetwork;
public class Panel_FriendChat : Panel_Base {

    [SerializeField]
    UILabel _lblTitle;
    [SerializeField]
    UILabel _lblSendLength;
    [SerializeField]
    UIInput _inputChat;
    [SerializeField]
    UITable _table;
    [SerializeField]
    UIScrollView _scrollView;
    /// <summary>
    /// Set by SetChatRoomInfo and read when building bubbles for messages from the other side.
    /// </summary>
    FriendInfo _friendInfo;
    Table_PC _friendPC;
    ulong _EnterChatRoomIdx;
    void Start()
    {
        // Registering with KeyListener lets the back and escape keys reach OnBack and OnEscBack.
        Show(true, false, true);
        KeyListener.GetClass().AddPopupObj(gameObject);
        // Event 3 adds incoming messages, 7 answers this client's own leave request, and 6 reports
        // a leave from the server side.
        EventManager.ChatStartListening(this, 3u, HandlePakcetFriendChatMsgNoti);
        EventManager.ChatStartListening(this, 7u, HandlePakcetFriendRoomLeave);
        EventManager.ChatStartListening(this, 6u, HandlePakcetFriendRoomLeaveNoti);
        _inputChat.IsEmoji = true;
        _inputChat.Set(string.Empty);
    }
    
    System.Action callbackEscBack;
    public override void OnEscBack(System.Action callbackEscBack)
    {
        this.callbackEscBack = callbackEscBack;
        // The wait message stays up until HandlePakcetFriendRoomLeave hides it.
        ShowWaitMessage(true, false);
        LO_ClientNetwork.C2CH_FRIEND_ROOM_LEAVE C2CH = new C2CH_FRIEND_ROOM_LEAVE();
        C2CH.EnterChatRoomIdx = _EnterChatRoomIdx;
        SingleTon<Network>.Instance.SendChat(LO_ClientNetwork.C2CH.C2CH_FRIEND_ROOM_LEAVE, C2CH);
    }
    public override void OnBack()
    {
        ShowWaitMessage(true, false);
        LO_ClientNetwork.C2CH_FRIEND_ROOM_LEAVE C2CH = new C2CH_FRIEND_ROOM_LEAVE();
        C2CH.EnterChatRoomIdx = _EnterChatRoomIdx;
        SingleTon<Network>.Instance.SendChat(LO_ClientNetwork.C2CH.C2CH_FRIEND_ROOM_LEAVE, C2CH);
    }
    void HandlePakcetFriendRoomLeaveNoti(IPacketHandler obj)
    {
        ShowMessage(Localization.Get("398"), GlobalDefines.MessageType.OK, () => {
            KeyListener.GetClass().DeletePopupObjRight();
        }, null);
    }
    void HandlePakcetFriendRoomLeave(IPacketHandler obj)
    {
        ShowWaitMessage(false, false);
        ShowMessage(Localization.Get("399"), GlobalDefines.MessageType.OK, () =>
        {
            // The panel is removed only after the user confirms, so it stays open until OK is
            // pressed.
            KeyListener.GetClass().DeletePopupObjRight();
        }, null);
    }

    void HandlePakcetFriendChatMsgNoti(IPacketHandler obj)
    {
        LO_ClientNetwork.CH2C_FRIEND_CHAT_MSG_NTF CH2C = obj as CH2C_FRIEND_CHAT_MSG_NTF;

        // The server also echoes this client's own messages, so the sender id decides which bubble
        // is used: your own name and current skin icon, or the friend's.
        if (CH2C.Wid == SingleTon<DataManager>.Instance.WID)
        {
            var chat = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMyChat")).GetComponent<UIMyChat>();
            chat.SetFriendInfo(SingleTon<DataManager>.Instance.GetUserInfo().NickName,
                SingleTon<DataManager>.Instance.GetMater().CurrentSkin.PCInvenIconID, CH2C.Msg);
        }
        else
        {
            var chat = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFriendChat")).GetComponent<UIFriendChat>();
            chat.SetFriendInfo(_friendInfo.NickName, _friendPC.PCInvenIconID, CH2C.Msg);
        }
        // Makes the UITable lay out the new child again so the bubble is placed below the earlier
        // ones.
        _table.repositionNow = true;

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    /// <summary>
    /// 입력칸 입력 노티
    /// </summary>
    public void InputNoti()
    {
        // Shows the used and allowed length, for example "12 / 100".
        _lblSendLength.text = _inputChat.value.Length + " / " + _inputChat.characterLimit;
    }

    public void SetChatRoomInfo(FriendInfo friend, ulong EnterChatRoomIdx)
    {
        _friendInfo = friend;
        _EnterChatRoomIdx = EnterChatRoomIdx;
        _lblTitle.text = _friendInfo.NickName + Localization.Get("397");
        // The friend's PC table row supplies the icon for their bubbles.
        _friendPC = SingleTon<DataManager>.Instance.GetTablePC(friend.MasterPCKeyString);
    }

    public void OnBtnLogDelete()
    {

    }

    public void OnBtnChatSend()
    {
        LO_ClientNetwork.C2CH_FRIEND_CHAT_MSG C2CH = new C2CH_FRIEND_CHAT_MSG();
        C2CH.Msg = _inputChat.value;
        C2CH.EnterChatRoomIdx = _EnterChatRoomIdx;
        SingleTon<Network>.Instance.SendChat(LO_ClientNetwork.C2CH.C2CH_FRIEND_CHAT_MSG, C2CH);
        _inputChat.Set(string.Empty);
    }
}
