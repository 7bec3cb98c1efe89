using System.Collections.Generic;
using UnityEngine;

// a line drawn through the queued points in turn (SecondsPerLine a segment), cleared after ResetAfterSeconds
public class AnimatedLineRenderer : MonoBehaviour
{
    public float SecondsPerLine = 0.1f;

    private Queue<Vector3> _queue = new Queue<Vector3>();
    private List<Vector3> _points = new List<Vector3>();
    private float _segmentTime;
    /// <summary>
    /// Negative means no reset pending.
    /// </summary>
    private float _resetTime = -1f;

    public void Enqueue(Vector3 pos)
    {
        _queue.Enqueue(pos);
    }

    public void ResetAfterSeconds(float seconds)
    {
        // Measured in Time.time, so a slowed timeScale delays the reset.
        _resetTime = Time.time + seconds;
    }

    private void ApplyPoints()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        if (line == null)
            return;
        line.positionCount = _points.Count;
        line.SetPositions(_points.ToArray());
    }

    void Update()
    {
        if (_resetTime >= 0f && Time.time >= _resetTime)
        {
            _queue.Clear();
            _points.Clear();
            ApplyPoints();
            _resetTime = -1f;
            return;
        }
        if (_queue.Count == 0)
            return;
        // The first queued point becomes the fixed start; a moving end point is added only once a
        // second point is queued.
        if (_points.Count == 0)
        {
            _points.Add(_queue.Dequeue());
            _segmentTime = 0f;
            if (_queue.Count == 0)
                return;
            _points.Add(_points[0]);
        }
        _segmentTime += Time.deltaTime;
        Vector3 from = _points[_points.Count - 2];
        Vector3 to = _queue.Peek();
        // SecondsPerLine at or below zero draws each segment at once. With 0.1, after 0.05s the
        // end point sits halfway.
        float t = SecondsPerLine > 0f ? Mathf.Clamp01(_segmentTime / SecondsPerLine) : 1f;
        _points[_points.Count - 1] = Vector3.Lerp(from, to, t);
        ApplyPoints();
        // The end point freezes on its target; a new moving point is added only if more points
        // wait.
        if (t >= 1f)
        {
            _queue.Dequeue();
            _segmentTime = 0f;
            if (_queue.Count > 0)
                _points.Add(to);
        }
    }
}
