/*
 * Draws a textured polygon inside an NGUI texture widget, either solid or as a ring of set
 * thickness, with a per-vertex radius scale and a rotation. When NGUI asks for geometry, OnFill
 * rebuilds the mesh: OnPopulateMesh adds one quad per edge to a Unity UI VertexHelper, reads the
 * vertices back into its own lists, and OnFill copies those into NGUI's buffers. The DrawPolygon
 * overloads only set sides, distances and rotation; the shape changes on the next fill.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("NGUI/UI/NGUI TexturePolygon")]

public class UITexturePolygon : UITexture {

    List<UIVertex> verts = new List<UIVertex>();

    private List<Vector3> verts_ngui = new List<Vector3>();
    private List<Vector2> uvs_ngui = new List<Vector2>();

    private List<Color> cols_ngui = new List<Color>();

    /// <summary>
    /// True fills each edge's quad to the centre; false draws a ring thickness wide.
    /// </summary>
    public bool fill = true;

    /// <summary>
    /// Clamped on each rebuild to between 0 and half the smaller side.
    /// </summary>
    public float thickness = 5.0f;

    [Range(0.0f, 360.0f)]
    public float rotation;

    [Range(3.0f, 360.0f)]
    public int sides = 3;

    [Range(0.0f, 1.0f)]
    public float[] VerticesDistances = new float[3];

    private float size;

    protected override void Awake()
    {
        base.Awake();
    }

    public void DrawPolygon(int _sides)
    {
        sides = _sides;
        // Length sides+1: the last entry stays 0 here but OnPopulateMesh copies entry 0 into it.
        VerticesDistances = new float[_sides + 1];
        for(int i = 0; i < _sides; i++)
        {
            VerticesDistances[i] = 1.0f;
        }
        rotation = 0.0f;
    }

    public void DrawPolygon(int _sides, float[] _VerticesDistances)
    {
        sides = _sides;
        // An array whose length is not sides+1 is replaced by all ones on the next rebuild.
        VerticesDistances = _VerticesDistances;
        rotation = 0.0f;
    }
    public void DrawPolygon(int _sides, float[] _VerticesDistances  , float _rotation)
    {
        sides = _sides;
        VerticesDistances = _VerticesDistances;
        rotation = _rotation;
    }


    public override void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        OnPopulateMesh();
        verts.Clear();
        uvs.Clear();
        cols.Clear();
        for (int i = 0; i < verts_ngui.Count; ++i)
        {
            verts.Add(verts_ngui[i]);
            uvs.Add(uvs_ngui[i]);
            cols.Add(cols_ngui[i]);
        }
    }

    protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
    {
        // Four fixed slots: callers pass exactly four vertices, one quad.
        UIVertex[] vbo = new UIVertex[4];
        for (int i = 0; i < vertices.Length; i++)
        {
            var vert = UIVertex.simpleVert;
            vert.color = color;
            vert.position = vertices[i];
            vert.uv0 = uvs[i];
            vbo[i] = vert;
        }
        return vbo;
    }

    protected void OnPopulateMesh()
    {
        if (mainTexture == null)
        {
            // Falls back to a white texture so the polygon still shows in the widget colour.
            mainTexture = Texture2D.whiteTexture;
        }

        size = width;
        if (width > height)
        {
            size = height;
        }
        else
        {
            size = width;
        }

        // Example: a 100 by 80 widget gives size 80, so thickness is clamped to at most 40.
        thickness = Mathf.Clamp(thickness, 0f, size / 2);

        UnityEngine.UI.VertexHelper vh = new UnityEngine.UI.VertexHelper();

        verts_ngui.Clear();
        uvs_ngui.Clear();
        cols_ngui.Clear();

        Vector2 prevX = Vector2.zero;
        Vector2 prevY = Vector2.zero;

        Vector2 uv00 = new Vector2(0f, 0f);
        Vector2 uv01 = new Vector2(0f, 1f);
        Vector2 uv11 = new Vector2(1f, 1f);
        Vector2 uv10 = new Vector2(1f, 0f);

        float angle = 360.0f / sides;

        // One extra vertex repeats the first so the last edge closes the ring; five sides give 72°
        // steps from 0 to 360.
        int m = sides + 1;
        if(VerticesDistances.Length != m)
        {
            VerticesDistances = new float[m];
            for (int j = 0; j < m - 1; j++)
            {
                VerticesDistances[j] = 1.0f;
            }
        }
        VerticesDistances[m - 1] = VerticesDistances[0];

        for (int i = 0; i < m; i++)
        {
            // Radii are negative, placing each vertex opposite its angle; size 100, distance 1,
            // thickness 5 gives outer -50 and inner -45.
            float outer = -0.5f * (size) * VerticesDistances[i];
            float inner = -0.5f * (size) * (VerticesDistances[i]) + (thickness);

            float c = Mathf.Cos((i * angle + rotation) * Mathf.Deg2Rad);
            float s = Mathf.Sin((i * angle + rotation) * Mathf.Deg2Rad);
            uv00 = new Vector2(0f, 1f);
            uv01 = new Vector2(1f, 1f);
            uv11 = new Vector2(1f, 0f);
            uv10 = new Vector2(0f, 0f);

            // Quad corners are previous outer, current outer, current inner and previous inner; on
            // the first pass the previous points are the origin.
            var curX = prevX;
            var curY = new Vector2(outer * c, outer * s);

            Vector2 outerVertice = new Vector2(outer * c, outer * s);
            Vector2 innerVertice;
            Vector2 prevInner;

            if (fill)
            {
                innerVertice = Vector2.zero;
                prevInner = Vector2.zero;
            }
            else
            {
                innerVertice = new Vector2(inner * c, inner * s);
                prevInner = prevY;
            }

            prevX = outerVertice;
            prevY = innerVertice;
            vh.AddUIVertexQuad(SetVbo(new[] { curX, curY, innerVertice, prevInner }, new[] { uv00, uv01, uv11, uv10 }));

        }

        List<UIVertex> vUIVertice = new List<UIVertex>();

        // Read back in insertion order, so every four vertices form one quad for NGUI's buffers.
        for (int i = 0; i < vh.currentVertCount; ++i)
        {
            UIVertex vUIVer;
            vUIVer = new UIVertex();
            vh.PopulateUIVertex(ref vUIVer, i);
            vUIVertice.Add(vUIVer);
        }

        for (int i = 0; i < vUIVertice.Count; ++i)
        {
            UIVertex v = vUIVertice[i];
            verts_ngui.Add(v.position);
            uvs_ngui.Add(v.uv0);
            cols_ngui.Add(this.color);
        }
    }
}
