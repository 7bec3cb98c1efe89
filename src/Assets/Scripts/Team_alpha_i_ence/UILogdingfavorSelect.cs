/*
 * Selection marker that follows a lodging character at a configurable special position, the bubble
 * point by default. Each LateUpdate it is scaled by the orthographic size captured in Start
 * divided by the current size.
 */
using UnityEngine;

public class UILogdingfavorSelect : MonoBehaviour {

	private LodgingCharacter _character;
	private Transform _trans;
	private float ori;
	private Camera main;
	[SerializeField]
	private GlobalDefines.eCreatureSpecialPositionType _posType = GlobalDefines.eCreatureSpecialPositionType._bubble;

	// Use this for initialization
	private void Start () {
		_trans = transform;
		main = Camera.main;
		// The size is captured once, so if the camera is already zoomed at Start, every later
		// scale is relative to that size.
		ori = main.orthographicSize;
	}

	public void SetLodgingCharacter(LodgingCharacter chr){
		_character = chr;
	}

	// Update is called once per frame
	void LateUpdate () {
		if(_character != null){
			_trans.localScale = Vector3.one * (ori / main.orthographicSize);
			Common.SetViewPoint(_character.GetSpecialPos(_posType), _trans, main);
		}
	}
}
