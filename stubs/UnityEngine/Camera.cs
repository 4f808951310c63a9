// Stand-in for the Unity engine: Camera (orthographic projection over the screen; nothing is drawn) and GeometryUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        // The first live, enabled camera tagged MainCamera.
        public static Camera main
        {
            get { foreach (var c in all) if (c.isActiveAndEnabled && c.go.tag == "MainCamera") return c; return null; }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        internal override void Added() { if (!go.asset) all.Add(this); }
        internal override void Removed() { all.Remove(this); }
        public void Render() { }

        // Viewport (0..1 across the view, z along the view direction) to world, through the camera's position and rotation.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var t = transform;
            return t.position + t.rotation * new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
            return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        // Orthographic: starts on the near plane under the screen point and runs along the view direction.
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
    }

    public static class GeometryUtility
    {
        // The six planes of the camera's orthographic box, normals inward: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var t = camera.transform;
            Vector3 p = t.position, r = t.right, u = t.up, f = t.forward;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(r, p - r * w), new Plane(-r, p + r * w), new Plane(u, p - u * h), new Plane(-u, p + u * h),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane)
            };
        }
    }
}
