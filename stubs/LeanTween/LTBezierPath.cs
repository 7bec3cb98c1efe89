// Stand-in for LeanTween's LTBezierPath: cubic Bezier curves through points given in fours (start, control, control, end).
using UnityEngine;

public class LTBezierPath
{
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts) { this.pts = pts; }

    // Gizmos are an editor view; nothing is drawn here.
    public void gizmoDraw(float t = -1f) { }

    internal Vector3 point(float ratio)
    {
        int curves = pts.Length / 4;
        // Each curve gets an even share of the ratio, not a share by length.
        float f = Mathf.Clamp01(ratio) * curves;
        int i = Mathf.Min((int)f, curves - 1);
        float t = f - i, u = 1f - t;
        var p = pts;
        int k = i * 4;
        return p[k] * (u * u * u) + p[k + 1] * (3f * u * u * t) + p[k + 2] * (3f * u * t * t) + p[k + 3] * (t * t * t);
    }
}
