/*
 * Lists the player's completed and in-progress PC stories and shows the start conditions of the
 * one picked. Start calls OnBtnStoryListView, which clears the table and adds one UIPCStoryList
 * per completed or ongoing story, each wired to OnBtnDetailStory. That method fills the title and
 * description and rebuilds the condition rows through Condition. For each of up to three trigger
 * slots, Condition adds one row with the trigger text and a localized suffix when the data manager
 * reports that trigger as met.
 */
using EventSystem.Msg;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_PcStoryList : Panel_Base 
{
    [SerializeField]
    UILabel _lblStoryTitle;
    [SerializeField]
    UILabel _lblStory;
    [SerializeField]
    UITable _tableCondition;
    [SerializeField]
    UITable _tableStoryList;

    UIPCStoryList _selectStoryList;
    /// <summary>
    /// File list of the picked story, replaced on each detail click and reset when the list view is
    /// rebuilt.
    /// </summary>
    List<Table_PCStory> _selectStoryFile = new List<Table_PCStory>();
    List<GameObject> _listArrow = new List<GameObject>();
    Dictionary<string, UIPCStoryFlieList> _dicStoryFile = new Dictionary<string, UIPCStoryFlieList>();

    void Start () 
    {
        Show(true, false, false);
        AddResources();

        OnBtnStoryListView();
    }

    /// <summary>
    /// Condition rows are destroyed before the new ones are added, so rows from earlier picks don't
    /// pile up.
    /// </summary>
    public void OnBtnDetailStory(UIPCStoryList uiStoryList)
    {
        _selectStoryFile = uiStoryList.GetStoryFile();
        _lblStoryTitle.text = uiStoryList.PCStory.StoryFileName;
        _lblStory.text = uiStoryList.PCStory.StoryFileDesc;

        NGUITools.DestroyChildren(_tableCondition.transform);
        var ms = uiStoryList.GetStartStory();
        Condition(ms);
    }

    /// <summary>
    /// The three blocks are the same apart from which numbered trigger fields they read. A slot
    /// whose type is NONE adds no row, so a story with no triggers leaves the condition table
    /// empty.
    /// </summary>
    void Condition(Table_PCStory pcStory)
    {
        if (pcStory.DgStartTriggerType1 != (int)DLG_START_TRIGGER_TYPE.NONE)
        {
            var obj = NGUITools.AddChild(_tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStoryCondition"));
            var lb = obj.transform.Find("lblCondition").GetComponent<UILabel>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(pcStory.DgStartTriggerString1);
            // When DlgStartTriggerCheckStep reports the trigger as met, the text of localization
            // key "325" is appended in parentheses, giving rows such as "trigger text(suffix)".
            if (SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep((DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType1, pcStory.DgStartTriggerValue1, pcStory.DgStartTriggerValueSub1))
            {
                stringBuilder.Append("(").Append(Localization.Get("325")).Append(")");
            }

            lb.text = stringBuilder.ToString();
        }

        if (pcStory.DgStartTriggerType2 != (int)DLG_START_TRIGGER_TYPE.NONE)
        {
            var obj = NGUITools.AddChild(_tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStoryCondition"));
            var lb = obj.transform.Find("lblCondition").GetComponent<UILabel>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(pcStory.DgStartTriggerString2);
            if (SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep((DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType2, pcStory.DgStartTriggerValue2, pcStory.DgStartTriggerValueSub2))
            {
                stringBuilder.Append("(").Append(Localization.Get("325")).Append(")");
            }

            lb.text = stringBuilder.ToString();
        }

        if (pcStory.DgStartTriggerType3 != (int)DLG_START_TRIGGER_TYPE.NONE)
        {
            var obj = NGUITools.AddChild(_tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStoryCondition"));
            var lb = obj.transform.Find("lblCondition").GetComponent<UILabel>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(pcStory.DgStartTriggerString3);
            if (SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep((DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType3, pcStory.DgStartTriggerValue3, pcStory.DgStartTriggerValueSub3))
            {
                stringBuilder.Append("(").Append(Localization.Get("325")).Append(")");
            }

            lb.text = stringBuilder.ToString();
        }

        // The table is laid out again right away, so the rows added above are placed in this
        // frame.
        _tableCondition.repositionNow = true;
        _tableCondition.Reposition();
    }

    public void OnBtnStory()
    {
    }

    /// <summary>
    /// Rebuilds the list from scratch. Entries, arrows and the lookup table are cleared first, so
    /// calling it again adds no duplicates.
    /// </summary>
    public void OnBtnStoryListView()
    {
        _selectStoryFile = new List<Table_PCStory>();
        NGUITools.DestroyChildren(_tableStoryList.transform);
        _listArrow.ForEach(l => { GameObject.Destroy(l); });
        _listArrow.Clear();
        _dicStoryFile.Clear();
        var listPcStoryComplete = SingleTon<DataManager>.Instance.GetPcStoryComplete();
        for (int i = 0, max = listPcStoryComplete.Count; i < max; i++)
        {
            var ms = listPcStoryComplete[i];
            // The step list is expected to be non-empty, because Linq's Last throws on an empty
            // sequence.
            var storyFile = SingleTon<DataManager>.Instance.GetTablePcStoryList(ms);
            // Only the completed story that is the final step of its file list gets an entry. For
            // example, if the steps are 10, 11 and 12 and both 11 and 12 are complete, only 12 is
            // shown.
            if (storyFile.Last().StoryNo == ms)
            {
                UIPCStoryList uiStoryList = NGUITools.AddChild(_tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIPCStoryList")).GetComponent<UIPCStoryList>();
                uiStoryList.PCStory = SingleTon<DataManager>.Instance.GetTablePcStory(ms);
                uiStoryList.StoryNo = ms;
                uiStoryList.Complete = true;
                // uiStoryList is declared inside the loop, so each callback opens the entry it
                // belongs to.
                uiStoryList.SetCallback(delegate ()
                {
                    OnBtnDetailStory(uiStoryList);
                });
            }
        }

        // Each ongoing entry pairs a story number (Key) with its table row (Value) and is always
        // added with Complete set to false.
        var listPcStoryIng = SingleTon<DataManager>.Instance.GetPcStoryIng();

        var enu = listPcStoryIng.GetEnumerator();
        while (enu.MoveNext())
        {
            UIPCStoryList uiStoryList = NGUITools.AddChild(_tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIPCStoryList")).GetComponent<UIPCStoryList>();
            uiStoryList.PCStory = enu.Current.Value;
            uiStoryList.StoryNo = enu.Current.Key;
            uiStoryList.Complete = false;
            uiStoryList.SetCallback(delegate ()
            {
                OnBtnDetailStory(uiStoryList);
            });
        }

        _tableStoryList.Reposition();
        _tableStoryList.repositionNow = true;
    }
}
