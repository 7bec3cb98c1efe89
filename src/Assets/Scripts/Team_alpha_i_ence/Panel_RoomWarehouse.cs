/*
 * Warehouse room menu whose buttons open the PC, equipment or material warehouse panels. While it
 * is open, the ProCamera2D camera and its pan-and-zoom are disabled. Start also listens for
 * LodginZoomOut, which closes the panel through OnBack. OnBack re-enables the camera, moves the
 * pan target back to the position stored by SetWorldPos and zooms toward the stored size.
 * SetWorldPos should run before OnBack, otherwise the zero defaults are restored.
 */
using UnityEngine;
using System.Collections;
using EventSystem;
using Msg = EventSystem.Msg;
using Com.LuisPedroFonseca.ProCamera2D;

public class Panel_RoomWarehouse : Panel_Base,EventSystem.Listener {
	[SerializeField]
	private GameObject _goWrapper;
	private Transform _tTarget;
	private Vector3 _oldPanTarget;
	private float _oldCamSize;

	private ProCamera2DPanAndZoom _panAndZoom;

	// Use this for initialization
	private void Start () {
		ProCamera2D.Instance.enabled = false;
		_panAndZoom = ProCamera2D.Instance.GetComponent<ProCamera2DPanAndZoom>();
		// The pan-and-zoom component is cached here because OnBack re-enables it and resets its
		// zoom and follow smoothness.
		_panAndZoom.enabled = false;
		Handler.RegListner(this, eType.LodginZoomOut);
	}

	public void OnBtnPc(){
		// Each button creates a new panel under the UI root; the returned component is not kept.
		var _ui = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_PcWarehouse")).GetComponent<Panel_PcWarehouse>();
	}

	public void OnBtnEquip(){
		var _ui = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemWarehouse")).GetComponent<Panel_ItemInventory>();
	}

	public void OnBtnMatrial(){
		var _ui = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab ("Panel_MaterialWarehouse")).GetComponent<Panel_MaterialWarehouse>();
	}

	protected override void OnDestroy(){
		base.OnDestroy();
		EventManager.StopListening(this);
		EventSystem.Handler.RemoveListner(this);
	}

	public override void OnBack(){
		// Destroy only takes effect at the end of the frame, so the camera restore below still
		// runs.
		Destroy(this.gameObject);
		ProCamera2D.Instance.enabled = true;
		_panAndZoom.enabled = true;
		_panAndZoom.CancelZoom();
		_panAndZoom.RestoreFollowSmoothness();
		var zoom = 6.66666651f;
		var backpos = _oldPanTarget - _panAndZoom.PanTarget.position;
		_panAndZoom.PanTarget.position = _oldPanTarget;
		// The zoom amount is the stored size minus half the current screen height in world units.
		// Example: stored 6 and a screen height of 10 gives 1.
		ProCamera2D.Instance.Zoom(_oldCamSize - ProCamera2D.Instance.ScreenSizeInWorldCoordinates.y / 2 , 0, EaseType.EaseInOut);
		EventSystem.Handler.RemoveListner(this);
	}

	public void SetWorldPos(Transform _oldPanTarget, float _oldCamSize){
		// Only the Transform's position at call time is copied, so later moves of that Transform
		// do not change what OnBack restores.
		this._oldPanTarget = _oldPanTarget.position;
		this._oldCamSize = _oldCamSize;
	}

	IEnumerator coZoom(){
		yield return new WaitForEndOfFrame();
		var overlay = NGUIMath.WorldToLocalPoint(_tTarget.position, Camera.main, UICamera.mainCamera,  _goWrapper.transform);
		overlay.z = 0;
	}

	#region Listener implementation

	public void OnEvent (Msg.Base msg)
	{
		eType type = msg.Type;
		switch (type)
		{
		case eType.LodginZoomOut:
			OnBack();
			break;
		}
	}

	#endregion
}
