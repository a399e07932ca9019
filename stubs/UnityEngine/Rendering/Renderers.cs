// Stand-in for Unity's engine (UnityEngine): renderers and meshes keep their materials and geometry; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here, unlike Unity, which reports true while any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        public int sortingOrder { get; set; }
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                var spriteRenderer = this as SpriteRenderer;
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds
                    : spriteRenderer != null && spriteRenderer.sprite != null ? spriteRenderer.sprite.bounds : new Bounds();
                // Scales the local box by lossyScale and ignores rotation, unlike Unity, whose
                // world bounds enclose the rotated box.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }

        public Material sharedMaterial { get { return m_Shared.Length > 0 ? m_Shared[0] : null; } set { m_Shared = new[] { value }; m_Instanced = false; } }
        public Material material { get { return materials.FirstOrDefault(); } set { sharedMaterial = value; m_Instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    m_Instanced = true;
                }
                return (Material[])m_Shared.Clone();
            }
            set { m_Shared = value ?? new Material[0]; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Vector2 m_Size;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; if (value != null) m_Size = value.rect.size / value.pixelsPerUnit; } }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Mesh.m_Instance) m_Mesh = m_Mesh.Copy();
                return m_Mesh ?? (m_Mesh = new Mesh { m_Instance = true });
            }
            set { m_Mesh = value; }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        internal bool m_Instance;
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; } }
        public int vertexCount { get { return m_Vertices.Length; } }
        /// <summary>
        /// These arrays come back as the stored objects, so editing one changes the mesh, unlike
        /// Unity, which returns copies.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Bounds bounds { get; set; }

        internal Mesh Copy()
        {
            return new Mesh
            {
                m_Instance = true, name = name + " Instance", m_Vertices = (Vector3[])m_Vertices.Clone(), triangles = (int[])triangles.Clone(),
                uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), colors = (Color[])colors.Clone(), normals = (Vector3[])normals.Clone(),
                tangents = (Vector4[])tangents.Clone(), bounds = bounds
            };
        }

        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            var uvs = new List<Vector2>();
            var uvs2 = new List<Vector2>();
            var cols = new List<Color>();
            foreach (var part in combine)
            {
                if (part.mesh == null) continue;
                int offset = verts.Count;
                foreach (var v in part.mesh.m_Vertices) verts.Add(useMatrices ? part.transform.MultiplyPoint3x4(v) : v);
                tris.AddRange(part.mesh.triangles.Select(t => t + offset));
                uvs.AddRange(part.mesh.uv);
                uvs2.AddRange(part.mesh.uv2);
                cols.AddRange(part.mesh.colors);
            }
            // Normals and tangents keep their old arrays here, unlike Unity, which also combines
            // them from the parts.
            m_Vertices = verts.ToArray();
            triangles = tris.ToArray();
            uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
            uv2 = uvs2.Count == verts.Count ? uvs2.ToArray() : new Vector2[0];
            colors = cols.Count == verts.Count ? cols.ToArray() : new Color[0];
            RecalculateBounds();
        }
    }
}
