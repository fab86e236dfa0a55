// Stand-in for Unity's rendering holders (no drawing here): materials, textures, sprites, meshes, renderers, Camera, RenderSettings and Gizmos keep plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Shader : Object
{
    /// <summary>
    /// Any name gives a new Shader here, while Unity returns null for a shader it cannot find.
    /// </summary>
    public static Shader Find(string name)
    {
        return new Shader { name = name };
    }
}

public class Material : Object
{
    // Property values by name.
    [Serializable]
    private struct Property
    {
        public string name;
        public Color color;
        public Texture texture;
        public bool hasColor;
        public bool hasTexture;
    }

    private List<Property> properties = new List<Property>();

    public Shader shader { get; set; }

    public Material(Shader shader)
    {
        this.shader = shader;
        name = shader == null ? "" : shader.name;
    }

    private int Find(string propertyName)
    {
        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].name == propertyName)
            {
                return i;
            }
        }
        return -1;
    }

    private Property Get(string propertyName)
    {
        int i = Find(propertyName);
        return i < 0 ? new Property { name = propertyName } : properties[i];
    }

    private void Put(Property p)
    {
        int i = Find(p.name);
        if (i < 0)
        {
            properties.Add(p);
        }
        else
        {
            properties[i] = p;
        }
    }

    public Color color
    {
        get { return GetColor("_Color"); }
        set { SetColor("_Color", value); }
    }

    public Texture mainTexture
    {
        get { return GetTexture("_MainTex"); }
        set { SetTexture("_MainTex", value); }
    }

    public void SetColor(string propertyName, Color value)
    {
        var p = Get(propertyName);
        p.color = value;
        p.hasColor = true;
        Put(p);
    }

    public Color GetColor(string propertyName)
    {
        var p = Get(propertyName);
        return p.hasColor ? p.color : (propertyName == "_Color" ? Color.white : Color.clear);
    }

    public void SetTexture(string propertyName, Texture value)
    {
        var p = Get(propertyName);
        p.texture = value;
        p.hasTexture = true;
        Put(p);
    }

    public Texture GetTexture(string propertyName)
    {
        return Get(propertyName).texture;
    }
}

public class Texture : Object
{
    internal int widthValue;
    internal int heightValue;

    public virtual int width
    {
        get { return widthValue; }
        set { widthValue = value; }
    }

    public virtual int height
    {
        get { return heightValue; }
        set { heightValue = value; }
    }
}

public sealed class Texture2D : Texture
{
    public Texture2D(int width, int height)
    {
        widthValue = width;
        heightValue = height;
    }
}

public sealed class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }
    public float pixelsPerUnit { get; private set; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
        return Create(texture, rect, pivot, 100f);
    }

    // pivot is given relative to the rect (0..1); Sprite.pivot is in pixels, as in Unity.
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
    {
        return new Sprite
        {
            texture = texture,
            rect = rect,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit,
            name = ReferenceEquals(texture, null) ? "" : texture.name
        };
    }
}

[Serializable]
public struct BoneWeight
{
    public int boneIndex0;
    public float weight0;
}

public sealed class Mesh : Object
{
    private Vector3[] m_Vertices = new Vector3[0];
    private Vector3[] m_Normals = new Vector3[0];
    private Vector2[] m_Uv = new Vector2[0];
    private int[] m_Triangles = new int[0];
    private BoneWeight[] m_BoneWeights = new BoneWeight[0];
    private Matrix4x4[] m_Bindposes = new Matrix4x4[0];

    public Vector3[] vertices
    {
        get { return (Vector3[])m_Vertices.Clone(); }
        set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
    }

    public Vector3[] normals
    {
        get { return (Vector3[])m_Normals.Clone(); }
        set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
    }

    public Vector2[] uv
    {
        get { return (Vector2[])m_Uv.Clone(); }
        set { m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
    }

    public int[] triangles
    {
        get { return (int[])m_Triangles.Clone(); }
        set
        {
            var tris = value ?? new int[0];
            foreach (int i in tris)
            {
                // Out-of-range indices throw here, whereas Unity logs an error instead of
                // throwing.
                if (i < 0 || i >= m_Vertices.Length)
                {
                    throw new ArgumentException("Mesh.triangles: index " + i + " is out of bounds for " + m_Vertices.Length + " vertices");
                }
            }
            m_Triangles = (int[])tris.Clone();
        }
    }

    public BoneWeight[] boneWeights
    {
        get { return (BoneWeight[])m_BoneWeights.Clone(); }
        set { m_BoneWeights = (BoneWeight[])(value ?? new BoneWeight[0]).Clone(); }
    }

    public Matrix4x4[] bindposes
    {
        get { return (Matrix4x4[])m_Bindposes.Clone(); }
        set { m_Bindposes = (Matrix4x4[])(value ?? new Matrix4x4[0]).Clone(); }
    }

    /// <summary>
    /// Empty in this stub: Unity recomputes the bounding box from the vertices, but here nothing
    /// changes.
    /// </summary>
    public void RecalculateBounds()
    {
    }

    /// <summary>
    /// Empty here, whereas Unity computes normals from the triangles and vertices, so normals keep
    /// whatever was last set.
    /// </summary>
    public void RecalculateNormals()
    {
    }
}

public sealed class MeshFilter : Component
{
    private Mesh m_Mesh;

    public Mesh sharedMesh
    {
        get { return m_Mesh; }
        set { m_Mesh = value; }
    }

    /// <summary>
    /// Unity's mesh getter hands back a copy of the shared mesh made for this filter on first use;
    /// here mesh and sharedMesh share one field, so editing either changes the same Mesh.
    /// </summary>
    public Mesh mesh
    {
        get { return m_Mesh; }
        set { m_Mesh = value; }
    }
}

public class Renderer : Component
{
    private Material[] m_Materials = new Material[0];

    public bool enabled { get; set; } = true;
    public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

    public Material sharedMaterial
    {
        get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
        set
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            else
            {
                m_Materials = (Material[])m_Materials.Clone();
            }
            m_Materials[0] = value;
        }
    }
}

public class MeshRenderer : Renderer
{
}

public class SkinnedMeshRenderer : Renderer
{
    public Mesh sharedMesh { get; set; }
    public Transform[] bones { get; set; } = new Transform[0];
    public Transform rootBone { get; set; }
}

public sealed class Camera : Behaviour
{
    public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
    public float fieldOfView { get; set; } = 60f;
}

public static class RenderSettings
{
    static RenderSettings()
    {
        Engine.OnReset += ResetState;
    }

    public static bool fog { get; set; }
    public static Color fogColor { get; set; } = DefaultFogColor;
    public static float fogStartDistance { get; set; }
    public static float fogEndDistance { get; set; } = 300f;

    private static Color DefaultFogColor { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

    private static void ResetState()
    {
        fog = false;
        fogColor = DefaultFogColor;
        fogStartDistance = 0f;
        fogEndDistance = 300f;
    }
}

// Editor-only drawing in Unity; nothing is drawn here.
public static class Gizmos
{
    public static void DrawLine(Vector3 from, Vector3 to)
    {
    }
}
