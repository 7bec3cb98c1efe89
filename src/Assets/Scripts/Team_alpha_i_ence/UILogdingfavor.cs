/*
 * Label showing a lodging character's favor points, capped in display at "MAX". Each LateUpdate it
 * is placed at the character's bubble point and scaled by the starting orthographic size over the
 * current one.
 */
using UnityEngine;

public class UILogdingfavor : MonoBehaviour {
	[SerializeField]
	private UILabel _lblFavorPoint;

	private LodgingCharacter _character;
	private Transform _trans;
	private float ori;
	private Camera main;
	// Use this for initialization
	private void Start () {
		_trans = transform;
		main = Camera.main;
		ori = main.orthographicSize;
	}

	public void SetLodgingCharacter(LodgingCharacter chr){
		_character = chr;
		_lblFavorPoint.text = chr.ClientPcInfo.ViewFavorPoint.ToString();
		// Values of 100 or more replace the number with "MAX".
		if (chr.ClientPcInfo.ViewFavorPoint >= 100) {
			_lblFavorPoint.text = "MAX";
		}
	}

	// Update is called once per frame
	void LateUpdate () {
		if(_character != null){
			// Example: orthographic size 4 at Start and 8 now halves the scale; 2 now doubles it.
			_trans.localScale = Vector3.one * (ori / main.orthographicSize);
			Common.SetViewPoint(_character.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._bubble), _trans, main);
		}
	}
}
