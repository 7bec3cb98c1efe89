using UnityEngine;



/// <summary>
/// One button in an event list. SetEvent stores the event row, writes its title and keeps a click
/// callback. GetToggle exposes the toggle so the owner can set or read which button is selected.
/// </summary>
public class UIEventBtn : MonoBehaviour {

    [SerializeField]
    private UITexture _texImg;
    [SerializeField]
    private UILabel _lblTitle;
    [SerializeField]
    private UIToggle _toggel;

    private Table_EventDesc _tableEventDesc;

    private System.Action callback;

    public Table_EventDesc TableEventDesc
    {
        get
        {
            return _tableEventDesc;
        }
    }

    public void SetEvent(Table_EventDesc tEventDesc, System.Action callback)
    {
        _tableEventDesc = tEventDesc;
        _lblTitle.text = tEventDesc.Event_Title;

        this.callback = callback;

    }

    public UIToggle GetToggle()
    {
        return _toggel;
    }
    
    public void OnBtnEventClick()
    {
        if (callback != null)
        {
            callback();
        }
    }
}
