/*
 * Fills one chat bubble with the sender's name and icon texture, and passes the message to the
 * emoji text component.
 */
using UnityEngine;

public class UIMyChat : MonoBehaviour {

    [SerializeField]
    private UILabel _lblContent;
    [SerializeField]
    private NGUIEmojiText _emojiText;
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _lblContentTime;
    [SerializeField]
    private UILabel _lblName;

    public void SetFriendInfo(string name, string texIcon, string content)
    {
        _lblName.text = name;
        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(texIcon);
        _emojiText.SourceText = content;
        // Shows the local clock at the moment the bubble is filled, with a hyphen between hours
        // and minutes.
        _lblContentTime.text = System.DateTime.Now.ToString("yyyy/MM/dd HH-mm");
    }
}
