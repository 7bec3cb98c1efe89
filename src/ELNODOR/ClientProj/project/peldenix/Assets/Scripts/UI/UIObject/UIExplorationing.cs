/*
 * Keeps a UI marker pinned over a Character's breast anchor point. SetExplorationingCreature
 * stores the target and shows the object, or hides it when given null. Each physics step then
 * reprojects that point into this widget's local UI space.
 */
using UnityEngine;

public class UIExplorationing : MonoBehaviour {

	[SerializeField]
	private Character _Character;

	private Transform _transform;
	private Camera _maincam;

    // Use this for initialization
    void Start () {

		_transform = transform;
		_maincam = Camera.main;
    }

	void OnDestroy() {
		EventManager.StopListening(this);
	}
	public void SetExplorationingCreature(Character leader)
	{
		_Character = leader;

		if (_Character == null)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
    }

    void FixedUpdate () {
		if (_Character != null)
		{
			Vector3 pos = NGUIMath.WorldToLocalPoint(_Character.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._Breast), _maincam, UICamera.mainCamera, _transform);

			pos.z = 0;
			_transform.localPosition = pos;
		}
	}
}
