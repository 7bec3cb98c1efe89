// Replaces NGUI's UIViewport (NGUI is not here): fits the rect of the camera beside it between two interface corners.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Transform topLeft;
	public Transform bottomRight;

	void LateUpdate()
	{
		Camera cam = GetComponent<Camera>(), ui = UICamera.mainCamera;
		if (topLeft == null || bottomRight == null || cam == null || ui == null) return;
		Vector3 tl = ui.WorldToScreenPoint(topLeft.position);
		Vector3 br = ui.WorldToScreenPoint(bottomRight.position);
		cam.rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
	}
}
