// Replaces NGUI's UIFollowTarget (NGUI is not here): keeps an interface object over the screen point of a target in the game world.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		Camera game = Camera.main, ui = UICamera.mainCamera;
		if (target == null || game == null || ui == null) return;
		Vector3 screen = game.WorldToScreenPoint(target.position);
		screen.z = 0f;
		Vector3 pos = ui.ScreenToWorldPoint(screen);
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}
}
