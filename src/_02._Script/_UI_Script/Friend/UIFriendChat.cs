/*
 * Fills one friend chat line with name, icon and message, rendering emoji into the content label
 * through EmojiTextExtension.
 */
using UnityEngine;

public class UIFriendChat : MonoBehaviour {

    [SerializeField]
    private UILabel _lblContent;
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _lblContentTime;
    [SerializeField]
    private UILabel _lblName;

    public void SetFriendInfo(string name,string texIcon,string content)
    {
        _lblName.text = name;
        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(texIcon);
        EmojiTextExtension.DoEmojiText(_lblContent, content);
        // Shows the local time at the moment the line is filled, not a time carried by the
        // message.
        _lblContentTime.text = System.DateTime.Now.ToString("yyyy/MM/dd HH-mm");
    }
}
