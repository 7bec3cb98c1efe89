/*
 * Shows one PC story as a map of file steps joined by arrows, with a completion percentage, and
 * lets the player play a completed or ongoing step. SetStory groups the steps into one row widget
 * per line position and attaches a click callback to each step. The callback fills the file
 * labels, button captions and condition rows and records the step in _selectStepStory. A second
 * pass draws an arrow for each next-file link whose target is on the map. OnBtnStoryStart uses
 * that selection to change scene, and the enter-stage handler builds a stage request from the same
 * selection.
 */
using EventSystem.Msg;
using System.Collections.Generic;
using UnityEngine;

public class Panel_PcStoryListDatail : Panel_Base
{
    [SerializeField]
    UILabel _lblStoryTitle;
    [SerializeField]
    UILabel _lblStory;
    [SerializeField]
    UITable _tableCondition;
    [SerializeField]
    UITable _tableStoryList;
    [SerializeField]
    UILabel _lblStroyNo;
    [SerializeField]
    UILabel _lblFileNo;
    [SerializeField]
    UILabel _lblFileName;
    [SerializeField]
    UILabel _lblCompeletPersent;
    [SerializeField]
    UILabel[] _lblBtnStart;
    [SerializeField]
    UIScrollBar _scrollBar;
    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    GameObject _goScrollView;

    UIPCStoryList _selectStoryList;
    /// <summary>
    /// Step picked on the map, set by each step's click callback. It is needed by both
    /// OnBtnStoryStart and the enter-stage handler.
    /// </summary>
    Table_PCStory _selectStepStory;
    /// <summary>
    /// Story passed to SetStory, which OnBtnStoryView hands to the newly created story panel.
    /// </summary>
    Table_PCStory _mainPcStory;
    List<Table_PCStory> _selectStoryFile = new List<Table_PCStory>();
    List<GameObject> _listArrow = new List<GameObject>();
    /// <summary>
    /// Step widgets keyed by table Key, used to find the target of each next-file link. When two
    /// steps share a Key, only the first is stored.
    /// </summary>
    Dictionary<string, UIPCStoryFileListStep> _dicStoryFile = new Dictionary<string, UIPCStoryFileListStep>();
    /// <summary>
    /// One row widget per StoryFileLinePos. Steps with the same line position are added to the same
    /// row.
    /// </summary>
    Dictionary<int, UIPCStoryFlieList> _dicStoryFilePos = new Dictionary<int, UIPCStoryFlieList>();

    void Start()
    {
        Show(true, false, false);

        // Listens for the C2S_ENTER_STAGE event, and OnDestroy removes the listener.
        EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.ClientPacketEvent.C2S_ENTER_STAGE, HandlePakcetLoginSuccess);

