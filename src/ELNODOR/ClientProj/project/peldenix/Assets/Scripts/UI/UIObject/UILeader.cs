/*
 * Keeps a UI marker pinned over a Creature's damage anchor. SetLeaderCreature shows the object for
 * a non-null creature and hides it for null. FixedUpdate reprojects the anchor into local UI space
 * on each physics step.
 */
using UnityEngine;

public class UILeader : MonoBehaviour {

	[SerializeField]
	private Creature _leaderCreature;

	private Transform _transform;
	private Camera _maincam;

    // Use this for initialization
    void Start () 
    {
		_transform = transform;
		_maincam = Camera.main;
    }

	public void SetLeaderCreature(Creature leader)
	{
		_leaderCreature = leader;

		if (_leaderCreature == null)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
    }

    void FixedUpdate () 
    {
		if (_leaderCreature != null)
		{
			Vector3 pos = NGUIMath.WorldToLocalPoint(_leaderCreature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._damage), _maincam, UICamera.mainCamera, _transform);
			
			pos.z = 0;
			_transform.localPosition = pos;
		}
	}
}
