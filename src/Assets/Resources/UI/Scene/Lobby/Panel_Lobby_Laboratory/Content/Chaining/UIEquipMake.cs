/*
 * Drives one equipment-making slot through four states (ready, making, complete and locked),
 * picked by the status value through a delegate table built in Awake. While making, a coroutine
 * compares the end time with the data manager's timestamp every frame to update the countdown, and
 * it switches the slot to complete once time runs out. The button handlers only relay to callbacks
 * given to SetEquipMake, so taps do nothing until it has been called.
 */
using UnityEngine;
using System.Collections;

public class UIEquipMake : MonoBehaviour {

	[SerializeField] private GameObject			_goReady;
	[SerializeField] private GameObject			_goLock;
	[SerializeField] private GameObject			_goComplate;
	[SerializeField] private GameObject			_goMaking;
	[SerializeField] private UILabel[]			_lblSlot;
	[SerializeField] private UILabel			_lblMakingTime;
	[SerializeField] private UILabel			_lblMakingTime2;
	[SerializeField] private UIPanel[]			_clippingPanel;
	[SerializeField] private GameObject			_goPerformanace;

	private LO_ClientNetwork.EquipMakingIngInfo      _makingInfo;
	private LO_ClientNetwork.PCMakingIngInfo         _unitInfo;
	private byte								_makerSlot;
	private System.Action						callbackMaking;
	private System.Action						callbackComplate;
	private System.Action						callbackInstComplate;
	private System.Action						callbackLock;
	private MakingFunc[]						_makingFunc;
	private delegate void MakingFunc(LO_ClientNetwork.EquipMakingIngInfo makingInfo);

	private void Awake()
	{
		// The array position is the status value: 0 is ready, 1 making, 2 complete and 3 locked.
		// SetStatus indexes this array directly with the status.
		_makingFunc = new MakingFunc[] 
		{
			SetReady,
			SetMaking,
			SetComplate,
			SetLock,
		};
	}

	private void Start()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		// Each clipping panel gets a depth one above the enclosing panel, so it draws on top of
		// it.
		System.Array.ForEach(_clippingPanel, c => c.depth = panel.depth + 1);
	}


	void OnEnable()
	{
		// Unity stops coroutines when an object is disabled, so enabling restarts the countdown.
		// The coroutine exits at once when no making info is held.
		StopAllCoroutines();
		StartCoroutine(coMaking());
	}


	public void SetEquipMake(byte makerSlot, System.Action callbackMaking, System.Action callbackInstComplate, System.Action callbackComplate, System.Action callbackLock)
	{
		_makerSlot = makerSlot;
		foreach(var item in _lblSlot)
		{
			// Slots are zero-based internally, so slot 0 is labeled "1".
			item.text = (_makerSlot + 1).ToString();
		}

		this.callbackInstComplate   = callbackInstComplate;
		this.callbackMaking			= callbackMaking;
		this.callbackComplate		= callbackComplate;
		this.callbackLock			= callbackLock;
	}

	public byte GetMakerSlot()
	{
		return _makerSlot;
	}

	public void SetReady(LO_ClientNetwork.EquipMakingIngInfo makingInfo = null)
	{
		StopAllCoroutines();
		// Clearing the held info makes any later coMaking start end immediately.
		_makingInfo		= null;
		_goMaking.SetActive(false);
		_goPerformanace.SetActive(false);
		_goComplate.SetActive(false);
		_goReady.SetActive(true);
	}

	public void SetStatus(LO_ClientNetwork.EquipMakingIngInfo makingInfo)
	{
		_makingFunc[makingInfo.Status].Invoke(makingInfo);
	}

	public void SetMaking(LO_ClientNetwork.EquipMakingIngInfo makingInfo)
	{
		_goMaking.SetActive(true);
		_goPerformanace.SetActive(true);
		_makingInfo		= makingInfo;
		StartCoroutine(coMaking());
	}

	System.Collections.IEnumerator coMaking()
	{
		if(_makingInfo == null)
			yield break;

		while(true)
		{
			// This check runs once per frame. At exactly the end time the remaining time of zero
			// is still shown, and the first frame past it completes the slot.
			if(_makingInfo.EndTime >= SingleTon<DataManager>.Instance.GetDBTimestamp())
			{
				_lblMakingTime.text = Common.ConvertSecToTimeString(_makingInfo.EndTime - SingleTon<DataManager>.Instance.GetDBTimestamp());
				// The "{0:00}" format pads the millisecond-based value to at least two digits.
				_lblMakingTime2.text = string.Format("{0:00}", SingleTon<DataManager>.Instance.GetDBTimestampMil());
			}
			else
			{
				// The held info is marked as status 2 (complete) before the view switches, so it
				// agrees with what is shown.
				_makingInfo.Status = 2;
				SetComplate(null);
				yield break;
			}

			yield return null;
		}
	}

	public void SetComplate(LO_ClientNetwork.EquipMakingIngInfo makingInfo)
	{
		_goMaking.SetActive(false);
		_goPerformanace.SetActive(false);
		_goComplate.SetActive(true);

		SingleTon<DataManager>.Instance.AlramNotice[8] = true;
	}

	public void SetLock(LO_ClientNetwork.EquipMakingIngInfo makingInfo = null)
	{
		_goLock.SetActive(true);
	}

	public void OnBtnComplate()
	{
		if(callbackComplate != null)
			callbackComplate();
	}

	public void OnBtnInstanceComplate()
	{
		if(callbackInstComplate != null)
			callbackInstComplate();
	}

	public void OnBtnMaking()
	{
		if(callbackMaking != null)
			callbackMaking();
	}

	public void OnBtnLock()
	{
		if(callbackLock != null)
			callbackLock();
	}
}
