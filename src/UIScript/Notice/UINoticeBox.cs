/*
 * One expandable notice entry. SetNoticeBox writes the name, title and body text and keeps a
 * callback. The open and close buttons show or hide the body and then invoke that same callback.
 */
using UnityEngine;

public class UINoticeBox : MonoBehaviour {

    [SerializeField]
    private UILabel _lblNoticeName;
    [SerializeField]
    private UILabel _lblNoticeTitle;
    [SerializeField]
    private GameObject _goNoticeClose;
    [SerializeField]
    private GameObject _goContents;
    [SerializeField]
    private UILabel _lblContents;
    private System.Action callback;
    private System.Action callbackClose;

    public void SetNoticeBox(string name,string title,string contents,System.Action callback)
    {
        _lblNoticeName.text = name;
        _lblNoticeTitle.text = title;
        _lblContents.text = contents;

        this.callback = callback;
    }
    


    /// <summary>
    /// Close and open both invoke the same callback, so it learns only that the body visibility
    /// changed, not in which direction.
    /// </summary>
    public void OnBtnNoticeClose()
    {
        _goContents.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    public void OnBtnNoticeOpen()
    {
        _goContents.SetActive(true);
        if (callback != null)
        {
            callback();
        }
    }
}
