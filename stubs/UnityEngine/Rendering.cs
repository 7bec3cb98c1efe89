// Stand-in for Unity's camera and renderers (UnityEngine is not here): they keep what is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera.main falls back to any active and enabled camera when none is tagged MainCamera,
    /// unlike Unity, which then returns null. Screen mapping is always orthographic and ignores
    /// rect.
    /// </summary>
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => !c);
                return all.Find(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") ?? all.Find(c => c.isActiveAndEnabled);
            }
        }
        public float orthographicSize { get; set; } = 1f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public TransparencySortMode transparencySortMode { get; set; }
        public Vector3 transparencySortAxis { get; set; }

        // Orthographic mapping: the camera sees orthographicSize world units above and below its centre.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            float ppu = Screen.height / (2f * orthographicSize);
            return new Vector3(l.x * ppu + Screen.width / 2f, l.y * ppu + Screen.height / 2f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float upp = 2f * orthographicSize / Screen.height;
            return transform.TransformPoint(new Vector3((s.x - Screen.width / 2f) * upp, (s.y - Screen.height / 2f) * upp, s.z));
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(s), transform.forward);
    }

    public enum TransparencySortMode { CustomAxis = 3 }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; } = new Material();
        /// <summary>
        /// This is a zero-size box at the transform's position, unlike Unity, which encloses the
        /// drawn geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.props.Clear();
            if (properties != null) foreach (var kv in properties.props) block.props[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.props.Clear();
            foreach (var kv in block.props) dest.props[kv.Key] = kv.Value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] values) => System.Array.Copy(values, positions, System.Math.Min(values.Length, positions.Length));
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
