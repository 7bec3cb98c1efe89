/*
 * Runs the world map screen. Start hooks up the area buttons and unlocks chapters from the
 * player's stage clear records. It then creates the chapter panel, selects a tab, builds the rank,
 * reward and exploration UI, and loads the 3D background with its animation for the chosen
 * chapter. A stage picked in the chapter panel arrives through OnEvent as a UIChaterInfo message,
 * which stores it in GameManager.MapStage and redraws labels, stars, rewards and the animation.
 * OnBtnArea swaps the background when the chapter changes, and exploration packets refresh the
 * exploration markers. The listeners registered in Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;
using System.Timers;
using System;

public class Panel_World : Panel_Base, EventSystem.Listener {
    /// <summary>
    /// Zero-based chapter tabs: SetTabType uses the value as an index into _Toggles, so the order
    /// must match the toggles; TAB_CHAPTERMAX is only the value _tabType holds before SetTabType
    /// runs.
    /// </summary>
    public enum TABTYPE : byte {
        Chapter_01N = 0,
        Chapter_02N,
        Chapter_03N,
        Chapter_04N,
        Chapter_05N,
        Chapter_06N,
        Chapter_07N,
        Chapter_08N,
        TAB_CHAPTERMAX
    }

    [System.Serializable]
    public class AreaState {
        public UISprite _sprBg;
        public UILabel _lblAreaName;
        public GameObject _goDiscovery;
        public GameObject _goLock;

        public void Init() {
            _lblAreaName.color = Color.gray;
            _goDiscovery.SetActive( false );
        }

        public void SetunLock() {
            _lblAreaName.color = Color.white;
            _goLock.SetActive( false );
        }

        public void Hide() {
            _sprBg.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Entry i belongs to chapter i + 1, since Start hands the 1-based number to OnBtnArea and
    /// OnBtnLock.
    /// </summary>
    [SerializeField] AreaState[]	_AreaState;

    [SerializeField] UIToggle[]		_Toggles;
    [SerializeField] UISprite[]		_sprRank;
    [SerializeField] UILabel		_lblAttack;

    [SerializeField] UILabel		_lblStageIndex;
    [SerializeField] UILabel		_lblStageTitle;
    [SerializeField] GameObject		_goExpOn;
    [SerializeField] GameObject		_goExpOff;
    [SerializeField] GameObject		_goSpeaker;


    /// <summary>
    /// Created on first use in OnEvent from the FlowText prefab under _goSpeaker, then reused for
    /// later stage descriptions.
    /// </summary>
    UILabel							_lblSpeaker;
    /// <summary>
    /// Parent of the loaded world map background; its children are destroyed before each load so a
    /// single map prefab stays under it.
    /// </summary>
    GameObject						_goBg;
    /// <summary>
    /// Chapter list panel created in Start; receives the starting chapter table and, on area
    /// clicks, the chapter number to refresh.
    /// </summary>
    Panel_Chapter					_panel_chapter;

    [SerializeField] GameObject[]   _goExploration;
    [SerializeField] GameObject[]   _goExplorationComplete;

    [SerializeField] UISprite[]     _sprStageReward;

    [SerializeField] GameObject     _goStateDetailInfo;
    [SerializeField] UILabel        _lblWinCondition;
    [SerializeField] UILabel        _lblLostCondition;
    [SerializeField] UILabel[]      _lblMissionClearCondition;
    [SerializeField] GameObject[]     _goMissionClearText;

    [SerializeField] UISprite[]     _sprStageRewardDetailPc;
    [SerializeField] UISprite[]     _sprStageRewardDetailItem;
    [SerializeField] UISprite		_spr4StarReward;
    [SerializeField] UISprite		_sprClearReward;
    [SerializeField] UILabel		_lbl4StartCashCount;

    [SerializeField] GameObject     _goIsClearRewardCheck;
    [SerializeField] GameObject     _goIs4StarRewardCheck;

    private TABTYPE _tabType = TABTYPE.TAB_CHAPTERMAX;
    private Animator _animator;
    /// <summary>
    /// Maps stage positions to animator trigger and state names; filled once in Start, and
    /// Dictionary.Add would throw if it were filled twice.
    /// </summary>
    private Dictionary<GlobalDefines.eStageIndex, string> _animNameList = new Dictionary<GlobalDefines.eStageIndex, string>();
    /// <summary>
    /// Start order matters: unlock state must be known before the tab and background are chosen,
    /// and _animator must come from the loaded background before PlayAniamtion runs.
    /// </summary>
    protected new void Start() {
        base.Start();

        GetComponent<UIPanel>().depth = 1;

        AddResources();
        EventSystem.Handler.RegListner(this, EventSystem.eType.UIChaterInfo);

        // Counter starts at 1 so each button passes a 1-based chapter number.
        byte i = 1;
        foreach (var state in _AreaState)
        {
            state.Init();
            
            UIButton btn = state._sprBg.GetComponent<UIButton>();
            // The area handler is added only when the button has no onClick entry yet, so a
            // handler already set on the prefab is not doubled.
            if (btn.onClick.Count == 0) {
                Common.AddonClickEvent(this, btn, "OnBtnArea", i, typeof(byte));
            }

            UIButton btnLock = state._goLock.GetComponent<UIButton>();
            if (btnLock != null) {
                Common.AddonClickEvent(this, btnLock, "OnBtnLock", i, typeof(byte));
            }
            i++;
        }

        // The first area is unlocked no matter what the clear records say.
        _AreaState[0].SetunLock();
        Table_MapChapter lastTable = null;

        // The default chapter is the first entry returned for the current game mode and 1; it
        // stays in use when no clear record points further.
        List<Table_MapChapter> listLastTable = SingleTon<DataManager>.Instance.GetTableMapChapter(SingleTon<GameManager>.Instance.GameMode, 1);
        if ( listLastTable.Count > 0) {
            lastTable = listLastTable[0];
        }

        // For each cleared stage of the current game mode that has a next stage, the chapter of
        // that next stage is found, and the highest chapter number seen wins. For example, if the
        // last cleared stage of chapter 3 leads into chapter 4, setCnt becomes 4 and lastTable is
        // chapter 4.
        List<LO_ClientNetwork.StageClearInfo> listStageInfo = SingleTon<DataManager>.Instance.GetStageClearInfo();
        byte setCnt = 1;
        for (int idx = 0; idx < listStageInfo.Count; idx++) {
            LO_ClientNetwork.StageClearInfo info = listStageInfo[idx];
            Table_MapStage tmpTable = SingleTon<DataManager>.Instance.GetTableChapterStage(info.StageKeyString);
            // Clear records whose stage key has no stage table are skipped.
            if (tmpTable == null) {
                continue;
            }
            if (!string.IsNullOrEmpty(tmpTable.NextStageIndex) && tmpTable.GameModeType == (int)SingleTon<GameManager>.Instance.GameMode) {
                Table_MapStage stageTable = SingleTon<DataManager>.Instance.GetTableChapterStage(tmpTable.NextStageIndex);
                Table_MapChapter chapterTable = SingleTon<DataManager>.Instance.GetTableMapChapter(stageTable.ChapterIndex);
                byte _chapter_no = Common.GetMapChapter(chapterTable);
                if (setCnt < _chapter_no) {
                    setCnt = _chapter_no;
                    lastTable = chapterTable;
                }
            }
        }
        // setCnt is taken again from lastTable, so it always matches the chapter that will be
        // shown, including the default one.
        if (lastTable != null) {
            setCnt = Common.GetMapChapter(lastTable);
        }
        // Unlocks areas 0 through setCnt - 1; for example, setCnt 4 unlocks the first four areas.
        for (int cnt = 0; cnt < setCnt; cnt++) {
            _AreaState[cnt].SetunLock();
        }


        _panel_chapter = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Chapter")).GetComponent<Panel_Chapter>();

		// A stage already selected earlier wins over the furthest chapter, so returning to this
		// screen reopens the last viewed chapter.
		if ( SingleTon<GameManager>.Instance.MapStage != null )
		{
			setCnt = (byte)Common.GetChapterIndexfromStage( SingleTon<GameManager>.Instance.MapStage );
			lastTable = SingleTon<GameManager>.Instance.MapChapter;
		}

        // Chapter numbers are 1-based and tabs are 0-based, so chapter 3 selects Chapter_03N
        // (value 2).
        SetTabType((TABTYPE)(byte)(setCnt - 1));
        _panel_chapter.SetChapterNumber(lastTable);

        // Must run after the stage state is settled, because SetStageRewardState reads
        // GameManager.MapStage.
        Init();

        // Markers are drawn first, then exploration enter, reward and cancel responses are handled
        // to redraw them.
        ExplorationState();
        EventManager.StartListening(this, (uint)LO_ClientNetwork.PacketType.PACKET_TYPE_WEB_EXPLORATION_ENTER, HandlePakcetExplorationEnter);
        EventManager.StartListening(this, (uint)LO_ClientNetwork.PacketType.PACKET_TYPE_WEB_EXPLORATION_REWARD, HandlePakcetExplorationReward);
        EventManager.StartListening(this, (uint)LO_ClientNetwork.PacketType.PACKET_TYPE_WEB_EXPLORATION_CANCEL, HandlePakcetExplorationCancel);

        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);

        // WorldMap 초기화, WorldMap prefab 생성
        if (_goBg == null) {
            // The holder is created in code because it is not a serialized field.
            _goBg = new GameObject();
        }
        NGUITools.DestroyChildren(_goBg.transform);

        // The prefab name comes from the chapter number; for example, setCnt 2 loads
        // "3D_worldmap_A2_1".
        string bgMap = "3D_worldmap_A" + setCnt + "_1";
        GameObject bgObj = SingleTon<ResourceManager>.Instance.LoadWorldMapBGPrefab(bgMap, _goBg.transform);

        // Later triggers and state checks all go to this animator, until OnBtnArea loads another
        // background.
        _animator = bgObj.GetComponentInChildren<Animator>();
        InitAnimNameList();
        // The chapter number is cast straight to eStageIndex; values with no entry in
        // _animNameList fall back to the default animation.
        PlayAniamtion((GlobalDefines.eStageIndex)setCnt);

        // Detail info starts hidden and opens only through OnBtnShowDetailInfo.
        _goStateDetailInfo.SetActive(false);
    }

    /// <summary>
    /// NONE holds the default animation that PlayAniamtion uses for any stage position not listed
    /// here.
    /// </summary>
    private void InitAnimNameList() {
        _animNameList.Add(GlobalDefines.eStageIndex.NONE, "S_Default");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage8, "S_08");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage9, "S_09");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage10, "S_10");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage11, "S_11");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage12, "S_12");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage13, "S_13");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage14, "S_14");
        _animNameList.Add(GlobalDefines.eStageIndex.Stage15, "S_15");
    }

    /// <summary>
    /// Fires the named trigger on the current background animator; trigger names are the same
    /// strings as the animator state names that IsCurrentPlay checks.
    /// </summary>
    public void SetTrigger(string trigger_name, bool reset = true) {
        _animator.SetTrigger(trigger_name);
    }

    /// <summary>
    /// Hashes "Base Layer.&lt;name&gt;" and compares it with the full path hash of layer 0's
    /// current state. An unmapped type gives an empty name, so it only matches a state whose path
    /// is "Base Layer.".
    /// </summary>
    public bool IsCurrentPlay(GlobalDefines.eStageIndex aniType) {
        var hash = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));

        if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == hash) {
            return true;
        }
        var clipinfo = _animator.GetCurrentAnimatorClipInfo(0);

        return false;
    }

    /// <summary>
    /// A trigger is fired only when the target is not already playing. For example, Stage9 fires
    /// "S_09". An unmapped position fires "S_Default", unless the default is already running, in
    /// which case nothing is fired.
    /// </summary>
    public void PlayAniamtion(GlobalDefines.eStageIndex stageIndex) {
        if (!IsCurrentPlay(stageIndex)) {
            string animName = GetAnimName(stageIndex);
            if (string.IsNullOrEmpty(animName)) {
                if (IsCurrentPlay(GlobalDefines.eStageIndex.NONE)) {
                    return;
                }

                animName = GetAnimName(GlobalDefines.eStageIndex.NONE);
            }

            SetTrigger(animName, true);
        }
    }

    /// <summary>
    /// Returns an empty string for positions missing from _animNameList, which PlayAniamtion treats
    /// as "use the default".
    /// </summary>
    private string GetAnimName(GlobalDefines.eStageIndex aniType) {
        if (!_animNameList.ContainsKey(aniType)) {
            return string.Empty;
        }

        return _animNameList[aniType];
    }

    /// <summary>
    /// Hides every exploration and completion marker, then shows marker i for each exploration
    /// entry i. The completion marker is shown when the status is 1 or the end time is at or before
    /// the DB timestamp. Both marker arrays must be at least as long as the exploration list.
    /// </summary>
    private void ExplorationState() {
        Array.ForEach(_goExploration, (g) => {
            g.SetActive(false);
        });
        Array.ForEach(_goExplorationComplete, (g) => {
            g.SetActive(false);
        });

        var iter = SingleTon<DataManager>.Instance.GetExplorationInfo();
        for (int i = 0; i < SingleTon<DataManager>.Instance.GetExplorationInfo().Count; i++) {
            if (iter[i].Status == 1 || iter[i].EndTime <= SingleTon<DataManager>.Instance.GetDBTimestamp()) {
                _goExplorationComplete[i].SetActive(true);
            }
            _goExploration[i].SetActive(true);
        }
    }

    /// <summary>
    /// Fills the stage reward slots, characters first and then items, up to STAGE_REWARD_COUNT, and
    /// disables every slot left over. The clear check shows when a clear record exists; the 4-star
    /// check is turned off again if any mission has SuccessYN 0.
    /// </summary>
    private void SetStageRewardState() {
        int count = 0;
        Table_MapStage mapTable = SingleTon<GameManager>.Instance.MapStage;

        if (mapTable != null) {
			LO_ClientNetwork.StageClearInfo info = SingleTon<DataManager>.Instance.GetStageClearInfo(SingleTon<GameManager>.Instance.MapStage.Key);

			if ( info != null ) {
				_goIsClearRewardCheck.SetActive( true );
				_goIs4StarRewardCheck.SetActive( true );
				for (int i = 0; i < info.MissionInfoList.Count; i++) {
					if( info.MissionInfoList[ i ].SuccessYN == 0 ) {
						_goIs4StarRewardCheck.SetActive( false );
					}
				}
			}
			else {
				_goIsClearRewardCheck.SetActive( false );
				_goIs4StarRewardCheck.SetActive( false );
            }
			
            Table_StageRewardView rewardTable = SingleTon<DataManager>.Instance.GetTableStageRewardView(mapTable.Key);
            if (rewardTable != null) {
                foreach (string charKey in rewardTable.Reward_Char) {
                    // A slot is enabled before the table lookup, but count advances only when the
                    // character table is found, so the next reward reuses that slot.
                    if (!charKey.Equals(string.Empty) && count < GlobalDefines.Const.STAGE_REWARD_COUNT) {
                        Table_PC charTable = SingleTon<DataManager>.Instance.GetTablePC(charKey);

                        _sprStageReward[count].enabled = true;
                        if (charTable != null) {
                            _sprStageReward[count].atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
                            _sprStageReward[count].spriteName = charTable.PCInvenIconID;
                            Common.AddTooltip(_sprStageReward[count], charTable);

                            count++;
                        }
                    }
                }

                foreach (string itemKey in rewardTable.Reward_Item) {
                    if (!itemKey.Equals(string.Empty) && count < GlobalDefines.Const.STAGE_REWARD_COUNT) {
                        ITEM_TYPE type = ITEM_TYPE.__MAX__;
                        object data = SingleTon<DataManager>.Instance.GetTableItem(itemKey, ref type);

                        // Item slots always advance count, even when no table data is found,
                        // leaving the sprite as it was.
                        _sprStageReward[count].enabled = true;
                        if (type == ITEM_TYPE.CONSUMABLE) {
                            Table_ItemConsumable consumabeltable = data as Table_ItemConsumable;
                            if (consumabeltable != null) {
                                _sprStageReward[count].atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
                                _sprStageReward[count].spriteName = consumabeltable.ImgName;
                            }
                        }
                        else if (type == ITEM_TYPE.MATERIAL) {
                            // Material items keep whatever atlas and sprite the slot already had.
                            Table_ItemMaterial materailtable = data as Table_ItemMaterial;
                            if (materailtable != null) {
                            }
                        }
                        else {
                            Table_ItemEquip equiptable = data as Table_ItemEquip;
                            if (equiptable != null) {
                                _sprStageReward[count].atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
                                _sprStageReward[count].spriteName = equiptable.ImgName;
                            }
                        }
                        Common.AddTooltip(_sprStageReward[count], data);

                        count++;
                    }
                }

                // The first-clear call runs before the all-mission call, and each call clears the
                // cash label, so only the all-mission reward can leave a cash count shown.
                StageClearReward(mapTable.Stage_FirstClear_Reward, _sprClearReward);
                StageClearReward(mapTable.Stage_AllMissionClear_Reward, _spr4StarReward, true);
            }
        }

        // With no stage selected, count stays 0 and every slot is hidden; for example, 2
        // characters plus 1 item with 4 slots leaves slot 3 disabled.
        for (int i = count; i < GlobalDefines.Const.STAGE_REWARD_COUNT; i++) {
            _sprStageReward[i].enabled = false;
        }
    }

    /// <summary>
    /// Removes both the EventSystem registration and the packet listeners added in Start.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        EventSystem.Handler.RemoveListner(this);

        EventManager.StopListening(this);
    }

    /// <summary>
    /// The response is cast with as; on ErrorCode 0 the exploration markers are redrawn from
    /// DataManager's current exploration info.
    /// </summary>
    void HandlePakcetExplorationEnter(LO_ClientNetwork.WebResponseState obj) {
        var flow = obj as LO_ClientNetwork.W2C_EXPLORATION_ENTER;
        if( flow.result.ErrorCode == 0 ) {
            ExplorationState();
        }
    }

    /// <summary>
    /// Same refresh as the enter handler, run after a successful cancel.
    /// </summary>
    void HandlePakcetExplorationCancel( LO_ClientNetwork.WebResponseState obj ) {
        var flow = obj as LO_ClientNetwork.W2C_EXPLORATION_CANCEL;
        if( flow.result.ErrorCode == 0 ) {
            ExplorationState();
        }
    }

    /// <summary>
    /// Same refresh, run after a successful reward claim.
    /// </summary>
    void HandlePakcetExplorationReward(LO_ClientNetwork.WebResponseState obj) {
        var flow = obj as LO_ClientNetwork.W2C_EXPLORATION_REWARD;
        if (flow.result.ErrorCode == 0) {
            ExplorationState();
        }
    }

    /// <summary>
    /// Marks only the toggle for tabType as starting active, clearing the rest. It returns this so
    /// calls can be chained.
    /// </summary>
    public Panel_World SetTabType(TABTYPE tabType) {
        _tabType = tabType;

        foreach (var toggle in _Toggles) {
            toggle.startsActive = false;
        }

        _Toggles[(byte)_tabType].startsActive = true;

        return this;
    }

    /// <summary>
    /// Leaves the world map and shows the lobby scene.
    /// </summary>
    public void OnBtnBack() {
        this.ShowScene("Scene_Lobby");
    }

    /// <summary>
    /// Resets the attack label to localized text "36", hides all rank stars and rebuilds the reward
    /// slots; OnEvent calls it before writing the new stage's values.
    /// </summary>
    private void Init() {
        _lblAttack.text = Localization.Get("36");

        foreach (UISprite spr in _sprRank) {
            spr.gameObject.SetActive(false);
        }

        SetStageRewardState();
    }

    /// <summary>
    /// index is the 1-based chapter number. An active event chapter overrides the lookup. The
    /// background is reloaded only when the chosen chapter table differs from
    /// GameManager.MapChapter. The selected stage is then cleared, the view switches to the
    /// exploration-off state, UIShowExploration(true) is broadcast, the chapter panel is refreshed
    /// and detail info is closed.
    /// </summary>
    public void OnBtnArea(byte index) {
        Table_MapChapter tmpTable = SingleTon<DataManager>.Instance.GetTableMapChapter(index, SingleTon<GameManager>.Instance.GameMode);

        if (SingleTon<GameManager>.Instance.MapEventChapter != null) {
            tmpTable = SingleTon<DataManager>.Instance.GetTableMapChapter(SingleTon<GameManager>.Instance.MapEventChapter.Chapter_Key);
        }

        if (SingleTon<GameManager>.Instance.MapChapter != tmpTable) {
            // WorldMap 초기화, WorldMap prefab 생성
            if (_goBg == null) {
                _goBg = new GameObject();
            }
            NGUITools.DestroyChildren(_goBg.transform);

            // For example, index 3 loads "3D_worldmap_A3_1".
            string bgMap = "3D_worldmap_A" + index + "_1";
            GameObject bgObj = SingleTon<ResourceManager>.Instance.LoadWorldMapBGPrefab(bgMap, _goBg.transform);

            bgObj.SetActive(true);
            _animator = bgObj.GetComponentInChildren<Animator>();
        }

        PlayAniamtion((GlobalDefines.eStageIndex)index);
        SingleTon<GameManager>.Instance.MapStage = null;
        _goExpOff.SetActive(true);
        _goExpOn.SetActive(false);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.UIShowExploration(true));
        _panel_chapter.RefreshChapter(index);

        OnBtnHideDetailInfo();
    }

    /// <summary>
    /// If chapter index has no table for the game mode, NoFunc handles it. Otherwise a message
    /// (localized "189") names the previous chapter, index - 1; for index 1 it is shown only if a
    /// chapter 0 table exists.
    /// </summary>
    public void OnBtnLock(byte index) {
        Table_MapChapter tmpTable = SingleTon<DataManager>.Instance.GetTableMapChapter(index, SingleTon<GameManager>.Instance.GameMode);
        
        bool isLock = tmpTable == null ? true : false;

        if (isLock) {
            NoFunc();
            return;
        }
        else {
            index--;

            Table_MapChapter beforTable = SingleTon<DataManager>.Instance.GetTableMapChapter(index, SingleTon<GameManager>.Instance.GameMode);

            if (beforTable != null) {
                ShowMessage(Localization.Format("189", beforTable.ChapterName), GlobalDefines.MessageType.OK);
            }
        }

    }

    /// <summary>
    /// Opens squad select under the first UIRoot for the selected stage and registers it as a popup
    /// with KeyListener.
    /// </summary>
    public void OnBtnEnter() {
        Panel_SquadSelect obj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SquadSelect")).GetComponent<Panel_SquadSelect>();
        obj.SetMapStage(SingleTon<GameManager>.Instance.MapStage);
        KeyListener.GetClass().AddPopupObj(obj.gameObject);
    }

    /// <summary>
    /// The tutorial check is ended and then started again. The off object takes the on object's old
    /// state, so the two swap visibility. UIShowExploration(false) is then broadcast.
    /// </summary>
    public void OnBtnResourceView() {
        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);
        _goExpOff.SetActive(_goExpOn.activeSelf);
        _goExpOn.SetActive(!_goExpOn.activeSelf);
        EventSystem.Handler.Broadcast(new EventSystem.Msg.UIShowExploration(false));

        OnBtnHideDetailInfo();
    }

    public void OnBtnHideDetailInfo() {
        _goStateDetailInfo.SetActive(false);
    }
    /// <summary>
    /// The panel opens even with no stage selected, but the labels are left as they were. In the
    /// description fields "0" means an unused line; used lines are joined with newlines.
    /// </summary>
    public void OnBtnShowDetailInfo() {
        _goStateDetailInfo.SetActive(true);

        Table_MapStage mapStage = SingleTon<GameManager>.Instance.MapStage;
        if (mapStage == null) {
            return;
        }

        if (!mapStage.VictoryDesc1.Equals("0")) {
            _lblWinCondition.text = mapStage.VictoryDesc1;
        }
        if (!mapStage.VictoryDesc2.Equals("0")) {
            _lblWinCondition.text += "\n";
            _lblWinCondition.text += mapStage.VictoryDesc2;
        }
        if (!mapStage.VictoryDesc3.Equals("0")) {
            _lblWinCondition.text += "\n";
            _lblWinCondition.text += mapStage.VictoryDesc3;
        }


        if (!mapStage.DefeatDesc1.Equals("0")) {
            _lblLostCondition.text = mapStage.DefeatDesc1;
        }
        if (!mapStage.DefeatDesc2.Equals("0")) {
            _lblLostCondition.text += "\n";
            _lblLostCondition.text += mapStage.DefeatDesc2;
        }
        if (!mapStage.DefeatDesc3.Equals("0")) {
            _lblLostCondition.text += "\n";
            _lblLostCondition.text += mapStage.DefeatDesc3;
        }

        // Missions whose table is missing are skipped, so tmpList holds up to four strings in
        // mission order.
        Table_MissionObject mission1 = SingleTon<DataManager>.Instance.GetTableMission(mapStage.StageMission1);
        Table_MissionObject mission2 = SingleTon<DataManager>.Instance.GetTableMission(mapStage.StageMission2);
        Table_MissionObject mission3 = SingleTon<DataManager>.Instance.GetTableMission(mapStage.StageMission3);
        Table_MissionObject mission4 = SingleTon<DataManager>.Instance.GetTableMission(mapStage.StageMission4);

        List<string> tmpList = new List<string>();

        if (mission1 != null) {
            tmpList.Add(mission1.Mission_ObjectString);
        }
        if (mission2 != null) {
            tmpList.Add(mission2.Mission_ObjectString);
        }
        if (mission3 != null) {
            tmpList.Add(mission3.Mission_ObjectString);
        }
        if (mission4 != null) {
            tmpList.Add(mission4.Mission_ObjectString);
        }

        // Four slots: a clear record with more than four mission entries would overflow this
        // array. Mission state j is paired by position with tmpList entry j.
        byte[] clearStageState = new byte[4];
        LO_ClientNetwork.StageClearInfo info = SingleTon<DataManager>.Instance.GetStageClearInfo(SingleTon<GameManager>.Instance.MapStage.Key);
        if ( info != null ) {
            for (int j = 0; j < info.MissionInfoList.Count; j++) {
                clearStageState[j] = info.MissionInfoList[j].SuccessYN;
            }
        }

        // Every mission row is reset first, so rows beyond tmpList stay empty.
        for (int j = 0; j < _goMissionClearText.Length; j++) {
            _goMissionClearText[j].SetActive(false);
            _lblMissionClearCondition[j].text = string.Empty;
        }

        // Cleared missions get a filled star in green NGUI color markup and their clear text; the
        // rest get an empty star in cyan.
        for (int j = 0; j < tmpList.Count; j++) {
			if ( clearStageState[ j ] == 1 ) {
				_lblMissionClearCondition[j].text = "[c][89D800FF]★ " + tmpList[j];
				_goMissionClearText[j].SetActive(true);
			}
			else {
				_goMissionClearText[j].SetActive(false);
				_lblMissionClearCondition[j].text = "[c][65ffde]☆ " + tmpList[j]; 
			}
		}

		// All detail reward sprites are disabled before refilling, so slots from a previously
		// viewed stage don't linger.
		for (int j = 0; j < _sprStageRewardDetailPc.Length; j++) {
            _sprStageRewardDetailPc[j].enabled = false;
        }
        for (int j = 0; j < _sprStageRewardDetailItem.Length; j++) {
            _sprStageRewardDetailItem[j].enabled = false;
        }

        if (mapStage != null) {
            Table_StageRewardView rewardTable = SingleTon<DataManager>.Instance.GetTableStageRewardView(mapStage.Key);
            if (rewardTable != null) {
                int count = 0;
                foreach (string charKey in rewardTable.Reward_Char) {
                    // As in the summary slots, count advances only when the character table is
                    // found.
                    if (!charKey.Equals(string.Empty) && count < _sprStageRewardDetailPc.Length) {
                        _sprStageRewardDetailPc[count].enabled = true;
                        Table_PC charTable = SingleTon<DataManager>.Instance.GetTablePC(charKey);

                        if (charTable != null) {
                            _sprStageRewardDetailPc[count].atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
                            _sprStageRewardDetailPc[count].spriteName = charTable.PCInvenIconID;
                            Common.AddTooltip(_sprStageRewardDetailPc[count], charTable);
 
                            count++;
                        }
                    }
                }
				//clear 후 view초기화가 잘 안되는 문제 수정
				for( int i = count; i < _sprStageRewardDetailPc.Length; ++i ) {
					_sprStageRewardDetailPc[i].enabled = false;
				}


				// Item slots are counted separately from character slots. Only spriteName is set
				// here, so these sprites keep their own atlas.
				count = 0;
                foreach (string itemKey in rewardTable.Reward_Item) {
                    if (!itemKey.Equals(string.Empty) && count < _sprStageRewardDetailItem.Length) {
                        _sprStageRewardDetailItem[count].enabled = true;
                        ITEM_TYPE type = ITEM_TYPE.__MAX__;

                        object data = SingleTon<DataManager>.Instance.GetTableItem(itemKey, ref type);

                        if (type == ITEM_TYPE.CONSUMABLE) {
                            Table_ItemConsumable consumabeltable = data as Table_ItemConsumable;
                            if (consumabeltable != null) {
                                _sprStageRewardDetailItem[count].spriteName = consumabeltable.ImgName;
                            }
                        }
                        else if (type == ITEM_TYPE.MATERIAL) {
                            Table_ItemMaterial materailtable = data as Table_ItemMaterial;
                            if (materailtable != null) {
                            }
                        }
                        else {
                            Table_ItemEquip equiptable = data as Table_ItemEquip;
                            if (equiptable != null) {
                                _sprStageRewardDetailItem[count].spriteName = equiptable.ImgName;
                            }
                        }

                        Common.AddTooltip(_sprStageRewardDetailItem[count], data);

                        count++;
                    }
                }

				//clear 후 view초기화가 잘 안되는 문제 수정
				for( int i = count; i < _sprStageRewardDetailItem.Length; ++i ) {
					_sprStageRewardDetailItem[i].enabled = false;
				}
			}
        }
    }

    /// <summary>
    /// Clears the sprite and the cash label, then shows the first reward kind present in this
    /// order: character, item, cash, metal, nutrient, power. The cash count appears only when
    /// isCountView is set; for example, CashMax 50 shows "x50".
    /// </summary>
    private void StageClearReward(string key, UISprite spr, bool isCountView = false) {
        Table_Reward rewardTable = SingleTon<DataManager>.Instance.GetTableReward(key);

        spr.spriteName = string.Empty;
        _lbl4StartCashCount.text = string.Empty;
        if (rewardTable == null) {
            return;
        }

        if (rewardTable.CharIndexString != null && rewardTable.CharIndexString.Count > 0) {
            Table_CharCollection charTable = SingleTon<DataManager>.Instance.GetTableCharCollection(rewardTable.CharIndexString[0]);

            if (charTable != null) {
                spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
                spr.spriteName = charTable.PCInvenIconID;
            }

        }
        else if (rewardTable.ItemIndexString != null && rewardTable.ItemIndexString.Count > 0) {
            ITEM_TYPE type = ITEM_TYPE.__MAX__;

            object data = SingleTon<DataManager>.Instance.GetTableItem(rewardTable.ItemIndexString[0], ref type);

            if (type == ITEM_TYPE.CONSUMABLE) {
                Table_ItemConsumable consumabeltable = data as Table_ItemConsumable;
                if (consumabeltable != null) {
                    spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
                    spr.spriteName = consumabeltable.ImgName;
                }
            }
            else if (type == ITEM_TYPE.MATERIAL) {
                Table_ItemMaterial materailtable = data as Table_ItemMaterial;
                if (materailtable != null) {
                }
            }
            else {
                Table_ItemEquip equiptable = data as Table_ItemEquip;
                if (equiptable != null) {
                    spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
                    spr.spriteName = equiptable.ImgName;
                }
            }
        }
        else if (rewardTable.CashMax > 0) {
            spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
            spr.spriteName = GlobalDefines.Const.CASH_REWARD_ICON_NAME_WORLD;
            if (isCountView) {
                _lbl4StartCashCount.text = "x" + rewardTable.CashMax.ToString();
            }
        }
        else if (rewardTable.MetalMax > 0) {
            spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
            spr.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
        }
        else if (rewardTable.NutrientMax > 0) {
            spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
            spr.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
        }
        else if (rewardTable.PowerMax > 0) {
            spr.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("ItemIcon");
            spr.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
        }
    }

	/// <summary>
	/// Handles a stage chosen in the chapter panel. The stage table becomes GameManager.MapStage
	/// and Init resets the view. Then the battle power, stage number, title and description labels,
	/// the rank stars and the animation for the stage's Stage_Pos are set. Detail info is redrawn
	/// if it is open.
	/// </summary>
	public void OnEvent(EventSystem.Msg.Base msg) {
		switch (msg.Type) {
			case EventSystem.eType.UIChaterInfo:
				EventSystem.Msg.UIChaterInfo chapterMsg = msg as EventSystem.Msg.UIChaterInfo;
				Panel_Chapter.ChapterInfo stageinfo = chapterMsg.chapterInfo;

				LO_ClientNetwork.StageClearInfo info = SingleTon<DataManager>.Instance.GetStageClearInfo(stageinfo._StageIndex);
				SingleTon<GameManager>.Instance.MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(stageinfo._StageIndex);

				Init();

				if (info != null) {
					// One rank star is shown per succeeded mission; for example, 3 successes light
					// _sprRank[0..2]. _sprRank must hold at least that many entries.
					int missionCount = info.MissionInfoList.FindAll(p => p.SuccessYN == 1).Count;
					for (int i = 0; i < missionCount; i++) {
						_sprRank[i].gameObject.SetActive(true);
					}
				}

				_lblAttack.text = SingleTon<GameManager>.Instance.MapStage.BattlePower.ToString();
				_lblStageIndex.text = new StringBuilder().Append("Stage.").Append(SingleTon<GameManager>.Instance.MapStage.StageIdxString).ToString();
				_lblStageTitle.text = SingleTon<GameManager>.Instance.MapStage.StageName;

				if (_lblSpeaker == null) {
					_lblSpeaker = NGUITools.AddChild(_goSpeaker, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("FlowText")).GetComponent<UILabel>();
				}

				_lblSpeaker.text = SingleTon<GameManager>.Instance.MapStage.StageDesc;

				PlayAniamtion((GlobalDefines.eStageIndex)(byte)SingleTon<GameManager>.Instance.MapStage.Stage_Pos);

				if (_goStateDetailInfo.activeSelf) {
					OnBtnShowDetailInfo();
				}

				break;
		}
	}
}
