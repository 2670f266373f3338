// Stand-in for part of the Unity engine: Transform (TRS through parents, hierarchy) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = Quaternion.Norm(value); }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = Quaternion.Norm(parentT == null ? Quaternion.Norm(value) : Quaternion.Inverse(parentT.rotation) * Quaternion.Norm(value));
        }

        internal Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        // Setting up rotates so that local +Y points along the value.
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromTo(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        // Objects made from a blank prefab create the missing children.
        public Transform GetChild(int index)
        {
            while (index >= children.Count && gameObject.fillsIn) new GameObject("Child" + children.Count, true, true).transform.Attach(this);
            return children[index];
        }
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        // Unity's default: the world pose stays as it was.
        public void SetParent(Transform p) => SetParent(p, true);

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (Transform a = p; a != null; a = a.parentT) if (a == this) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = null;
            if (p != null) Attach(p);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        internal void Attach(Transform p) { parentT = p; p.children.Add(this); }

        public void SetSiblingIndex(int index)
        {
            // A transform with no parent keeps its place here, unlike Unity, which reorders a root
            // object among the scene's root objects.
            if (parentT == null) return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        // "a/b" over children, inactive ones too; objects made from a blank prefab create what is missing.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.FindChild(part, true);
                if (t == null) return null;
            }
            return t;
        }

        internal Transform FindChild(string childName, bool fillIn)
        {
            foreach (Transform c in children)
                if (!c.gameObject.destroyed && c.gameObject.name == childName) return c;
            if (!fillIn || !gameObject.fillsIn) return null;
            var g = new GameObject(childName, true, true);
            g.transform.Attach(this);
            return g.transform;
        }

        internal virtual void CopyPose(Transform from) { lp = from.lp; lr = from.lr; ls = from.ls; }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
        // Stand-in: the anchored position is the local x, y (anchors and pivot at the parent's centre).
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        internal override void CopyPose(Transform from)
        {
            base.CopyPose(from);
            if (from is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
