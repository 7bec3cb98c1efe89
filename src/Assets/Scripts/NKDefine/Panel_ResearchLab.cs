/*
 * Runs a research-lab panel with two tabs: a facility research tree, and a robot-tech tree that
 * also has a robot blueprint list. Start runs the tab delegate picked by _eTabType. Each tab
 * change checks for a running research, restarts the countdown coroutine and rebuilds the tree
 * through RefreshResearch. RefreshResearch lays out article lines from the research table, wires
 * click callbacks that fill the detail labels, auto-selects one article and draws connector
 * sprites from each prerequisite. Buttons send begin, cancel and instant-complete requests. The
 * server replies come back through EventManager handlers, which stop the countdown, show a
 * completion popup and rebuild the current tab. Calling SetResearchRobot before Start makes the
 * panel open on the robot tab with a blueprint preselected.
 */
using LO_ClientNetwork;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// 리서치 정보
/// </summary>
public class Panel_ResearchLab : Panel_Base, EventSystem.Listener
{
    /// <summary>
    /// Values index both _changeTabs and _Tabs, so their order must match these arrays; TAB_MAX is
    /// a count, not a tab.
    /// </summary>
    public enum TABTYPE : byte
    {
        TAB_FACTORY = 0,
        TAB_ROBOT,
        TAB_MAX,
    }

    /// <summary>
    /// Delegates in _changeTabs are indexed by TABTYPE, so switching tabs is a single array call.
    /// </summary>
    delegate void ChangeTab();
    /// <summary>
    /// Filled in Start as { ChangeTabFactory, ChangeTabRobot } in TABTYPE order; it stays null
    /// until Start has run.
    /// </summary>
    ChangeTab[] _changeTabs;
    

    /// <summary>
    /// 공장, 로봇 전체 UIGrid
    /// </summary>
    [SerializeField]
    UIGrid _gridFactory;
    /// <summary>
    /// Parent grid for robot-tech article lines; RefreshResearch clears it on every rebuild, even
    /// when the facility tree is being built.
    /// </summary>
    [SerializeField]
    UIGrid _gridRobotTeck;
    /// <summary>
    /// The tab buttons are matched by GameObject name against the clicked object; position i in
    /// this array becomes TABTYPE i.
    /// </summary>
    [SerializeField]
    GameObject[] _Tabs;


    /// <summary>
    /// Start opens the tab held here; SetResearchRobot sets it to the robot tab beforehand, and
    /// IsRobotTapLock forces it back to the factory tab.
    /// </summary>
    TABTYPE _eTabType = TABTYPE.TAB_FACTORY;

    //dic line
    Dictionary<int, UIResearchLabArticleLine> _dicFactoryLine = new Dictionary<int, UIResearchLabArticleLine>();
    /// <summary>
    /// Both this map and _dicFactoryLine (keyed by Research_Pos_Line) are emptied and refilled on
    /// each RefreshResearch; Dictionary.Add throws if two research rows in one category share a
    /// Key.
    /// </summary>
    Dictionary<string, UIResearchLabArticle> _dicArticle = new Dictionary<string, UIResearchLabArticle>();
    /// <summary>
    /// Holds every connector sprite created by RefreshResearch so the next refresh can destroy them
    /// before drawing new ones.
    /// </summary>
    List<GameObject> _listArrow = new List<GameObject>();

    /// <summary>
    /// 연구 정보
    /// </summary>
    [SerializeField]
    UILabel[] _lblResearchDesc;
    /// <summary>
    /// Like the other per-category label arrays, this is indexed by (byte)RESEARCH_CATEGORY, so
    /// element order must follow the enum values.
    /// </summary>
    [SerializeField]
    UILabel[] _lblReserarchTitle;
    [SerializeField]
    UILabel[] _lblResearchResult;
    /// <summary>
    /// Condition rows for the selected article live under these tables; entries 0 and 1 are both
    /// cleared on every refresh.
    /// </summary>
    [SerializeField]
    List<UITable> _tbCondition;
    /// <summary>
    /// 연구 1회 제한 또는 전제조건
    /// </summary>
    [SerializeField]
    UILabel[] _lblResearchRequireDesc;

    /// <summary>
    /// Per-category parent for the arrow, elbow and circle sprites, indexed by (int)category.
    /// </summary>
    [SerializeField]
    GameObject[] _goScrollView;


    /// <summary>
    /// 연구 진행중
    /// </summary>
    [SerializeField]
    GameObject _goIng;
    /// <summary>
    /// 연구 완료시 Default
    /// </summary>
    [SerializeField]
    GameObject _goTeck;
    /// <summary>
    /// Default content of the robot tab, shown when no research is running or after a research
    /// ends.
    /// </summary>
    [SerializeField]
    GameObject _goRobot;

    /// <summary>
    /// Title, remaining time and an optional extra label for the running research; _lblIngMil is
    /// null-checked before every use.
    /// </summary>
    [SerializeField]
    UILabel _lblIngTitle;
    [SerializeField]
    UILabel _lblIngTime;
    [SerializeField]
    UILabel _lblIngMil;

    /// <summary>
    /// Per-category start buttons; InitText disables all of them, and the article click callback
    /// enables one and then disables it again for any unmet condition.
    /// </summary>
    [SerializeField]
    UIButton[] _btnResearchStart;
    [SerializeField]
    GameObject[] _goResearchStart;
    /// <summary>
    /// Shown only when the selected robot-tech article is already researched.
    /// </summary>
    [SerializeField]
    GameObject _goRoboTeckcomplete;
    /// <summary>
    /// Per-category scroll views that ResetScrollViewPos moves so the selected article is in view.
    /// </summary>
    [SerializeField]
    UIScrollView[] _ScrollView;

    /// <summary>
    /// 로봇 제작 설계도
    /// </summary>
    [SerializeField]
    UIReuseGrid _reGrid;
    /// <summary>
    /// Enabled only after a buildable blueprint is chosen in the list.
    /// </summary>
    [SerializeField]
    UIButton _btnRobotCreate;

    /// <summary>
    /// Index 0 goes with the factory tab and index 1 with the robot tab, as set by IsRobotTapLock
    /// and SetResearchRobot.
    /// </summary>
    [SerializeField]
    UIToggle[] _toggle;
    /// <summary>
    /// Index 0 goes with the robot-tech tree and index 1 with the blueprint view that
    /// SetResearchRobot preselects.
    /// </summary>
    [SerializeField]
    UIToggle[] _toggleRobot;


    /// <summary>
    /// Shows the stack count of instant-research items; it is refreshed on ResourceRefresh events.
    /// </summary>
    [SerializeField]
    UILabel _lblInstItem;

    #region 패킷정보
    /// <summary>
    /// Research currently in progress, or null when none. It is taken from DataManager on tab
    /// changes or from the begin response, and it is read by the countdown, cancel and
    /// instant-complete paths.
    /// </summary>
    LO_ClientNetwork.ResearchInfo _researchIng = null;
    #endregion