        KeyListener.GetClass().AddPopupObj(base.gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public void OnBtnScrollUp()
    {
        if (_scrollView.shouldMoveVertically)
        {
            // Moves the bar by a fixed 0.004 of its 0–1 range, and only when the content is taller
            // than the view.
            _scrollBar.Set(_scrollBar.value - 0.004f);
        }
    }

    public void OnBtnScrollDown()
    {
        if (_scrollView.shouldMoveVertically)
        {
            _scrollBar.Set(_scrollBar.value + 0.004f);
        }
    }

    public void OnBtnScrollFirst()
    {
        _scrollView.ResetPosition();
    }

    public void OnBtnScrollLast()
    {
        _scrollView.ResetPositionBottom();
    }

    /// <summary>
    /// Rebuilds the detail area from a list entry. The file number is padded to two digits, so file
    /// 3 shows "File 03".
    /// </summary>
    public void OnBtnDetailStory(UIPCStoryList uiStoryList)
    {
        _selectStoryFile = uiStoryList.GetStoryFile();
        _lblStoryTitle.text = uiStoryList.PCStory.StoryFileName;
        _lblStory.text = uiStoryList.PCStory.StoryFileDesc;

        NGUITools.DestroyChildren(_tableCondition.transform);
        _lblFileNo.text = string.Format("File {0:00}", uiStoryList.PCStory.StoryFileNo);

        var ms = uiStoryList.GetStartStory();
        Condition(ms);
    }

    /// <summary>
    /// Same as the list panel's version, except that a met trigger also has Common.COLOR_GREEN put
    /// at the start of its row text, ahead of the trigger string.
    /// </summary>
    void Condition(Table_PCStory pcStory)
    {
        if (pcStory.DgStartTriggerType1 != (int)DLG_START_TRIGGER_TYPE.NONE)
        {
            var obj = NGUITools.AddChild(_tableCondition.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStoryCondition"));
            var lb = obj.transform.Find("lblCondition").GetComponent<UILabel>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(pcStory.DgStartTriggerString1);
            if (SingleTon<DataManager>.Instance.DlgStartTriggerCheckStep((DLG_START_TRIGGER_TYPE)pcStory.DgStartTriggerType1, pcStory.DgStartTriggerValue1, pcStory.DgStartTriggerValueSub1))
            {
                stringBuilder.Insert(0, Common.COLOR_GREEN);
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
                stringBuilder.Insert(0, Common.COLOR_GREEN);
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
                stringBuilder.Insert(0, Common.COLOR_GREEN);
                stringBuilder.Append("(").Append(Localization.Get("325")).Append(")");
            }

            lb.text = stringBuilder.ToString();
        }

        _tableCondition.repositionNow = true;
        _tableCondition.Reposition();
    }

    /// <summary>
    /// The new panel is created under the first UI root before OnBack, and then it is given
    /// _mainPcStory.
    /// </summary>
    public void OnBtnStoryView()
    {
        Panel_EachStory eachStory = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EachStory")).GetComponent<Panel_EachStory>();
        OnBack();
        KeyListener.GetClass().AddPopupObj(eachStory.gameObject);
        eachStory.SetPcSelectStory(_mainPcStory);
    }

    /// <summary>
    /// The title, description and story number are set before the early return. An empty file list
    /// therefore leaves the percentage and map unchanged and avoids dividing by zero.
    /// </summary>
    public void SetStory(List<Table_PCStory> storyFile, Table_PCStory pcStory)
    {
        _mainPcStory = pcStory;
        _selectStoryFile = storyFile;
        _lblStoryTitle.text = pcStory.StoryName;
        _lblStory.text = pcStory.StoryDesc;
        _lblStroyNo.text = string.Format("Story {0:00}", pcStory.StoryFileCategoryNo);
        if (_selectStoryFile.Count == 0)
            return;

        int complete = 0;
        for(int i = 0; i < storyFile.Count; i++)
        {
            if(SingleTon<DataManager>.Instance.IsSuccessStory(storyFile[i].StoryNo))
            {
                complete++;
            }
        }
        // Completion is cast to int, which cuts off any fraction. For example, 1 of 3 gives 33.33
        // and shows "33%", and 3 of 4 shows "75%".
        _lblCompeletPersent.text = (int)((complete / (float)storyFile.Count) * 100f) + "%";
        NGUITools.DestroyChildren(_tableStoryList.transform);

        if (_selectStoryFile.Count > 0)
        {
            for (int i = 0, max = _selectStoryFile.Count; i < max; i++)
            {
                var pcStoryItem = _selectStoryFile[i];

                if (!_dicStoryFilePos.ContainsKey(pcStoryItem.StoryFileLinePos))
                {
                    UIPCStoryFlieList cell = NGUITools.AddChild(_tableStoryList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIPCStoryFlieList")).GetComponent<UIPCStoryFlieList>();
                    _dicStoryFilePos.Add(pcStoryItem.StoryFileLinePos, cell);
                }

                // Adds the step to its line's row and wires a click that fills the labels and
                // conditions for that step. The caption comes from key "667" when the step's story
                // has succeeded, and from "668" otherwise.
                UIPCStoryFileListStep step = _dicStoryFilePos[pcStoryItem.StoryFileLinePos].AddStory(pcStoryItem, delegate (Table_PCStory t)
                {
                    _lblStory.text = t.StoryFileDesc;
                    _lblFileNo.text = string.Format("File {0:00}", t.StoryFileNo);
                    _lblFileName.text = t.StoryFileName;
                    foreach (var s in _lblBtnStart)
                    {
                        s.text = SingleTon<DataManager>.Instance.IsSuccessStory(t.StoryNo) ? Localization.Get("667") : Localization.Get("668");
                    }
                    NGUITools.DestroyChildren(_tableCondition.transform);

                    Condition(t);

                    _selectStepStory = t;
                });

                // Compared by reference, so only the exact table object passed in as pcStory
                // starts out highlighted.
                if (pcStory == pcStoryItem)
                {
                    step.SetSelectActive();
                }

                if (!_dicStoryFile.ContainsKey(pcStoryItem.Key))
                {
                    _dicStoryFile.Add(pcStoryItem.Key, step);
                }
            }
        }

        // Second pass, run after every step exists, so links can point to steps that appear later
        // in the list. A link whose Key has no step on this map draws no arrow.
        var enumerator = _dicStoryFilePos.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var list = enumerator.Current.Value.FileListStep;
            for (int i = 0, max = list.Count; i < max; i++)
            {
                var prFile = list[i];
                var prTable = list[i].TablePCStory;
                for (int j = 0; j < prTable.StoryFile_Next.Count; j++)
                {
                    var str = prTable.StoryFile_Next[j];
                    if (_dicStoryFile.ContainsKey(str))
                    {
                        var nextFile = _dicStoryFile[str];
                        var arrow = NGUITools.AddChild(_goScrollView, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStoryFileStepArrow")).GetComponent<UISprite>();
                        // Previous line position minus next line position. Zero means both steps
                        // share a line, a negative value means the next step has the higher line
                        // position, and a positive value means it has the lower one.
                        var offsetY = prFile.TablePCStory.StoryFileLinePos - nextFile.TablePCStory.StoryFileLinePos;
                        if (offsetY == 0)
                        {
                            // A positive difference means the next step has a lower row position,
                            // so the arrow is flipped horizontally.
                            int xvalue = prFile.TablePCStory.StoryFileRowPos - nextFile.TablePCStory.StoryFileRowPos;
                            if (xvalue > 0)
                            {
                                arrow.flip = UIBasicSprite.Flip.Horizontally;
                            }

                            // The arrow spans from the right edge of the previous step to the left
                            // edge of the next one. It is centred on the next step's vertical
                            // middle and runs 10 pixels above and below it, for 20 pixels of
                            // height.
                            arrow.leftAnchor.target = prFile.GetBg().transform;
                            arrow.leftAnchor.relative = 1;
                            arrow.rightAnchor.target = nextFile.GetBg().transform;
                            arrow.rightAnchor.relative = 0;
                            arrow.bottomAnchor.target = nextFile.GetBg().transform;
                            arrow.bottomAnchor.relative = 0.5f;
                            arrow.bottomAnchor.absolute = -10;
                            arrow.topAnchor.target = nextFile.GetBg().transform;
                            arrow.topAnchor.relative = 0.5f;
                            arrow.topAnchor.absolute = 10;
                            arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                            arrow.UpdateAnchors();
                        }
                        else if (offsetY <= -1)
                        {
                            // The arrow is a 20-pixel-wide strip centred on the previous step. Its
                            // bottom is at the top edge of the next step and its top is at the
                            // bottom edge of the previous step.
                            arrow.spriteName = "UI_Eachstory_arrow2";
                            arrow.leftAnchor.target = prFile.GetBg().transform;
                            arrow.leftAnchor.relative = 0.5f;
                            arrow.leftAnchor.absolute = -10;
                            arrow.rightAnchor.target = prFile.GetBg().transform;
                            arrow.rightAnchor.relative = 0.5f;
                            arrow.rightAnchor.absolute = 10;
                            arrow.bottomAnchor.target = nextFile.GetBg().transform;
                            arrow.bottomAnchor.relative = 1f;
                            arrow.topAnchor.target = prFile.GetBg().transform;
                            arrow.topAnchor.relative = 0f;
                            arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                            arrow.UpdateAnchors();
                        }
                        else if (offsetY >= 1)
                        {
                            arrow.spriteName = "UI_Eachstory_arrow2";
                            arrow.leftAnchor.target = prFile.GetBg().transform;
                            arrow.leftAnchor.relative = 0.5f;
                            arrow.leftAnchor.absolute = -10;
                            arrow.rightAnchor.target = prFile.GetBg().transform;
                            arrow.rightAnchor.relative = 0.5f;
                            arrow.rightAnchor.absolute = 10;
                            arrow.bottomAnchor.target = prFile.GetBg().transform;
                            arrow.bottomAnchor.relative = 1f;
                            arrow.topAnchor.target = nextFile.GetBg().transform;
                            arrow.topAnchor.relative = 0f;
                            if (offsetY == 1)
                            {
                                arrow.flip = UIBasicSprite.Flip.Vertically;
                            }
                            arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                            arrow.UpdateAnchors();
                        }
                        // Kept so the arrows can be destroyed together with the map.
                        _listArrow.Add(arrow.gameObject);
                    }
                }
            }
        }

        _tableStoryList.repositionNow = true;
        _tableStoryList.Reposition();
    }

    /// <summary>
    /// Does nothing until a step is selected, and plays it only if its story has succeeded or is in
    /// progress. The story, its starting dialog index and a scene name are stored in GameManager
    /// before the scene change is broadcast.
    /// </summary>
    public void OnBtnStoryStart()
    {
        if (_selectStepStory == null)
            return;

        if (SingleTon<DataManager>.Instance.IsSuccessStory(_selectStepStory.StoryNo) || SingleTon<DataManager>.Instance.IsStoryIng(_selectStepStory.StoryNo))
        {//플레이
            OnBack();

            SingleTon<GameManager>.Instance.CurrentPCStory = _selectStepStory;
            SingleTon<GameManager>.Instance.CutsceneIndex = _selectStepStory.StartStoryDialog;
            SingleTon<GameManager>.Instance.CutsceneName = "Scene_Lodging";
            EventSystem.Handler.Broadcast(new SceneChange("Scene_DialogNovel", true));
        }
    }

    /// <summary>
    /// Runs on the C2S_ENTER_STAGE event and depends on _selectStepStory being set. It resolves the
    /// stage from the step's DgStageOpen and stores that stage and its chapter in GameManager. It
    /// then sends an easy-difficulty request with the player's single squad.
    /// </summary>
    void HandlePakcetLoginSuccess(LO_ClientNetwork.IPacketHandler obj)
    {
        ShowWaitMessage();

        LO_ClientNetwork.C2S_ENTER_STAGE enterStatge = new LO_ClientNetwork.C2S_ENTER_STAGE();

        SingleTon<GameManager>.Instance.MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_selectStepStory.DgStageOpen);
        var table = SingleTon<DataManager>.Instance.GetTableMapChapter(SingleTon<GameManager>.Instance.MapStage.ChapterIndex);
        SingleTon<GameManager>.Instance.MapChapter = table;
        enterStatge.StageKeyString = SingleTon<GameManager>.Instance.MapStage.Key;
        enterStatge.Difficulty = (int)GlobalDefines.STAGEDIFFICULTY.EASY;

        enterStatge.SelectedSquadNoList.Add((int)SingleTon<DataManager>.Instance.GetMySquadInfo().SquadIndex);
        // GameManager keeps the same list object that goes into the request, not a copy.
        SingleTon<GameManager>.Instance.BattleSquadIndex = enterStatge.SelectedSquadNoList;

        SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_ENTER_STAGE, enterStatge);
    }
}
