// Replaces NGUI's UIRect (NGUI is not here): the base of widgets and panels, with alpha and the four edge anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public enum AnchorUpdate { OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public Transform cachedTransform => transform;

	public abstract float alpha { get; set; }

	public void ResetAndUpdateAnchors() => OnAnchor();

	public void UpdateAnchors() => OnAnchor();

	public void ParentHasChanged() => OnAnchor();

	protected virtual void OnAnchor() { }
}
