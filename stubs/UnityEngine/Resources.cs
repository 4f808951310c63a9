// Stand-in for the Unity engine: Resources (JSON prefabs under Runtime.ResourcesPath, blank placeholders for missing art)
// and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Prefabs.Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Prefabs.Load(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => Prefabs.Load(path, typeof(T)) as T;
        // Drops the loaded assets; the next Load builds them again (objects still holding one keep it).
        public static void UnloadUnusedAssets() { Prefabs.Clear(); }
    }

    static class Prefabs
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> types;
        static Assembly game;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Clear() { cache.Clear(); }

        internal static Object Load(string path, Type type)
        {
            // Prefabs are read from JSON files under Runtime.ResourcesPath, whereas Unity loads
            // assets built from Resources folders.
            string file = Path.Combine(Runtime.ResourcesPath, path + ".json");
            bool fab = File.Exists(file) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type));
            if (!fab && type == typeof(Object)) type = Guess(path);
            string key = (fab ? "" : type.FullName) + ":" + path;
            // For a GameObject or asset type, a path with no prefab file gives a cached blank
            // placeholder, where Unity returns null; a cached entry is built again only once it
            // has been destroyed.
            if (!cache.TryGetValue(key, out var o) || !o) cache[key] = o = fab ? Build(file) : Blank(path, type);
            return typeof(Component).IsAssignableFrom(type) ? (o as GameObject)?.GetComponent(type) : o;
        }

        // Type of the art a path with no prefab file stands for, by its folder.
        static Type Guess(string path)
        {
            string d = path.Split('/')[0].ToLowerInvariant();
            return d.StartsWith("material") ? typeof(Material) : d.StartsWith("sprite") || d == "bthumbs" ? typeof(Sprite)
                : d.StartsWith("sound") || d.StartsWith("audio") || d.StartsWith("music") ? typeof(AudioClip) : typeof(GameObject);
        }

        // Missing art is a blank placeholder named after the path: a model (root + child with a box mesh) or an empty asset.
        static Object Blank(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var root = new GameObject(name, true);
                var child = new GameObject(name + " model", true);
                child.transform.SetParent(root.transform, false);
                ((MeshFilter)child.AddRaw(typeof(MeshFilter))).sharedMesh = BoxMesh(name);
                child.AddRaw(typeof(MeshRenderer));
                return root;
            }
            if (type == typeof(Mesh)) return BoxMesh(name);
            var a = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(null)
                ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            a.name = name;
            return a;
        }

        // A box 16 wide and 16 tall standing on the origin.
        static Mesh BoxMesh(string name)
        {
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) == 0 ? -8 : 8, (i & 2) == 0 ? 0 : 16, (i & 4) == 0 ? -8 : 8);
            return new Mesh { name = name, vertices = v };
        }

        // ---- prefab files ----
        static JsonElement Parse(string file) =>
            JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;

        static GameObject Build(string file)
        {
            var todo = new List<KeyValuePair<Component, JsonElement>>();
            var root = Node(Parse(file), null, todo, file);
            foreach (var kv in todo) Bind(kv.Key, kv.Value, root, file);
            return root;
        }

        // An object with "prefab" is a nested prefab instance: that prefab's tree, with this object's name, place and values over it.
        static GameObject Node(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> todo, string file)
        {
            bool named = e.TryGetProperty("name", out var n);
            GameObject g;
            if (e.TryGetProperty("prefab", out var fab))
            {
                string inner = Path.Combine(Runtime.ResourcesPath, fab.GetString() + ".json");
                g = Node(Parse(inner), parent, todo, inner);
                if (named) g.name = n.GetString();
            }
            else
            {
                g = new GameObject(named ? n.GetString() : "GameObject", true);
                if (parent != null)
                {
                    if (parent is RectTransform) g.AddRaw(typeof(RectTransform));
                    g.transform.SetParent(parent, false);
                }
            }
            if (e.TryGetProperty("tag", out var v)) g.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) g.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
            if (e.TryGetProperty("active", out v) && !v.GetBoolean()) g.SetActive(false);
            if (e.TryGetProperty("components", out v))
                foreach (var p in v.EnumerateObject())
                {
                    var type = FindType(p.Name, file);
                    todo.Add(new KeyValuePair<Component, JsonElement>(g.comps.FirstOrDefault(c => c.GetType() == type) ?? g.AddRaw(type), p.Value));
                }
            var t = g.transform;
            if (e.TryGetProperty("localPosition", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null, null, file);
            if (e.TryGetProperty("position", out v)) t.position = (Vector3)Value(v, typeof(Vector3), null, null, file);
            if (e.TryGetProperty("rotation", out v)) t.rotation = Quaternion.Euler((Vector3)Value(v, typeof(Vector3), null, null, file));
            if (e.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null, null, file);
            if (e.TryGetProperty("children", out v)) foreach (var c in v.EnumerateArray()) Node(c, t, todo, file);
            return g;
        }

        // Component types by simple name: the engine stand-in first, then the game's Assembly-CSharp.
        static Type FindType(string name, string file)
        {
            if (game == null)
            {
                game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
                if (game == null) try { game = Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
                types = new Dictionary<string, Type>();
                foreach (var a in new[] { typeof(Object).Assembly, game })
                    if (a != null)
                        foreach (var t in a.GetTypes())
                            if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) { types.TryAdd(t.Name, t); types.TryAdd(t.FullName, t); }
            }
            return types.TryGetValue(name, out var r) ? r : throw new InvalidDataException(file + ": no component type " + name);
        }

        // Sets the given values; reference fields left unset bind to the prefab object of the same name.
        static void Bind(Component c, JsonElement spec, GameObject root, string file)
        {
            var type = c.GetType();
            var given = new HashSet<string>();
            foreach (var p in spec.EnumerateObject())
            {
                var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                var pr = f == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (f == null && pr?.SetMethod == null) throw new InvalidDataException(file + ": " + type.Name + " has no public field " + p.Name);
                object val = Value(p.Value, f?.FieldType ?? pr.PropertyType, c, root, file);
                if (f != null) f.SetValue(c, val); else pr.SetValue(c, val);
                given.Add(p.Name);
            }
            if (type.Assembly == typeof(Object).Assembly) return;
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Unity's serializer never leaves a public array or list null: it comes out empty.
                var ft = f.FieldType;
                if (f.GetValue(c) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                if (given.Contains(f.Name) || !(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) || f.GetValue(c) as Object) continue;
                // Unity leaves an unassigned reference null. Here a GameObject or component field
                // that the prefab file does not set and that holds no live object is filled from
                // the first object in the prefab whose name equals the field name, searched
                // depth-first from the root.
                var g = Named(root, f.Name);
                object val = g == null ? null : f.FieldType == typeof(GameObject) ? g : (object)g.GetComponent(f.FieldType);
                if (val != null) f.SetValue(c, val);
            }
        }

        static GameObject Named(GameObject g, string name)
        {
            if (g.name == name) return g;
            foreach (var k in g.transform.kids) { var r = Named(k.go, name); if (r != null) return r; }
            return null;
        }

        // "" is the root; "a/b" goes down from the root by child names; a single name is searched anywhere in the prefab.
        static GameObject At(GameObject root, string path)
        {
            if (path == "") return root;
            GameObject g = root;
            foreach (var part in path.Split('/')) g = g?.transform.kids.Select(k => k.go).FirstOrDefault(k => k.name == part);
            return g ?? (path.Contains("/") ? null : Named(root, path));
        }

        static object Value(JsonElement v, Type t, Component owner, GameObject root, string file)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(UnityEvent).IsAssignableFrom(t))
            {
                var ev = (UnityEvent)Activator.CreateInstance(t);
                foreach (var call in v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(x => x.GetString()) : new[] { v.GetString() })
                    ev.AddPersistent(Target(owner.go, call), call);
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                string path = v.GetString();
                if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Resources.Load(path, t);
                var g = At(root, path);
                if (g == null && File.Exists(Path.Combine(Runtime.ResourcesPath, path + ".json"))) return Resources.Load(path, t);
                object r = t == typeof(GameObject) ? g : g?.GetComponent(t);
                return r ?? throw new InvalidDataException(file + ": no " + t.Name + " at " + path);
            }
            var elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null && v.ValueKind == JsonValueKind.Array)
            {
                var items = v.EnumerateArray().Select(x => Value(x, elem, owner, root, file)).ToArray();
                var list = t.IsArray ? (IList)Array.CreateInstance(elem, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (t.IsValueType && v.ValueKind == JsonValueKind.Array)
            {
                var f = v.EnumerateArray().Select(x => (object)(float)x.GetDouble()).ToArray();
                if (t == typeof(Quaternion) && f.Length == 3) return Quaternion.Euler((float)f[0], (float)f[1], (float)f[2]);
                var ctor = t.GetConstructor(Enumerable.Repeat(typeof(float), f.Length).ToArray());
                return ctor != null ? ctor.Invoke(f) : throw new InvalidDataException(file + ": " + t.Name + " takes no " + f.Length + " numbers");
            }
            return JsonSerializer.Deserialize(v.GetRawText(), t, new JsonSerializerOptions { IncludeFields = true });
        }

        // "Method" or "Type.Method": the nearest component, on the button's object or above it, with that public method.
        // When it is outside the prefab the call is resolved when invoked, from where the button then is.
        static Object Target(GameObject from, string call)
        {
            for (var t = from.transform; t != null; t = t.parentT)
                foreach (var c in t.go.comps) if (UnityEvent.Has(c, call)) return c;
            return from;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.position = place ? pos : src.transform.position;
            root.transform.rotation = place ? rot : src.transform.rotation;
            foreach (var kv in map) if (kv.Key is Component c && c.GetType() != typeof(Transform)) CopyFields(c, (Component)kv.Value, map);
            Runtime.WakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            if (!src.activeSelf) g.SetActive(false);
            map[src] = g;
            foreach (var c in src.comps) map[c] = g.AddRaw(c.GetType());
            Transform s = src.transform, t = g.transform;
            if (parent != null) { t.parentT = parent; parent.kids.Add(t); }
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (var k in s.kids) CopyTree(k.go, t, map);
            return g;
        }

        // What Unity serializes: every field of the engine's own components; public or [SerializeField] fields of scripts of
        // the types it can hold. References into the copied tree point to the copies.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).on = b.on;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(All))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Kept(f.FieldType)))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static bool Kept(Type t)
        {
            if (t.IsArray) return Kept(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Kept(t.GetGenericArguments()[0]);
            // Classes marked [Serializable] are not kept, so such a field keeps whatever the new
            // component's initializer gave it, whereas Unity serializes these classes and gives
            // the clone its own copy.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t)
                || t.IsValueType && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is UnityEvent ev) return ev.Retarget(map);
            if (v is IList l && (v is Array || v.GetType().IsGenericType))
            {
                var copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), l);
                for (int i = 0; i < copy.Count; i++) copy[i] = Remap(copy[i], map);
                return copy;
            }
            return v;
        }
    }
}
