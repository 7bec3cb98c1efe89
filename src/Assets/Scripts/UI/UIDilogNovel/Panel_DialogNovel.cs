/*
 * Drives a visual-novel dialog panel from event-system messages. Talk lines set the speaker label,
 * restart the typewriter and append a colored entry to a scrollable history, while finish messages
 * turn the touch area back on and, in auto or fast mode, schedule the next advance. Choice
 * messages rebuild a button list whose callbacks move the conversation to a target node.
 * Background and static-image messages drive text and image fades that call back when done. A
 * nickname flow sends a change request and, on a successful response, resumes the conversation and
 * enables skipping.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Text;

public class Panel_DialogNovel : Panel_Base, EventSystem.Listener
{    
	[SerializeField] UITexture	_texBG;
    [SerializeField] TypewriterEffect _typewriter;
    [SerializeField] UILabel _lblTalk;
    [SerializeField] UILabel[] _lblSpeakerName;
    [SerializeField] GameObject[] _goSpeakerWrapper; 
    [SerializeField] GameObject _goBot;
    [SerializeField] UILabel _lblBGname;
    [SerializeField] UILabel _lblBGDesc;
    [SerializeField] UITable _wrapperTable;
	[SerializeField] UIWidget _widgetWrapper;
    [SerializeField] GameObject _goChoiceBg;
    [SerializeField] UIInput _inputNickName;
    [SerializeField] UITexture _texStatic;
    [SerializeField] GameObject _playTween;
    [SerializeField] GameObject _goTouch;

    [SerializeField] GameObject _goBtnSkip;
    [SerializeField] UIButton _btnSkip;
    /// <summary>
    /// Time scale used while fast-forwarding; OnBtnFast switches between it and 1, and
    /// NovelTalkFinish compares against it to decide whether to advance on its own.
    /// </summary>
    [SerializeField] float _skipTimeScale;

    [SerializeField] UITable _tableHistory;
    [SerializeField] UIScrollView _scrollViewHistory;
    [SerializeField] GameObject _goHistory;
    [SerializeField] GameObject _goBtnHistory;

    /// <summary>
    /// When true, each finished line schedules an advance half a second later, the same as fast
    /// mode.
    /// </summary>
    private bool _bAuto;
	/// <summary>
	/// Wrapper height captured in Start, so each choice list is sized from the original height
	/// instead of growing on top of the previous one.
	/// </summary>
	int _widgetWrapperheight;
    /// <summary>
    /// One-shot callback taken from talk messages and run by DialogPlayTweenFinish; a talk message
    /// without a callback leaves the earlier one in place.
    /// </summary>
    public System.Action callbackDialogEnd;
    private static MessageDialogCallBack bsp = null;

	/// <summary>
	/// Registers for the five novel event types and the nickname-change response, and OnDestroy
	/// removes both registrations.
	/// </summary>
	public override void Start ()
    {
		EventSystem.Handler.RegListner (this, EventSystem.eType.NovelTalk);
		EventSystem.Handler.RegListner (this, EventSystem.eType.NovelTalkFinish);
		EventSystem.Handler.RegListner (this, EventSystem.eType.NovelBgName);
		EventSystem.Handler.RegListner (this, EventSystem.eType.NovelChocie);
		EventSystem.Handler.RegListner (this, EventSystem.eType.NovelStaticFadeInOut);

        EventManager.StartListening(this, 4u, HandlePakcetChangeNickName);

        _texStatic.mainTexture = Scene_DialogNovel.GetClass().pcRenderTexture[(int)GlobalDefines.PAGE_TYPE.PAGE_TYPE_THIRD];
		_widgetWrapperheight = _widgetWrapper.height;
    }

    /// <summary>
    /// On error code 0 it hides the input, presses the conversation forward, marks the nickname as
    /// changed (which OnBtnSkip requires) and shows the skip button. Otherwise it maps the code to
    /// a localized text ID. Invalid_Nickname leaves the ID empty, so no message appears and the
    /// input stays open.
    /// </summary>
    void HandlePakcetChangeNickName(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_CHANGE_NICKNAME getpacket = obj as LO_ClientNetwork.W2C_CHANGE_NICKNAME;
        ShowWaitMessage(false, false);

        if (getpacket.result.ErrorCode == 0)
        {
            _inputNickName.gameObject.SetActive(false);
            MonoSingleton<ConversationManager>.Instance.Button_Pressed();
            SingleTon<DataManager>.Instance.GetUserInfo().IsChangeNickName = (int)GlobalDefines.ChangeNickName.Change;
            _goBtnSkip.SetActive(true);
            GameOption.SaveSetting();
        }
        else
        {
            string textID = string.Empty;

            switch (getpacket.result.ErrorCode)
            {
                case (int)GlobalDefines.ChangeNickName.EmoticonIncludeError:
                    textID = "757";
                    break;

                case (int)GlobalDefines.ChangeNickName.Invalid_Nickname:
                    break;

                case (int)GlobalDefines.ChangeNickName.Same_Nickname:
                    textID = "758";
                    break;

                default:
                    textID = "108";
                    break;
            }

            if (!string.IsNullOrEmpty(textID))
            {
                // Sequence playback is paused while the error message is up and resumed only from
                // its OK callback.
                KeyListener.GetClass().isPlaySequence = false;
                ShowMessage(Localization.Get(textID), GlobalDefines.MessageType.OK, () =>
                {
                    KeyListener.GetClass().isPlaySequence = true;
                });
            }
        }
    }

	/// <summary>
	/// An active touch area means the current line has already finished and its NovelTalkFinish
	/// check has passed, so turning auto on advances at once instead of waiting for the next line.
	/// </summary>
	public void OnBtnNovelAuto()
	{
		_bAuto = !_bAuto;
		if(_goTouch.activeSelf)
			OnBtnPressed();
	}

    /// <summary>
    /// The coroutine is started and stopped by name, since StopCoroutine with a string only stops
    /// coroutines started with that string; stopping first keeps at most one watcher running.
    /// </summary>
    public void OnBtnHistory()
    {
        _goHistory.SetActive(!_goHistory.activeSelf);
        StopCoroutine("CloseIfUnselected");
        if (_goHistory.activeSelf)
        {
            _tableHistory.repositionNow = true;
            // The handler scrolls to the newest entry once and then removes itself, so later
            // repositions from new lines leave the scroll position alone.
            _tableHistory.onReposition = () =>
            {
                _scrollViewHistory.ResetPositionBottom();
                _tableHistory.onReposition = null;
            };
            StartCoroutine("CloseIfUnselected");
        }
    }

    protected override void	OnDestroy()
    {
        EventSystem.Handler.RemoveListner (this);
        EventManager.StopListening(this);
		
		base.OnDestroy();
    }

    /// <summary>
    /// Clears the callback after running it, so a second tween finish does not invoke it again.
    /// </summary>
    public	void	DialogPlayTweenFinish()
    {
        if (callbackDialogEnd != null)
        {
            callbackDialogEnd();
            callbackDialogEnd = null;
        }        
    }

	public void			SetBg(string		texName)
	{
        _texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture(texName);
	}

	public UITexture	GetBG()
	{
		return _texBG;
	}
    
    /// <summary>
    /// Dispatches on message type; each case casts the message to its concrete class.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
	{
		switch (msg.Type)
		{
			  case EventSystem.eType.NovelTalk:
				{
                    // Every speaker plate is hidden first, and only the plate at the message's
                    // position is shown again, and only when the speaker has a name.
                    for(int i = 0; i < _goSpeakerWrapper.Length; i++)
                    {
                        _goSpeakerWrapper[i].SetActive(false);
                    }

					EventSystem.Msg.NovelTalk novel = msg as EventSystem.Msg.NovelTalk;

					// position indexes both speaker arrays, so it must be within their lengths.
					_lblSpeakerName[(int)novel.position].text = novel.speakerName;

                    // An empty talk updates only the speaker label, the callback and the touch
                    // area: no text change, typewriter reset or history entry.
                    if (string.IsNullOrEmpty(novel.talk) == false)
                    {
                        _playTween.SetActive(true);
                        _lblTalk.text = novel.talk;
                        _typewriter.ResetToBeginning();

                        StringBuilder talkHistory = new StringBuilder();
                        GameObject goHisory = NGUITools.AddChild(_tableHistory.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDilogNovelHistory"));
                        var history = goHisory.GetComponent<UIDilogNovelHistory>();
                        // For speaker "Guide" saying "Hi" the entry is the buff color code,
                        // "-Guide-", the end code, then "\n\nHi\n\n".
                        talkHistory.Append(Common.COLOR_BUFFEFFECT).Append("-");
                        if (string.IsNullOrEmpty(novel.speakerName) == false)
                        {
                            _goSpeakerWrapper[(int)novel.position].SetActive(true);
                            talkHistory.Append(novel.speakerName).Append("-").Append(Common.COLOR_END).Append("\n\n").Append(novel.talk).Append("\n\n");
                            history.SetDialogNovelHistory(talkHistory.ToString());
                        }
                        else
                        {
                            // Nameless lines belong to the player and are labeled with
                            // DataManager.NickName in view mode, otherwise with GetUserNickName().
                            if (Scene_DialogNovel.GetClass().View)
                                talkHistory.Append(SingleTon<DataManager>.Instance.NickName).Append("-").Append(Common.COLOR_END).Append("\n\n").Append(novel.talk).Append("\n\n");
                            else
                                talkHistory.Append(SingleTon<DataManager>.Instance.GetUserNickName()).Append("-").Append(Common.COLOR_END).Append("\n\n").Append(novel.talk).Append("\n\n");

                            history.SetDialogNovelHistory(talkHistory.ToString());
                        }
                        _tableHistory.repositionNow = true;
                    }
                    
                    if(novel.callBack != null)
                        callbackDialogEnd = novel.callBack;

                    // The touch area stays hidden until the NovelTalkFinish case turns it back on.
                    _goTouch.SetActive(false);
                }
				break;

            case EventSystem.eType.NovelTalkFinish:
                {
                    EventSystem.Msg.NovelTalkFinish nt = msg as EventSystem.Msg.NovelTalkFinish;
                    _typewriter.Finish();
                    _goTouch.SetActive(true);
                    
                    // The exact comparison works because OnBtnFast assigns _skipTimeScale
                    // directly. Cancelling first leaves a single pending advance, and the 0.5 s
                    // Invoke delay runs in scaled time, so it passes faster in fast mode.
                    if (Time.timeScale == _skipTimeScale || _bAuto)
                    {
                        CancelInvoke("OnBtnPressed");
                        Invoke("OnBtnPressed", 0.5f);
                    }

                }
                break;

           case EventSystem.eType.NovelBgName:
                {
                    EventSystem.Msg.NovelBgName novel = msg as EventSystem.Msg.NovelBgName;
               
                    // An empty name or description hides its label. The callback runs after the
                    // description's 2-second text fade, or immediately when there is no
                    // description.
                    if (string.IsNullOrEmpty(novel.bgName) == false)
                    {
                        _lblBGname.text = novel.bgName;
                        _lblBGname.gameObject.SetActive(true);
                    }
                    else
                    {
                        _lblBGname.gameObject.SetActive(false);
                    }

                    if (string.IsNullOrEmpty(novel.bgDesc) == false)
                    {
                        _lblBGDesc.text = novel.bgDesc;
                        _lblBGDesc.gameObject.SetActive(true);
                        StartCoroutine(Common.Fade_Out_Text(_lblBGDesc, 2.0f, false, () =>
                        {
                            if (novel.callback != null)
                                novel.callback();
                        }));
                    }

                    else
                    {
                        _lblBGDesc.gameObject.SetActive(false);
                         if (novel.callback != null)
                            novel.callback();
                    }
                }
                break;

            case EventSystem.eType.NovelChocie:
                {
                    EventSystem.Msg.NovelChocie novel = msg as EventSystem.Msg.NovelChocie;                
                    // Earlier choice buttons are removed before the new set is built.
                    NGUITools.DestroyChildren(_wrapperTable.transform);

                    for (int i = 0, icount = novel.name.Count; i < icount; ++i)
                    {
                        // Copying the loop variable gives each button's closure its own index.
                        int index = i;
					    var obj = NGUITools.AddChild(_wrapperTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UINovelChoice"));
					    UINovelChoice uiNovelChoice = obj.GetComponent<UINovelChoice>();
					    uiNovelChoice.SetChoiceName(novel.name[index], () =>
                        {
                            if (novel.dest.Count > index)
                            {
                                // The first node whose key matches becomes current. A missing dest
                                // entry or an unmatched key leaves the current node unchanged, and
                                // the callback still runs.
                                var destNode = MonoSingleton<ConversationManager>.Instance.all_nodes.Where(n => n.key == novel.dest[index]).ToList();
                                if (destNode.Count > 0)
                                {
                                    MonoSingleton<ConversationManager>.Instance.cur_node = destNode[0].nodeCount;
                                }
                            }

                            if (novel.callback != null)
                                novel.callback();

                            _goChoiceBg.SetActive(false);
                        });
                    }

					_wrapperTable.repositionNow = true;
					// Each extra child adds 100 units. With three children and a stored height of
					// 200, the wrapper becomes 200 + 2 × 100 = 400.
					_widgetWrapper.height = _widgetWrapperheight + (_wrapperTable.transform.childCount - 1) * 100;
					_goChoiceBg.SetActive(true);
                }
                break;
            case EventSystem.eType.NovelStaticFadeInOut:
                {
                    EventSystem.Msg.NovelStaticFadeInOut novel = msg as EventSystem.Msg.NovelStaticFadeInOut;
                    _texStatic.mainTexture = Scene_DialogNovel.GetClass().pcRenderTexture[(int)GlobalDefines.PAGE_TYPE.PAGE_TYPE_THIRD];

                    // A value of 1 enables the image and fades it in with no callback. A value of
                    // 2 fades it out, then calls back and disables it. Any other value only
                    // refreshes the texture.
                    if (novel.fadeInOut == 1)
                    {
                        _texStatic.enabled = true;
                        StartCoroutine(Common.Fade_In_Image(_texStatic, novel.fadeInOutTime));
                    }
                    else if (novel.fadeInOut == 2)
                    {
                        StartCoroutine(Common.Fade_Out_Image(_texStatic, novel.fadeInOutTime, true, () =>
                        {
                            if (novel.callback != null)
                                novel.callback();
                            _texStatic.enabled = false;
                        }));
                    }

                }
                break;
        }
    }

    /// <summary>
    /// Cancelling first keeps an auto advance that is already scheduled from firing after this
    /// press.
    /// </summary>
    public void OnBtnPressed()
    {
        CancelInvoke("OnBtnPressed");
        MonoSingleton<VNSceneManager>.Instance.Button_Pressed();
    }

	public void OnBtnNicknameOk()
	{
		// Empty input is ignored; otherwise the wait message stays up until
		// HandlePakcetChangeNickName receives the response.
		if (!string.IsNullOrEmpty(_inputNickName.value))
		{
			ShowWaitMessage(true, false);
			LO_ClientNetwork.C2WPacket.Send_C2W_CHANGE_NICKNAME(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _inputNickName.value);
		}
	}

	public void OnNickNameInputShow()
	{
		_inputNickName.gameObject.SetActive(true);
	}

    public void OnBtnFast()
    {
        // Entering fast mode while a finished line is waiting advances at once, because that
        // line's NovelTalkFinish check already ran at normal speed.
        if (Time.timeScale == 1)
        {
            Time.timeScale = _skipTimeScale;
            _btnSkip.isEnabled = true;
            if (_goTouch.activeSelf)
                OnBtnPressed();
        }
        else
        {
            Time.timeScale = 1;
            _btnSkip.isEnabled = true;
        }
    }

    public void OnBtnSkip()
    {
        // Skipping ends the conversation only after a successful nickname change; before that the
        // button does nothing.
        if (SingleTon<DataManager>.Instance.GetUserInfo().IsChangeNickName == (int)GlobalDefines.ChangeNickName.Change)
        {
            MonoSingleton<ConversationManager>.Instance.Finish_Conversation();
        }
    }

    public void NovelTalkFinish()
    {
        // Sends the end of typing through the event system, so the NovelTalkFinish case in OnEvent
        // does the work.
        EventSystem.Handler.Broadcast( new EventSystem.Msg.NovelTalkFinish());
    }

    /// <summary>
    /// Polls every frame and, when a touch is down and the selected UI object is neither the
    /// history panel nor its button, hides the history and stops.
    /// </summary>
    IEnumerator CloseIfUnselected()
    {
        for (; ; )
        {
            yield return null;

            bool push = Input.GetMouseButtonDown(0);

            push = Input.touchCount == 0? false : true;

            if (push && UICamera.selectedObject != null && (UICamera.selectedObject != _goHistory && UICamera.selectedObject != _goBtnHistory))
            {
                _goHistory.SetActive(false);
                break;
            }
        }
    }
}
