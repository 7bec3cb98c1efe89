// Replaces NGUI's UIPanel (NGUI is not here): a group of widgets with a depth, an alpha and a clip region.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public override float alpha
	{
		get => mAlpha;
		set => mAlpha = Mathf.Clamp01(value);
	}

	public int depth
	{
		get => mDepth;
		set => mDepth = value;
	}

	public UIDrawCall.Clipping clipping => mClipping;

	public Vector2 clipSoftness => mClipSoftness;

	internal Vector2 clipOffset
	{
		get => mClipOffset;
		set => mClipOffset = value;
	}

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new[]
			{
				t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)),
				t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)),
			};
		}
	}

	public Vector2 GetViewSize() =>
		mClipping != UIDrawCall.Clipping.None && mClipRange.z > 0f ? new Vector2(mClipRange.z, mClipRange.w) : new Vector2(Screen.width, Screen.height);

	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		Vector2 areaMin = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 areaMax = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			areaMin += mClipSoftness;
			areaMax -= mClipSoftness;
		}
		return new Vector3(Constrain(min.x, max.x, areaMin.x, areaMax.x), Constrain(min.y, max.y, areaMin.y, areaMax.y), 0f);
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min <= areaMax - areaMin)
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		else
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		return 0f;
	}

	/// <summary>
	/// Ignores immediate and moves the target at once; NGUI springs it into place when immediate is
	/// false.
	/// </summary>
	public void ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
		target.localPosition += CalculateConstrainOffset(b.min, b.max);
	}

	/// <summary>
	/// Empty here; NGUI rebuilds the panel's draw calls.
	/// </summary>
	public void RebuildAllDrawCalls() { }

	public void RebuildAllDrawCallsWithwidget() { }
}
