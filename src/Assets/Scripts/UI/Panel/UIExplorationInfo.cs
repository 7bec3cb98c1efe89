/*
 * Shows one map stage's exploration panel: resource costs, duration, ticket reward items, and
 * which of the go, exploring and complete views is active. SetStage loads the stage table, fills
 * the labels, rebuilds the reward list and applies the stored exploration info. Show (also run
 * from OnEnable) and the enter response start a coroutine that counts down once per second against
 * the DB timestamp and switches to the complete view once the end time has passed. Finishing takes
 * two requests: OnBtnExpeditionFinish sets _bSendPacket and asks for in-progress info, and that
 * response's handler sends the reward request. Reward and cancel responses for this stage stop the
 * countdown and return to the go view. Server responses arrive through EventManager listeners
 * added in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class UIExplorationInfo : MonoBehaviour
{
    [SerializeField] private UILabel _lblMetal;
    [SerializeField] private UILabel _lblNutrient;
    [SerializeField] private UILabel _lblPower;
    [SerializeField] private UILabel _lblExplorationTime;

    /// <summary>
    /// SetExplorationInfo, SetFinish and the reward and cancel handlers each turn one of these
    /// three views on and the other two off.
    /// </summary>
    [SerializeField] private GameObject _goComplete;
    [SerializeField] private GameObject _goExploring;
    [SerializeField] private GameObject _goGoExploration;

    [SerializeField] private GameObject _goRandom1;
    [SerializeField] private GameObject _goRandom2;

    [SerializeField] private UITexture _texRandom1_1;
    [SerializeField] private UITexture _texRandom2_1;
    [SerializeField] private UITexture _texRandom2_2;

    [SerializeField] private UILabel _lblExpSquadIndex;
    [SerializeField] private UITexture _texExpIcon;

    [SerializeField] private Animator _animator;

    [SerializeField] private GameObject _goNoneTicket;
    [SerializeField] private UITable _tbReward;

    /// <summary>
    /// Key for every DataManager lookup here and for matching server responses through
    /// StageKeyString; Show finds this stage's info only after SetStage has set it.
    /// </summary>
    private string _stageIndex;
    private Table_MapStage _mapStage;
    /// <summary>
    /// Exploration currently applied to the panel; null selects the go view in SetExplorationInfo
    /// and makes OnBtnExpeditionFinish do nothing.
    /// </summary>
    private LO_ClientNetwork.ExplorationInfo _explorationInfo;

    /// <summary>
    /// Set only by OnBtnExpeditionFinish, so the in-progress handler sends a reward request only
    /// for a response that follows this panel's own finish request.
    /// </summary>
    private bool _bSendPacket;

    private Panel_Base _panelBase;

    private void Awake()
    {
        // The complete view starts hidden; the countdown coroutine or SetFinish turns it on.
        _goComplete.SetActive(false);
    }

    private void Start()
    {
        // All four handlers are registered under this object, so the single StopListening(this) in
        // OnDestroy removes every one of them.
        EventManager.StartListening(this
            , 19u
            , new System.Action <LO_ClientNetwork.WebResponseState>(HandlePakcetExplorationEnter));

        EventManager.StartListening(this
            , 21u
            , new System.Action <LO_ClientNetwork.WebResponseState>(HandlePakcetExplorationReward));

        EventManager.StartListening(this
            , 22u
            , new System.Action <LO_ClientNetwork.WebResponseState>(HandlePakcetExplorationCancel));

        EventManager.StartListening(this
            , 20u
            , new System.Action <LO_ClientNetwork.WebResponseState>(HandlePakcetExplorationIngInfo));
    }

    /// <summary>
    /// On success with a finish request pending, sends the reward request when the cached
    /// _explorationInfo (not this response) has Status 1. The flag is cleared whatever the status,
    /// so later responses send nothing.
    /// </summary>
    void HandlePakcetExplorationIngInfo(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_EXPLORATION_INGINFO;

        if (pack.result.ErrorCode == 0)
        {

            if (_bSendPacket == true && _explorationInfo != null)
            {
                if (_explorationInfo.Status == 1)
                {
                    // The wait message shown here is hidden again by
                    // HandlePakcetExplorationReward.
                    MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true, false, false);
                    LO_ClientNetwork.C2WPacket.Send_C2W_EXPLORATION_REWARD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _stageIndex);
                }

                _bSendPacket = false;
            }

        }

    }

      void OnDestroy()
    {
        EventManager.StopListening(this);
    }

    public Animator GetAnimator()
    {
        return _animator;
    }

    /// <summary>
    /// The stage table has to be loaded before SetTicket runs, because SetTicket reads
    /// TicketReward1 from it.
    /// </summary>
    public void SetStage(string stageIndex)
    {
        _stageIndex = stageIndex;
        _mapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_stageIndex);
        SetResources(_mapStage.GetMetal, _mapStage.GetNutrient, _mapStage.GetPower);
        _lblExplorationTime.text = Common.ConvertSecToTimeString(_mapStage.GetTimeNeeds);
        SetTicket();

        LO_ClientNetwork.ExplorationInfo info = SingleTon<DataManager>.Instance.GetExplorationInfo(_stageIndex);
        SetExplorationInfo(info);
    }

    /// <summary>
    /// The "no ticket" marker is shown first and is hidden only when the reward table has non-empty
    /// item and count lists of equal length. For example, two item keys with two counts build up to
    /// two entries, while two keys with one count build none and leave the marker shown.
    /// </summary>
    void SetTicket()
    {
        _goNoneTicket.SetActive(true);
        // Removes the entries from the previous call so that calling SetStage again does not stack
        // rewards.
        NGUITools.DestroyChildren(_tbReward.transform);
        Table_Reward tbReward = SingleTon<DataManager>.Instance.GetTableReward(_mapStage.TicketReward1);

        if (tbReward == null)
            return;

        if (tbReward.ItemIndexString.Count > 0 && tbReward.ItemIndexString.Count == tbReward.ItemCount.Count)
        {
            _goNoneTicket.SetActive(false);
            for (int i = 0; i < tbReward.ItemIndexString.Count; i++)
            {
                Table_ItemConsumable consumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(tbReward.ItemIndexString[i]);

                // An item key with no consumable row is skipped, but the "no ticket" marker stays
                // hidden.
                if (consumable != null)
                {
                    var item = NGUITools.AddChild(_tbReward.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIExplorationReward"));
                    var uiReward = item.GetComponent<UIExplorationReward>();
                    uiReward.SetExplorationReward(consumable, tbReward.ItemCount[i]);
                }
            }

            // Lays the table out now and flags it to lay out again on its next update.
            _tbReward.Reposition();
            _tbReward.repositionNow = true;
        }

    }

    public void SetTicketReposition()
    {
        // Invoke finds the method by its name, so renaming InvokeReposition breaks this delayed
        // relayout.
        Invoke("InvokeReposition", 0.1f);
    }

    void InvokeReposition()
    {
        _tbReward.Reposition();
        _tbReward.repositionNow = true;
    }

    void OnEnable()
    {
        Show();
    }

    /// <summary>
    /// StopAllCoroutines runs on both paths so only one countdown is ever running; with no info the
    /// countdown stops and the labels stay as they are.
    /// </summary>
    public void Show()
    {
        LO_ClientNetwork.ExplorationInfo explorationInfo = SingleTon<DataManager>.Instance.GetExplorationInfo(_stageIndex);
        if (explorationInfo != null)
        {
            StopAllCoroutines();
            StartCoroutine(coExplorationTime(explorationInfo));
        }
        else
        {
            StopAllCoroutines();
        }
    }

    public void SetExplorationInfo(LO_ClientNetwork.ExplorationInfo explorationInfo)
    {
        _explorationInfo = explorationInfo;

        if (_explorationInfo != null)
        {
            string squadSpriteName = SingleTon<DataManager>.Instance.GetSquadLeaderSpriteName((byte)_explorationInfo.SquadIndex);
            _texExpIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(squadSpriteName);
            // Pads the squad index to two digits, for example 3 becomes "03".
            _lblExpSquadIndex.text = string.Format("{0:00}", _explorationInfo.SquadIndex);
            _goExploring.SetActive(true);
            _goGoExploration.SetActive(false);
            _goComplete.SetActive(false);
        }
        else
        {
            _goGoExploration.gameObject.SetActive(true);
            _goExploring.SetActive(false);
            _goComplete.SetActive(false);
        }
    }

    public void SetFinish()
    {
        _goComplete.gameObject.SetActive(true);
        _goGoExploration.gameObject.SetActive(false);
        _goExploring.SetActive(false);
    }

    /// <summary>
    /// Returns this so calls can be chained.
    /// </summary>
    public UIExplorationInfo SetResources(int metal, int nutrient, int power)
    {
        _lblMetal.text = Common.ConvertCommaNumber(metal);
        _lblNutrient.text = Common.ConvertCommaNumber(nutrient);
        _lblPower.text = Common.ConvertCommaNumber(power);

        return this;
    }

    public UIExplorationInfo SetRandomReward()
    {

        return this;
    }

    public void SetPanelBase(Panel_Base panelBase)
    {
        _panelBase = panelBase;
    }


    /// <summary>
    /// Returns without doing anything when the inventory check returns true or no map stage is set.
    /// A stage with no clear info gets a message naming the stage; otherwise the resource research
    /// panel opens under the first UIRoot for this stage.
    /// </summary>
    public void OnBtnExpeditionEnter()
    {
        if (true == Common.IsCheckEtcItemInven(_panelBase, string.Empty))
            return;

        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            var stageClearInfo = SingleTon<DataManager>.Instance.GetStageClearInfo(_stageIndex);

            if (stageClearInfo == null)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Format("110", _mapStage.StageName), 
                                                              string.Empty, 
                                                              GlobalDefines.MessageType.OK,
                                                              null, 
                                                              null);
                return;
            }

            GameObject obj_ResourceResarch = NGUITools.AddChild(UIRoot.list[ 0 ].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResourceResearch"));
            Panel_ResourceResearch uiResourceResearch = obj_ResourceResarch.GetComponent<Panel_ResourceResearch>();
            uiResourceResearch.SetStageIndex(_stageIndex);
        }
    }
    
    /// <summary>
    /// The confirmation popup opens while Status is not 1 or EnterTime is still ahead of the DB
    /// timestamp. Its first callback does nothing and its second sends the cancel request. In any
    /// other case the call goes to the finish path.
    /// </summary>
    public void OnBtnExpeditionCancel()
    {
        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            var exploration = SingleTon<DataManager>.Instance.GetExplorationInfo(_stageIndex);
            
            if (exploration.Status != 1 || exploration.EnterTime > SingleTon<DataManager>.Instance.GetDBTimestamp())
            {
                var goPopUp = (GameObject)NGUITools.AddChild(UIRoot.list[ 0 ].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ExplorationCancel"));
                var uiPanel = goPopUp.GetComponent<Panel_ExplorationCancel>();
                
                uiPanel.SetMessage(() => 
                {
                    return;
                },() => 
                {
                    MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true, false, false);
                    LO_ClientNetwork.C2WPacket.Send_C2W_EXPLORATION_CANCEL(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _stageIndex);
                });
            }
            else if (exploration.Status == 1)
            {
                OnBtnExpeditionFinish();
            }
        }
    }

    /// <summary>
    /// Does nothing until EndTime has reached the DB timestamp. It does not send the reward request
    /// itself: it sets _bSendPacket and asks for in-progress info, and
    /// HandlePakcetExplorationIngInfo sends the reward request.
    /// </summary>
    public void OnBtnExpeditionFinish()
    {
        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            if (_explorationInfo != null)
            {
                if (_explorationInfo.EndTime <= SingleTon<DataManager>.Instance.GetDBTimestamp())
                {
                    _bSendPacket = true;
                    LO_ClientNetwork.C2WPacket.Send_C2W_EXPLORATION_INGINFO(
                        SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
                    
                }
            }
        }
    }


    /// <summary>
    /// The wait message is hidden for every response, but only a response whose stage key matches
    /// this panel resets the view.
    /// </summary>
    void HandlePakcetExplorationCancel(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_EXPLORATION_CANCEL;
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        if (pack.result.ErrorCode == 0)
        {
            if (pack.result.StageKeyString == _stageIndex)
            {
                StopAllCoroutines();
                // With the countdown stopped, the label returns to the stage's full duration.
                _lblExplorationTime.text = Common.ConvertSecToTimeString(_mapStage.GetTimeNeeds);
                _goExploring.SetActive(false);
                _goGoExploration.SetActive(true);
                _goComplete.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the same way as a cancel, so the stage can be explored again.
    /// </summary>
    void HandlePakcetExplorationReward(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_EXPLORATION_REWARD;
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        if (pack.result.ErrorCode == 0)
        {
            if (pack.result.StageKeyString == _stageIndex)
            {
                StopAllCoroutines();
                _lblExplorationTime.text = Common.ConvertSecToTimeString(_mapStage.GetTimeNeeds);
                _goExploring.SetActive(false);
                _goGoExploration.SetActive(true);
                _goComplete.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies the entry info from the response and restarts the countdown, for this stage's
    /// responses only.
    /// </summary>
    void HandlePakcetExplorationEnter(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_EXPLORATION_ENTER;
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        if (pack.result.ErrorCode == 0)
        {
            LO_ClientNetwork.ExplorationInfo info = pack.result.EnterInfo;

            if (info.StageKeyString == _stageIndex)
            {
                SetExplorationInfo(info);

                StopAllCoroutines();
                StartCoroutine(coExplorationTime(info));
            }
        }
    }

    /// <summary>
    /// Checks once per second. With EndTime 1000 and a timestamp of 940 the label shows 60 seconds.
    /// At exactly 1000 it shows 0 and waits one more second. At 1001 it shows 0, switches to the
    /// complete view and ends the coroutine.
    /// </summary>
    IEnumerator coExplorationTime(LO_ClientNetwork.ExplorationInfo exploration)
    {
        while (true)
        {
            if (exploration.EndTime >= SingleTon<DataManager>.Instance.GetDBTimestamp())
            {
                _lblExplorationTime.text = Common.ConvertSecToTimeString(exploration.EndTime - SingleTon<DataManager>.Instance.GetDBTimestamp());
            }
            else
            {
                _lblExplorationTime.text = Common.ConvertSecToTimeString(0);
                _goComplete.SetActive(true);
                _goExploring.SetActive(false);
                yield break;
            }

            yield return new WaitForSeconds(1);
        }
    }
}
