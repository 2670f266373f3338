// Stand-in for part of the Unity engine: Object (Unity-null rule, deferred Destroy, Instantiate by cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) { objectName = value; }

        // A destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Unity's Equals treats a destroyed object as equal to null; this one compares references
        /// only, so a destroyed object's Equals(null) is false.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !Player.pendingDestroy.Contains(obj)) Player.pendingDestroy.Add(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            Transform t = root.transform;
            if (parent != null) t.SetParent(parent, false);
            t.position = position;
            t.rotation = rotation;
            foreach (var (_, dst) in pairs)
            {
                try { dst.OnCloned(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            Transform st = src.transform;
            var dst = new GameObject(src.name, src.fillsIn, st is RectTransform);
            dst.tag = src.tag;
            dst.SetActive(src.activeSelf);
            map[src] = dst;
            map[st] = dst.transform;
            dst.transform.CopyPose(st);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component k = dst.AddComponentInternal(c.GetType());
                map[c] = k;
                pairs.Add((c, k));
            }
            foreach (Transform child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject kid = CloneTree(child.gameObject, map, pairs);
                kid.transform.Attach(dst.transform);
            }
            return dst;
        }

        // Every instance field from the component's class up to Component (the engine's own state excluded).
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                // Unity copies only serialized fields, so private or NonSerialized fields keep
                // their initializer values in a Unity clone; here every instance field is copied,
                // and references into the cloned tree are pointed at their copies.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) list.Add(Remap(e, map));
                return list;
            }
            if (v is ICloneable c && !(v is Delegate)) return c.Clone();
            return v;
        }
    }
}
