// Stand-in for Unity's art assets (UnityEngine is not here): textures, sprites, materials and clips are blank objects that keep what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4) { name = "white" };
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        RenderTexture(int width, int height) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height);
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() => true;
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D(2, 2);
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Color color { get; set; } = Color.white;
        public bool HasProperty(string name) => name == "_Color" || name == "_MainTex" || props.ContainsKey(name);
        public void SetTextureOffset(string name, Vector2 value) => props[name] = value;
        public Vector2 GetTextureOffset(string name) => props.TryGetValue(name, out var v) && v is Vector2 o ? o : Vector2.zero;
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => props[name] = value;
        public Vector4 GetVector(string name) => props.TryGetValue(name, out var v) && v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : Vector4.zero;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
