/*
 * Implements the general message box. Callers pick one SetMessage overload to store the text,
 * button labels, type and callbacks, and may add item icons or extra labels, all before Start
 * applies them. Start shows the buttons that match the message type; WAIT shows none and blocks
 * key sequences. An optional slider and input let the user choose an amount from 1 to TotalAmount.
 * Each button runs its callback and then clears all three, and OnDestroy runs a fallback callback
 * for YESNO and OK boxes closed without a click. The table layout is repositioned in every show
 * phase and every LateUpdate so added children line up.
 */
using UnityEngine;

public delegate void MessageDialogCallBack();

public class Panel_MessageBox : Panel_Base
{
    [SerializeField]
	private UILabel labelMessage;
    [SerializeField]
	private UILabel labelSubMessage;

    [SerializeField]
    private UILabel lableTitle;
    [SerializeField]
    private UILabel lableYes;
    [SerializeField]
    private UILabel lableOK;
    [SerializeField]
    private UILabel lableNO;

    [SerializeField]
	private GameObject btnYes;
    [SerializeField]
	private GameObject btnNo;
    [SerializeField]
    private GameObject btnOK;

    [SerializeField]
	private UITable topTable;
    [SerializeField]
	private UITable childTable;
    [SerializeField]
	private GameObject _goWarning;

    [SerializeField]
    private UILocalize _localizeYes;
    [SerializeField]
    private UILocalize _localizeOK;
    [SerializeField]
    private UILocalize _localizeNO;
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _goBtnClose;

    private string msg;
	private string title;
	private string yes;
	private string no;
    private string ok;

    /// <summary>
    /// Decides which buttons Start shows and which callback OnDestroy runs as a fallback.
    /// </summary>
    private GlobalDefines.MessageType msgType;

	private MessageDialogCallBack eventOKYesCallback;
	/// <summary>
	/// Set only by the five-string SetMessage; Click_OK prefers it over eventOKYesCallback.
	/// </summary>
	private MessageDialogCallBack eventOKCallback;
	private MessageDialogCallBack eventNoCancelCallback;

    [SerializeField]
    private UISlider _slider;
    [SerializeField]
    private UIInput _input;
    [SerializeField]
    private GameObject _goInput;
    [SerializeField]
    private GameObject _goCafe;

    /// <summary>
    /// The amount chosen through the slider and input; the handlers keep it between 1 and
    /// TotalAmount.
    /// </summary>
    public int TotalAmount;
    public int CurAmount;

    /// <summary>
    /// Read once by Start, so these must be set before the first frame to take effect.
    /// </summary>
    public string subMsg { get; set; }
    public int subMsgFontSize { get; set; }
    public bool subMsgOutline { get; set; }

    private void Awake()
    {
        // The close button stays hidden unless the type is YESNOOK or ShowClose is called.
        _goBtnClose.SetActive(false);
    }