    /// <summary>
    /// Article currently highlighted. RefreshResearch and OnBtnRobotBlueprint reset it to null.
    /// </summary>
    UIResearchLabArticle _selectLabArticle;

    /// <summary>
    /// Set by RefreshResearch; OnBtnConditionNeed and ResetScrollViewPos use it to pick the
    /// matching condition table and scroll view.
    /// </summary>
    RESEARCH_CATEGORY _curCategory;

    RESEARCH_RESULT _defalutResult = RESEARCH_RESULT.__MAX__;
    /// <summary>
    /// When non-null at the end of RefreshResearch, the blueprint list opens with this row
    /// preselected; OnBtnRobotBlueprint then sets it back to null.
    /// </summary>
    Table_RobotMaking _defaultRobotMaking = null;
    /// <summary>
    /// Blueprint last picked in the list; OnBtnRobotMakeLink passes it to the creator panel, and it
    /// is still null if nothing was picked.
    /// </summary>
    Table_RobotMaking _selelctRobotMaking = null;

	//=========================================================================
	//
	//=========================================================================
    #region UNITY =====================================================================
    public override void Start()
    {
        base.Start();

		Show( true, false, true );

        KeyListener.GetClass().AddPopupObj(gameObject);

        base.AddResources(false);
        // The delegate array must exist before the next line indexes it with the starting tab.
        _changeTabs = new ChangeTab[] { ChangeTabFactory, ChangeTabRobot };
        // Opens whichever tab _eTabType holds, so a SetResearchRobot call made before Start takes
        // effect here.
        _changeTabs[(byte)_eTabType]();

        // Server replies for begin, cancel, update and instant-complete are routed to the handlers
        // below until OnDestroy stops listening.
        EventManager.StartListening(this, Protocol.RESEARCH_BEGIN, HandlePakcetResearchBegin);
        EventManager.StartListening(this, Protocol.RESEARCH_CANCEL, HandlePakcetResearchCancel);
        EventManager.StartListening(this, Protocol.RESEARCH_UPDATE, HandlePakcetResearchUpdate);
        EventManager.StartListening(this, Protocol.RESEARCH_USEITEM, HandlePakcetResearchUseItem);

        // ResourceRefresh messages arrive at OnEvent, which updates the instant-item count.
        EventSystem.Handler.RegListner(this, EventSystem.eType.ResourceRefresh);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes every protocol handler registered in Start, so no reply reaches a destroyed
        // panel.
        EventManager.StopListening(this);

        EventSystem.Handler.RemoveListner(this);
    }
    #endregion UNITY =====================================================================

	//=========================================================================
	//
	//=========================================================================
//==================================================================
// Action
//==================================================================
    /// <summary>
    /// 공장에서 로봇으로 이동
    /// </summary>
    public void OnBtnClickRobotTab( GameObject go )
    {        
        // Keeps the previous tab so the delegate runs only when the tab really changes.
        TABTYPE eFrontTab = _eTabType;

        // The first tab whose name matches the clicked object wins; if none matches, _eTabType is
        // unchanged and nothing is rebuilt.
        for (int i = 0; i < _Tabs.Length; ++i)
        {
            GameObject goTab = _Tabs[i];
            if (goTab.name == go.name)
            {
                _eTabType = (TABTYPE)i;
                break;
            }
        }

        if (_eTabType != eFrontTab)
            _changeTabs[(int)_eTabType]();
    }

