/*
 * Drives one production-slot cell: a slot status picks one of four display states, and an
 * on-screen countdown runs until the end time. SetEquipMake sets the slot number and button
 * callbacks, and UnitInfo or SetStatus supply the job data. Start then renders a detached 3D scene
 * into a temporary texture and applies the current state. A coroutine polls the database timestamp
 * every frame to update the timer labels, and marks the job finished locally once the end time has
 * passed. OnDestroy releases the texture and the detached scene.
 */
using System;
using LO_ClientNetwork;
using UnityEngine;
using UnityEngine.Rendering;

public class UIUnitMake : MonoBehaviour
{
    /// <summary>
    /// Signature shared by the four state handlers so they can be stored in one table and chosen by
    /// status.
    /// </summary>
    private delegate void MakingFunc(PCMakingIngInfo makingInfo);

    [SerializeField] private GameObject _goLock;
    [SerializeField] private GameObject _goComplate;
    [SerializeField] private GameObject _goMaking;
    [SerializeField] private GameObject _goMakeState;

    [SerializeField] private UILabel[] _lblSlot;
    [SerializeField] private UILabel _lblMakingTime;
    [SerializeField] private UILabel _lblMakingTime2;

    [SerializeField] private UIPanel _clippingPanel;

    [SerializeField] private GameObject _goPerformanace;

    [SerializeField] private TweenPosition[] _twNormal;

    [SerializeField] private GameObject _goMake;
    [SerializeField] private GameObject _goInstNorma;
    [SerializeField] private Camera     _cam;
    [SerializeField] private Transform  _transModelWrapper;
    [SerializeField] private Transform  _transModel;
    [SerializeField] private UITexture[]  _texBg;

    [SerializeField] private Transform[]  _transMakeAnim;
    [SerializeField] private Animator[]  _makeAnimator;
    [SerializeField] private Animator[] _makeWorkAnimator;
    [SerializeField] private GameObject _goNotice;
   
    private PCMakingIngInfo _unitInfo;

    private byte _makerSlot;

    public PCMakingIngInfo UnitInfo { get { return _unitInfo; } set {_unitInfo = value; } }

    private RenderTexture rt;

    private System.Action callbackMaking;
    private System.Action callbackComplate;
    private System.Action callbackInstComplate;
    
    private System.Action callbackLock;

    /// <summary>
    /// Indexed by PCMakingIngInfo.Status: 0 SetReady, 1 SetMaking, 2 SetComplate, 3 SetLock; any
    /// other status throws IndexOutOfRangeException where it is used.
    /// </summary>
    private MakingFunc[] _makingFunc;

    /// <summary>
    /// Set only after Start has applied the first status, so SetComplate can tell the initial
    /// display (false, "anim_endloop") from a later transition (true, "anim_end").
    /// </summary>
    private bool start;

    private void Awake()
    {
        _makingFunc = new MakingFunc[]
        {
            SetReady, SetMaking, SetComplate, SetLock
        };
        _lblMakingTime.gameObject.SetActive(false);
        _lblMakingTime2.gameObject.SetActive(false);

    }

    private void Start()
    {
        var parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        // One level above the parent panel so the clipped content draws over it.
        _clippingPanel.depth = parentPanel.depth + 1;

        if (_unitInfo != null)
        {
            // Status 1 is the making state; the gate tweens are hidden and stay hidden until
            // CloseGate reactivates them.
            if (_unitInfo.Status == 1)
            {
                foreach (var item in _twNormal)
                {
                    item.gameObject.SetActive(false);
                }
            }


            // 878x204 colour target with a 16-bit depth buffer; it must be returned with
            // ReleaseTemporary, which OnDestroy does.
            rt            = RenderTexture.GetTemporary(878, 204, 16, RenderTextureFormat.ARGB32);
            rt.Create();
            _cam.targetTexture = rt;

            foreach(var item in _texBg)
            {
                item.mainTexture = rt;
            }
            var pos1 = _transModelWrapper.localPosition;
            // Places each slot's scene far along x so its camera does not see other slots' models,
            // e.g. SlotNo 0 gives 20000 and SlotNo 2 gives 60000.
            pos1.x                      = (_unitInfo.SlotNo + 1) * 20000;
            _transModelWrapper.localPosition = pos1;
            // Detached from the UI hierarchy, so it is no longer destroyed with this object and
            // OnDestroy removes it explicitly.
            _transModelWrapper.parent   = null;
            _makingFunc[_unitInfo.Status](_unitInfo);
            start = true;
        }
    }
    void OnDestroy()
    {
        RenderTexture.ReleaseTemporary(rt);
        rt = null;

        if (_transModelWrapper != null)
        {
            Destroy(_transModelWrapper.gameObject);
            _transModelWrapper = null;
        }
    }
    void OnEnable()
    {
        // OnEnable can run before Start; coMaking ends at once if no job data is set yet.
        StopAllCoroutines();
        StartCoroutine(coMaking());
    }

    public void SetEquipMake(byte makerSlot, System.Action callbackMaking, System.Action callbackInstComplate, System.Action callbackComplate, System.Action callbackLock)
    {
        _makerSlot = makerSlot;

        foreach(var lbl in _lblSlot)
        {
            // Shown 1-based: makerSlot 0 displays "1".
            lbl.text = (_makerSlot + 1).ToString();
        }

        this.callbackInstComplate = callbackInstComplate;
        this.callbackMaking       = callbackMaking;
        this.callbackComplate     = callbackComplate;
        this.callbackLock = callbackLock;
    }

    public byte GetMakerSlot()
    {
        return _makerSlot;
    }

