/*
 * Shows one chat message in the child label. Setting ChatMsg always stores the message, but it
 * only redraws the label when the message, the label and the content are all present. When it
 * redraws, the text goes through the emoji text helper.
 */
using UnityEngine;
using System.Text;

public class NGUIChatMsgPanel : UIButton
{
    private ChatMsg         chatMsg;
    private UILabel         text;

    private void Awake()
    {
        text = GetComponentInChildren<UILabel>();
    }

    public ChatMsg ChatMsg
    {
        get { return chatMsg; }
        set
        {
            chatMsg = value;

            if( chatMsg != null && text != null && !string.IsNullOrEmpty( chatMsg.Content ) )
            {
                string content = chatMsg.Content;
                StringBuilder builder = new StringBuilder();

                // The sender's uid is compared with the chat room's own user data. Your own
                // messages show the bare content. Messages from others get the country code and an
                // italic yellow bracketed name in front.
                if( NGUIChatRoomUI.Instance.MyData.uid == chatMsg.Uid )
                {
                    builder.Append( content );
                }
                else
                {
                    builder.Append( chatMsg.CountryUnicode ).Append( "[<i><color=yellow>" ).Append( chatMsg.UseName ).Append( "</color></i>]" ).Append( ":" ).Append( content );
                }
                EmojiTextExtension.DoEmojiText(text, builder.ToString() );
            }
        }
    }
}
