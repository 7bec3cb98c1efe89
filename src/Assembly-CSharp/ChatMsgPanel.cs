/*
 * A button that shows one chat line. Assigning ChatMsg builds a rich-text string from the country
 * code, a name tag and the content, then passes it to DoEmojiText on the child Text found in
 * Awake. A message whose Uid matches ChatRoomUI's own user gets a lime "me" tag around its whole
 * line; any other message gets the sender's name in yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMsgPanel : Button
{
    ChatMsg chatMsg;
    Text text;

    void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    public ChatMsg ChatMsg
    {
        get
        {
            return chatMsg;
        }

        set
        {
            chatMsg = value;
            // The message is stored even when this check fails, so empty content or a missing Text
            // leaves the old display unchanged.
            if (chatMsg != null && text != null && !string.IsNullOrEmpty(chatMsg.Content))
            {
                string content = chatMsg.Content;
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                if (ChatRoomUI.Instance.MyData.uid == chatMsg.Uid)
                {
                    builder.Append(chatMsg.CountryUnicode).Append("<color=lime>[<i>me</i>]").Append(":").Append(content).Append("</color>");
                }
                else
                {
                    builder.Append(chatMsg.CountryUnicode).Append("[<i><color=yellow>").Append(chatMsg.UseName).Append("</color></i>]").Append(":").Append(content);
                }
                text.DoEmojiText(builder.ToString());
            }
        }
    }
}
