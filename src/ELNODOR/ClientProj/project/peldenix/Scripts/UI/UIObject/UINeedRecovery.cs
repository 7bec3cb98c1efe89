/*
 * Floats a status label over a Character's damage anchor and keeps it in step with restore results
 * from the server. SetNeedRecoveryCreature hides the widget on null; otherwise it shows the widget
 * and picks the localized text by whether DataManager reports the character's PC as recovering.
 * Start subscribes three restore handlers, and each checks a packet against the tracked PC ID. A
 * successful add switches the text, while a successful check or item use destroys the widget.
 * OnDestroy drops every subscription.
 */
using UnityEngine;
using LO_ClientNetwork;

public class UINeedRecovery : MonoBehaviour {

	[SerializeField]
	private Character _Character;

	[SerializeField]
	private UILabel _lblState;

	private Transform _transform;
	private Camera _maincam;

    // Use this for initialization
    void Start () 
    {
		_transform = transform;
		_maincam = Camera.main;

		// Start only runs once the object is active, so a widget hidden by a null character before
		// its first frame has no listeners until it is shown.
		EventManager.StartListening (this, (uint)EVENT_DEFINE.MAP_SC_ADD_RESTOREMSG, HandlePakcetUnitRestoreAdd);
		EventManager.StartListening (this, (uint)EVENT_DEFINE.MAP_SC_CHECK_RESTOREMSG, HandlePakcetUnitRestoreCheckSuccess);
		EventManager.StartListening (this, (uint)EVENT_DEFINE.MAP_SC_ITEM_RESTOREMSG, HandlePakcetUnitRestoreUseItem);
    }

	void OnDestroy() {
		EventManager.StopListening(this);
	}

	public void SetNeedRecoveryCreature(Character leader)
	{
		_Character = leader;

		if (_Character == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else
		{
			this.gameObject.SetActive(true);
		}

		if (SingleTon<DataManager>.Instance.IsRecoveryIng(_Character.GetPcID()) == true)
		{
			_lblState.text = Localization.Get("304");
		}
		else
		{
			_lblState.text = Localization.Get("476");
		}
    }

    void FixedUpdate () 
    {
		if (_Character != null)
		{
			Vector3 pos = NGUIMath.WorldToLocalPoint(_Character.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._damage), _maincam, UICamera.mainCamera, _transform);

			pos.z = 0;
			_transform.localPosition = pos;
		}
	}

	void HandlePakcetUnitRestoreAdd(WebResponseState obj)
	{
		W2C_PCRESTORE_ADD packet = obj as W2C_PCRESTORE_ADD;

		if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
		{
			if(_Character != null && _Character.GetPcID() == packet.result.RegInfo.PCID)
			{
				_lblState.text = Localization.Get("304");
			}

		}
	}

	void HandlePakcetUnitRestoreCheckSuccess(WebResponseState obj)
	{
		W2C_PCRESTORE_CHECKSUCCESS packet = obj as W2C_PCRESTORE_CHECKSUCCESS;
		
		if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
		{
			if(_Character != null)
			{
				if(_Character.GetPcID() == packet.result.PCID)
				{
					// Destroying the widget on success removes the marker, and OnDestroy then
					// unsubscribes its handlers.
					GameObject.Destroy(this.gameObject);
				}
			}
		}
	}

	void HandlePakcetUnitRestoreUseItem(WebResponseState obj)
	{
		W2C_PCRESTORE_USEITEM packet = obj as W2C_PCRESTORE_USEITEM;
		
		if (packet.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
		{
			if(_Character != null)
			{
				if(_Character.GetPcID() == packet.result.PCID)
				{
					GameObject.Destroy(this.gameObject);
				}
			}
		}
	}
}
