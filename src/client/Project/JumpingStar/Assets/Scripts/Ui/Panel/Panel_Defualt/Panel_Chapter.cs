/*
 * Builds and drives the stage-selection map for one chapter. Start turns each transform in
 * _goChapters into a ChapterInfo, which holds the stage's lock, activation and select objects, its
 * connecting lines, and a button bound to OnBtnStage with the stage's 1-based position. Slot 0 of
 * _uiChapterInfo and _listMapStageInfo is a null placeholder, so a stage's Stage_Pos indexes its
 * slot directly. RefreshChapter then loads the chapter's stages, locks them, unlocks those whose
 * prerequisite is cleared, sets ranks and selects one, and OnBtnStage broadcasts that choice.
 * Exploration acknowledgements and UIShowExploration events update each stage's exploration widget
 * and state.
 */
using EventSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Panel_Chapter : Panel_Base, EventSystem.Listener
{
    /// <summary>
    /// One transform per stage slot, in order. Slot i + 1 is element i, so table Stage_Pos values
    /// must follow this order.
    /// </summary>
    [SerializeField]
    private Transform[] _goChapters;
    [SerializeField]
    private Table_MapChapter _tMapChapter;
    [SerializeField]
    private UILabel _lblMapTitleName;
    [SerializeField]
    private UILabel _lblMapName;

    /// <summary>
    /// View and state of one stage slot. Locked or unlocked is not stored separately: it is read
    /// from whether _goLock is active.
    /// </summary>
    public class ChapterInfo
    {
        public UISprite[] _sprStageRank;
        public UILabel _lblEnemyPower;
        public UILabel[] _lblChapterNumber = new UILabel[2];

        public GameObject _goExploration;
        public GameObject _goSelf;

        /// <summary>
        /// 각 스텝별 unlock line 테이블(key : 스테이지 위치 , value : 라인 오브젝트)
        /// </summary>
        public Dictionary<byte, Transform> _dicUnLockLine = new Dictionary<byte, Transform>();

        /// <summary>
        /// 각 스텝별 lock line 테이블(key : 스테이지 위치 , value : 라인 오브젝트)
        /// </summary>
        public Dictionary<byte, Transform> _dicLockLine = new Dictionary<byte, Transform>();

        /// <summary>
        /// Both are filled by RefreshChapter. _StageIndex is the stage key that packet handlers
        /// match against StageKeyString.
        /// </summary>
        public int _Chapther;
        public string _StageIndex;

        public UIExplorationInfo _uiChapterStageFind;
        /// <summary>
        /// Set when an enter acknowledgement arrives for this stage. Cleared by a cancel or reward
        /// acknowledgement.
        /// </summary>
        public LO_ClientNetwork.ExplorationInfo _explorationInfo;

        public GameObject _goLock;
        public GameObject _goActivation;
        public GameObject _goSelect;
        public Animator _animator;
        /// <summary>
        /// Chooses which trigger ShowExploration sends next when the widget is already visible.
        /// </summary>
        bool _animToogle;

        public Table_MapStage _mapStage;

        /// <summary>
        /// Swaps the lock panel for the activation panel and leaves the select marker as it was.
        /// </summary>
        public void SetunLock()
        {
            _goLock.gameObject.SetActive(false);
            _goActivation.gameObject.SetActive(true);
        }

        public void SetActive()
        {
            SetunLock();
        }

        /// <summary>
        /// Also clears the select marker, so a locked slot never looks selected.
        /// </summary>
        public void SetLock()
        {
            _goActivation.SetActive(false);
            _goLock.SetActive(true);
            _goSelect.SetActive(false);
        }

        public void SetSelect(bool b)
        {
            _goSelect.SetActive(b);
        }

        /// <summary>
        /// All rank sprites are hidden first, so a lower rank clears the stars a previous call
        /// turned on. With three sprites, rank 2 shows the first two, and rank 5 shows all three
        /// because of the length check.
        /// </summary>
        public void SetRank(int rank)
        {
            foreach (var item in _sprStageRank)
            {
                item.gameObject.SetActive(false);
            }

            // The check comes after the hide, so a locked slot ends with no rank sprites at all.
            if (!isUnlock())
            {
                return;
            }

            for (int i = 0; i < rank; i++)
            {
                if (_sprStageRank.Length > i)
                {
                    _sprStageRank[i].gameObject.SetActive(true);
                }
            }
        }

        public bool isUnlock()
        {
            // Only correct after SetLock or SetunLock has run for this slot.
            return !_goLock.gameObject.activeSelf;
        }

        /// <summary>
        /// 탐색하기를 보여준다.
        /// </summary>
        public void ShowExploration()
        {
            // The first call on a hidden widget just activates it and resets the toggle. Each
            // later call alternates triggers, "off" first and then "on".
            if (!_goExploration.activeSelf)
            {
                _goExploration.SetActive(!_goExploration.activeSelf);
                _animToogle = false;
            }
            else
            {
                if (_animator != null)
                {
                    if (!_animToogle)
                    {
                        _animator.SetTrigger("off");
                    }
                    else
                    {
                        _animator.SetTrigger("on");
                    }
                    _animToogle = !_animToogle;
                }
            }
            // Runs after both the activation path and the animation path.
            _uiChapterStageFind.SetTicketReposition();
        }

        public void HideExploration()
        {
            _goExploration.SetActive(false);
            _animToogle = true;
        }
    }

    /// <summary>
    /// Indexed by stage position, and slot 0 is always null. Loops over it must skip null.
    /// </summary>
    List<ChapterInfo> _uiChapterInfo = new List<ChapterInfo>();
    List<Table_MapStage> _listMapStageInfo = new List<Table_MapStage>();
    /// <summary>
    /// The selected slot. It is kept so the previous selection can be cleared before a new one is
    /// made.
    /// </summary>
    ChapterInfo _uiCurrentStage;

    void Start()
    {
        base.Start();
        Show(true, false, false);

        int curStageIndex = 1;
        // Placeholders so that list index equals stage position, starting at 1.
        _uiChapterInfo.Add(null);
        _listMapStageInfo.Add(null);
        foreach (Transform chapther in _goChapters)
        {
            ChapterInfo stageInfo = new ChapterInfo();
            ////////////////////////////////////////////////////////////////////////////////////////////////////////
            //Active Panel : 플레이 가능한 정보
            stageInfo._goSelf = chapther.gameObject;
            stageInfo._goExploration = chapther.FindEnd("Exploration").gameObject;
            stageInfo._sprStageRank = chapther.FindEnd("rank_wrapper").GetComponentsInChildren<UISprite>(true);
            ////////////////////////////////////////////////////////////////////////////////////////////////////////

            ////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Active Panel :Unlock Stage Line Info
            Transform activatedSpritePanel = chapther.FindEnd("set_1_0_Activation ");
            stageInfo._goActivation = activatedSpritePanel.gameObject;

            Transform unlockLines = activatedSpritePanel.FindEnd("stage");
            // Each child named "stage_line_<n>" is stored under key n, the position of the stage
            // that line leads to. For example, "stage_line_3" gives key 3. byte.Parse throws on a
            // non-numeric suffix or a value above 255, and Add throws on a duplicate suffix.
            for (int idx = 0; idx < unlockLines.childCount; idx++)
            {
                Transform unlockStageLine = unlockLines.GetChild(idx);
                string stageIndex = unlockStageLine.name;
                string replaceStageIndex = stageIndex.Replace("stage_line_", string.Empty);

                //key : 열릴 스테이지 인덱스 , value : 오브젝트 정보
                stageInfo._dicUnLockLine.Add(byte.Parse(replaceStageIndex), unlockStageLine);
            }
            ////////////////////////////////////////////////////////////////////////////////////////////////////////

            ////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Lock Panel :LockStage Line Info
            Transform lockSpritePanel = chapther.FindEnd("set_0_lock");
            stageInfo._goLock = lockSpritePanel.gameObject;

            Transform lockLines = lockSpritePanel.FindEnd("stage");
            for (int idx = 0; idx < lockLines.childCount; idx++)
            {
                Transform lockStageLine = lockLines.GetChild(idx);
                string stageIndex = lockStageLine.name;
                string replaceStageIndex = stageIndex.Replace("stage_line_", string.Empty);

                //key : 열릴 스테이지 인덱스 , value : 오브젝트 정보
                stageInfo._dicLockLine.Add(byte.Parse(replaceStageIndex), lockStageLine);
            }
            ////////////////////////////////////////////////////////////////////////////////////////////////////////

            //Select Panel : Select Select On/Off
            stageInfo._goSelect = chapther.FindEnd("set_1_1_select").gameObject;

            // Common
            stageInfo._lblEnemyPower = chapther.FindEnd("enemy_power").GetComponent<UILabel>();
            stageInfo._lblChapterNumber[0] = chapther.FindEnd("sprStageNumber_Acive").GetComponent<UILabel>();
            stageInfo._lblChapterNumber[1] = chapther.FindEnd("sprStageNumber_lock").GetComponent<UILabel>();

            // The click passes curStageIndex, this slot's 1-based position, to OnBtnStage.
            UIButton btn = chapther.GetComponentInChildren<UIButton>();
            EventDelegate onClick = new EventDelegate(this, "OnBtnStage");
            onClick.parameters[0] = Common.MakeParameter(curStageIndex, typeof(int));
            EventDelegate.Add(btn.onClick, onClick);
            _uiChapterInfo.Add(stageInfo);
            // Every slot starts hidden and locked. Only slots that receive a table stage are shown
            // again.
            stageInfo._goSelf.SetActive(false);
            stageInfo.SetLock();
            curStageIndex++;
        }
        // Each table stage gets an exploration widget placed in the slot at its Stage_Pos.
        // Stage_Pos must therefore lie within 1..number of slots.
        List<Table_MapStage> tMapStage = SingleTon<DataManager>.Instance.GetTableChapterAllStage(_tMapChapter);
        for (int i = 0; i < tMapStage.Count; i++)
        {
            Table_MapStage mapStage = tMapStage[i];
            _listMapStageInfo.Add(mapStage);
            ChapterInfo stageInfo = _uiChapterInfo[mapStage.Stage_Pos];
            UIExplorationInfo uiStageFind = NGUITools.AddChild(stageInfo._goExploration, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIExplorationInfo")).GetComponent<UIExplorationInfo>();
            stageInfo._uiChapterStageFind = uiStageFind;
            uiStageFind.SetStage(mapStage.Key);
            uiStageFind.SetPanelBase(this);
            stageInfo._animator = uiStageFind.GetAnimator();
            stageInfo._goSelf.SetActive(true);
            // The last stage in table order ends up here. RefreshChapter may replace it.
            _uiCurrentStage = stageInfo;
        }
        // Must come after the slots are built, because it indexes _uiChapterInfo by Stage_Pos.
        RefreshChapter(Common.GetMapChapter(_tMapChapter));

        // 각 챕터 셀렉트 정보
        EventSystem.Handler.Broadcast(new EventSystem.Msg.UIChaterInfo(_uiCurrentStage));

        // _goChapters 마지막 챕터가 최상단을 가지기 때문에 빠진다.
        GetComponent<UIPanel>().depth = transform.parent.GetComponent<UIPanel>().depth;

        // Scans the stored exploration infos once per second for as long as the panel exists.
        StartCoroutine(coExplorationTimeCheck());

        // Listeners are registered only after the slots carry their stage keys. OnDestroy removes
        // both kinds.
        EventSystem.Handler.RegListner(this, EventSystem.eType.UIShowExploration);

        EventManager.StartListening(this, (uint)PACKET_GS2C.PACKET_GS2CPB.PACKET_EXPLORATION_ENTER_ACK, HandlePakcetExplorationEnter);
        EventManager.StartListening(this, (uint)PACKET_GS2C.PACKET_GS2CPB.PACKET_EXPLORATION_REWARD_ACK, HandlePakcetExplorationReward);
        EventManager.StartListening(this, (uint)PACKET_GS2C.PACKET_GS2CPB.PACKET_EXPLORATION_CANCEL_ACK, HandlePakcetExplorationCancel);
    }

    /// <summary>
    /// Hides the wait message whatever the error code. On success, the stage whose key matches
    /// receives the exploration info in its widget and in _explorationInfo. An unknown key changes
    /// nothing.
    /// </summary>
    void HandlePakcetExplorationEnter(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_EXPLORATION_ENTER result = obj as LO_ClientNetwork.W2C_EXPLORATION_ENTER;

        ShowWaitMessage(false, false);
        if (result.result.ErrorCode == 0)
        {
            LO_ClientNetwork.ExplorationInfo enterInfo = result.result.EnterInfo;

            if (enterInfo != null)
            {
                ChapterInfo uiChapterInfo = _uiChapterInfo.Find(p => p != null && string.Equals(p._StageIndex, enterInfo.StageKeyString));
                if (uiChapterInfo != null)
                {
                    uiChapterInfo._uiChapterStageFind.SetExplorationInfo(enterInfo);
                    uiChapterInfo._explorationInfo = enterInfo;
                }
            }
        }
    }

    /// <summary>
    /// Only the stored exploration info is cleared, and only for a slot that has a widget. The
    /// widget itself is not updated here.
    /// </summary>
    void HandlePakcetExplorationCancel(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_EXPLORATION_CANCEL result = obj as LO_ClientNetwork.W2C_EXPLORATION_CANCEL;

        ShowWaitMessage(false, false);
        if (result.result.ErrorCode == 0)
        {
            LO_ClientNetwork.ExplorationCancelResult cancelResult = result.result;

            ChapterInfo uiChapterInfo = _uiChapterInfo.Find(p => p != null && string.Equals(p._StageIndex, cancelResult.StageKeyString));
            if (uiChapterInfo != null)
            {
                if (uiChapterInfo._uiChapterStageFind != null)
                {
                    uiChapterInfo._explorationInfo = null;
                }
            }
        }
    }

    /// <summary>
    /// On success this clears the stage's stored info and opens the result panel under the first UI
    /// root. The panel's callback sends a new enter request for the same stage and squad, with the
    /// wait message shown. HandlePakcetExplorationEnter hides that message again when the
    /// acknowledgement comes back.
    /// </summary>
    void HandlePakcetExplorationReward(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_EXPLORATION_REWARD result = obj as LO_ClientNetwork.W2C_EXPLORATION_REWARD;

        ShowWaitMessage(false, false);
        if (result.result.ErrorCode == 0)
        {
            LO_ClientNetwork.ExplorationRewardResult rewardResult = result.result;
            ChapterInfo uiChapterInfo = _uiChapterInfo.Find(p => p != null && string.Equals(p._StageIndex, rewardResult.StageKeyString));
            if (uiChapterInfo != null)
            {
                if (uiChapterInfo._uiChapterStageFind != null)
                {
                    uiChapterInfo._explorationInfo = null;
                }
            }

            Panel_ExplorationResult panel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ExplorationResult")).GetComponent<Panel_ExplorationResult>();
            panel.SetExplorationResult(rewardResult, () =>
            {
                ShowWaitMessage(true, false);

                LO_ClientNetwork.C2WPacket.Send_C2W_EXPLORATION_ENTER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, rewardResult.StageKeyString, (byte)rewardResult.SquadIndex);
            }, null);

            // Tells other listeners to refresh resources after the reward has been handled.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.ResourceRefresh());
        }
    }

    void HandlePakcetExplorationIngInfo(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_EXPLORATION_INGINFO result = obj as LO_ClientNetwork.W2C_EXPLORATION_INGINFO;

        if (result.result.ErrorCode == 0)
        {
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The list becomes null, so nothing may index _uiChapterInfo after destroy.
        _uiChapterInfo = null;

        EventManager.StopListening(this);

        EventSystem.Handler.RemoveListner(this);
    }

    /// <summary>
    /// Start reads _tMapChapter, so this must be called before Start runs.
    /// </summary>
    public void SetChapterNumber(Table_MapChapter Chapter)
    {
        _tMapChapter = Chapter;
    }

    /// <summary>
    /// index is a slot position. That slot's _mapStage, set by RefreshChapter, decides everything
    /// else. An unlocked stage becomes the only selected slot and is broadcast.
    /// </summary>
    public void OnBtnStage(int index)
    {
        ChapterInfo uiChapterStage = _uiChapterInfo[index];
        Table_MapStage mapStage = uiChapterStage._mapStage;

        // 스테이지 언락,락
        if (_uiChapterInfo[mapStage.Stage_Pos].isUnlock())
        {
            if (_uiCurrentStage != null)
            {
                _uiCurrentStage.SetSelect(false);
            }

            _uiCurrentStage = _uiChapterInfo[mapStage.Stage_Pos];
            _uiChapterInfo[mapStage.Stage_Pos].SetActive();
            _uiChapterInfo[mapStage.Stage_Pos].SetSelect(true);

            // 각 챕터 셀렉트 정보
            EventSystem.Handler.Broadcast(new EventSystem.Msg.UIChaterInfo(_uiCurrentStage));
        }
        else
        {
            // For a locked stage, the dialog names the stage that must be cleared first. If there
            // is no such stage, nothing is shown.
            Table_MapStage needStage = SingleTon<DataManager>.Instance.GetTableChapterOpenNeedStage(mapStage.Key);
            if (needStage != null)
            {
                ShowDialog(String.Format(Localization.Get("32"), needStage.StageName), GlobalDefines.MessageType.OK, null, null);
            }
        }
    }

    /// <summary>
    /// Only UIShowExploration is handled. It affects slots that hold stage data with Search_Enable
    /// equal to 1, and hides or shows their widget according to the message.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {            
            case eType.UIShowExploration:
                EventSystem.Msg.UIShowExploration exploration = msg as EventSystem.Msg.UIShowExploration;

                foreach (var item in _uiChapterInfo)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item._mapStage == null)
                    {
                        continue;
                    }

                    if (item._mapStage.Search_Enable != 1)
                    {
                        continue;
                    }

                    if (exploration.hide)
                    {
                        item.HideExploration();
                    }
                    else
                    {
                        item.ShowExploration();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// chapter selects the table row for the current game mode, but an event chapter in GameManager
    /// takes priority. The chosen row is stored back as GameManager.MapChapter.
    /// </summary>
    public void RefreshChapter(byte chapter)
    {
        Table_MapChapter tMapChapter = SingleTon<DataManager>.Instance.GetTableMapChapter(chapter, SingleTon<GameManager>.Instance.GameMode);
        if (SingleTon<GameManager>.Instance.MapEventChapter != null)
        {
            tMapChapter = SingleTon<DataManager>.Instance.GetTableMapChapter(SingleTon<GameManager>.Instance.MapEventChapter.Chapter_Key);
        }
        SingleTon<GameManager>.Instance.MapChapter = tMapChapter;
        StringBuilder chapterString = new StringBuilder();
        // The title becomes the chapter string followed by a dot.
        _lblMapTitleName.text = chapterString.Append(tMapChapter.ChapterString).Append(".").ToString();
        _lblMapName.text = tMapChapter.ChapterName;
        _uiChapterInfo.ForEach(stage =>
        {
            if (stage != null)
            {
                // Every slot is hidden here. Each slot is shown again only at the end of its own
                // loop pass.
                stage._goSelf.SetActive(false);
            }
        });
        int curStageIndex = 1;
        _listMapStageInfo.Clear();
        _listMapStageInfo.Add(null);
        List<Table_MapStage> tMapStage = SingleTon<DataManager>.Instance.GetTableChapterAllStage(tMapChapter);
        List<LO_ClientNetwork.StageClearInfo> stageClearInfo = SingleTon<DataManager>.Instance.GetStageClearInfo();
        for (int i = 0; i < tMapStage.Count; i++)
        {
            Table_MapStage mapStage = tMapStage[i];
            // A null entry ends processing, and the remaining stages stay hidden.
            if (mapStage == null)
            {
                break;
            }
            _listMapStageInfo.Add(mapStage);
            ChapterInfo stageInfo = _uiChapterInfo[mapStage.Stage_Pos];
            stageInfo._Chapther = chapter;
            stageInfo._StageIndex = mapStage.Key;
            if (stageInfo._uiChapterStageFind != null)
            {
                stageInfo._uiChapterStageFind.SetStage(stageInfo._StageIndex);
            }
            stageInfo._lblEnemyPower.text = mapStage.BattlePower.ToString();
            // A slot is locked first. It is unlocked only if its prerequisite stage appears in the
            // clear info, or by the story check below.
            stageInfo.SetLock();
            stageInfo._lblChapterNumber[0].text = mapStage.StageIdxString;
            stageInfo._lblChapterNumber[1].text = mapStage.StageIdxString;

            stageInfo._mapStage = mapStage;

            LO_ClientNetwork.StageClearInfo stageInfoRank = stageClearInfo.Find(p =>p.StageKeyString == mapStage.NeedClearStageIndex);
            if (stageInfoRank != null)
            {
                stageInfo.SetunLock();
                stageInfo.SetRank(0);

                // A mode-0 stage whose prerequisite is cleared becomes the default selection. If
                // several qualify, the last one in table order wins.
                if(mapStage.GameModeType == 0)
                {
                    _uiCurrentStage = stageInfo;
                }
            }

            // A line is shown only when its target slot is already visible and holds this stage's
            // prerequisite. Because slots become visible only at the end of their own pass, a
            // target later in table order is still hidden, and its line stays off. For example,
            // the stage at position 3 shows "stage_line_2" only if position 2 came earlier and its
            // key equals position 3's NeedClearStageIndex.
            foreach (var item in stageInfo._dicUnLockLine)
            {
                ChapterInfo chapterInfo = _uiChapterInfo[item.Key];
                if (chapterInfo._goSelf.activeSelf == false)
                {
                    item.Value.gameObject.SetActive(false);
                    continue;
                }

                if (string.Equals(stageInfo._mapStage.NeedClearStageIndex, chapterInfo._mapStage.Key) == true)
                {
                    item.Value.gameObject.SetActive(true);
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                }
            }

            // The same rule applies to the lock panel's lines. Which set is visible follows
            // whichever panel is active.
            foreach (var item in stageInfo._dicLockLine)
            {
                ChapterInfo chapterInfo = _uiChapterInfo[item.Key];
                if (chapterInfo._goSelf.activeSelf == false)
                {
                    item.Value.gameObject.SetActive(false);
                    continue;
                }

                if (string.Equals(stageInfo._mapStage.NeedClearStageIndex, chapterInfo._mapStage.Key))
                {
                    item.Value.gameObject.SetActive(true);
                }
                else
                {
                    item.Value.gameObject.SetActive(false);
                }
            }

            // Stages passed by the story check are unlocked whether or not their prerequisite is
            // cleared.
            if (SingleTon<DataManager>.Instance.IsPcStoryStageUnLock(mapStage.Key))
            {
                stageInfo.SetunLock();
                stageInfo.SetRank(0);
            }

            stageInfo._goSelf.SetActive(true);
            curStageIndex++;
        }

        // 로컬 데이터가 없으면 무조건 8번 스테이지로 세팅
        if (stageClearInfo.Count == 0)
        {
            // This needs at least eight slots. The slot is unlocked before OnBtnStage, so the
            // selection succeeds.
            _uiChapterInfo[8].SetunLock();
            OnBtnStage(8);
            _uiChapterInfo[8].SetRank(0);
        }
        else
        {
            // Clear entries for stages outside this chapter find no slot and are skipped.
            foreach (var stage in stageClearInfo)
            {
                ChapterInfo uiChapterInfo = _uiChapterInfo.Find(p => p != null && string.Equals(p._StageIndex, stage.StageKeyString));
                if (uiChapterInfo != null)
                {
                    uiChapterInfo.SetActive();
                    // The rank is the number of missions with SuccessYN equal to 1. For example,
                    // two successes out of three missions show two rank sprites.
                    int cnt = stage.MissionInfoList.FindAll(p => p.SuccessYN == 1).Count;
                    uiChapterInfo.SetRank(cnt);
                }
            }

            // A stage stored in GameManager is selected first. Otherwise the default from the loop
            // is used, or failing that the first table stage, unlocked for this purpose.
            if (SingleTon<GameManager>.Instance.MapStage != null)
            {
                OnBtnStage(SingleTon<GameManager>.Instance.MapStage.Stage_Pos);
            }
            else
            {
                if (_uiCurrentStage == null)
                {
                    _uiCurrentStage = _uiChapterInfo[tMapStage[0].Stage_Pos];
                    _uiCurrentStage.SetunLock();
                    _uiCurrentStage.SetRank(0);
                }

                OnBtnStage(_uiCurrentStage._mapStage.Stage_Pos);
            }
        }
    }

    /// <summary>
    /// 현재 진행중인 탐색: 완료시간 확인
    /// </summary>
    IEnumerator coExplorationTimeCheck()
    {
        // The loop runs until the coroutine stops along with the panel.
        while (true)
        {
            foreach (var item in _uiChapterInfo)
            {
                if (item == null || item._uiChapterStageFind == null)
                    continue;

                if (item._explorationInfo == null)
                    continue;

                if (item._explorationInfo.EndTime <= SingleTon<DataManager>.Instance.GetDBTimestamp())
                {
                }                    
            }

            // The one-second wait keeps this scan from running on every frame.
            yield return new WaitForSeconds(1f);
        }
    }
}
