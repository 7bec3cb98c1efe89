/*
 * Runs a chat room as a singleton component. Typed input, emoji clicks and replayed test history
 * each become a ChatMsg and go through OnChatMsg. OnChatMsg places the message in a row under the
 * chat panel. Rows are kept in chatRectList in arrival order and capped at maxChatCount. At the
 * cap, the oldest row is reused instead of creating a new one. The local user's identity comes
 * from MyData, which NGUIChatMsgPanel reads to decide how each message is labelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

[Serializable]
public class NGUIUserData
{
    public string countryUnicode;
    public int uid = 10000;
    public string useName = "John";
    public string chatContent = "John";
}

public class NGUIChatRoomUI : MonoBehaviour
{
    public static NGUIChatRoomUI Instance;
    public UserData[] testChatData;
    public Transform chatRectPrefab;
    public Transform chatRoomPanel;
    public Transform allEmojiPanel;
    public Transform emojisPanel;
    public Transform chatRoomUI;
    public int maxChatCount;
    public UIInput input;
    public UIButton emoticionBtn;
    public UIButton sendBtn;
    public UIScrollBar scrollbar;
    private List<Transform> chatRectList = new List<Transform>();
    private UserData myData = new UserData();
    private Category curCategory = Category.People;
    private List<NGUIEmojiImage> emojisCache = new List<NGUIEmojiImage>();

    private void Awake()
    {
        // Destroying the old instance runs its OnDestroy, which sets Instance to null. That is why
        // the assignment must come after this step.
        if( Instance != null )
        {
            DestroyImmediate( Instance.gameObject );
        }

        Instance = this;
        var eventDelegate = new EventDelegate();
    }

    private IEnumerator Start()
    {
        var eventDelegate = new EventDelegate();
        // Yields one frame at a time until EmojiDB.Instance exists. History replay only starts
        // after that.
        while( EmojiDB.Instance == null )
        {
            yield return null;
        }

        // 做测试, 如果进入游戏时，Chat 中需要提取保存的聊天记录进行初始化，可以注释掉
        StartCoroutine( InitHistoryChat() );
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// 模拟聊天记录初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitHistoryChat()
    {
        // Each non-null entry becomes a message from that entry's user, with one message per fixed
        // update step. Null entries are skipped without a wait.
        foreach( var item in testChatData )
        {
            if( item != null )
            {
                ChatMsg chatMsg = new ChatMsg();
                chatMsg.Content = item.chatContent;
                chatMsg.UseName         = item.useName;
                chatMsg.Uid             = item.uid;
                chatMsg.CountryUnicode  = item.countryUnicode;
                OnChatMsg( chatMsg );
                yield return new WaitForFixedUpdate();
            }
        }
    }

    // do click
    private void SendBtnClicker()
    {
        // Empty input is passed on too. OnChatMsg drops it, but the field is still cleared and the
        // emoji panel is hidden.
        SendChatMsg( input.value );
        input.value = string.Empty;
        ShowAllEmoji( false );
    }

    private void SendChatMsg( string content )
    {
        ChatMsg message = new ChatMsg();
        message.Content = content;
        message.UseName = MyData.useName;
        message.Uid = MyData.uid;
        message.CountryUnicode = MyData.countryUnicode;
        OnChatMsg( message );
    }

    //字符串转unicode
    public string Unicode( string str )
    {
        if( string.IsNullOrEmpty( str ) )
        {
            return string.Empty;
        }
        char[] chars = str.ToCharArray();
        byte[] strBytes;
        StringBuilder strBuilder = new StringBuilder();

        for( int i = 0; i < chars.Length; i++ )
        {
            strBytes = System.Text.Encoding.Unicode.GetBytes( chars[ i ].ToString() );
            strBuilder.Append( string.Format( @"\u{0:X2}{1:X2}", strBytes[ 1 ], strBytes[ 0 ] ) );
        }
        return strBuilder.ToString();
    }

    public void OnChatMsg( ChatMsg msg )
    {
        if( string.IsNullOrEmpty( msg.Content ) )
        {
            return;
        }

        Transform rectTran = null;
        // At the cap, the oldest row is detached and reused. For example, with maxChatCount 3, the
        // fourth message takes over the first row.
        if( chatRectList.Count >= maxChatCount )
        {
            rectTran = chatRectList[ 0 ];
            chatRectList.RemoveAt( 0 );
            // Detaching first means the later SetParent re-adds the row as the panel's last child,
            // so it appears after the newer rows.
            rectTran.SetParent( null, false );
        }
        if( rectTran == null )
        {
            rectTran = Instantiate( chatRectPrefab );
        }
        if( rectTran != null )
        {
            rectTran.gameObject.SetActive( true);
            NGUIChatMsgPanel chatMsgPanel = rectTran.GetComponentInChildren<NGUIChatMsgPanel>();
            if( chatMsgPanel != null )
            {
                chatMsgPanel.ChatMsg = msg;

                // 设置ChatRoomPanel(Table)为父节点
                rectTran.SetParent( chatRoomPanel, false );
            }
            chatRectList.Add( rectTran );
        }

        scrollbar.value = 0;
        // Invoke finds ScrollToEnd by name, so renaming that method silently removes the second
        // reset half a second later.
        Invoke( "ScrollToEnd", 0.5f );
    }

    private void ScrollToEnd()
    {
         scrollbar.value = 0;
    }

   private void EmoticionBtnClicker()
    {
        ShowAllEmoji( !allEmojiPanel.gameObject.activeSelf );
    }

    private void ShowAllEmoji( bool active )
    {
        // 位置
        if( chatRoomUI )
        {
            // Opening the emoji panel raises the chat UI to y 235, and closing it returns the UI
            // to 0; x is unchanged. Nothing happens at all if chatRoomUI is unassigned.
            chatRoomUI.localPosition = new Vector2( chatRoomUI.localPosition.x, active ? 235 : 0 );
            allEmojiPanel.gameObject.SetActive( active );

            if( active )
            {
                ShowEmojis( curCategory );
            }
        }
    }

    public void OnClickCategoryButton( string c )
    {
        // Enum.Parse is case-sensitive here and throws for a name that is not a Category member.
        Category category = (Category)Enum.Parse( typeof( Category ), c );
        ShowEmojis( category );
    }

    private void ShowEmojis( Category category )
    {
    }

    private void OnClickEmojiImage( EmojiImage ei )
    {
        if( ei != null && ei.emoji != null )
        {
            // The emoji's unicode text is appended at the end of the input, not at the caret.
            input.value += ei.emoji.unicode;
        }
    }

    private void OnEndEdit( string value )
    {
        SendBtnClicker();
    }


    public UserData MyData
    {
        get { return myData; }
    }
}
