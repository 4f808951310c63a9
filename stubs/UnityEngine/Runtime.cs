// Stand-in for the Unity engine: the player loop (not Unity API). The console player drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();   // the scene, creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject g) { objects.Add(g); }
        internal static void Track(MonoBehaviour b) { behaviours.Add(b); }
        public static List<GameObject> SceneRoots() => objects.FindAll(g => g.transform.parentT == null);

        public static void RunFrame(float realSeconds)
        {
            Time.unscaledDeltaTime = realSeconds;
            // deltaTime is not capped here, whereas Unity limits it to Time.maximumDeltaTime.
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += realSeconds;
            Time.frameCount++;
            foreach (var b in behaviours.ToArray()) if (!b.awoken && !b.destroyed && b.go.activeInHierarchy) Wake(b);
            StartPending();
            // Only Awake, OnEnable, Start, Update, LateUpdate, OnPostRender, OnDisable, OnDestroy
            // and OnApplicationPause are sent, with no FixedUpdate or physics messages as Unity
            // sends.
            foreach (var b in behaviours.ToArray()) if (b.started && Ready(b)) Call(b, "Update");
            StepRoutines(false);
            foreach (var b in behaviours.ToArray()) if (b.started && Ready(b)) Call(b, "LateUpdate");
            foreach (var cam in Camera.all.ToArray())
                if (cam.isActiveAndEnabled) foreach (var c in cam.go.comps.ToArray()) if (c is MonoBehaviour b && Ready(b)) Call(b, "OnPostRender");
            StepRoutines(true);
            // Queued destroys run after OnPostRender and the end-of-frame coroutines, so an object
            // destroyed this frame still gets those calls, whereas Unity finishes destruction
            // before rendering.
            for (int i = 0; i < doomed.Count;)
                if (Time.time >= doomed[i].Value) { var o = doomed[i].Key; doomed.RemoveAt(i); DestroyNow(o); }
                else i++;
            behaviours.RemoveAll(b => b.destroyed);
            StartPending();   // what this frame created is started before the next input, as Unity flushes pending Starts
            Input.EndFrame();
        }

        static void StartPending()
        {
            foreach (var b in behaviours.ToArray()) if (!b.started && Ready(b)) { b.started = true; Call(b, "Start"); }
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (var g in SceneRoots()) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); doomed.Clear();
            Camera.all.Clear();
            Prefabs.Clear();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            EventSystems.EventSystem.pointerOverUI = false;
        }

        static bool Ready(MonoBehaviour b) => b.awoken && !b.destroyed && b.on && b.go.activeInHierarchy;

        // Lifecycle messages are found by name, private ones too, as Unity does.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            int n = name == "OnApplicationPause" ? 1 : 0;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == n) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        // An exception in one script is logged and the frame goes on, as in the Unity player.
        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try
            {
                if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e && name == "Start") StartCoroutine(b, e);
            }
            catch (Exception ex) { Report(ex); }
        }
        static void Report(Exception ex)
        {
            Debug.LogException(ex);
            Console.Error.WriteLine(ex);
        }

        // Awake (once), then OnEnable when the behaviour is enabled.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.on && !b.enableSent && !b.destroyed && b.go.activeInHierarchy) { b.enableSent = true; Call(b, "OnEnable"); }
        }
        static void Disable(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Call(b, "OnDisable");
        }

        // The object and its descendants, pre-order; unless all, only those that share its active state.
        static List<GameObject> Tree(GameObject g, bool all = false, List<GameObject> acc = null, bool root = true)
        {
            acc = acc ?? new List<GameObject>();
            if (!root && !all && !g.activeSelf) return acc;
            acc.Add(g);
            foreach (var k in g.transform.kids.ToArray()) Tree(k.go, all, acc, false);
            return acc;
        }

        internal static void WakeTree(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (var g in Tree(root))
                if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) Wake(c);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (g.destroyed || g.activeInHierarchy == was) return;
            if (!was) { WakeTree(g); return; }
            foreach (var x in Tree(g))
                foreach (var c in x.comps.ToArray())
                    if (c is MonoBehaviour b) { Disable(b); routines.RemoveAll(r => r.owner == b); }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || !b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.on) Wake(b); else Disable(b);
        }

        internal static void QueueDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var all = Tree(g, true);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b) Disable(b);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                g.transform.parentT?.kids.Remove(g.transform);
                foreach (var x in Tree(g, true)) { x.destroyed = true; foreach (var c in x.comps) { c.destroyed = true; c.Removed(); } }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Transform)
                throw new InvalidOperationException("Destroying the transform component is not permitted; destroy the GameObject instead");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b); if (b.awoken) Call(b, "OnDestroy"); }
                c.go.comps.Remove(c);
                c.destroyed = true;
                c.Removed();
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = b };
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Step(co);
            if (!co.done) routines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex) { Report(ex); more = false; }
            if (!more) { co.done = true; return; }
            object w = co.routine.Current;
            if (w is WaitForSeconds s) co.until = Time.time + s.seconds;
            else if (w is IEnumerator nested) w = StartCoroutine(co.owner, nested);
            co.wait = w;
        }

        // Resumes coroutines whose wait is over: after Update (null, WaitForSeconds, a finished coroutine), or at the end of
        // the frame (WaitForEndOfFrame). A coroutine never resumes twice in a frame, nor in the frame it yielded null.
        static void StepRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if ((co.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && co.frame == Time.frameCount)) continue;
                if (co.wait is WaitForSeconds && Time.time < co.until) continue;
                if (co.wait is Coroutine other && !other.done) continue;
                Step(co);
            }
            routines.RemoveAll(c => c.done);
        }
    }
}
