/*
 * Replays story cutscenes for stages the player has cleared, one chapter at a time. Start wraps
 * each stage slot object in a MapStage with a selection callback, opens the chapter of the current
 * story stage (chapter 1 by default), sets the matching starting toggle, unlocks chapter buttons
 * up to the chapter of the last cleared story stage, and binds button i to chapter i + 1.
 * OnBtnChapter fills the slots for a chapter, with cleared stages selectable and the rest locked,
 * and selects the first cleared one. The opening and ending buttons then load the chosen stage's
 * cutscene in the novel scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_LastStory : Panel_Base
{
    [SerializeField]
    private GameObject[] _goTab;

    [SerializeField]
    private UIToggle[] _Toggles;

    [SerializeField]
    private UILabel _lblDesc;

    [SerializeField]
    private UILabel _lblStageName;

    [SerializeField]
    private GameObject[] _mainStage;

    [SerializeField]
    private UILabel _lblStagePersent;

    [SerializeField]
    private UILabel _lblChpterTitle;

    [SerializeField]
    private UILabel _lblAreaNumber;

    [SerializeField]
    private GameObject[] _goChapterLock;

    [SerializeField]
    private UIButton[] _btnChapter;

    /// <summary>
    /// Chapter now on screen; OnBtnChapter returns early when asked for the same one.
    /// </summary>
    private Table_MapChapter _mapChapter;

    /// <summary>
    /// One wrapper for each _mainStage entry, indexed by Stage_Pos - 1.
    /// </summary>
    private List<MapStage> _listMapStageUI = new List<MapStage>();

    private Table_MapStage _selectMapStage;

    private MapStage _selectUI;

    /// <summary>
    /// Zero-based chapter tab indices, while the chapter buttons pass 1-based numbers.
    /// </summary>
    public enum TABTYPE : byte
    {
        Chapter_01N = 0,
        Chapter_02N = 1,
        Chapter_03N = 2,
        Chapter_04N = 3,
        Chapter_05N = 4,
        Chapter_06N = 5,
        Chapter_07N = 6,
        Chapter_08N = 7,
        TAB_CHAPTERMAX = 8,
    }

    /// <summary>
    /// Wraps one stage slot with three states: hidden, active (cleared and selectable) and locked
    /// (visible, and a tap shows a message naming the stage).
    /// </summary>
    public class MapStage
    {
        public GameObject _goLock;

        public UILabel _lblName;

        public UIButton _btnSelect;

        private UIToggle _toggle;

        private UISprite _select;

        private GameObject _goMain;

        private Table_MapStage _tMapStage;

        public MapStage(GameObject go)
        {
            Init(go);
        }

        /// <summary>
        /// An unlocked slot hands its stage to the callback; a locked slot with a named stage shows
        /// message "32" formatted with that name.
        /// </summary>
        public void OnBtnSelect()
        {
            if (callbackSelect != null && !_goLock.activeSelf)
            {
                callbackSelect(_tMapStage);
            }
            else if (_tMapStage != null && !string.IsNullOrEmpty(_tMapStage.StageName) && _goLock.activeSelf)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(string.Format(Localization.Get("32"), _tMapStage.StageName));
            }
        }

        private System.Action<Table_MapStage> callbackSelect;

        public void SetCallback(System.Action<Table_MapStage> callbackSelect)
        {
            this.callbackSelect = callbackSelect;
        }

        public void SetToggleActive(bool b = true)
        {
            _toggle.Set(b);

            if (!b)
            {
                // Deselecting also restores the white label colour.
                _lblName.color = Color.white;
            }
        }

        public void SetNameColor(Color c)
        {
            _lblName.color = c;
        }

        /// <summary>
        /// Expects children named "Lock" and "select", a UILabel, and a UIButton and UIToggle on
        /// the object; the slot starts hidden with the select sprite at alpha 0.
        /// </summary>
        public void Init(GameObject go)
        {
            _goMain = go;

            _goLock = FindChildRecursion.FindEnd(go.transform, "Lock").gameObject;

            _goLock.SetActive(false);

            _lblName = go.GetComponentInChildren<UILabel>();

            _lblName.enabled = true;

            _lblName.color = Color.white;

            _lblName.gameObject.SetActive(false);

            _goMain.SetActive(false);

            UIButton btn = go.GetComponent<UIButton>();

            EventDelegate.Add(btn.onClick, OnBtnSelect);

            _toggle = _goMain.GetComponent<UIToggle>();

            _select = FindChildRecursion.FindEnd(go.transform, "select").GetComponent<UISprite>();

            _select.alpha = 0;
        }

        /// <summary>
        /// Unlocks the slot and gives its toggle the select sprite as the highlight.
        /// </summary>
        public void SetActive()
        {
            _goLock.SetActive(false);

            _toggle.enabled = true;

            _toggle.activeSprite = _select;

            if (_tMapStage != null)
            {
                _lblName.text = _tMapStage.StageName;

                _lblName.gameObject.SetActive(true);
            }

            _goMain.SetActive(true);
        }

        public void SetMapStage(Table_MapStage tMapStage)
        {
            _tMapStage = tMapStage;
        }

        /// <summary>
        /// Shows the slot locked, with the toggle disabled and no highlight sprite.
        /// </summary>
        public void NonActive()
        {
            _toggle.enabled = false;

            _toggle.activeSprite = null;

            _goMain.SetActive(true);

            _goLock.SetActive(true);

            if (_tMapStage != null)
            {
                _lblName.text = _tMapStage.StageName;

                _lblName.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            _goMain.SetActive(false);
        }
    }

    void Start()
    {
        base.Show(true, false, false);
        KeyListener.GetClass().AddPopupObj(base.gameObject);
        for (int i = 0; i < _mainStage.Length; i++)
        {
            MapStage _map = new MapStage(_mainStage[i]);
            _listMapStageUI.Add(_map);
            // _map is declared inside the loop, so each callback refers to its own slot.
            _listMapStageUI[i].SetCallback((Table_MapStage t) =>
            {
                if (_selectUI != null)
                {
                    // The previous selection goes back to white, and the new one turns black
                    // below.
                    _selectUI.SetNameColor(Color.white);
                }

                _lblDesc.text = t.StageDesc;
                _lblStageName.text = t.StageName;

                _selectMapStage = t;

                // The toggle is set from code only when no slot was selected yet, as after a
                // chapter change.
                if (_selectUI == null)
                {
                    _map.SetToggleActive();
                }

                _selectUI = _map;
                if (_selectUI != null)
                {
                    _selectUI.SetNameColor(Color.black);
                }
            });
        }

        byte chapterMax = 1;

        // Only a story-mode stage decides the opening chapter.
        if (SingleTon<GameManager>.Instance.MapStage != null && SingleTon<GameManager>.Instance.MapStage.GameModeType == (byte)GAME_MODE.STORY)
        {
            chapterMax = (byte)Common.GetChapterIndexfromStage(SingleTon<GameManager>.Instance.MapStage);
        }

        OnBtnChapter(chapterMax);

        // 토글 활성화해버리기
        int toggleIndex = chapterMax - 1;
        // Chapter n maps to toggle n - 1, and an index out of range leaves the toggles unchanged.
        if (toggleIndex >= 0 && toggleIndex < _Toggles.Length)
        {
            foreach (var toggle in _Toggles)
            {
                toggle.startsActive = false;
            }
            _Toggles[toggleIndex].startsActive = true;
        }

        // Chapters unlock up to the chapter of the last entry in the story clear list; a chapter
        // of 3 hides locks 0 to 2.
        var list = SingleTon<DataManager>.Instance.GetStageClearInfo(GAME_MODE.STORY);
        if (list.Count > 0)
        {
            Table_MapStage t = SingleTon<DataManager>.Instance.GetTableChapterStage(list.Last().StageKeyString);
            chapterMax = (byte)Common.GetChapterIndexfromStage(t);
            for (int j = 0; j < chapterMax; j++)
            {
                _goChapterLock[j].SetActive(false);
            }
        }

        for (int i = 0; i < _btnChapter.Length; i++)
        {
            Common.AddonClickEvent(this, _btnChapter[i], "OnBtnChapter", i + 1);
        }
    }
    
    /// <summary>
    /// index is a 1-based chapter number.
    /// </summary>
    public void OnBtnChapter(int index)
    {
        Table_MapChapter t = SingleTon<DataManager>.Instance.GetTableMapChapter((byte)index, GAME_MODE.STORY);
        if (_mapChapter == t)
        {
            return;
        }

        _mapChapter = t;

        _listMapStageUI.ForEach(l => l.Hide());

        // Clearing the selection lets the first cleared stage of this chapter be chosen below.
        _selectMapStage = null;

        List<Table_MapStage> list = SingleTon<DataManager>.Instance.GetTableChapterAllStage(t);

        int nClearMax = 0;

        // Resets the old slot's toggle and _selectUI so that the callback sets the toggle on the
        // new selection.
        if(_selectUI != null)
        {
            _selectUI.SetToggleActive(false);
            _selectUI = null;
        }

        for (int i = 0; i < list.Count; ++i)
        {
            Table_MapStage tStage = list[i];

            // Stage_Pos is 1-based, and slots with no stage in this chapter stay hidden.
            _listMapStageUI[tStage.Stage_Pos - 1].SetMapStage(tStage);

            if (SingleTon<DataManager>.Instance.GetStageClearInfo(tStage.Key) != null)
            {
                _listMapStageUI[tStage.Stage_Pos - 1].SetActive();
                nClearMax++;

                // OnBtnSelect runs the callback, which sets _selectMapStage, so only the first
                // cleared stage in list order is auto-selected.
                if (_selectMapStage == null)
                {
                    _listMapStageUI[tStage.Stage_Pos - 1].OnBtnSelect();
                }
            }
            else
            {
                _listMapStageUI[tStage.Stage_Pos - 1].NonActive();
            }
        }
    }

    /// <summary>
    /// Plays the selected stage's start cutscene in Scene_DialogNovel, storing the stage and the
    /// name "Scene_Lodging" in GameManager first.
    /// </summary>
    public void OnBtnOpening()
    {
        if (_selectMapStage != null)
        {
            SingleTon<GameManager>.Instance.CutsceneIndex = _selectMapStage.StartCutsceneIndex;
            SingleTon<GameManager>.Instance.CutsceneName = "Scene_Lodging";
            SingleTon<GameManager>.Instance.MapStage = _selectMapStage;

            EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", false, false));
        }
    }

    /// <summary>
    /// Same as OnBtnOpening, but with the stage's end cutscene.
    /// </summary>
    public void OnBtnEndging()
    {
        if (_selectMapStage != null)
        {
            SingleTon<GameManager>.Instance.CutsceneIndex = _selectMapStage.EndCutsceneIndex;
            SingleTon<GameManager>.Instance.CutsceneName = "Scene_Lodging";
            SingleTon<GameManager>.Instance.MapStage = _selectMapStage;

            EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", false, false));
        }
    }
}
