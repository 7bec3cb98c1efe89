/*
 * Drives one research node in the research lab: its icon, name, lock flag and whether the research
 * is finished or in progress. SetCallBack does the initial fill from DataManager and stores the
 * click callback. While the node is enabled, it listens for begin, cancel, update and use-item
 * responses and switches its in-progress and complete markers when a response matches this node's
 * research key or UID. _researchingUID ties a later cancel back to the research this node started
 * or found in progress.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIResearchLabArticle : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprResearchIcon;
    [SerializeField]
    private UILabel _lblResearchName;
    [SerializeField]
    private GameObject _goSelect;
    [SerializeField]
    private GameObject _goLock;
    [SerializeField]
    private UIExtendButton _btnArticle;
    [SerializeField]
    private GameObject _goResearchComplete;
    [SerializeField]
    private GameObject _goResearchIng;
    [SerializeField]
    private GameObject _goRobotBg;
    [SerializeField]
    private GameObject _goFaBg;

    /// <summary>
    /// The table row, set by SetCallBack; the response handlers compare its Key with incoming
    /// research keys.
    /// </summary>
    public Table_Research TableResearch { get; set; }
    public ResearchInfo ResearchInfo { get; set; }
    /// <summary>
    /// The in-progress entry found at setup; the update handler acts only when this was non-null.
    /// </summary>
    public ResearchInfo ResearchInfoing { get; set; }

    private bool _isLock;

    private Action<UIResearchLabArticle> callback;

    /// <summary>
    /// Listeners are bound to enable and disable, so responses that arrive while the node is hidden
    /// do not update it.
    /// </summary>
    void OnEnable()
    {
        EventManager.StartListening(this, (uint)GlobalEVENT.RESPONSE_RESEARCH_BEGIN, HandlePakcetResearchBegin);
        EventManager.StartListening(this, (uint)GlobalEVENT.RESPONSE_RESEARCH_CANCEL, HandlePakcetResearchCancel);
        EventManager.StartListening(this, (uint)GlobalEVENT.RESPONSE_RESEARCH_UPDATE, HandlePakcetResearchUpdate);
        EventManager.StartListening(this, (uint)GlobalEVENT.RESPONSE_RESEARCH_USEITEM, HandlePakcetResearchUseItem);
    }

    void OnDisable()
    {
        EventManager.StopListening(this);
    }

    /// <summary>
    /// Must run before the node is clicked or before a response arrives, because the handlers read
    /// TableResearch. If the node has an extended button, the icon goes on that button's normal
    /// sprite; otherwise it goes on the plain sprite.
    /// </summary>
    public void SetCallBack(Table_Research tableResearch, Action<UIResearchLabArticle> callback)
    {
        TableResearch = tableResearch;
        this.callback = callback;

        if (_btnArticle != null)
            _btnArticle.normalSprite = tableResearch.Research_Icon;
        else
            _sprResearchIcon.spriteName = tableResearch.Research_Icon;

        _lblResearchName.text = tableResearch.Research_Name;

        if (SingleTon<DataManager>.Instance.IsResearchUnLock(TableResearch.Unlock_Condition))
            _isLock = false;
        else
            _isLock = true;

        // A non-null entry means the research is finished; otherwise the node is greyed and
        // checked for a research in progress.
        ResearchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(TableResearch.Key);

        if (ResearchInfo != null)
        {
            if (_btnArticle != null)
                _btnArticle.SetGray(false);

            _goResearchComplete.SetActive(true);
        }
        else
        {
            if (_btnArticle != null)
                _btnArticle.SetGray(true);

            ResearchInfoing = SingleTon<DataManager>.Instance.IsResearchIng(tableResearch.Key);
            if (ResearchInfoing != null)
            {
                _goResearchIng.SetActive(true);
                // Remembered so that a cancel response carrying this UID clears the in-progress
                // marker.
                _researchingUID = ResearchInfoing.UID;
            }
        }

        // Research_Category 1 shows the robot background; every other category hides it.
        if (TableResearch.Research_Category == 1)
            _goRobotBg.SetActive(true);
        else
            _goRobotBg.SetActive(false);
    }

    public bool IsUnLock()
    {
        return !_isLock;
    }

    public void SetSelect(bool bSelect)
    {
        _goSelect.SetActive(bSelect);
    }

    public void OnBtnClick()
    {
        if (callback != null)
            callback(this);
    }

    public UIWidget GetBg()
    {
        return _sprResearchIcon;
    }

    /// <summary>
    /// Starts at 0 until a begin response or an in-progress entry supplies a UID.
    /// </summary>
    private ulong _researchingUID;
    private void HandlePakcetResearchBegin(WebResponseState obj)
    {
        W2C_RESEARCH_BEGIN packetW2C = obj as W2C_RESEARCH_BEGIN;
        // Failed responses (a non-zero ErrorCode) are ignored, as in every handler below.
        if (packetW2C.result.ErrorCode != 0) return;
        ResearchInfo info = packetW2C.result.NewInfo;
        if (info.ResearchKeyString.Equals(TableResearch.Key))
        {
            _goResearchIng.SetActive(true);
            _researchingUID = info.UID;
        }
    }

    /// <summary>
    /// A successful use-item response for this key marks the research complete at once.
    /// </summary>
    private void HandlePakcetResearchUseItem(WebResponseState obj)
    {
        W2C_RESEARCH_USEITEM packetW2C = obj as W2C_RESEARCH_USEITEM;
        if (packetW2C.result.ErrorCode != 0) return;
        ResearchInfo info = packetW2C.result.SuccessInfo;
        if (info.ResearchKeyString.Equals(TableResearch.Key))
        {
            _goResearchIng.SetActive(false);
            _goResearchComplete.SetActive(true);

            if (_btnArticle != null)
                _btnArticle.SetGray(false);
        }
    }

    /// <summary>
    /// ResearchInfoing is set only in SetCallBack, so this handler reacts only to research that was
    /// already in progress when the node was set up. An entry with the same UID and Status 1 is
    /// what flips the node to complete.
    /// </summary>
    private void HandlePakcetResearchUpdate(WebResponseState obj)
    {
        W2C_RESEARCH_UPDATE packetW2C = obj as W2C_RESEARCH_UPDATE;
        if (packetW2C.result.ErrorCode != 0) return;
        List<ResearchInfo> list = packetW2C.result.UpdateResearchList;

        if (ResearchInfoing != null && packetW2C.result.UpdateResearchList != null && packetW2C.result.UpdateResearchList.Count > 0)
        {
            if (packetW2C.result.UpdateResearchList.Find((ResearchInfo u) => u.UID == ResearchInfoing.UID && u.Status == 1) != null)
            {
                _goResearchIng.SetActive(false);
                _goResearchComplete.SetActive(true);

                if (_btnArticle != null)
                    _btnArticle.SetGray(false);
            }
        }
    }

    /// <summary>
    /// Matches by UID rather than key, using the value stored at begin or at setup.
    /// </summary>
    private void HandlePakcetResearchCancel(WebResponseState obj)
    {
        W2C_RESEARCH_CANCEL packetW2C = obj as W2C_RESEARCH_CANCEL;
        if (packetW2C.result.ErrorCode != 0) return;
        if (_researchingUID == packetW2C.result.UID)
            _goResearchIng.SetActive(false);
    }
}
