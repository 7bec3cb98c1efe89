// Stand-in for ProCamera2D's ProCamera2DPanAndZoom: the pan target the camera follows and the zoom limits (no touch input pans or zooms here).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2DPanAndZoom : MonoBehaviour
	{
		public float MaxZoomInAmount = 2f;
		public float MaxZoomOutAmount = 2f;
		public Transform PanTarget;

		public float InitialCamSize { get; private set; }

		float _horizontalSmoothness;
		float _verticalSmoothness;

		void Awake()
		{
			PanTarget = new GameObject("PanTarget").transform;
			PanTarget.position = transform.position;
			InitialCamSize = GetComponent<Camera>().orthographicSize;
		}

		void Start()
		{
			ProCamera2D cam = GetComponent<ProCamera2D>();
			_horizontalSmoothness = cam.HorizontalFollowSmoothness;
			_verticalSmoothness = cam.VerticalFollowSmoothness;
		}

		// Zooms come only from touch input, which never happens here: none is under way to cancel.
		public void CancelZoom()
		{
		}

		public void RestoreFollowSmoothness()
		{
			ProCamera2D cam = GetComponent<ProCamera2D>();
			cam.HorizontalFollowSmoothness = _horizontalSmoothness;
			cam.VerticalFollowSmoothness = _verticalSmoothness;
		}
	}
}
