// Part of the stand-in for the engine (UnityEngine): Camera projections against the Screen size, Ray.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        Vector3 m_origin, m_direction;
        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
        public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
        public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
    }

    public class Camera : Behaviour
    {
        float m_aspect = -1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return m_aspect > 0f ? m_aspect : pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f; } set { m_aspect = value; } }
        public void ResetAspect() { m_aspect = -1f; }

        static IEnumerable<Camera> Enabled()
        {
            var res = new List<Camera>();
            foreach (GameObject go in EngineHost.AllObjects(false))
                foreach (Component c in go.m_components)
                    if (c is Camera cam && cam.enabled) res.Add(cam);
            res.Sort((a, b) => a.depth.CompareTo(b.depth));
            return res;
        }
        public static Camera main
        {
            get { foreach (Camera c in Enabled()) if (c.CompareTag("MainCamera")) return c; return null; }
        }
        public static Camera current { get { return null; } }
        public static Camera[] allCameras { get { return new List<Camera>(Enabled()).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        // Half extents of the view at a distance z in front of the camera.
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 e = HalfExtents(l.z);
            if (e.x == 0f || e.y == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3((l.x / e.x + 1f) / 2f, (l.y / e.y + 1f) / 2f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 e = HalfExtents(v.z);
            Vector3 l = new Vector3((v.x * 2f - 1f) * e.x, (v.y * 2f - 1f) * e.y, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) { Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)); return new Ray(o, transform.forward); }
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
        public void Render() { }
    }
}