    /// <summary>
    /// The parameter is ignored; it exists only to match MakingFunc. Clearing _unitInfo also stops
    /// the Space-key trigger in Update.
    /// </summary>
    public void SetReady(PCMakingIngInfo makingInfo = null)
    {
        StopAllCoroutines();
        _unitInfo = null;

        _goMake.SetActive(true);
        _goInstNorma.SetActive(false);


        _goMaking.SetActive(true);
        _goMakeState.SetActive(false);

        _lblMakingTime.gameObject.SetActive(false);
        _lblMakingTime2.gameObject.SetActive(false);
        foreach(var item in _transMakeAnim)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void SetStatus(PCMakingIngInfo makingInfo)
    {
        _unitInfo = makingInfo;
        _makingFunc[makingInfo.Status](makingInfo);
    }

    public void SetMaking(PCMakingIngInfo makingInfo)
    {

        if (_goPerformanace != null)
        {
            _goPerformanace.SetActive(true);
        }
        _unitInfo = makingInfo;

        _goMake.SetActive(false);
        _goInstNorma.SetActive(true);

        _goMaking.SetActive(true);
        _goMakeState.SetActive(true);

        _lblMakingTime.gameObject.SetActive(true);
        _lblMakingTime2.gameObject.SetActive(true);
        // Started without StopAllCoroutines, unlike OnEnable.
        StartCoroutine(coMaking());



        // MakingType selects the animation set and must be a valid index into _transMakeAnim. The
        // root is parented under the model anchor and reset to zero offset and unit scale.
        _transMakeAnim[makingInfo.MakingType].gameObject.SetActive(true);
        _transMakeAnim[makingInfo.MakingType].parent     = _transModel;
        _transMakeAnim[makingInfo.MakingType].localPosition = Vector3.zero;
        _transMakeAnim[makingInfo.MakingType].localScale = Vector3.one;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space)) 
        { 
            if (_unitInfo != null) 
            {
                // Fires the end trigger on the current job's animator whenever Space is released
                // and a job is set.
                _makeAnimator[_unitInfo.MakingType].SetTrigger("anim_end"); 
            }
        }
    }
    public void OpenGate()
    {
        foreach(var item in _twNormal)
        {
            item.PlayForward();
            // Resetting after PlayForward restarts each tween from its start position instead of
            // continuing from where it last stopped.
            item.ResetToBeginning();
        }
        
        GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("Product_unit"), 1f);
    }
    public void CloseGate()
    {
        foreach (var item in _twNormal)
        {
            // Reactivation is needed because Start hides these tweens for slots that open in the
            // making state.
            item.gameObject.SetActive(true);
            item.PlayReverse();
            item.ResetToBeginning();
        }
    }

    /// <summary>
    /// Runs every frame while the job is running and exits after it first sees the end time pass.
    /// </summary>
    private System.Collections.IEnumerator coMaking()
    {
        if(_unitInfo == null)
            yield break;
        while (true)
        {
            if (_unitInfo.EndTime >= SingleTon<DataManager>.Instance.GetDBTimestamp())
            {
                string strLeftTime = Common.ConvertSecToTimeString(_unitInfo.EndTime - SingleTon<DataManager>.Instance.GetDBTimestamp());
                // Two-digit sub-second part taken from the database clock, e.g. 7 shows as "07".
                string strLeftTimeMil = string.Format("{0:00}", SingleTon<DataManager>.Instance.GetDBTimestampMil());
                _lblMakingTime.text = strLeftTime;
                _lblMakingTime2.text = strLeftTimeMil;
            }
            else
            {
                if (_unitInfo != null && _unitInfo.Status == (int)GlobalDefines.eMakingStatus.ING_MAKING)
                {
                    // Changes only the local copy of the status; the server-side state is not
                    // touched here.
                    _unitInfo.Status = (int)GlobalDefines.eMakingStatus.FINISH_MAKING;
                    SingleTon<TutorialManager>.Instance.SetSkip(true);
                    SingleTon<TutorialManager>.Instance.GuideUiOff();
                }
                _goComplate.SetActive(true);
                yield break;
            }

            yield return null;
        }
    }

    public void SetComplate(PCMakingIngInfo makingInfo)
    {
        if (makingInfo != null)
        {
            // Reads MakingType from makingInfo here but from _unitInfo for the animators below, so
            // both must be set; Start and SetStatus assign _unitInfo before dispatching.
            _transMakeAnim[makingInfo.MakingType].gameObject.SetActive(true);
            _transMakeAnim[makingInfo.MakingType].parent = _transModel;
            _transMakeAnim[makingInfo.MakingType].localPosition = Vector3.zero;
            _transMakeAnim[makingInfo.MakingType].localScale = Vector3.one;

            _goComplate.SetActive(true);
            if (!start)
            {
                _makeAnimator[_unitInfo.MakingType].SetTrigger("anim_endloop");
            }
            else
            {
                _makeAnimator[_unitInfo.MakingType].SetTrigger("anim_end");
            }
            _makeWorkAnimator[_unitInfo.MakingType].SetTrigger("anim_end");
            // Raises a notice flag in the shared DataManager array at a fixed index.
            SingleTon<DataManager>.Instance.AlramNotice[7] = true;
        }
    }

    public void SetLock(PCMakingIngInfo makingInfo)
    {
        _goLock.SetActive(true);
    }

    public void OnBtnComplate()
    {
        if (callbackComplate != null)
            callbackComplate();
    }

    public void OnBtnInstanceComplate()
    {
        if (callbackInstComplate != null)
            callbackInstComplate();
    }

    public void OnBtnMaking()
    {
        if (callbackMaking != null)
            callbackMaking();
    }

    public void OnBtnLock()
    {
        if(callbackLock!=null)
            callbackLock();
    }

}
