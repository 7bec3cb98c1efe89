/*
 * Places an icon-and-text buff label over a world Transform by converting its position through the
 * main camera into NGUI local space, then stacks entries downward by order.
 */
using UnityEngine;

public class UIFormationBuffEffect : MonoBehaviour {
	
	[SerializeField]
	private UISprite _sprIcon;
	[SerializeField]
	private UILabel _lblEffect;

	public void SetBuffEffect(string iconName, string effect, Transform trans, int order = 0)
	{
		_sprIcon.spriteName = iconName;
		_lblEffect.text = effect;

		Vector3 pos = NGUIMath.WorldToLocalPoint(trans.position, Camera.main, UICamera.mainCamera, this.transform);
		
		pos.z = 0;
		this.transform.localPosition = pos;

		Vector3 orderPos = this.transform.localPosition;

		// Each order step moves the label 62 units down, so order 2 sits 124 units below order 0.
		orderPos.y -= order * 62;

		this.transform.localPosition = orderPos;

	}

	public void SelfDestroy()
	{
		Destroy(this.gameObject);
	}
	
}
