/*
 * Extension methods that show text with emoji by setting SourceText on an EmojiText or
 * NGUIEmojiText component on the same GameObject. Each method adds that component the first time
 * it is needed.
 */
using UnityEngine;
using UnityEngine.UI;

public static class EmojiTextExtension
{
    public static void DoEmojiText(this Text text, string content)
    {
        var emojiText = text.gameObject.GetComponent<EmojiText>();
        if (emojiText == null)
        {
            emojiText = text.gameObject.AddComponent<EmojiText>();
        }
        emojiText.SourceText = content;
    }

    public static void DoEmojiText(this UILabel text, string content)
    {
        var emojiText = text.gameObject.GetComponent<NGUIEmojiText>();
        if (emojiText == null)
        {
            emojiText = text.gameObject.AddComponent<NGUIEmojiText>();
        }
        emojiText.SourceText = content;
    }

    /// <summary>
    /// Adds the component if it is absent, so on a fresh label this returns that component's
    /// initial SourceText.
    /// </summary>
    public static string GetDoEmojiText(this UILabel text)
    {
        var emojiText = text.gameObject.GetComponent<NGUIEmojiText>();
        if (emojiText == null)
        {
            emojiText = text.gameObject.AddComponent<NGUIEmojiText>();
        }
        return emojiText.SourceText;
    }
}
