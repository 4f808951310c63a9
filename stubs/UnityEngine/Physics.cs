// Stand-in for the Unity engine: box colliders and ray casts, renderers, mesh filters, lights and the animator.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual bool Cast(Ray ray, out float distance) { distance = 0; return false; }
    }

    // An oriented box: center and size in the transform's space (so scaled by it, lossy scale included).
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // Added beside a mesh, the box fits the mesh, as in Unity.
        internal override void Added()
        {
            var m = go.GetComponent<MeshFilter>()?.sharedMesh;
            if (m != null) { center = m.bounds.center; size = m.bounds.size; }
        }

        // As in Unity, a ray starting inside the box does not hit it.
        internal override bool Cast(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform;
            var box = new Bounds(center, size);
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            if (box.Contains(o) || !box.IntersectRay(new Ray(o, d), out float local)) return false;
            distance = Vector3.Distance(ray.origin, t.TransformPoint(o + d.normalized * local));
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 2;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            var hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity);
        // Every enabled collider of an active scene object (triggers too), nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var g in Runtime.objects)
                if (g.layer != IgnoreRaycastLayer && g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (c is Collider col && col.enabled && col.Cast(ray, out float d) && d <= maxDistance)
                            hits.Add(new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public Material sharedMaterial { get; set; }
        // The world-space box around the mesh of the MeshFilter beside it.
        public Bounds bounds
        {
            get
            {
                var m = go.GetComponent<MeshFilter>()?.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = m.bounds, wb = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    wb.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z)));
                return wb;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool own;
        public Mesh sharedMesh { get { return shared; } set { shared = value; own = false; } }
        // The first read makes this filter its own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (!own && shared != null) { var copy = Object.Instantiate(shared); copy.name = shared.name + " Instance"; shared = copy; own = true; }
                return shared;
            }
            set { sharedMesh = value; }
        }
    }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public class Animator : Behaviour
    {
        // The state last asked for; nothing is animated.
        public string lastState { get; private set; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { lastState = stateName; }
    }
}
