/*
 * One event-dungeon entry. SetEventDungeon stores the chapter row and callback, loads the
 * background from the chapter's category icon, and fills the title and description. The select
 * button invokes the callback.
 */
using UnityEngine;

public class UIEventDungeon : MonoBehaviour {

    [SerializeField]
    private UITexture _texBg;
    [SerializeField]
    private UILabel _lblTitle;
    [SerializeField]
    private UILabel _lblDesc;

    private Table_EventChapter _eventChapter;
    /// <summary>
    /// Set by SetEventDungeon; while it is null the select button does nothing.
    /// </summary>
    private System.Action callbackSelect;
	
    public void SetEventDungeon(Table_EventChapter eventChapter, System.Action callbackSelect)
    {
        _eventChapter = eventChapter;
        this.callbackSelect = callbackSelect;

        _texBg.mainTexture = SingleTon<ResourceManager>.Instance.LoadEventDungeonTexture(_eventChapter.Event_CategoryIcon);
        _lblTitle.text = eventChapter.Event_CategoryName;
        _lblDesc.text = eventChapter.Event_CategoryDesc;
    }

    public void OnBtnEventSelect()
    {
        if (callbackSelect != null)
        {
            callbackSelect();
        }
    }
}
