// Stand-in for part of the Unity engine: GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool fillsIn;   // made from a blank prefab: Find/GetComponent fill in what is missing
        internal bool isAsset;   // an asset root (a prefab from Resources.Load)
        bool active = true;
        Transform tr;

        public GameObject(string name) : this(name, false, false) { }
        internal GameObject(string name, bool fillsIn, bool rect)
        {
            this.name = name;
            this.fillsIn = fillsIn;
            tr = fillsIn || rect ? new RectTransform() : new Transform();
            Attach(tr);
            Player.objects.Add(this);
        }

        public Transform transform => tr;
        public string tag { get; internal set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                if (destroyed) return false;
                Transform t = tr;
                while (t.parent != null) t = t.parent;
                return !t.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (!value) Player.StopInactiveCoroutines();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponentInternal(typeof(T));

        internal Component AddComponentInternal(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr as RectTransform ?? ReplaceTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Player.behaviours.Add(mb);
        }

        // Unity swaps a Transform for a RectTransform when one is added.
        RectTransform ReplaceTransform()
        {
            var rt = new RectTransform { go = this };
            rt.CopyPose(tr);
            Transform parent = tr.parent;
            if (parent != null) parent.children[parent.children.IndexOf(tr)] = rt;
            rt.parentT = parent;
            foreach (Transform child in tr.children) { child.parentT = rt; rt.children.Add(child); }
            tr.children.Clear();
            tr.destroyed = true;
            components[components.IndexOf(tr)] = rt;
            tr = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            Type type = typeof(T);
            // Unlike Unity, whose GetComponent gives null for a missing component, an object from
            // a blank prefab gets one added and returned here.
            if (fillsIn && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return (T)(object)AddComponentInternal(type);
            return default;
        }

        // Active scene objects by name, or by "a/b" path from a root object.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject g in Player.SceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[0]) continue;
                if (parts.Length == 1 && !name.StartsWith("/")) return g;
                if (g.transform.parent != null) continue;
                Transform t = g.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i], false);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get => go.tag; set => go.tag = value; }
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (t.gameObject.destroyed || (!includeInactive && !t.gameObject.activeInHierarchy)) return;
            foreach (Component c in t.gameObject.components)
                if (c is T x && !c.destroyed) found.Add(x);
            foreach (Transform child in t.children) Collect(child, includeInactive, found);
        }

        // Called on each component made by Instantiate, after its fields were copied.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
