// Stand-in for part of the Unity engine: materials as property bags, renderers and meshes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner; // the renderer this copy was made for, if any

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            props = new Dictionary<string, object>(source.props);
            keywords = new HashSet<string>(source.keywords);
            renderQueue = source.renderQueue;
        }

        public int renderQueue { get; set; } = -1;

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        internal Vector4 GetVector(string name) { return Get<Vector4>(name); }
        internal bool HasVector(string name) { return props.TryGetValue(name, out object v) && v is Vector4; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        T Get<T>(string name) { return props.TryGetValue(name, out object v) && v is T t ? t : default(T); }
    }

    public class Renderer : Component
    {
        Material[] mats;

        // This renderer's own copies: a material not yet copied for it is replaced by a copy on first get.
        public Material material
        {
            get { return Own()[0]; }
            set { Shared(); mats[0] = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Own().Clone(); }
            // Setting an empty array clears the list, so the next get gives one default material
            // again, unlike Unity, where a renderer can keep zero materials.
            set { mats = value == null || value.Length == 0 ? null : (Material[])value.Clone(); }
        }

        Material[] Shared()
        {
            if (mats == null) mats = new[] { new Material("Default-Material") };
            return mats;
        }

        Material[] Own()
        {
            Shared();
            for (int i = 0; i < mats.Length; i++)
                if (mats[i] != null && mats[i].owner != this)
                {
                    var copy = new Material(mats[i]) { owner = this };
                    copy.name = mats[i].name + " (Instance)";
                    mats[i] = copy;
                }
            return mats;
        }

        // A clone starts sharing the original's materials and makes its own copies when asked.
        internal override void OnCloned()
        {
            base.OnCloned();
            if (mats != null) mats = (Material[])mats.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }

        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min = verts[0], max = verts[0];
                foreach (Vector3 v in verts)
                {
                    min = new Vector3(System.Math.Min(min.x, v.x), System.Math.Min(min.y, v.y), System.Math.Min(min.z, v.z));
                    max = new Vector3(System.Math.Max(max.x, v.x), System.Math.Max(max.y, v.y), System.Math.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }
}