    private void Start()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == GlobalDefines.eSceneType.DIALOGNOVE)
            NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("UI2"));

        if (null != _goWarning)
        {
            _goWarning.SetActive(false);
        }

        topTable._childTable = childTable;

        labelMessage.text = msg;

        labelSubMessage.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(subMsg))
        {
            labelSubMessage.text = subMsg;
            labelSubMessage.gameObject.SetActive(true);
            // A font size of 0 means the prefab's size is kept.
            if (subMsgFontSize != 0)
            {
                labelSubMessage.fontSize = subMsgFontSize;
            }

            if (subMsgOutline == true)
            {
                labelSubMessage.effectStyle = UILabel.Effect.Outline;
            }
        }

        if (!string.IsNullOrEmpty(title))
        {
            lableTitle.text = title;
        }

        // Custom button text turns off UILocalize on those labels, otherwise localization would
        // overwrite it. The custom yes text goes on both the YES and OK labels.
        if (!string.IsNullOrEmpty(yes))
        {
            lableYes.text = yes;
            lableOK.text = yes;
            _localizeYes.enabled = false;
            _localizeOK.enabled = false;
        }

        // Setting the no text also turns off localization on YES and OK, so those labels keep
        // whatever text they already hold.
        if (!string.IsNullOrEmpty(no))
        {
            lableNO.text = no;
            _localizeYes.enabled = false;
            _localizeOK.enabled = false;
            _localizeNO.enabled = false;
        }

        // The OK text is applied after the yes text, so it wins on the OK label when both are
        // given.
        if (!string.IsNullOrEmpty(ok))
        {
            lableOK.text = ok;
            _localizeYes.enabled = false;
            _localizeOK.enabled = false;
        }

        if (msgType == GlobalDefines.MessageType.OK)
        {
            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            btnOK.gameObject.SetActive(true);
        }
        else if (msgType == GlobalDefines.MessageType.YESNO)
        {
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            btnOK.gameObject.SetActive(false);
        }
        else if(msgType == GlobalDefines.MessageType.WARNINGYESNO)
        {
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            btnOK.gameObject.SetActive(false);

            if(null != _goWarning)
            {
                _goWarning.SetActive(true);
            }
        }
        else
        {
            // WAIT returns here with no buttons, skipping the show broadcast, popup registration
            // and slider setup. It sets isPlaySequence, which OnDestroy resets.
            if (msgType == GlobalDefines.MessageType.WAIT)
            {
                btnYes.gameObject.SetActive(false);
                btnNo.gameObject.SetActive(false);
                btnOK.gameObject.SetActive(false);
                KeyListener.GetClass().isPlaySequence = true;
                return;
            }
            else if (msgType == GlobalDefines.MessageType.YESNOOK)
            {
                btnYes.gameObject.SetActive(true);
                btnNo.gameObject.SetActive(true);
                btnOK.gameObject.SetActive(true);
                _goBtnClose.SetActive(true);
            }
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowMessageBox(true));
        KeyListener.GetClass().AddPopupObj(gameObject);

        // The slider shows the ratio: CurAmount 3 of TotalAmount 10 sets it to 0.3. The false flag
        // keeps change handlers from firing.
        _slider.Set((float)CurAmount / (float)TotalAmount, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // A YESNO box closed without a click reports a cancel, and an OK box reports its OK.
        // Clicks clear the callbacks first, so no callback runs twice.
        if (msgType == GlobalDefines.MessageType.YESNO)
        {
            if (eventNoCancelCallback != null)
                eventNoCancelCallback();
        }
        else if (msgType == GlobalDefines.MessageType.OK)
        {
            if (eventOKYesCallback != null)
                eventOKYesCallback();
        }

        eventOKYesCallback = null;
        eventNoCancelCallback = null;

        // Only WAIT set isPlaySequence in Start, so only WAIT clears it.
        if (msgType == GlobalDefines.MessageType.WAIT)
        {
            KeyListener.GetClass().isPlaySequence = false;
        }
        // The closed event is sent for every type, WAIT included.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowMessageBox(false));
        topTable.repositionNow = true;
    }

    public void ShowClose()
    {
        _goBtnClose.SetActive(true);
    }

    /// <summary>
    /// Drops the yes and cancel callbacks so destroying the box runs no fallback; eventOKCallback
    /// is left untouched.
    /// </summary>
    public void InitCallback()
    {
        eventOKYesCallback = null;
        eventNoCancelCallback = null;
    }

	public void SetMessage(string msg, string title, string yes, GlobalDefines.MessageType msgType = GlobalDefines.MessageType.OK, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
	{
		this.msg = msg;
		this.title = title;
		this.yes = yes;
		this.msgType = msgType;

		this.eventOKYesCallback = eventOKYesCallback;
		this.eventNoCancelCallback = eventNoCancelCallback;
	}

    public void SetMessage(string msg, string title, string yes, string no, string ok,
                            GlobalDefines.MessageType msgType = GlobalDefines.MessageType.OK,
                            MessageDialogCallBack eventYesCallback = null,
                            MessageDialogCallBack eventNoCancelCallback = null,
                            MessageDialogCallBack eventOkCallback = null)
    {
        this.msg = msg;
        this.title = title;
        this.yes = yes;
        this.no = no;
        this.ok = ok;
        this.msgType = msgType;
        this.eventOKYesCallback = eventYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;
        this.eventOKCallback = eventOkCallback;
    }

    /// <summary>
    /// Each show phase rebuilds draw calls and repositions the tables and grid, keeping the layout
    /// correct while the show animation runs.
    /// </summary>
    protected override void ShowUpdate(float time)
    {
        base.ShowUpdate(time);

        _panel.RebuildAllDrawCallsWithwidget();
        topTable.Reposition2();
        topTable.repositionNow = true;
        _grid.repositionNow = true;
    }

    protected override void ShowStart()
    {
        base.ShowStart();
        _panel.RebuildAllDrawCallsWithwidget();
        topTable.Reposition2();
        topTable.repositionNow = true;
        _grid.repositionNow = true;
    }

    protected override void ShowComplete()
    {
        base.ShowComplete();
        _panel.RebuildAllDrawCallsWithwidget();
        topTable.Reposition2();
        topTable.repositionNow = true;
        _grid.repositionNow = true;
    }

    /// <summary>
    /// Repositions every frame, so icons or labels added after Start are still laid out.
    /// </summary>
    private void LateUpdate()
    {
        topTable.Reposition2();
    }

    public void SetPanelDepth(int depth)
    {
        _panel.depth = depth;
    }

    /// <summary>
    /// Sets no title or button text, so Start leaves the prefab's title and button labels as they
    /// are.
    /// </summary>
    public void SetMessage(string msg, GlobalDefines.MessageType msgType = GlobalDefines.MessageType.OK, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
    {
        this.msg = msg;
        this.msgType = msgType;
        this.eventOKYesCallback = eventOKYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;
    }

	public Transform GetChildTable()
	{
		return childTable.transform;
	}

    /// <summary>
    /// Each icon is moved to the front of the child table, so the last one added appears first:
    /// adding A then B gives B, A.
    /// </summary>
    public void AddNeedItem(string ImgName, string count, string color, bool resource = true, string researchDesc = "")
    {
        UIDialogIcon _icon = NGUITools.AddChild(childTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>();
        if (resource)
            _icon.SetDialogResource(ImgName, count, color, researchDesc);
        else
            _icon.SetDialogItem(ImgName, count);
        _icon.transform.SetAsFirstSibling();
    }

    public void AddLabel(string contents)
    {
        // Extra labels go into the top table, not the icon table, and keep the order they were
        // added.
        UILabel label = NGUITools.AddChild(topTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("AddLabel")).GetComponent<UILabel>();
        label.text = contents;
    }

    public void AddNeedItemIcon(string ImgName)
    {
        UIDialogIcon _icon = NGUITools.AddChild(childTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>();
        _icon.SetDialogItem(ImgName, string.Empty);
        _icon.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Defaults to YESNO and captions the icon with the name, a space and "x" plus the count, e.g.
    /// " x5" for a count of 5.
    /// </summary>
    public void SetMessage(string msg, string title, string yes, Table_ItemConsumable item, int itemCount, MessageDialogCallBack eventOKYesCallback = null, GlobalDefines.MessageType msgType = GlobalDefines.MessageType.YESNO, MessageDialogCallBack eventNoCancelCallback = null)
    {
        this.msg = msg;
        this.title = title;
        this.yes = yes;
        this.msgType = msgType;

        this.eventOKYesCallback = eventOKYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;

        if (item != null)
        {
            UIDialogIcon icon = NGUITools.AddChild(childTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>();
            icon.SetDialogItem(item.ImgName, item.ItemName + " " + "x" + itemCount);
        }
    }

    /// <summary>
    /// Always a YESNO box; Start shows subMsg under the main text when it is not empty.
    /// </summary>
    public void SetMessage(string msg, string title, Table_ItemConsumable item, int itemCount, string subMsg = "", MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
    {
        this.msg = msg;
        this.title = title;
        this.subMsg = subMsg;
        msgType = GlobalDefines.MessageType.YESNO;
        this.eventOKYesCallback = eventOKYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;

        if (item != null)
        {
            UIDialogIcon icon = NGUITools.AddChild(childTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>();
            icon.SetDialogItem(item.ImgName, item.ItemName + " " + "x" + itemCount);
        }
    }

    /// <summary>
    /// Callbacks are cleared after running, so OnDestroy, which runs later, does not fire a
    /// fallback as well.
    /// </summary>
    public void Click_Yes()
    {
        KeyListener.GetClass().DeletePopupObj();
		if (eventOKYesCallback != null) {
            eventOKYesCallback();
        }

        eventOKYesCallback = null;
        eventNoCancelCallback = null;
        eventOKCallback = null;
    }

    public void Click_OK()
    {
        KeyListener.GetClass().DeletePopupObj();

        // A dedicated OK callback wins; without one, the OK button falls back to the yes callback,
        // which OK-type boxes use.
        if (eventOKCallback != null)
            eventOKCallback();
        else if (eventOKYesCallback != null)
            eventOKYesCallback();

        eventOKYesCallback = null;
        eventNoCancelCallback = null;
        eventOKCallback = null;
    }

    public void Click_Cancel()
    {
        KeyListener.GetClass().DeletePopupObj();
		if (eventNoCancelCallback != null) {
            eventNoCancelCallback();
        }

        eventNoCancelCallback = null;
        eventOKYesCallback = null;
        eventOKCallback = null;
    }

    /// <summary>
    /// Greys out the yes button through UIButton.isEnabled so it cannot be clicked; nothing in this
    /// class turns it back on.
    /// </summary>
    public void SetYesIsEnabled()
    {
        btnYes.GetComponent<UIButton>().isEnabled = false;
    }

    public void OnBtnUp()
    {
        CurAmount++;
        // Capped at TotalAmount, so 10 of 10 stays 10. The true flag lets slider change handlers
        // run.
        CurAmount = CurAmount >= TotalAmount ? TotalAmount : CurAmount;
        _slider.Set((float)CurAmount / TotalAmount, true);
    }

    public void OnBtnDown()
    {
        CurAmount--;
        // Floor of 1, so this button never takes the amount down to zero.
        CurAmount = Mathf.Max(1, CurAmount);
        _slider.Set((float)CurAmount / TotalAmount, true);
    }

    public void GageChange()
    {
        // Maps the slider's 0 to 1 onto 1 to TotalAmount and truncates: TotalAmount 10 and value
        // 0.5 give 5.5, so 5. The slider is then snapped to 5/10 so it matches a whole amount.
        CurAmount = (int)Mathf.Lerp(1f, TotalAmount, _slider.value);
        _input.Set(CurAmount.ToString(), false);
        _slider.Set((float)CurAmount / TotalAmount, false);
    }

    public void InputChange()
    {
        int result = 0;
        // Text that does not parse is ignored. Parsed values are clamped, so 25 with TotalAmount
        // 10 becomes 10 and 0 becomes 1, and the input is rewritten with the clamped value.
        if (int.TryParse(_input.value, out result))
        {
            CurAmount = result;
            CurAmount = Mathf.Min(TotalAmount, CurAmount);
            CurAmount = Mathf.Max(1, CurAmount);
            _slider.Set((float)CurAmount / TotalAmount, false);
            _input.Set(CurAmount.ToString(), false);
        }
    }

    public void ShowInput()
    {
        _goInput.SetActive(true);
    }

    public int GetAmount()
    {
        return CurAmount;
    }

    /// <summary>
    /// Opens a fixed external notice-board page in the system browser.
    /// </summary>
    public void OnBtnCafeGo()
    {
        Application.OpenURL("https://community.example/board?list=notice");
    }

    public void ShowCafe()
    {
    }
}
