/*
 * Runs a single-line scrolling ticker for game notices. Start hooks two chat-server notice packets
 * and shows the first queued notice. SetNoticeStart takes the head of the DataManager notice list,
 * puts it in the label and resets its position, or hides the wrapper when the list is empty.
 * Update moves the label left using unscaled time and pulls the next notice once the text has
 * fully scrolled past the origin.
 */
using EventSystem;
using UnityEngine;

public class Panel_GameNotice : MonoSingleton<Panel_GameNotice>
{
    [SerializeField]
    UILabel     _lblNotice;
    [SerializeField]
    private GameObject _goWrapper;

    private GameNotice _currentNotice;

    private Transform _transNotice;
    public float fWidth;

    private float fTime;
    public float ScrollSpeed = 30f;
    public float WGap = 5f;
    private Vector3 OriPos = Vector3.zero;        // Start Position.
    private bool IsActive = true;
 
    private void Start()
    {
        _transNotice = _lblNotice.transform;
        OriPos = _transNotice.localPosition;
        EventManager.ChatStartListening(this, (uint)PACKETINDEX.CH2C_SYSTEM_NOTICE, HandlePakcetSystemNotice);
        EventManager.ChatStartListening(this, (uint)PACKETINDEX.CH2C_INSTANT_NOTICE, HandlePakcetInstantNotice);
        SetNoticeStart();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    private void HandlePakcetInstantNotice(LO_ClientNetwork.IPacketHandler obj)
    {
        LO_ClientNetwork.CH2C_INSTANT_NOTICE _protocol = obj as LO_ClientNetwork.CH2C_INSTANT_NOTICE;
        // An instant notice always replaces the current one at once.
        SetNoticeStart();
    }

    private void HandlePakcetSystemNotice(LO_ClientNetwork.IPacketHandler obj)
    {
        LO_ClientNetwork.CH2C_SYSTEM_NOTICE _protocol = obj as LO_ClientNetwork.CH2C_SYSTEM_NOTICE;

        // A system notice interrupts only when nothing has been shown yet, or when both it and the
        // current notice are shutdown notices; otherwise it waits in the queue until the current
        // one scrolls off.
        if (_currentNotice == null ||
            (_protocol.NoticeType == (int)NOTICE_TYPE.SHUTDOWN && _currentNotice != null && _currentNotice.NoticeType == NOTICE_TYPE.SHUTDOWN))
        {
            SetNoticeStart();
        }
    }

    private void Update()
    {
        if (_currentNotice == null)
            return;

        if (!IsActive)
        {
            ResetPosition();
        }

        // A width change means the text changed size, so scrolling restarts from the origin.
        if (fWidth != _lblNotice.width)
        {
            fWidth = _lblNotice.width;
            ResetPosition();
        }

        // fTime is only ever added to, so after the first 0.01 seconds the label moves every
        // frame; at the default speed of 30 and 60 frames per second, that is 0.5 units per frame.
        if ((fTime += Time.unscaledDeltaTime) >= 0.01f)
        {
            Vector3 pos = _transNotice.localPosition;
            pos.x -= ScrollSpeed * Time.unscaledDeltaTime;
            _transNotice.localPosition = pos;

            // A notice is finished when its right edge plus the gap passes zero: with width 200
            // and gap 5, that happens at x of -205 or less.
            if (_transNotice.localPosition.x + _lblNotice.width + WGap <= 0)
            {
                SetNoticeStart();
            }
        }
    }

    public void SetNoticeStart()
    {
        if (SingleTon<DataManager>.Instance.ListGameNotice.Count > 0)
        {
            if (!_goWrapper.activeSelf)
                _goWrapper.SetActive(true);
            _currentNotice = SingleTon<DataManager>.Instance.ListGameNotice[0];
            _lblNotice.text = SingleTon<DataManager>.Instance.ListGameNotice[0].NoticeMsg;
            SingleTon<DataManager>.Instance.ListGameNotice.RemoveAt(0);
            ResetPosition();
        }
        else
        {
            _goWrapper.SetActive(false);
        }
    }

    public void ResetPosition()
    {
        _transNotice.localPosition = OriPos;
        IsActive = true;
    }

    /// <summary>
    /// MakePixelPerfect resizes the label to fit the new text; the next Update sees the width
    /// change and restarts the scroll.
    /// </summary>
    public void ChangeText(string _text)
    {
        _lblNotice.text = _text;
        _lblNotice.MakePixelPerfect();
    }
}
