// Stand-in for Unity's UI (UnityEngine.UI; UnityEngine is not here): Text, Image, Button, InputField, Scrollbar and mesh effects keep their state.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// SetVerticesDirty does nothing and no mesh is ever built. Unity rebuilds the graphic's mesh
    /// and passes it to each mesh effect's ModifyMesh.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
        public void SetVerticesDirty() { }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Texture mainTexture => sprite?.texture;
        public bool IsActive() => isActiveAndEnabled;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }

    public class Scrollbar : MonoBehaviour
    {
        float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void AddUIVertexQuad(UIVertex[] quad) => verts.AddRange(quad);
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        // the object's own Graphic, if it has one (a placeholder does not make one up: an NGUI label is none)
        protected Graphic graphic => (Graphic)gameObject.GetComponent(typeof(Graphic));
        public abstract void ModifyMesh(VertexHelper vh);
        protected virtual void OnDestroy() { }
        public bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
        public static UIVertex simpleVert = new UIVertex { color = Color.white };
    }
}