	/// <summary>
	/// 로봇에서 공장으로 이동
	/// </summary>
    public void OnBtnClickRightTab( GameObject go )
    {
        // Same logic as OnBtnClickRobotTab: find the clicked tab by name and run its delegate only
        // on a real change.
        TABTYPE eFrontTab = _eTabType;

        for (int i = 0; i < _Tabs.Length; ++i)
        {
            GameObject goTab = _Tabs[i];
            if (goTab.name == go.name)
            {
                _eTabType = (TABTYPE)i;
                break;
            }
        }

        if (_eTabType != eFrontTab)
            _changeTabs[(int)_eTabType]();
    }
//==================================================================
// Function
//==================================================================
    /// <summary>
    /// 로봇분야 연구를 완료하지 못했을 경우 로봇탭을 닫음
    /// </summary>
    bool IsRobotTapLock()
    {
        // A null result means the robot research has not been completed.
        LO_ClientNetwork.ResearchInfo researchInfo = DataManager.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ROBOT_RESEARCH);
        //아군 기계만 연구가 되어 있을 경우 거부
        if (researchInfo == null)
        {
            // Resets the toggle, the tab field and the default result to the factory side and
            // shows message 527; returning true stops ChangeTabRobot before it builds the robot
            // tree.
            _toggle[0].Set(true, true);
            SetResearchDefault(RESEARCH_RESULT.ROBOT_RESEARCH);
            _eTabType = TABTYPE.TAB_FACTORY;
            ShowMessageBox(Localization.Get("527"), GlobalDefines.MessageType.OK, null, null);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Robot탭 Change
    /// </summary>
    void ChangeTabRobot()
    {
        if (IsRobotTapLock())
            return;
        //리서치 진행중인게 있는지 체크
        _researchIng = DataManager.Instance.IsResearchIng();

        if (_researchIng == null)
        {
            // With nothing running, hides the progress box and shows the robot view with its first
            // toggle selected.
            _goIng.SetActive(false);
            _toggleRobot[0].Set(true, true);
            _goRobot.SetActive(true);            
        }
        else
        {
            _goIng.SetActive(true);
            // Stopping by name first keeps only one countdown running, since each one was started
            // by the same string.
            StopCoroutine("coResearchIng");
            StartCoroutine("coResearchIng");            
        }
        // Rebuilds the robot-tech tree even when a research is running, so the tree always matches
        // the tab.
        RefreshResearch(RESEARCH_CATEGORY.ROBOT_TECH);
    }

	/// <summary>
	/// 팩토리 Change
	/// </summary>
    void ChangeTabFactory()
    {
        //리서치 진행중인게 있는지 체크
        _researchIng = DataManager.Instance.IsResearchIng();
        
        // Same running-research check as the robot tab, but without the robot lock and with the
        // facility content object.
        if (_researchIng == null)
        {
            _goIng.SetActive(false);
            _goTeck.SetActive(true);
        }
        else
        {
            _goIng.SetActive(true);
            StopCoroutine("coResearchIng");
            StartCoroutine("coResearchIng");
        }
        RefreshResearch(RESEARCH_CATEGORY.FACILITY);
    }
    /// <summary>
    /// 리서치 진행중인것 표시, 연구 인스턴트시 COROUTINE 종료
    /// </summary>
    IEnumerator coResearchIng()
    {
        // Nothing to count down if no research is running; the callers set _researchIng before
        // starting this.
        if (_researchIng == null)
            yield break;

        // The title is read once, because the research key does not change while this coroutine
        // runs.
        _lblIngTitle.text = DataManager.Instance.GetTableResearch(_researchIng.ResearchKeyString).Research_Name;
        while (true)
        {
            // Compares against the server timestamp every frame. For example, EndTime 1000 and
            // timestamp 940 show the string for 60 seconds remaining.
            if (_researchIng.EndTime >= DataManager.Instance.GetDBTimestamp())
            {
                _lblIngTime.text = Common.ConvertSecToTimeString(_researchIng.EndTime - DataManager.Instance.GetDBTimestamp());
                if (_lblIngMil != null)
                    _lblIngMil.text = string.Empty;
            }
            else
            {
                if (_lblIngMil != null)
                    _lblIngMil.text = string.Empty;
                // Once time is up, shows zero, waits half a second, then asks the server for an
                // update; HandlePakcetResearchUpdate then handles completion and the coroutine
                // ends here.
                _lblIngTime.text = "00:00:00";
               
                yield return new WaitForSeconds(0.5f);

                LO_ClientNetwork.C2WPacket.Send_C2W_RESEARCH_UPDATE(DataManager.Instance.AccessToken, DataManager.Instance.WID);
                yield break;
            }
            // Yields one frame per pass, so the label refreshes every frame until the end time
            // passes.
            yield return null;
        }
    }
	/// <summary>
	/// 로봇 또는 공장 전환시
	/// </summary>
    public void SetResearchDefault(RESEARCH_RESULT result)
    {
        // Only stores the value; RefreshResearch resets it to __MAX__ after each rebuild.
        _defalutResult = result;
    }

    /// <summary>
    /// Sets the initial toggle states that NGUI applies when the toggles start, so it has an effect
    /// only when called before that; only index 1 of each toggle array is left active.
    /// </summary>
    public void SetResearchRobot(Table_RobotMaking tRobotMaking)
    {
        foreach (UIToggle toggle in _toggle)
            toggle.startsActive = false;
        foreach (UIToggle toggle in _toggleRobot)
            toggle.startsActive = false;

        _toggle[1].startsActive = true;
        _toggleRobot[1].startsActive = true;

        // Makes Start open the robot tab; _defaultRobotMaking is then used at the end of
        // RefreshResearch to open the blueprint list.
        _eTabType = TABTYPE.TAB_ROBOT;
        _defaultRobotMaking = tRobotMaking;
    }

	/// <summary>
	/// refresh Research List
	/// </summary>
	/// <param name="category">Category.</param>
    void RefreshResearch(RESEARCH_CATEGORY category)
    {
        // Blanks the detail labels and disables the start buttons before the tree and selection
        // are rebuilt.
        InitText();

        _curCategory = category;
        // All per-tree state is discarded, because articles and lines are recreated from the table
        // each time.
        _dicArticle.Clear();
        _dicFactoryLine.Clear();

        // Connector sprites are not children of the grids, so they need their own destroy step.
        _listArrow.ForEach(a => { Destroy(a.gameObject); });
        _listArrow.Clear();

        // Both grids and both condition tables are emptied whatever the category, so the other tab
        // never shows stale content.
        NGUITools.DestroyChildren(_gridFactory.transform);
        NGUITools.DestroyChildren(_gridRobotTeck.transform);
        NGUITools.DestroyChildren(_tbCondition[0].transform);
        NGUITools.DestroyChildren(_tbCondition[1].transform);

        UIGrid curGrid = (category == RESEARCH_CATEGORY.FACILITY) ? _gridFactory : _gridRobotTeck;

        // Null here makes the first click callback deselect every article instead of just one
        // previous selection.
        _selectLabArticle = null;

        //Research List Get
        List<Table_Research> listResearch = DataManager.Instance.GetTableResearch(category);
        //정렬
        listResearch.Sort((a, b) => { return a.Research_Pos_Line.CompareTo(b.Research_Pos_Line); });
        // Rows were sorted by Research_Pos_Line, so line objects are added to the grid in
        // ascending line order.
        for (int i = 0; i < listResearch.Count; i++)
        {
            Table_Research research = listResearch[i];

            if (!_dicFactoryLine.ContainsKey(research.Research_Pos_Line))
            {
                UIResearchLabArticleLine newLine = NGUITools.AddChild(curGrid.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIResearchLabArticleLine")).GetComponent<UIResearchLabArticleLine>();
                _dicFactoryLine.Add(research.Research_Pos_Line, newLine);
            }

            // The line creates and returns the article; the lambda runs with t as the clicked
            // article and captures this call's category.
            UIResearchLabArticle researchLabArticle = _dicFactoryLine[research.Research_Pos_Line].ActiveResearchLabArticle(research, (t) =>
            {
                // A click in the robot tree switches back to the tech view toggle and re-checks
                // the running research, because the blueprint view may have hidden the progress
                // box.
                if (category == RESEARCH_CATEGORY.ROBOT_TECH)
                {
                    _toggleRobot[0].Set(true, true);
                    _researchIng = DataManager.Instance.IsResearchIng();
                    if (_researchIng == null)
                    {
                        _goIng.SetActive(false);
                    }
                    else
                    {
                        _goIng.SetActive(true);
                        StopCoroutine("coResearchIng");
                        StartCoroutine("coResearchIng");
                    }
                }

                // Detail widgets are picked by (byte)category, so each tab fills only its own
                // panel.
                _lblResearchResult[(byte)category].gameObject.SetActive(true);
                _lblResearchDesc[(byte)category].text = t.TableResearch.Research_Desc;
                
                // A result description of "0" in the table means there is no result text, so the
                // label is left empty.
                if (string.Equals(t.TableResearch.Research_ResultDesc, "0"))
                    _lblResearchResult[(byte)category].text = string.Empty;
                else
                    _lblResearchResult[(byte)category].text = t.TableResearch.Research_ResultDesc;

                _lblReserarchTitle[(byte)category].text = t.TableResearch.Research_Name;
                NGUITools.DestroyChildren(_tbCondition[(byte)category].transform);
                // Enabled first; the branches below disable it for locked articles or unmet quest
                // conditions.
                _btnResearchStart[(byte)category].isEnabled = true;

                //연구 완료된 경우
                if (t.ResearchInfo != null)
                {
                    // An article with ResearchInfo is already researched, so its start controls
                    // are hidden; the robot tab also shows its completed mark.
                    _goResearchStart[(byte)category].gameObject.SetActive(false);
                    if ( category == RESEARCH_CATEGORY.ROBOT_TECH )
                    {
                        _goRoboTeckcomplete.SetActive(true);
                    }
                }
                else
                {
                    _goResearchStart[(byte)category].gameObject.SetActive(true);
                    if ( category == RESEARCH_CATEGORY.ROBOT_TECH )
                    {
                        _goRoboTeckcomplete.SetActive(false);
                    }                    
                }

                //연구가능한 경우
                if (t.IsUnLock())
                {
                    // Unlocked article: lists its required quests. Any quest that
                    // SetResearchCondition reports as unmet disables the start button, and empty
                    // quest keys are skipped.
                    _lblResearchRequireDesc[(byte)category].text = Localization.Get("484");
                    //전제조건
                    foreach (string quest in t.TableResearch.Research_ReqQuest)
                    {
                        if (!string.IsNullOrEmpty(quest))
                        {
                            Table_Quest findQuest = DataManager.Instance.GetTableQuest(quest);
                            UIResearchCondition condition = NGUITools.AddChild(_tbCondition[(byte)category].gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIResearchCondition")).GetComponent<UIResearchCondition>();

                            if (!condition.SetResearchCondition(findQuest))
                                _btnResearchStart[(byte)category].isEnabled = false;
                        }
                    }
                }
                else
                {
                    // Locked article: start stays disabled, and each prerequisite research that
                    // exists in the table is listed by name; unknown keys are skipped.
                    _btnResearchStart[(byte)category].isEnabled = false;
                    _lblResearchRequireDesc[(byte)category].text = Localization.Get("494");
                    foreach (string unLock in t.TableResearch.Unlock_Condition)
                    {
                        Table_Research tableResearch = DataManager.Instance.GetTableResearch(unLock);
                        if (tableResearch != null)
                        {
                            //연구 선제조건
                            UIResearchCondition condition = NGUITools.AddChild(_tbCondition[(byte)category].gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIResearchCondition")).GetComponent<UIResearchCondition>();
                            condition.SetResearchUnLockCondition(tableResearch.Research_Name);
                        }
                    }
                }

                // Normally only the previous selection is cleared; right after a refresh every
                // article is cleared instead.
                if (_selectLabArticle != null)
                {
                    _selectLabArticle.SetSelect(false);
                }
                else
                {
                    var e = _dicArticle.GetEnumerator();
                    while (e.MoveNext())
                        e.Current.Value.SetSelect(false);
                }

                _selectLabArticle = t;
                _selectLabArticle.SetSelect(true);
                // The condition table is repositioned now because rows were just added.
                _tbCondition[(byte)category].repositionNow = true;
                _tbCondition[(byte)category].Reposition();
            });
            // Registered by table key so that prerequisites, blueprints and arrow drawing can find
            // the article.
            _dicArticle.Add(researchLabArticle.TableResearch.Key, researchLabArticle);
        }

        //스크롤 이동에 필요
        UIResearchLabArticle scrollTempArticle = null;

        //연구 진행중인 항목
        scrollTempArticle = _dicArticle.Where(p => p.Value.ResearchInfoing != null)
                                                    .Select(p => p.Value)
                                                    .SingleOrDefault();


        //현재 연구하는게게 없는 경우
        if (scrollTempArticle == null)
        {
            scrollTempArticle = _dicArticle.Where(p => p.Value.ResearchInfo == null && p.Value.IsUnLock() && IsCompleteCondition(p.Value) == true)
                                                        .OrderBy(p => p.Value.TableResearch.Research_Pos_Row)
                                                        .OrderByDescending(p => p.Value.TableResearch.Research_Pos_Line)
                                                        .Select(p => p.Value)
                                                        .FirstOrDefault();
            // The second fallback accepts unlocked, unresearched articles whose quests are
            // incomplete; if this also finds nothing, no article is auto-selected.
            if (scrollTempArticle == null)
            {
                scrollTempArticle = _dicArticle.Where(p => p.Value.ResearchInfo == null && p.Value.IsUnLock() && !IsCompleteCondition(p.Value))
                                                            .OrderBy(p => p.Value.TableResearch.Research_Pos_Row)
                                                            .OrderByDescending(p => p.Value.TableResearch.Research_Pos_Line)
                                                            .Select(p => p.Value)
                                                            .FirstOrDefault();
            
            }
        }

        // 현재 기본 기본 선택을 업애다.
        _defalutResult = RESEARCH_RESULT.__MAX__;

        // The grid is laid out before the arrows anchor to article backgrounds and before
        // scrolling reads positions.
        curGrid.repositionNow = true;
        curGrid.Reposition();

        //화살표 연결
        var enumerator = _dicArticle.GetEnumerator();
        // One pass both clicks the chosen article and draws a connector from each prerequisite
        // that exists in this tree.
        while (enumerator.MoveNext())
        {
            UIResearchLabArticle LabArticle = enumerator.Current.Value;

            if ((scrollTempArticle != null) && LabArticle.TableResearch.Key == scrollTempArticle.TableResearch.Key)
            {
                // The chosen article gets its OnBtnClick call here, in dictionary enumeration
                // order alongside arrow creation.
                LabArticle.OnBtnClick();
            }
            
            List<string> UnlockList = LabArticle.TableResearch.Unlock_Condition;
            for (int i = 0; i < UnlockList.Count; ++i)
            {
                Table_Research UnLockResearch = DataManager.Instance.GetTableResearch(UnlockList[i]);
                // Prerequisites outside this category's tree get no connector.
                if (_dicArticle.ContainsKey(UnlockList[i]))
                {
                    UIResearchLabArticle frontArticle = _dicArticle[UnlockList[i]];

                    UISprite arrow = NGUITools.AddChild(_goScrollView[(int)category], ResourceManager.Instance.LoadUIPrefabObejct("UIResearchArrow")).GetComponent<UISprite>();
                    int lineValue = LabArticle.TableResearch.Research_Pos_Line - frontArticle.TableResearch.Research_Pos_Line;
                    // A completed prerequisite turns the connector yellow and raises it to depth
                    // 1.
                    bool researchComplete = frontArticle.ResearchInfo != null;

                    //line 값이 갖은 경우
                    if (lineValue == 0)
                    {
                        // Same line: a horizontal bar between the two backgrounds, flipped when
                        // the article sits at a smaller row than its prerequisite.
                        int rowVaule = LabArticle.TableResearch.Research_Pos_Row - frontArticle.TableResearch.Research_Pos_Row;
                        if (rowVaule < 0)
                            arrow.flip = UIBasicSprite.Flip.Horizontally;
                        
                        if (researchComplete)
                        {
                            arrow.spriteName = "yellow line";
                            arrow.depth = 1;
                        }

                        if (rowVaule < 0)
                        {
                            arrow.flip = UIBasicSprite.Flip.Horizontally;

                            arrow.leftAnchor.target = LabArticle.GetBg().transform;
                            arrow.leftAnchor.relative = 0;

                            arrow.rightAnchor.target = frontArticle.GetBg().transform;
                            arrow.rightAnchor.relative = 1;
                        }
                        else
                        {
                            arrow.leftAnchor.target = frontArticle.GetBg().transform;
                            arrow.leftAnchor.relative = 1;
                            arrow.rightAnchor.target = LabArticle.GetBg().transform;
                            arrow.rightAnchor.relative = 0;
                        }
                        
                        // The vertical anchors make a 20-pixel band centred on the prerequisite's
                        // middle.
                        arrow.bottomAnchor.target = frontArticle.GetBg().transform;
                        arrow.bottomAnchor.relative = 0.5f;
                        arrow.bottomAnchor.absolute = -10;
                        arrow.topAnchor.target = frontArticle.GetBg().transform;
                        arrow.topAnchor.relative = 0.5f;
                        arrow.topAnchor.absolute = 10;
                        // Anchors are resolved once at start; ResetAndUpdateAnchors applies them
                        // immediately.
                        arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                        arrow.ResetAndUpdateAnchors();

                    }
                    else if (lineValue <= -1)
                    {

                        // Prerequisite on a later line: a 20-pixel-wide bar centred on the
                        // article, spanning from the top of the prerequisite to the bottom of the
                        // article. In this branch it stays gray even when the prerequisite is
                        // complete.
                        arrow.spriteName = "gray line"; // 일단 회색으로 정해져 있다.

                        arrow.leftAnchor.target = LabArticle.GetBg().transform;
                        arrow.leftAnchor.relative = 0.5f;
                        arrow.leftAnchor.absolute = -10;
                        arrow.rightAnchor.target = LabArticle.GetBg().transform;
                        arrow.rightAnchor.relative = 0.5f;
                        arrow.rightAnchor.absolute = 10;
                        arrow.bottomAnchor.target = frontArticle.GetBg().transform;
                        arrow.bottomAnchor.relative = 1;
                        arrow.topAnchor.target = LabArticle.GetBg().transform;
                        arrow.topAnchor.relative = 0;
                        arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                        arrow.ResetAndUpdateAnchors();
                    }
                    else if (lineValue >= 1)
                    {                        
                        // Prerequisite on an earlier line: a 20-pixel-wide bar centred on the
                        // article, running from the article's top up to the prerequisite's
                        // vertical middle.
                        arrow.spriteName = "gray line2";
                        if (researchComplete)
                        {
                            arrow.spriteName = "yellow line2";
                            arrow.depth = 1;
                        }

                        arrow.leftAnchor.target = LabArticle.GetBg().transform;
                        arrow.leftAnchor.relative = 0.5f;
                        arrow.leftAnchor.absolute = -10;
                        arrow.rightAnchor.target = LabArticle.GetBg().transform;
                        arrow.rightAnchor.relative = 0.5f;
                        arrow.rightAnchor.absolute = 10;
                        arrow.bottomAnchor.target = LabArticle.GetBg().transform;
                        arrow.bottomAnchor.relative = 1;
                        arrow.topAnchor.target = frontArticle.GetBg().transform;
                        arrow.topAnchor.relative = 0.5f;
                        arrow.updateAnchors = UIRect.AnchorUpdate.OnStart;
                        arrow.ResetAndUpdateAnchors();


                        //라인이 좌측으로 향할 경우 1개 생성
                        int rowVaule = LabArticle.TableResearch.Research_Pos_Row - frontArticle.TableResearch.Research_Pos_Row;
                        // When rows differ, an elbow joins the bar's top to the prerequisite. For
                        // example, article row 1 and prerequisite row 3 give -2, the leftward
                        // case.
                        if (rowVaule < 0)
                        {
							// This segment runs from the bar's left edge to the prerequisite's
							// left edge, 20 pixels tall around the bar's top.
							UISprite arrowToLeft = NGUITools.AddChild(_goScrollView[(int)category], ResourceManager.Instance.LoadUIPrefabObejct("UIResearchArrow")).GetComponent<UISprite>();
							arrowToLeft.leftAnchor.target = arrow.transform;
							arrowToLeft.leftAnchor.relative = 0;                        
							arrowToLeft.rightAnchor.target = frontArticle.GetBg().transform;
							arrowToLeft.rightAnchor.relative = 0;
							arrowToLeft.bottomAnchor.target = arrow.transform;
							arrowToLeft.bottomAnchor.relative = 1;
							arrowToLeft.bottomAnchor.absolute = -10;
							arrowToLeft.topAnchor.target = arrow.transform;
							arrowToLeft.topAnchor.relative = 1;
							arrowToLeft.topAnchor.absolute = 10;
							arrowToLeft.updateAnchors = UIRect.AnchorUpdate.OnStart;
                            if (researchComplete)
                            {
                                arrowToLeft.spriteName = "yellow line";
                                arrowToLeft.depth = 1;
                            }
							arrowToLeft.ResetAndUpdateAnchors();

							// A circle marks the joint: a box extending 20 pixels left and 40
							// right of the segment's left end, and 20 pixels above and below it;
							// depth 3 or 4 keeps it above the lines.
							UISprite circle = NGUITools.AddChild(_goScrollView[(int)category], ResourceManager.Instance.LoadUIPrefabObejct("UIResearchArrow")).GetComponent<UISprite>();
							circle.spriteName = "gray circle";
							circle.leftAnchor.target = arrowToLeft.transform;
							circle.leftAnchor.relative = 0;
							circle.leftAnchor.absolute = -20;
							circle.rightAnchor.target = arrowToLeft.transform;
							circle.rightAnchor.relative = 0;
							circle.rightAnchor.absolute = 40;
							circle.bottomAnchor.target = arrowToLeft.transform;
							circle.bottomAnchor.relative = 0;
							circle.bottomAnchor.absolute = -20;
							circle.topAnchor.target = arrowToLeft.transform;
							circle.topAnchor.relative = 1;
							circle.topAnchor.absolute = 20;
                            circle.depth = 3;
                            if (researchComplete)
                            {
                                circle.spriteName = "yellow circle";
                                circle.depth = 4;
                            }
							circle.updateAnchors = UIRect.AnchorUpdate.OnStart;
							circle.ResetAndUpdateAnchors();

                            // Elbow pieces are tracked with the main bar so the next refresh
                            // destroys them all.
                            _listArrow.Add(arrowToLeft.gameObject);
                            _listArrow.Add(circle.gameObject);
                        }
                        else if (rowVaule > 0)
                        {
                            // Mirror case: this segment runs from the prerequisite's right edge to
                            // the bar's right edge.
                            UISprite arrowToRight = NGUITools.AddChild(_goScrollView[(int)category], ResourceManager.Instance.LoadUIPrefabObejct("UIResearchArrow")).GetComponent<UISprite>();
							arrowToRight.leftAnchor.target = frontArticle.GetBg().transform;
							arrowToRight.leftAnchor.relative = 1;                        
							arrowToRight.rightAnchor.target = arrow.transform;
							arrowToRight.rightAnchor.relative = 1;
							arrowToRight.bottomAnchor.target = arrow.transform;
							arrowToRight.bottomAnchor.relative = 1;
							arrowToRight.bottomAnchor.absolute = -10;
							arrowToRight.topAnchor.target = arrow.transform;
							arrowToRight.topAnchor.relative = 1;
							arrowToRight.topAnchor.absolute = 10;
                            if (researchComplete)
                            {
                                arrowToRight.spriteName = "yellow line";
                                arrowToRight.depth = 1;
                            }
							arrowToRight.updateAnchors = UIRect.AnchorUpdate.OnStart;
							arrowToRight.ResetAndUpdateAnchors();

							// The joint circle sits around the segment's right end, offset 40
							// pixels left and 20 right.
							UISprite circle = NGUITools.AddChild(_goScrollView[(int)category], ResourceManager.Instance.LoadUIPrefabObejct("UIResearchArrow")).GetComponent<UISprite>();
							circle.spriteName = "gray circle";
							circle.leftAnchor.target = arrowToRight.transform;
							circle.leftAnchor.relative = 1;
							circle.leftAnchor.absolute = -40;
							circle.rightAnchor.target = arrowToRight.transform;
							circle.rightAnchor.relative = 1;
							circle.rightAnchor.absolute = 20;
							circle.bottomAnchor.target = arrowToRight.transform;
							circle.bottomAnchor.relative = 0;
							circle.bottomAnchor.absolute = -20;
							circle.topAnchor.target = arrowToRight.transform;
							circle.topAnchor.relative = 1;
							circle.topAnchor.absolute = 20;
                            circle.depth = 3;
                            if (researchComplete)
                            {
                                circle.spriteName = "yellow circle";
                                circle.depth = 4;
                            }
							circle.updateAnchors = UIRect.AnchorUpdate.OnStart;
							circle.ResetAndUpdateAnchors();

                            _listArrow.Add(arrowToRight.gameObject);
                            _listArrow.Add(circle.gameObject);
                        }
                    }
                    _listArrow.Add(arrow.gameObject);
                }
            }
        }

        // Scrolling runs after the layout and auto-selection so it can use the selected article's
        // final position.
        ResetScrollViewPos();

        // Set by SetResearchRobot; opening the blueprint list here also clears the article
        // selection made above.
        if (_defaultRobotMaking != null)
        {
            OnBtnRobotBlueprint();
        }
    }

 
	/// <summary>
	/// 선결조건이 모두 충족되었는지
	/// </summary>
	/// <returns></returns>
	/// <param name="article">Article.</param>
    bool IsCompleteCondition(UIResearchLabArticle article)
    {
        // Returns true when there are no quest keys; otherwise every non-empty key must have a
        // player quest entry with COMPLETE status, and the loop stops at the first failure. A
        // missing player entry counts as incomplete.
        bool complete = true;
        foreach (string quest in article.TableResearch.Research_ReqQuest)
        {
            if (!string.IsNullOrEmpty(quest))
            {
                Table_Quest findQuest = DataManager.Instance.GetTableQuest(quest);
                ClientQuestInfo myQuestInfo = DataManager.Instance.GetQuest(findQuest.Key);
                //완료
                if (myQuestInfo == null || myQuestInfo.Status != (int)QUEST_STATUS.COMPLETE)
                {
                    complete = false;
                    break;
                }
            }
        }
        return complete;
    }


    public void OnBtnConditionNeed()
    {
        // Does nothing until an article has been selected.
        if (_selectLabArticle == null)
            return;

        StringBuilder sb = new StringBuilder();
        sb.Append(Localization.Get("804")).Append("\n");

        // Reads the condition rows now under the current category's table, which the last article
        // click built, and lists each in red under message 804.
        UIResearchCondition[] condition = _tbCondition[(int)_curCategory].GetComponentsInChildren<UIResearchCondition>();
        foreach (UIResearchCondition lblCondition in condition)
            sb.Append("\n").Append(Common.COLOR_RED).Append(lblCondition.GetCondition()).Append(Common.COLOR_END);
        ShowMessage(sb.ToString(), GlobalDefines.MessageType.OK, null, null);
    }

    public void OnBtnResearchStart()
    {
        // UnityEngine.Object converts to false when the reference is null or destroyed.
        if (_selectLabArticle)
        {
            // The request goes out only from the confirm popup's callback, using whatever article
            // is selected at confirm time. The wait overlay stays up until
            // HandlePakcetResearchBegin hides it.
            Panel_ResearchMessageBox messageBox = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ResearchMessageBox")).GetComponent<Panel_ResearchMessageBox>();
            messageBox.SetResearchInfo(_selectLabArticle.TableResearch);
            messageBox.SetCallback(() =>
            {
                ShowWaitMessage(true,false);
                LO_ClientNetwork.C2WPacket.Send_C2W_RESEARCH_BEGIN(DataManager.Instance.AccessToken, DataManager.Instance.WID, _selectLabArticle.TableResearch.Key);
            });
        }
    }

    /// <summary>
    /// 연구 즉시 완료
    /// </summary>
    public void OnBtnResearchInstantComplete()
    {
        // Only acts while a research is running; otherwise the button does nothing.
        if (_researchIng != null)
        {
            //연구 중인 경우 
            Table_Research Research = DataManager.Instance.GetTableResearch(_researchIng.ResearchKeyString);
            ShowMessageBox(Localization.Format("501", Research.Research_Name), Localization.Get("498"), string.Empty, GlobalDefines.MessageType.YESNO, () =>
            {
                // Sends the request only when Common.IsCheckUseItem returns false for the
                // instant-research item and a research is still running when the player confirms.
                if ( !Common.IsCheckUseItem( this, ITEM_SUB_TYPE.INS_RESEARCH ) && _researchIng != null )
                {
                    ShowWaitMessage( true,false );
                    LO_ClientNetwork.C2WPacket.Send_C2W_RESEARCH_USEITEM( DataManager.Instance.AccessToken, DataManager.Instance.WID, _researchIng.UID );
                }
            }, null);
        }
    }

    public void OnBtnRobotMakeLink()
    {
        //연구가 아무것도 되어 있지 않을 경우 
        LO_ClientNetwork.ResearchInfo researchInfo = DataManager.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ROBOT_RESEARCH);
        //아군 기계만 연구가 되어 있을 경우 거부
        if (researchInfo == null)
        {
            // Without robot research, the player is offered a jump to the factory tab instead,
            // which reruns ChangeTabFactory.
            ShowMessageBox(Localization.Get("527"), string.Empty, Localization.Get("512"), GlobalDefines.MessageType.YESNO, () =>
            {
                _toggle[0].Set(true, true);
                SetResearchDefault(RESEARCH_RESULT.ROBOT_RESEARCH);
                _eTabType = TABTYPE.TAB_FACTORY;
                _changeTabs[(int)_eTabType]();
            }, null);
            return;
        }

        // A non-null result opens the creator panel; null shows message 745.
        LO_ClientNetwork.PCMakingIngInfo info = DataManager.Instance.GetPCMakerEmptyInfo();
        if (info != null)
        {
            // The creator opens under the first UIRoot on its mechanic tab, preset with the
            // blueprint last picked here, which may be null.
            Panel_Character_Creator character = NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab("Panel_Character_Creator")).GetComponent<Panel_Character_Creator>();
            KeyListener.GetClass().AddPopupObj(character.gameObject);
            character.SetTabType(Panel_Character_Creator.TABTYPE.TAB_MECHANICMAKING);
            character.SetDefaultRobotMaking(_selelctRobotMaking);
        }
        else
        {
            ShowMessage(Localization.Get("745"), GlobalDefines.MessageType.OK, null, null);
        }
    }

    /// <summary>
    /// 연구 취소
    /// </summary>
    public void OnBtnResearchCancel()
    {
        if (_researchIng != null)
        {
            Table_Research Research = DataManager.Instance.GetTableResearch(_researchIng.ResearchKeyString);
            // The cancel request carries the running research UID, and HandlePakcetResearchCancel
            // acts only when the reply returns the same UID.
            ShowMessageBox(Localization.Format("499", Research.Research_Name) + "\n\n" + Localization.Get("500"), Localization.Get("487"), string.Empty, GlobalDefines.MessageType.YESNO, () =>
            {
                ShowWaitMessage(true,false);
                LO_ClientNetwork.C2WPacket.Send_C2W_RESEARCH_CANCEL(DataManager.Instance.AccessToken, DataManager.Instance.WID, _researchIng.UID);

            }, null);
        }
    }

    /// <summary>
    /// 기술탭
    /// </summary>
    public void OnBtnRobotResearch()
    {
        InitText();

        //리서치 진행중인게 있는지 체크
        _researchIng = DataManager.Instance.IsResearchIng();

        // Only the running case is handled; the progress box keeps its current state when nothing
        // is running.
        if (_researchIng != null)
        {
            _goIng.SetActive(true);
            StopCoroutine("coResearchIng");
            StartCoroutine("coResearchIng");
        }

        // Clears every highlight; if nothing is selected, the first unresearched article in
        // dictionary order becomes the selection and gets its OnBtnClick call.
        foreach (var Pair in _dicArticle)
        {
            Pair.Value.SetSelect(false);
            if (Pair.Value.ResearchInfo == null && _selectLabArticle == null)
            {
                _selectLabArticle = Pair.Value;
                _selectLabArticle.OnBtnClick();
            }
        }

        ResetScrollViewPos();
    }
    /// <summary>
    /// 스크롤뷰 위치 옮김
    /// </summary>
    void ResetScrollViewPos()
    {        
        // Needs a selected article to scroll to.
        if (_selectLabArticle != null)
        {
            _ScrollView[(int)_curCategory].UpdatePosition();
            Bounds bound = _ScrollView[(int)_curCategory].bounds;
            Bounds b = bound;

            // Zero-width or zero-height content bounds would make the range below zero, so
            // scrolling is skipped.
            if (b.min.x == b.max.x || b.min.y == b.max.y)
            {
                return;
            }

            Vector4 finalClipRegion = _ScrollView[(int)_curCategory].panel.finalClipRegion;
            // Half the clip size is taken from each end of the bounds; num5 and num6 are the
            // vertical limits used for the drag range.
            float num = finalClipRegion.z * 0.5f;
            float num2 = finalClipRegion.w * 0.5f;
            float num3 = b.min.x + num;
            float num4 = b.max.x - num;
            float num5 = b.min.y + num2;
            float num6 = b.max.y - num2;

            // Soft clipping widens the range by the softness on each side.
            if (_ScrollView[(int)_curCategory].panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                num3 -= _ScrollView[(int)_curCategory].panel.clipSoftness.x;
                num4 += _ScrollView[(int)_curCategory].panel.clipSoftness.x;
                num5 -= _ScrollView[(int)_curCategory].panel.clipSoftness.y;
                num6 += _ScrollView[(int)_curCategory].panel.clipSoftness.y;
            }

            Vector2 viewSize = _ScrollView[(int)_curCategory].panel.GetViewSize();
            Transform widgetTrans = _ScrollView[(int)_curCategory].panel.cachedTransform;
            Vector3[] widgetCorners = _ScrollView[(int)_curCategory].panel.worldCorners;
            Vector3 viewCenter = (widgetCorners[2] + widgetCorners[0]) * 0.5f;

            // The article position is converted into panel space, then shifted by the article's
            // height and by half the view height plus softness.
            Vector3 childPosition = widgetTrans.InverseTransformPoint(_selectLabArticle.transform.position);
            childPosition.y += _selectLabArticle.GetComponent<UIWidget>().localSize.y;
            childPosition.y -= num2 + _ScrollView[(int)_curCategory].panel.clipSoftness.y;

            Vector3 toTheCenter = widgetTrans.InverseTransformPoint(viewCenter);

            float num13 = viewSize.y * 0.5f + childPosition.y;

            // Mathf.Lerp clamps t to 0..1, and dividing by the same range turns the result into a
            // 0..1 drag amount. For example, |num5| 500, |num6| 100 and |y| 300 give t 0.5, lerp
            // 200, then 200/400 = 0.5.
            float dragAmountY = Mathf.Lerp( 0, Mathf.Abs(num5) - Mathf.Abs(num6), ( Mathf.Abs(childPosition.y) - Mathf.Abs(num6) ) / ( Mathf.Abs(num5) - Mathf.Abs(num6) ) );

            dragAmountY = dragAmountY / ( Mathf.Abs(num5) - Mathf.Abs(num6) );

            // Only the vertical position is set; x is pinned to 0.
            _ScrollView[(int)_curCategory].SetDragAmount( 0.0f, dragAmountY, false );
        }
    }

    /// <summary>
    /// 로봇탭
    /// </summary>
    public void OnBtnRobotBlueprint()
    {
        // Tree highlighting is cleared because blueprint choices highlight their own required
        // research.
        if (_selectLabArticle != null)
        {
            _selectLabArticle.SetSelect(false);
            _selectLabArticle = null;
        }
        // The blueprint view hides the progress and completed marks, and the create button stays
        // disabled until a buildable blueprint is chosen.
        _goIng.SetActive(false);
        _goRoboTeckcomplete.SetActive(false);
        _goResearchStart[1].gameObject.SetActive(true);
        _btnRobotCreate.isEnabled = false;
        // The reuse grid builds its cells from this factory, one UIResearchBlueprint prefab
        // instance each.
        _reGrid.InitData(() =>
        {
            GameObject go = (GameObject)Instantiate(ResourceManager.Instance.LoadUIPrefabObejct("UIResearchBlueprint"));
            return go;
        });
        // Old items are cleared before each rebuild so blueprints are not listed twice.
        _reGrid.ClearItem(true);

        List<Table_RobotMaking> listRobotMaking = DataManager.Instance.GetTableRobotMaking();
        for (int i = 0; i < listRobotMaking.Count; i++)
        {
            Table_RobotMaking tRobotMaking = listRobotMaking[i];
            itemCellRobotBluePrint cell = new itemCellRobotBluePrint();
            cell.TableRobotMaking = tRobotMaking;
            cell.callbackInfo = (choice) =>
            {
            };
            cell.callbackSelect = (choice) =>
            {
                //제작 무기 선택
                if (!choice.IsCreateRobot)
                {

                    //해당 무기를 생산하는 하이퍼 G리서치항목을 표시해준다.

                    StringBuilder sb = new StringBuilder();
                    sb.Append(Localization.Get("659"));
                    for (int k = 0; k < choice.ListNotResearch.Count; k++)
                    {
                        string _researchName = DataManager.Instance.GetTableResearch(choice.ListNotResearch[k]).Research_Name;
                        sb.Append("\n").Append(_researchName);
                    }

                    ShowMessage(sb.ToString(), GlobalDefines.MessageType.OK, null, null);
                    return;
                }

                // Highlights the required research articles that exist in the current tree, after
                // clearing all highlights.
                foreach (var Pair in _dicArticle)
                {
                    Pair.Value.SetSelect(false);
                }
                for (int j = 0; j < choice.TableRobotMaking.ReqResearch.Count; j++)
                {
                    string key = choice.TableRobotMaking.ReqResearch[j];
                    if (_dicArticle.ContainsKey(key))
                    {
                        _dicArticle[key].SetSelect(true);
                    }
                }

                _selelctRobotMaking = choice.TableRobotMaking;

                // Only buildable choices get past the early return above, so the create button is
                // enabled here.
                if (choice.IsCreateRobot)
                {
                    _btnRobotCreate.isEnabled = true;
                }
                else
                {
                    _btnRobotCreate.isEnabled = false;
                }
            };
            // Matched by reference against the row given to SetResearchRobot.
            if (_defaultRobotMaking == tRobotMaking)
                cell.startActive = true;

            _reGrid.AddItem(cell, false);
        }

        _reGrid.repositionNow = true;
        // Cleared so later refreshes do not reopen the blueprint list on their own.
        _defaultRobotMaking = null;
    }

    #region Handler
    void HandlePakcetResearchBegin(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_RESEARCH_BEGIN result = obj as LO_ClientNetwork.W2C_RESEARCH_BEGIN;
        // The wait overlay is hidden whatever the result; on an error nothing else changes.
        ShowWaitMessage(false,false);

        if (result.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {           
            // The new research comes from the reply, and its countdown restarts.
            _researchIng = result.result.NewInfo;
            _goIng.SetActive(true);
            StopCoroutine("coResearchIng");
            StartCoroutine("coResearchIng");
        }
    }

    void HandlePakcetResearchUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_RESEARCH_USEITEM result = obj as LO_ClientNetwork.W2C_RESEARCH_USEITEM;
        ShowWaitMessage(false,false);

        // On success the countdown stops, the completion popup shows the finished research, and
        // the tab delegate rebuilds the tree. _researchIng is read before the rebuild replaces it.
        if (result.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            _goIng.SetActive(false);
            StopCoroutine("coResearchIng");

            Table_Research Research = DataManager.Instance.GetTableResearch(_researchIng.ResearchKeyString);
            Panel_ResearchLabComplete researchLabComplete = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ResearchLabComplete")).GetComponent<Panel_ResearchLabComplete>();
            researchLabComplete.SetResearchComplete(Localization.Format("496",Research.Research_Name), Research);
            if (_eTabType == TABTYPE.TAB_FACTORY)
                _goTeck.SetActive(true);
            else
                _goRobot.SetActive(true);
            _changeTabs[(int)_eTabType]();
        }
    }

    void HandlePakcetResearchUpdate(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_RESEARCH_UPDATE result = obj as LO_ClientNetwork.W2C_RESEARCH_UPDATE;
        ShowWaitMessage(false,false);

        // Completion is shown only when the update list contains the running research's UID with
        // COMPLETE status; other updates only hide the wait overlay.
        if (result.result.ErrorCode == (int)ERROR_CODE.SUCCESS 
            && result.result.UpdateResearchList != null 
            && result.result.UpdateResearchList.Count > 0 && result.result.UpdateResearchList.Find(u => u.UID == _researchIng.UID && u.Status == (byte)RESEARCH_STATUS.COMPLETE) != null)
        {
            _goIng.SetActive(false);
            StopCoroutine("coResearchIng");

            Table_Research Research = DataManager.Instance.GetTableResearch(_researchIng.ResearchKeyString);
            Panel_ResearchLabComplete researchLabComplete = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ResearchLabComplete")).GetComponent<Panel_ResearchLabComplete>();
            researchLabComplete.SetResearchComplete(Localization.Format("496", Research.Research_Name), Research);
            if (_eTabType == TABTYPE.TAB_FACTORY)
                _goTeck.SetActive(true);
            else
                _goRobot.SetActive(true);
            _changeTabs[(int)_eTabType]();
        }
    }

    void HandlePakcetResearchCancel(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_RESEARCH_CANCEL result = obj as LO_ClientNetwork.W2C_RESEARCH_CANCEL;
        ShowWaitMessage(false, false);

        // Acts only when the cancelled UID matches the running research; the default view is
        // restored without rebuilding the tree.
        if (result.result.ErrorCode == (int)ERROR_CODE.SUCCESS && result.result.UID == _researchIng.UID)
        {
            _goIng.SetActive(false);
            StopCoroutine("coResearchIng");

            if (_eTabType == TABTYPE.TAB_FACTORY)
                _goTeck.SetActive(true);
            else
                _goRobot.SetActive(true);
        }
    }
    #endregion

    #region 기본
    /// <summary>
    /// The requirement labels and condition tables are left as they are; RefreshResearch clears the
    /// tables separately.
    /// </summary>
    void InitText()
    {
        for (int i = 0; i < _lblResearchDesc.Length; ++i)
            _lblResearchDesc[i].text = string.Empty;

        for (int i = 0; i < _lblReserarchTitle.Length; ++i)
            _lblReserarchTitle[i].text = string.Empty;

        for (int i = 0; i < _lblResearchResult.Length; ++i)
            _lblResearchResult[i].gameObject.SetActive(false);

        for (int i = 0; i < _btnResearchStart.Length; ++i)
            _btnResearchStart[i].isEnabled = false;
    }
    #endregion


    public override void OnBack()
    {
        base.OnBack();

    }

    /// <summary>
    /// ResourceRefresh is the only message type handled, and the count is shown with comma
    /// grouping.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.ResourceRefresh:
                if (_lblInstItem != null)
                {
                    int count = DataManager.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.INS_RESEARCH);
                    _lblInstItem.text = Common.ConvertCommaNumber(count);
                }

                break;
        }
    }
}
