// Stand-in for part of the Unity engine: colliders as world boxes and Physics.Raycast against them.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The collider's local box (center, size); null when it has none.
        internal virtual Bounds? LocalBox() { return null; }

        // The axis-aligned box around the local box's corners taken through the transform.
        internal bool WorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            Bounds? local = LocalBox();
            if (local == null) return false;
            Vector3 c = local.Value.center, e = local.Value.extents;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z)));
                if (i == 0) { min = max = p; continue; }
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override Bounds? LocalBox() { return new Bounds(center, size); }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds? LocalBox()
        {
            Mesh m = sharedMesh;
            if (m == null) { MeshFilter mf = gameObject.GetComponent<MeshFilter>(); if (mf != null) m = mf.mesh; }
            return m == null ? (Bounds?)null : m.bounds;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        // Slab test against each enabled collider's world box; the nearest hit wins. A ray starting inside a box misses it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            if (len == 0f) return false;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x / len, direction.y / len, direction.z / len };
            bool found = false;
            foreach (Collider col in Player.SceneComponents<Collider>())
            {
                // Each collider counts as the axis-aligned world box around its local bounds, so a
                // rotated box is widened and a MeshCollider's triangles are never tested, unlike
                // Unity; the hit normal therefore always lies along a world axis.
                if (!col.enabled || !col.WorldBox(out Vector3 bmin, out Vector3 bmax)) continue;
                float[] lo = { bmin.x, bmin.y, bmin.z }, hi = { bmax.x, bmax.y, bmax.z };
                float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (d[a] == 0f) { miss = o[a] < lo[a] || o[a] > hi[a]; continue; }
                    float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tIn) { tIn = t1; axis = a; }
                    tOut = Math.Min(tOut, t2);
                    miss = tIn > tOut;
                }
                if (miss || axis < 0 || tIn < 0f || tIn > maxDistance || (found && tIn >= hitInfo.distance)) continue;
                float[] n = new float[3];
                n[axis] = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit
                {
                    point = new Vector3(o[0] + d[0] * tIn, o[1] + d[1] * tIn, o[2] + d[2] * tIn),
                    normal = new Vector3(n[0], n[1], n[2]),
                    collider = col,
                    distance = tIn
                };
                found = true;
            }
            return found;
        }
    }
}
