/*
 * Shows one recovery (hospital) slot in three states: a unit recovering, an empty slot, or a
 * locked slot. SetPcRecoveryInfo must run before Start, because it supplies the slot data that
 * Refresh reads and it creates the render texture for the detached 3D scene. While a unit occupies
 * the slot, a repeating one-second invoke updates the remaining time and the HP bar, which is
 * interpolated from RegDate to ExpireDate. Models load in a coroutine, and a finished unit can
 * walk off through a LeanTween before the slot returns to empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

public class UIUnitRecovery : MonoBehaviour
{
    [SerializeField] private GameObject _goLock;
    [SerializeField] private GameObject _goEmpty;
    [SerializeField] private GameObject _goIng;
    [SerializeField] private UITexture  _texPcIcon;
    [SerializeField] private UISprite   _sprGrade;
    [SerializeField] private UILabel    _lblLevel;
    [SerializeField] private UILabel    _lblName;
    [SerializeField] private UILabel    _lblLeftTime;
    [SerializeField] private UISlider   _hpSlider;

    [SerializeField] private UITexture _texModel;

    [SerializeField] private GameObject _goInst;
    [SerializeField] private GameObject _goFinish;

    [SerializeField] private UIButton   _btnFinish;


    /// <summary>
    /// Passed to LeanTween as the duration in seconds of the walk-off move, not as a speed.
    /// </summary>
    [SerializeField] private float      _chrMoveSpeed = 2f;

    [SerializeField] private Camera     _cam;
    [SerializeField] private Transform  _transModelWrapper;
    [SerializeField] private Transform  _transModelParent;

    [SerializeField] private Animator   _animatorBed;
    [SerializeField] private Animator   _animatorBG;

    [SerializeField] private GameObject _goBG;
    [SerializeField] private GameObject _goBed;

    private Character                   _chr;

    [SerializeField] private GameObject _golblRecoveryFinish;
    private bool _isRecoveryFinish;

    public bool IsRecoveryFinish
    {
        get { return _isRecoveryFinish; }
    }

    private PCRestoreSlotInfo       _pcRestore;

    public PCRestoreSlotInfo PcResotre { get { return _pcRestore; } }

    private Table_PC                _tablePC;

    public Table_PC TablePC { get { return _tablePC; } }

    private ClientPcInfo            _recoveryPcInfo;

    public ClientPcInfo RecoveryPcInfo { get { return _recoveryPcInfo; } }

    private RenderTexture rt;

    private System.Action<UIUnitRecovery> callback;
    private int                     _index;

    void Start()
    {
        Refresh(true);
    }
    void OnDestroy()
    {
        if(_chr != null)
        {
            // Cancels the walk-off tween so its completion callback does not run after this object
            // is gone.
            LeanTween.cancel(_chr.gameObject);
        }
        RenderTexture.ReleaseTemporary(rt);
        rt = null;

        if (_transModelWrapper != null)
        {
            Destroy(_transModelWrapper.gameObject);
            _transModelWrapper = null;
        }
    }
    public void OnBtnRecovery()
    {
        if (callback != null)
            callback(this);
    }

    public void SetPcRecoveryInfo(int index, PCRestoreSlotInfo pc, System.Action<UIUnitRecovery> callback)
    {
        this.callback = callback;
        // 800x512 colour target with a 16-bit depth buffer; OnDestroy returns it with
        // ReleaseTemporary.
        rt            = RenderTexture.GetTemporary(800, 512, 16, RenderTextureFormat.ARGB32);
        rt.Create();
        _pcRestore         = pc;
        _isRecoveryFinish   = false;
        _goFinish.SetActive(false);
        _goInst.SetActive(false);
        _cam.targetTexture = rt;
        _texModel.mainTexture = rt;
        var pos1 = _transModelWrapper.localPosition;
        // Spreads slot scenes apart on x, e.g. index 3 gives 60000; index 0 stays at x = 0.
        pos1.x = index * 20000;
        _transModelWrapper.localPosition = pos1;
        // Detaching the wrapper means OnDestroy must destroy it explicitly.
        _transModelWrapper.parent        = null;
    }

    public void InvokeRecoveryLeftTime()
    {
        if (_pcRestore != null)
        {
            if (_pcRestore.PCID > 0)
            {
                var hpLerpValue = 1f;
                var now = SingleTon<DataManager>.Instance.GetDBTimestamp();
                // Counts as finished when the expire time has passed, or when no PC info is
                // loaded.
                if (_pcRestore.ExpireDate >= now && _recoveryPcInfo != null)
                {
                    _lblLeftTime.text = Common.ConvertSecToTimeString(_pcRestore.ExpireDate - now);
                    // Despite its name, this holds the time elapsed since registration.
                    var _leftTime      = now - _pcRestore.RegDate;
                    var _totalTime     = _pcRestore.ExpireDate - _pcRestore.RegDate;
                    var pcHP           = _recoveryPcInfo.HP;
                    var maxHP          = _recoveryPcInfo.MaxHP;
                    var lerpValue      = (float)_leftTime / (float)_totalTime;
                    // Moves from current HP toward MaxHP as time passes. Mathf.Lerp clamps t to
                    // 0..1. Example: RegDate 1000, ExpireDate 1600, now 1300 gives t = 0.5; HP 40
                    // and MaxHP 100 give Lerp 70, so the bar shows 0.7.
                    hpLerpValue        = Mathf.Lerp(pcHP, maxHP, lerpValue) / _recoveryPcInfo.MaxHP;
                    _goFinish.SetActive(false);
                    _goInst.SetActive(true);

                }
                else
                {
                    _goFinish.SetActive(true);
                    _goInst.SetActive(false);
                    _isRecoveryFinish = true;
                    _lblLeftTime.text = Common.ConvertSecToTimeString(0);
                }
                // The bar is full (1) in the finished case.
                _hpSlider.Set(hpLerpValue, true);
                
            }
        }
    }

    /// <summary>
    /// Requires an occupied slot, because TablePC and RecoveryPcInfo must be non-null. Each cost
    /// scales with current HP: HP 30 and MetalCost 5 need 150 metal. The result is true only when
    /// all three resources cover their costs.
    /// </summary>
    public bool IsResourceRecovery() 
    {
        var table      = SingleTon<DataManager>.Instance.GetTablePCRestore((ROLE_TYPE)TablePC.RoleType, (ACTOR_CLASS)TablePC.ActorClassType);
        var metalCost  = RecoveryPcInfo.HP * table.MetalCost;
        var powerCost  = RecoveryPcInfo.HP * table.PowerCost;
        var nutrinCost = RecoveryPcInfo.HP * table.NutrientCost;

        if (metalCost <= SingleTon<DataManager>.Instance.Metal && powerCost <= SingleTon<DataManager>.Instance.Power && nutrinCost <= SingleTon<DataManager>.Instance.Nutrient)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// With tab false, a finished slot plays the walk-off animation; Start passes true, so the
	/// first display clears the slot at once.
	/// </summary>
	public void			Refresh(bool tab = true)
	{
        // Cancelled first so that repeated Refresh calls never stack more than one repeating
        // timer.
        CancelInvoke("InvokeRecoveryLeftTime");
        if (_pcRestore.PCID > 0)
        {
            
            // PC info and table are fetched once and kept until the slot is cleared, when both are
            // reset to null.
            if (_tablePC == null && _pcRestore.PCID > 0)
            {
                _recoveryPcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(_pcRestore.PCID);
                _tablePC        = _recoveryPcInfo.PCTable;
            }
            // Runs immediately and then every second.
            InvokeRepeating("InvokeRecoveryLeftTime", 0f, 1f);
            _goIng.SetActive(true);
            _goEmpty.SetActive(false);
            _goLock.SetActive(false);
            _golblRecoveryFinish.SetActive(false);
            _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)_tablePC.RoleType, _recoveryPcInfo.Grade);
            _texPcIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(_recoveryPcInfo.CurrentSkin.PCInvenIconID);
            _lblName.text        = _tablePC.Name;
            _lblLevel.text       = _recoveryPcInfo.Level.ToString();
            _lblLeftTime.text    = Common.ConvertSecToTimeString(_pcRestore.ExpireDate - _pcRestore.RegDate);
            _btnFinish.isEnabled = true;


            // A model is built only if none exists. Otherwise the existing model is reused and
            // returned to its idle and sleep poses.
            if (_chr == null || _chr.Animator == null)
            {
                // InitHospitalModel nulls _goBed and _goBG, so both null checks below always load
                // fresh models.
                InitHospitalModel();
                var _go = new GameObject();
                _chr                = _go.AddComponent<Character>();
                _chr.transform.parent      = _transModelParent;
                _chr.transform.localPosition = Vector3.zero;
                _chr.transform.localScale = Vector3.one;
                if(_goBed == null)
                {
                    // ActorBodyType 0 uses the bed and hospital background; any other value uses
                    // the drone and machine background.
                    if (_tablePC.ActorBodyType == 0)
                    {
                        _goBed = SingleTon<ResourceManager>.Instance.LoadHospital("Model_hospital_bed", _transModelParent);
                        _animatorBed = _goBed.GetComponentInChildren<Animator>();
                    }
                    else
                    {
                        _goBed = SingleTon<ResourceManager>.Instance.LoadHospital("Model_dron_fly_N", _transModelParent);
                        _animatorBed = _goBed.GetComponentInChildren<Animator>();
                    }
                }
                if (_goBG == null)
                {
                    if (_tablePC.ActorBodyType == 0)
                    {
                        _goBG = SingleTon<ResourceManager>.Instance.LoadHospital("Model_hospital_BG", _transModelParent);
                        _animatorBG = _goBG.GetComponentInChildren<Animator>();
                    }
                    else
                    {
                        _goBG = SingleTon<ResourceManager>.Instance.LoadHospital("Model_Machine_hospital_BG", _transModelParent);
                        _animatorBG = _goBG.GetComponentInChildren<Animator>();
                    }
                }

                // Stopping by name only affects coroutines started by name, which is how
                // coLoadModel is started here.
                StopCoroutine("coLoadModel");
                StartCoroutine("coLoadModel");
            }
            else
            {
                ResetTriggersBed();
                if (_animatorBed != null)
                {
                    _animatorBed.SetTrigger("anim_idle1");
                }
                     
                _chr.PlaySleep();
            }

        }
        else if (_pcRestore.SlotState == 0)
        {
            _goIng.SetActive(false);
            _goEmpty.SetActive(false);
            _goLock.SetActive(true);
            _tablePC        = null;
            _recoveryPcInfo = null;
        }
        else if (_pcRestore.SlotState == 1)
        {
            _btnFinish.isEnabled = false;
            _goFinish.SetActive(true);
            _goLock.SetActive(false);
            _goInst.SetActive(false);
            _hpSlider.Set(1f, true);
            if (_chr != null && !tab)
            {
                StartCoroutine(coRecoveryMove());
            }
            else
            {
                _goIng.SetActive(false);
                _goEmpty.SetActive(true);
                _goIng.SetActive(false);
                _tablePC        = null;
                _recoveryPcInfo = null;
                InitHospitalModel();
                _golblRecoveryFinish.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Destroys the character, bed and background and nulls each one, so the next Refresh builds
    /// all three again.
    /// </summary>
    private void InitHospitalModel()
    {
        if (_chr != null)
        {
            Destroy(_chr.gameObject);
            _chr = null;
        }
        if (_goBG != null)
        {
            Destroy(_goBG);
            _goBG = null;
        }
        if (_goBed != null)
        {
            Destroy(_goBed);
            _goBed = null;
        }
    }

    void ResetTriggersBed()
    {
        if (_animatorBed == null) { return; }

        // Clears every parameter by name so a pending trigger cannot fire together with the next
        // one that is set.
        var myParameters = _animatorBed.parameters;
        foreach (var param in myParameters)
        {
            _animatorBed.ResetTrigger(param.name);
        }
    }

    private IEnumerator coRecoveryMove()
    {
        _golblRecoveryFinish.SetActive(true);
        _chr.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
        ResetTriggersBed();
        if (_animatorBed != null)
        {
            _animatorBed.SetTrigger("anim_end");
        }
        // Lets the bed's end animation play for a second before the character starts moving.
        yield return new WaitForSeconds(1f) ;
        _chr.PlayAnimation(GlobalDefines.eAndroidAnimationType.move, true);
        // Moves the character to local x 20. The completion callback tears down the models and
        // shows the empty state.
        LeanTween.moveLocalX(_chr.gameObject, 20f, _chrMoveSpeed).onComplete = ()=> {
            InitHospitalModel();
            _goIng.SetActive(false);
            _goEmpty.SetActive(true);
            _goIng.SetActive(false);
            _tablePC        = null;
            _recoveryPcInfo = null;
            _golblRecoveryFinish.SetActive(false);
        };
    }

    private IEnumerator coLoadModel()
    {
        // Waits until the character formation has finished loading before it touches alpha,
        // animation or sorting.
        yield return StartCoroutine(_chr.InitCharacterFormation(_recoveryPcInfo, true));
        _chr.SetAlpha(0f);
        _chr.FadeIn();
        ResetTriggersBed();
        if (_animatorBed != null)
        {
            _animatorBed.SetTrigger("anim_idle1");
        }

        _chr.PlaySleep();
        if (_chr.SpecialPosition != null)
        {
            // Uses the sleep sorting order supplied by the special position, when one exists, so
            // the model layers correctly with the bed.
            _chr.GetSortingGroup().sortingOrder = _chr.SpecialPosition.GetSleepSortingGroup();
        }
    }

    private void InvokeBGIdle()
    {
        if (_animatorBG != null)
        {
            _animatorBG.SetTrigger("anim_idle1");
        }
    }
}
