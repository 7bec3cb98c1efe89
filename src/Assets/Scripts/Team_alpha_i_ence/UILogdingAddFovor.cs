/*
 * Floating "+N" label for favor a lodging character has gained. Each LateUpdate places it at the
 * character's bubble point through Common.SetViewPoint, and SelfDestory removes it. Unlike the
 * other lodging overlays, it is not rescaled with camera zoom.
 */
using UnityEngine;

public class UILogdingAddFovor : MonoBehaviour {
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

	public void SetLodgingCharacter(LodgingCharacter chr, uint addFavor){
		_lblFavorPoint.text = "+" + addFavor;
		_character = chr;
	}

	// Update is called once per frame
	void LateUpdate () {
		if(_character != null){
			// The label does not move until SetLodgingCharacter has run.
			Common.SetViewPoint(_character.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._bubble), _trans, main);
		}
	}

	public void SelfDestory(){
		Destroy(gameObject);
	}
}
