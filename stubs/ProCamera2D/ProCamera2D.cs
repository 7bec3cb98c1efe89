// Stand-in for ProCamera2D's ProCamera2D: the 2D camera of the rooms; it follows the pan target of its ProCamera2DPanAndZoom and zooms through the orthographic size.
using System.Collections;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ProCamera2D : MonoBehaviour
	{
		static ProCamera2D _instance;

		public float HorizontalFollowSmoothness = 0.15f;
		public float VerticalFollowSmoothness = 0.15f;

		public static ProCamera2D Instance
		{
			get
			{
				if (_instance == null)
					_instance = FindObjectOfType<ProCamera2D>();
				if (_instance == null)
				{
					GameObject go = Camera.main != null ? Camera.main.gameObject : new GameObject("ProCamera2D").AddComponent<Camera>().gameObject;
					_instance = go.AddComponent<ProCamera2D>();
					go.AddComponent<ProCamera2DPanAndZoom>();
				}
				return _instance;
			}
		}

		public Vector2 ScreenSizeInWorldCoordinates
		{
			get
			{
				Camera cam = GetComponent<Camera>();
				float height = 2f * cam.orthographicSize;
				return new Vector2(height * cam.aspect, height);
			}
		}

		public void Zoom(float zoomAmount, float duration, EaseType easeType)
		{
			StopAllCoroutines();
			StartCoroutine(ZoomRoutine(GetComponent<Camera>(), zoomAmount, duration));
		}

		IEnumerator ZoomRoutine(Camera cam, float zoomAmount, float duration)
		{
			float from = cam.orthographicSize, to = from + zoomAmount;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				cam.orthographicSize = Mathf.Lerp(from, to, t / duration);
				yield return null;
			}
			cam.orthographicSize = to;
		}

		void LateUpdate()
		{
			ProCamera2DPanAndZoom panAndZoom = GetComponent<ProCamera2DPanAndZoom>();
			if (panAndZoom == null || panAndZoom.PanTarget == null)
				return;

			Vector3 pos = transform.position, target = panAndZoom.PanTarget.position;
			pos.x = Follow(pos.x, target.x, HorizontalFollowSmoothness);
			pos.y = Follow(pos.y, target.y, VerticalFollowSmoothness);
			transform.position = pos;
		}

		static float Follow(float from, float to, float smoothness)
		{
			return smoothness <= 0f ? to : Mathf.Lerp(from, to, Time.deltaTime / smoothness);
		}
	}
}
