// Replaces NGUI's UIWidget (NGUI is not here): a rectangle of the interface with its size, pivot, depth and colour.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);

	public OnPostFillCallback onPostFill;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color
	{
		get => mColor;
		set => mColor = value;
	}

	public override float alpha
	{
		get => mColor.a;
		set => mColor.a = value;
	}

	public Pivot pivot
	{
		get => mPivot;
		set => mPivot = value;
	}

	public int width
	{
		get => mWidth;
		set => mWidth = Mathf.Max(value, 2);
	}

	public int height
	{
		get => mHeight;
		set => mHeight = Mathf.Max(value, 2);
	}

	public int depth
	{
		get => mDepth;
		set => mDepth = value;
	}

	public Vector2 localSize => new Vector2(mWidth, mHeight);

	public virtual Texture mainTexture
	{
		get => null;
		set { }
	}

	public void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3[] c = localCorners;
		box.center = (c[0] + c[2]) * 0.5f;
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	internal Vector3[] localCorners
	{
		get
		{
			Vector2 offset = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols) { }

	// Builds the geometry now (nothing is drawn here) and hands it to onPostFill.
	public void MarkAsChanged()
	{
		var verts = new List<Vector3>();
		var uvs = new List<Vector2>();
		var cols = new List<Color>();
		OnFill(verts, uvs, cols);
		onPostFill?.Invoke(this, 0, verts, uvs, cols);
	}

	protected virtual void Awake() { }

	protected virtual void Start()
	{
		OnAnchor();
	}

	protected override void OnAnchor()
	{
		Transform parent = transform.parent;
		if (parent == null || !(leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target)) return;
		Vector3[] c = localCorners;
		Vector3 pos = transform.localPosition;
		float left = pos.x + c[0].x, right = pos.x + c[2].x, bottom = pos.y + c[0].y, top = pos.y + c[2].y;
		if (leftAnchor.target) left = Edge(parent, leftAnchor, true);
		if (rightAnchor.target) right = Edge(parent, rightAnchor, true);
		if (bottomAnchor.target) bottom = Edge(parent, bottomAnchor, false);
		if (topAnchor.target) top = Edge(parent, topAnchor, false);
		mWidth = Mathf.Max(Mathf.RoundToInt(right - left), 2);
		mHeight = Mathf.Max(Mathf.RoundToInt(top - bottom), 2);
		Vector2 offset = NGUIMath.GetPivotOffset(mPivot);
		transform.localPosition = new Vector3(Mathf.Lerp(left, right, offset.x), Mathf.Lerp(bottom, top, offset.y), pos.z);
	}

	static float Edge(Transform parent, AnchorPoint anchor, bool horizontal)
	{
		UIWidget w = anchor.target.GetComponent<UIWidget>();
		Vector3[] c = w != null ? w.localCorners : new Vector3[4];
		Vector3 a = parent.InverseTransformPoint(anchor.target.TransformPoint(c[0]));
		Vector3 b = parent.InverseTransformPoint(anchor.target.TransformPoint(c[2]));
		return (horizontal ? Mathf.Lerp(a.x, b.x, anchor.relative) : Mathf.Lerp(a.y, b.y, anchor.relative)) + anchor.absolute;
	}
}
