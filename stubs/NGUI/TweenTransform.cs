// Replaces NGUI's TweenTransform (NGUI is not here): tweens the position, rotation and scale from one transform (or where it began) to another.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	Vector3 mPos, mScale;
	Quaternion mRot;
	bool mHaveStart;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mHaveStart)
		{
			mHaveStart = true;
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
		}
		Vector3 pos = from != null ? from.position : mPos;
		Quaternion rot = from != null ? from.rotation : mRot;
		Vector3 scale = from != null ? from.localScale : mScale;
		transform.position = Vector3.Lerp(pos, to.position, factor);
		transform.rotation = Quaternion.Slerp(rot, to.rotation, factor);
		transform.localScale = Vector3.Lerp(scale, to.localScale, factor);
	}
}
