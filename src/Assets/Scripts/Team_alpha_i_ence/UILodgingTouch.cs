/*
 * Keeps this UI element over a world-space Target. Each time the component is enabled and on each
 * physics step, it converts the target's position from the main camera into NGUI local space. With
 * no Target it stays where it is.
 */
using UnityEngine;

public class UILodgingTouch : UIAnimatorAni {
	private Transform _target;

	public Transform Target {
		get { 
			return _target;
		}
		set {
			_target = value;
		}
	}

	private Transform trans;
	private Camera _cam;

	void Awake () {
		trans = transform;
		_cam = Camera.main;
	}

	public override void OnEnable ()
	{
		UpdatePos();
		base.OnEnable ();
	}

	void FixedUpdate () {
		UpdatePos();
	}

	private void UpdatePos(){
		if(Target != null){
			var _tmpv = NGUIMath.WorldToLocalPoint(Target.position, _cam, UICamera.mainCamera, trans);
			// Z is zeroed to keep the element on the UI plane.
			_tmpv.z = 0;
			trans.localPosition = _tmpv;
		}
	}
}
