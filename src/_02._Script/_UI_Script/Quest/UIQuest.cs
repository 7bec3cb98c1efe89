/*
 * Quest row in a reusable scroll view. UpdateData first stops any reward animation left from the
 * cell's previous quest. It then fills number, title, description and progress, rebuilds the
 * reward icons from the quest's reward table, picks the status panel and stores the complete
 * callback. RewardMove compares the last reward icon with the right edge of the reward panel. If
 * the icon overflows, a chain of Invoke calls resets the strip and starts a ping-pong tween that
 * slides it left by the overflow. lastx and max carry the measurement from RewardMove to that
 * tween.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIQuest : UIReuseScrollViewCell
{
    [SerializeField]
    private UISprite _sprQuestMark;
    [SerializeField]
    private UILabel _lblQuestNo;
    [SerializeField]
    private UILabel _lblQuestTitle;
    [SerializeField]
    private UILabel _lblQuestContents;
    [SerializeField]
    private UITable _tbReward;
    [SerializeField]
    private UIProgressBar _barIng;
    [SerializeField]
    private UILabel _lblIng;
    [SerializeField]
    private GameObject _goLock;
    [SerializeField]
    private UILabel _lblLockContents;
    [SerializeField]
    private GameObject _goQuestProgress;
    [SerializeField]
    private GameObject _goQuestComplete;
    [SerializeField]
    private GameObject _goQuestCompleteReward;
    /// <summary>
    /// Clipping panel around the reward strip; its right edge decides whether the strip must
    /// scroll.
    /// </summary>
    [SerializeField]
    private UIPanel _rewardPanel;
    [SerializeField]
    private GameObject _goLblReward;
    private System.Action callbackGet;
    private Transform mTrans;
    /// <summary>
    /// Last tween started by InvokeMoveReward, kept so UpdateData can stop it.
    /// </summary>
    private TweenPosition tween;
    /// <summary>
    /// Reward icons in the order they were added; RewardMove measures the last one.
    /// </summary>
    private List<UIQuestReward> _listQuestReward = new List<UIQuestReward>();
    /// <summary>
    /// lastx is the last icon's right edge and max the panel's right edge, both in this cell's
    /// local space.
    /// </summary>
    private float lastx;
    private float max;
    private void Awake()
    {
        mTrans = transform;
    }

    private void Start()
    {
        // Keeps the reward panel one depth above the panel that contains this cell.
        UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (parentPanel != null && _rewardPanel != null)
        {                      
            _rewardPanel.depth = parentPanel.depth + 1;
        }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellQuest data = CellData as ItemCellQuest;
        if (data != null)
        {
            // Hidden first because only the PAYMENT status turns it back on.
            _goQuestCompleteReward.SetActive(false);
            // Cancels the Invoke chain, LeanTween and TweenPosition left from the previous quest.
            // Without this, a reused cell would keep sliding the new rewards on the old schedule.
            CancelInvoke();
            LeanTween.cancel(_tbReward.gameObject);
            if (tween != null)
            {
                tween.enabled = false;
            }

            // Puts the strip back at its origin so the new rewards are laid out and measured
            // unscrolled.
            _tbReward.transform.localPosition = Vector3.zero;
            _listQuestReward.Clear();
            ClientQuestInfo questInfo = data.QuestInfo;
            Table_Quest tQuest = data.tQuest;
            _lblQuestNo.text = "No." + tQuest.QuestSortIndex.ToString();
            _lblQuestTitle.text = tQuest.QuestTitle;
            _lblQuestContents.text = tQuest.QuestDesc;

            // The float cast avoids integer division: 3 of 10 gives 0.3, where integer division
            // would give 0.
            _barIng.Set((float)questInfo.IngCount / tQuest.QuestCompleteValue, true);
            _lblIng.text = new StringBuilder().Append(questInfo.IngCount).Append(" / ").Append(tQuest.QuestCompleteValue).ToString();

            // reward 
            NGUITools.DestroyChildren(_tbReward.transform);
            // Icons are added in a fixed order: cash, metal, nutrient, power and account
            // experience, each only when its maximum is positive, then the listed items.
            Table_Reward tReward = DataManager.Instance.GetTableReward(tQuest.QuestReward);
            if (tReward != null)
            {
                if (tReward.CashMax > 0)
                {
                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                    questReward.SetQuestRewardInfo(CURRENCY_TYPE.CASH, tReward.CashMax);
                    _listQuestReward.Add(questReward);
                }
                if (tReward.MetalMax > 0)
                {
                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                    questReward.SetQuestRewardInfo(CURRENCY_TYPE.METAL, tReward.MetalMax);
                    _listQuestReward.Add(questReward);
                }
                if (tReward.NutrientMax > 0)
                {
                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                    questReward.SetQuestRewardInfo(CURRENCY_TYPE.NUTRIENT, tReward.NutrientMax);
                    _listQuestReward.Add(questReward);
                }
                if (tReward.PowerMax > 0)
                {
                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                    questReward.SetQuestRewardInfo(CURRENCY_TYPE.POWER, tReward.PowerMax);
                    _listQuestReward.Add(questReward);
                }
                if (tReward.AccountExpMax > 0)
                {
                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                    questReward.SetQuestRewardInfoExp(tReward.AccountExpMax);
                    _listQuestReward.Add(questReward);
                }

                // Each count is paired with the id at the same index, and counts without an id are
                // skipped. For example, three counts and two ids show at most two items.
                if (tReward.ItemCount.Count > 0)
                {
                    for (int i = 0; i < tReward.ItemCount.Count; i++)
                    {
                        if (tReward.ItemIndexString.Count > i)
                        {
                            // An id is tried as a consumable first and as equipment only if that
                            // fails. An id found in neither table adds no icon.
                            Table_ItemConsumable tConsumable = DataManager.Instance.GetTableItemConsumable(tReward.ItemIndexString[i]);
                            if (tConsumable != null)
                            {
                                UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                                questReward.SetQuestRewardInfo(tConsumable, tReward.ItemCount[i]);
                                _listQuestReward.Add(questReward);
                            }
                            else
                            {
                                Table_ItemEquip tEquip = DataManager.Instance.GetTableItemEquip(tReward.ItemIndexString[i]);
                                if (tEquip != null)
                                {
                                    UIQuestReward questReward = NGUITools.AddChild(_tbReward.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIQuestReward")).GetComponent<UIQuestReward>();
                                    questReward.SetQuestRewardInfo(tEquip, tReward.ItemCount[i]);
                                    _listQuestReward.Add(questReward);
                                }
                            }
                        }
                    }
                }
                // The reward caption depends only on the reward row existing, not on whether any
                // icon was added.
                _goLblReward.SetActive(true);
            }
            else
            {
                _goLblReward.SetActive(false);
            }
            // The layout is updated here, before RewardMove reads the last icon's bounds.
            _tbReward.repositionNow = true;
            _tbReward.Reposition2();

            // state
            if (questInfo.Status == (int)QUEST_STATUS.COMPLETE)
            {
                _goQuestProgress.SetActive(false);
                _goQuestComplete.SetActive(true);
            }
            else if (questInfo.Status == (int)QUEST_STATUS.PROGRESS)
            {
                _goQuestComplete.SetActive(false);
                _goQuestProgress.SetActive(true);
            }
            else if (questInfo.Status == (int)QUEST_STATUS.PAYMENT)
            {
                _goQuestComplete.SetActive(false);
                _goQuestProgress.SetActive(false);
                _goQuestCompleteReward.SetActive(true);
            }
            callbackGet = data.callbackfunc;

            RewardMove();
        }
    }

    private void RewardMove()
    {
        if (_rewardPanel != null && _listQuestReward.Count > 0)
        {
            // Corner 2 of NGUI's world corners is the top-right one, so after all four are
            // converted into this cell's space its x is the panel's right edge.
            Vector3[] panelWorldCorners = _rewardPanel.worldCorners;
            for (int i = 0; i < 4; i++)
            {
                Vector3 v = panelWorldCorners[i];

                // Convert the world coordinates to widget-local coordinates
                v = mTrans.InverseTransformPoint(v);
                panelWorldCorners[i] = v;
            }
            UIQuestReward reward = _listQuestReward.Last();
            float maxx = panelWorldCorners[2].x;
            var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, reward.Trans);
            // Example: a last-icon right edge of 420 against a panel edge of 300 is 120 units of
            // overflow, so scrolling starts. At 300 or less nothing moves.
            if (widgetBounds.max.x > maxx)
            {
                MoveReward();
            }
            lastx = widgetBounds.max.x;
            max = maxx;
        }
    }

    private void MoveReward()
    {
        // Invoke calls these methods by name, so renaming them breaks the chain. The chain waits 2
        // s, resets the strip, waits another 2 s, then starts the tween.
        Invoke("InvokeMoveRewardWait", 2.0f);
    }

    private void InvokeMoveRewardWait()
    {
        _tbReward.transform.localPosition = Vector3.zero;
        Invoke("InvokeMoveReward", 2.0f);
    }

    private void InvokeMoveReward()
    {
        Vector3 pos = _tbReward.transform.localPosition;
        // Moves the strip left by the overflow, e.g. -(420 - 300) = -120, so the last icon's right
        // edge lines up with the panel edge.
        pos.x = -(lastx - max);
        tween = TweenPosition.Begin(_tbReward.gameObject, 5.0f, pos);
        // Swings between start and target every 5 s after an initial 2 s delay, until UpdateData
        // disables it.
        tween.style = UITweener.Style.PingPong;
        tween.delay = 2.0f;
    }

    public void OnBtnComplete()
    {
        if (callbackGet != null)
        {
            callbackGet();
        }
    }

    private void Update()
    {
        
    }
}
