/*
 * Runs the lodging screen, which covers story banners, gifts to characters, stage start and camera
 * zoom. Start shows either the current story's title banner or, when there is none, the next
 * queued story-complete banner, then hooks the network and event-bus handlers and sets the
 * new-gift red dot. Each dismissed banner scales out, and HideStoryTitle then chains to the
 * stage-open banner or to the next completed story, so banners appear one after another. Gifting
 * moves through four steps: the picker stores ItemInfoGift, a CharacterGiftSelect event fixes the
 * target, OnBtnSendGiftOk sends the request, and HandlePakcetGift shows the result. Starting a
 * stage right away asks for a battle server, and HandlePakcetLoginSuccess later sends the
 * stage-enter packet built from _tablePcStory.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using LO_ClientNetwork;
using System;
using UnityEngine;

/// <summary>
/// As an EventSystem listener it gets, in OnEvent, the four gift message types registered in Start.
/// </summary>
public class Panel_Lodgin : Panel_Base, EventSystem.Listener
{
    [SerializeField]
    private GameObject[] _goStoryTitle;
    [SerializeField]
    private UILabel[] _lblStoryTitle;
    [SerializeField]
    private UILabel _lblStoryTitleSub;
    [SerializeField]
    private UIButton _btnStoryTilte;

    [SerializeField]
    private UILabel _lblStage;

    [SerializeField]
    private GameObject _goStage;

    [SerializeField]
    private GameObject _goGift;

    [SerializeField]
    private GameObject _goGiftSelect;

    [SerializeField]
    private UILabel _lblGiftdesc;

    [SerializeField]
    private UILabel _lblSendGift;

    [SerializeField]
    private UILabel _lblSendAmount;

    [SerializeField]
    private UISprite _sprSendIcon;

    [SerializeField]
    private UILabel _lblSendGiftResult;

    [SerializeField]
    private GameObject _goSendGiftResult;

    [SerializeField]
    private GameObject _goSendGiftAmountWrapper;

    [SerializeField]
    private GameObject _goGiftNotice;

    /// <summary>
    /// Count chosen in the send dialog; it is reset to 1 on each character selection and cycled
    /// within 1..StackCount by the arrow buttons.
    /// </summary>
    private int _sendGiftAmount;

    /// <summary>
    /// Story whose stage-open banner was shown; it is kept here because AddStageCheck clears
    /// GameManager.CurrentPCStory, and HandlePakcetLoginSuccess later reads its DgStageOpen.
    /// </summary>
    private Table_PCStory _tablePcStory;
    /// <summary>
    /// Completed story taken off GameManager's queue by CompleteCheck; OnBtnComplete uses it and
    /// then sets it back to null.
    /// </summary>
    private Table_PCStory _StoryComplete;

    private ProCamera2DPanAndZoom _panAndZoom;

    /// <summary>
    /// Target character of the pending gift, set on CharacterGiftSelect and read by the send
    /// request and the result text.
    /// </summary>
    ClientPcInfo _sendGiftPc;

    LodgingCharacter _sendGiftChr;

    /// <summary>
    /// Item picked in the gift panel, or null when no gift is in progress; the amount buttons and
    /// OnBtnSendGiftOk dereference it.
    /// </summary>
    private LO_ClientNetwork.ItemInfo ItemInfoGift
    {
        get;
        set;
    }

    /// <summary>
    /// Table row for ItemInfoGift, giving the name, icon and subtype shown in the gift dialogs.
    /// </summary>
    private Table_ItemConsumable TableItemGift
    {
        get;
        set;
    }

    void Start()
    {
        _goSendGiftResult.SetActive(false);
        _goGift.SetActive(false);
        _goGiftSelect.SetActive(false);

        // Both title banners are hidden first so that only the one chosen below is visible.
        _goStoryTitle[0].gameObject.SetActive(false);
        _goStoryTitle[1].gameObject.SetActive(false);

        if (SingleTon<GameManager>.Instance.CurrentPCStory != null)
        {
            _goStoryTitle[0].gameObject.SetActive(true);

            // Scaling up from zero with easeOutBack gives a pop-in, and ignoring time scale keeps
            // it running while game time is paused.
            _goStoryTitle[0].transform.localScale = Vector3.zero;
            LeanTween.scale(_goStoryTitle[0].gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);

            _lblStoryTitle[0].text = Localization.Format("306", SingleTon<GameManager>.Instance.CurrentPCStory.StoryFileCategoryNo, SingleTon<GameManager>.Instance.CurrentPCStory.StoryFileName);
        }
        else
        {
            CompleteCheck();
        }

        // Cached so that CamZoom can read the initial size and the zoom limits.
        _panAndZoom = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.GetComponent<ProCamera2DPanAndZoom>();

        // Routes network responses to the gift and login-success handlers; OnDestroy removes them
        // again.
        EventManager.StartListening(this, 86u, HandlePakcetGift);
        EventManager.BattleStartListening(this, 3u, HandlePakcetLoginSuccess);

        EventSystem.Handler.RegListner(this, EventSystem.eType.CharacterGiftSelect);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CharacterGiftExp);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CharacterGiftSkillExp);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CharacterGiftFavor);

        // The red dot is indexed by REDDOT_NEW_GIFT; the notice object may be unassigned, hence
        // the null checks.
        if (SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_GIFT])
        {
            if (_goGiftNotice != null)
                _goGiftNotice.SetActive(true);
        }
        else
        {
            if (_goGiftNotice != null)
                _goGiftNotice.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    /// <summary>
    /// Returns true only when the current story names a stage in DgStageOpen; it then shows the
    /// stage banner, moves the story into _tablePcStory and clears CurrentPCStory so the banner is
    /// not raised again.
    /// </summary>
    private bool AddStageCheck()
    {
        if (SingleTon<GameManager>.Instance.CurrentPCStory != null && !string.IsNullOrEmpty(SingleTon<GameManager>.Instance.CurrentPCStory.DgStageOpen))
        {
            _goStage.SetActive(true);

            _goStage.transform.localScale = Vector3.zero;
            LeanTween.scale(_goStage, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);
            _lblStage.text = Localization.Format("307", SingleTon<GameManager>.Instance.CurrentPCStory.StoryFileCategoryNo, SingleTon<GameManager>.Instance.CurrentPCStory.StoryFileName);
            _tablePcStory = SingleTon<GameManager>.Instance.CurrentPCStory;
            SingleTon<GameManager>.Instance.CurrentPCStory = null;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Only hides the stage banner; _tablePcStory keeps its story.
    /// </summary>
    public void OnBtnLateStartStage()
    {
        _goStage.SetActive(false);
    }

    /// <summary>
    /// Builds the enter-stage request from _tablePcStory.DgStageOpen, with chapter "Chapter_01N",
    /// difficulty 1 and the player's own squad, so AddStageCheck must have set _tablePcStory
    /// beforehand.
    /// </summary>
    private void HandlePakcetLoginSuccess(IPacketHandler obj)
    {
        ShowWaitMessage();

        C2S_ENTER_STAGE sendPacket = new C2S_ENTER_STAGE();

        SingleTon<GameManager>.Instance.MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_tablePcStory.DgStageOpen);
        Table_MapChapter mapChapter = SingleTon<DataManager>.Instance.GetTableMapChapter("Chapter_01N");
        SingleTon<GameManager>.Instance.MapChapter = mapChapter;

        sendPacket.StageKeyString = SingleTon<GameManager>.Instance.MapStage.Key;
        sendPacket.Difficulty = 1;
        SquadInfo squad = SingleTon<DataManager>.Instance.GetMySquadInfo();
        sendPacket.SelectedSquadNoList.Add((Int32)squad.SquadIndex);

        // The selected squad list is stored in GameManager as the battle squad indices.
        SingleTon<GameManager>.Instance.BattleSquadIndex = sendPacket.SelectedSquadNoList;

        SingleTon<Network>.Instance.SendBattle(C2S.C2S_ENTER_STAGE, sendPacket);
    }

    /// <summary>
    /// Requests a battle server for this account; the stage-enter request is sent separately by
    /// HandlePakcetLoginSuccess.
    /// </summary>
    public void OnBtnRightNowStartStage()
    {
        LO_ClientNetwork.C2WPacket.Send_C2W_GET_BATTLE_SERVER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.BattleServer); 
    }

    /// <summary>
    /// If the completed story has an end dialog, it becomes the current story and cutscene and the
    /// scene switches to the novel; the field is cleared in either case and the banner closes.
    /// </summary>
    public void OnBtnComplete()
    {
        if (_StoryComplete != null)
        {
            if (!string.IsNullOrEmpty(_StoryComplete.EndStoryDialog))
            {
                SingleTon<GameManager>.Instance.CurrentPCStory = _StoryComplete;
                SingleTon<GameManager>.Instance.CutsceneIndex = _StoryComplete.EndStoryDialog;
                EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", true, false));
            }
            _StoryComplete = null;
        }

        OnBtnPopUpStory();
    }

    private void CompleteCheck()
    {
        // StoryComplete is a queue, and each call dequeues one entry, so several completions
        // appear one at a time through HideStoryTitle.
        if (SingleTon<GameManager>.Instance.StoryComplete.Count > 0)
        {
            _StoryComplete = SingleTon<GameManager>.Instance.StoryComplete.Dequeue();

            _goStoryTitle[2].gameObject.SetActive(true);

            _goStoryTitle[2].transform.localScale = Vector3.zero;
            LeanTween.scale(_goStoryTitle[2].gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true);

            _lblStoryTitle[2].text = Localization.Format("314", _StoryComplete.StoryFileCategoryNo, _StoryComplete.StoryFileName);
        }
    }

    public void OnBtnPopUpStory()
    {
        // The button stays disabled while the banner scales out, which blocks repeated taps.
        _btnStoryTilte.isEnabled = false;

        GameObject temp = Array.Find<GameObject>(_goStoryTitle, g => g.activeSelf == true);

        if (temp != null)
        {
            LeanTween.scale(temp, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(HideStoryTitle).setIgnoreTimeScale(true);
        }
    }

    public void OnBtnZoomOut()
    {
        CamZoom(0.1f);
    }

    public void OnBtnZoomIn()
    {
        CamZoom(-0.1f);
    }

    /// <summary>
    /// Clamps the zoom against the pan-and-zoom limits: size = half the screen height + amount, min
    /// = InitialCamSize / MaxZoomInAmount, max = MaxZoomOutAmount * InitialCamSize. With initial 5
    /// and max zoom-in 2, min is 2.5; at 2.55 an amount of -0.1 gives 2.45, which is corrected to
    /// -0.05 so the size lands on 2.5. A positive amount zooms out.
    /// </summary>
    float CamZoom(float _zoomAmount)
    {
        float newCameraSize = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.ScreenSizeInWorldCoordinates.y / 2 + _zoomAmount;
        float minCameraSize = _panAndZoom.InitialCamSize / _panAndZoom.MaxZoomInAmount;
        float maxCameraSize = _panAndZoom.MaxZoomOutAmount * _panAndZoom.InitialCamSize;

        if (newCameraSize < minCameraSize)
            _zoomAmount -= newCameraSize - minCameraSize;
        else if (newCameraSize > maxCameraSize)
            _zoomAmount -= newCameraSize - maxCameraSize;

        Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.Zoom(_zoomAmount, 0, EaseType.EaseInOut);

        return _zoomAmount;
    }

    /// <summary>
    /// Completion callback of the scale-out; after hiding every banner it shows a pending stage
    /// banner, and only if there is none the next completed story.
    /// </summary>
    protected virtual void HideStoryTitle()
    {
        Array.ForEach(_goStoryTitle, g => g.SetActive(false));

        if (!AddStageCheck())
        {
            CompleteCheck();
        }
    }

    public void OnBtnGift()
    {
        // When the player owns no gift items, only message "837" is shown.
        if (SingleTon<DataManager>.Instance.GetItemConsumableGift().Count == 0)
        {
            ShowMessage(Localization.Get("837"));
            return;
        }

        // Clears any earlier selection before a new picker opens.
        OnBtnGiftCancel();

        Panel_CharacterGift panel = NGUITools.AddChild(base.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterGift")).GetComponent<Panel_CharacterGift>();

        // The picker's callback stores the chosen item and its table row and broadcasts it as a
        // CharacterGift message.
        panel.SetSelectCallback(t =>
        {
            _goGift.SetActive(true);
            ItemInfoGift = t;

            TableItemGift = SingleTon<DataManager>.Instance.GetTableItemConsumable(t.ItemKeyString);
            _lblGiftdesc.text = Localization.Format("534", TableItemGift.ItemName);

            EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGift(t));
        });
    }

    public void OnBtnGiftCancel()
    {
        _goGift.SetActive(false);
        ItemInfoGift = null;
        // A null CharacterGift broadcast tells listeners that no gift is selected.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGift(null));
    }

    /// <summary>
    /// Wraps downward: with a stack of 5, pressing at 1 goes to 0 and then becomes 5.
    /// </summary>
    public void OnBtnLeftGiftAmoutDown()
    {
        _sendGiftAmount--;

        if (_sendGiftAmount <= 0)
        {
            _sendGiftAmount = ItemInfoGift.StackCount;
        }

        _lblSendAmount.text = _sendGiftAmount.ToString();
    }

    /// <summary>
    /// Wraps upward: with a stack of 5, pressing at 5 gives 6, which becomes 1.
    /// </summary>
    public void OnBtnRightGiftAmountUp()
    {
        _sendGiftAmount++;

        if (_sendGiftAmount > ItemInfoGift.StackCount)
        {
            _sendGiftAmount = 1;
        }

        _lblSendAmount.text = _sendGiftAmount.ToString();
    }

    public override void NoFunc()
    {
        base.NoFunc();

        OnBtnGiftCancel();
    }

    /// <summary>
    /// Sends the item key, amount and target PCId; the wait message stays until HandlePakcetGift
    /// hides it.
    /// </summary>
    public void OnBtnSendGiftOk()
    {
        ShowWaitMessage();

        C2WPacket.Send_C2W_GIFT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, ItemInfoGift.ItemKeyString, (uint)_sendGiftAmount, _sendGiftPc.PCId);
    }

    /// <summary>
    /// Returns from the confirm dialog to the item-selected state and broadcasts the item again.
    /// </summary>
    public void OnBtnSendGiftCancel()
    {
        _goGiftSelect.SetActive(false);
        _goGift.SetActive(true);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGift(ItemInfoGift));
    }

    public void OnBtnShop()
    {
        Common.ShowShop(SHOP_CATEGORY.BUNDLE);
    }

    public void OnGiftResultHide()
    {
        _goSendGiftResult.SetActive(false);
    }

    private void HandlePakcetGift(WebResponseState obj)
    {
        W2C_GIFT packet = obj as W2C_GIFT;

        // The wait message is hidden whatever the result, while the dialogs change only when
        // ErrorCode is 0.
        ShowWaitMessage(false, false);

        if (packet.result.ErrorCode == 0)
        {
            _goGiftSelect.SetActive(false);
            _goGift.SetActive(false);

            _goSendGiftResult.SetActive(true);
            _lblSendGiftResult.text = Localization.Format("537", Common.GetPCName(_sendGiftPc), TableItemGift.ItemName);

            ItemInfoGift = null;
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CharacterGift(null));
        }
    }


    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.CharacterGiftSelect:
                var resCharacterSelect = msg as EventSystem.Msg.CharacterGiftSelect;
                if (resCharacterSelect != null)
                {
                    // Every new target starts the amount at 1.
                    _sendGiftAmount = 1;
                    _goGift.SetActive(false);
                    _goGiftSelect.SetActive(true);
                    _lblSendGift.text = Localization.Format("536", Common.GetPCName(resCharacterSelect.ClientPc), TableItemGift.ItemName);
                    _sendGiftPc = resCharacterSelect.ClientPc;
                    _sendGiftChr = resCharacterSelect.LodgingCharacter;


                    _lblSendAmount.text = _sendGiftAmount.ToString();
                    _sprSendIcon.spriteName = TableItemGift.ImgName;

                    // Emoticon gifts hide the amount controls, so their amount stays 1.
                    if (TableItemGift.ItemSubType == (byte)ITEM_SUB_TYPE.EMOTICON)
                    {
                        _goSendGiftAmountWrapper.SetActive(false);
                    }
                    else
                    {
                        _goSendGiftAmountWrapper.SetActive(true);
                    }
                }
                break;

            case EventSystem.eType.CharacterGiftFavor:
                var resGiftFavor = msg as EventSystem.Msg.CharacterGiftFavor;
                ShowMessage(Localization.Format("785", resGiftFavor.PcInfo.PCTable.Name) + "\n" + Localization.Format("738", resGiftFavor.PcInfo.ViewFavorPoint));
                break;

            case EventSystem.eType.CharacterGiftExp:
                var gifexp = msg as EventSystem.Msg.CharacterGiftExp;
                    ShowMessage(Localization.Format("786", gifexp.PcInfo.PCTable.Name, gifexp.ChangeExp));
                break;

            case EventSystem.eType.CharacterGiftSkillExp:
                var giftskillexp = msg as EventSystem.Msg.CharacterGiftSkillExp;
                ShowMessage(Localization.Format("838", giftskillexp.PcInfo.PCTable.Name, giftskillexp.ChangeExp));
                break;

        }
    }

    /// <summary>
    /// While ProCamera2D is disabled, Back broadcasts LodginZoomOut instead of closing the panel.
    /// </summary>
    public override void OnBack()
    {
        if (!Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.enabled)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.LodginZoomOut());
        }
        else
        {
            base.OnBack();
        }
    }

}
