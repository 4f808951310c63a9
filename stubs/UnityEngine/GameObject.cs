// Stand-in for the Unity engine: GameObject (components, active state, tags, layers, scene lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        // Prefab assets live outside the scene: never active in the hierarchy, never found, no lifecycle.
        internal readonly bool asset;
        bool active = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = (Transform)AddRaw(typeof(Transform));
            if (!asset) Runtime.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentT != null ? transform.parentT.go.activeInHierarchy : !asset);
        // Active up the chain, prefab assets included (component lookups on assets see their active parts).
        internal bool ActiveUp => active && (transform.parentT == null || transform.parentT.go.ActiveUp);

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            Runtime.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = AddRaw(componentType);
            if (activeInHierarchy) Runtime.Wake(c);
            return c;
        }

        // Adds without lifecycle calls (prefab building and cloning wake the whole tree afterwards).
        internal Component AddRaw(Type t)
        {
            if (t == typeof(Transform) && transform != null) return transform;
            if (t == typeof(RectTransform) || (RectTransform.Needs(t) && !(transform is RectTransform)))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform { go = this };
                if (transform != null) { rt.Adopt(transform); comps[0] = rt; } else comps.Add(rt);
                transform = rt;
                if (t == typeof(RectTransform)) return rt;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (transform == null) transform = (Transform)c;
            if (c is MonoBehaviour mb && !asset) Runtime.Track(mb);
            c.Added();
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }

        void Collect<T>(List<T> res, bool inactive, bool one)
        {
            if (!inactive && !active) return;
            foreach (var c in comps) if (c is T t) { res.Add(t); if (one) return; }
            foreach (var k in transform.kids.ToArray()) { k.go.Collect(res, inactive, one); if (one && res.Count > 0) return; }
        }
        List<T> Down<T>(bool inactive, bool one)
        {
            var res = new List<T>();
            if (inactive || ActiveUp) Collect(res, inactive, one);
            return res;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var l = Down<T>(includeInactive, true); return l.Count > 0 ? l[0] : default(T); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Down<T>(includeInactive, false).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
                if (t.go.ActiveUp) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        // Only live objects of the scene that are active in the hierarchy are found.
        public static GameObject Find(string name)
        {
            foreach (var g in Runtime.objects) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Runtime.objects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}
