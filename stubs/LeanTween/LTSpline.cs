// Stand-in for LeanTween's LTSpline: a Catmull-Rom curve through the points; the first and last points only steer its ends.
using UnityEngine;

public class LTSpline
{
    readonly Vector3[] pts;

    public LTSpline(params Vector3[] pts) { this.pts = pts; }

    // Gizmos are an editor view; nothing is drawn here.
    public void gizmoDraw(float t = -1f) { }

    internal Vector3 point(float ratio)
    {
        int segments = pts.Length - 3;
        // Each segment gets an even share of the ratio; the spline does not move at constant
        // speed.
        float f = Mathf.Clamp01(ratio) * segments;
        int i = Mathf.Min((int)f, segments - 1);
        float t = f - i, t2 = t * t, t3 = t2 * t;
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
    }
}
