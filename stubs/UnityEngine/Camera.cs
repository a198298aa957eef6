// Part of the stand-in for the engine (UnityEngine): Camera projections against the Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_aspect = -1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// The pixel rect here is always the whole screen; Unity's follows the camera's normalized
        /// viewport rect, which this class does not have.
        /// </summary>
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        public float aspect { get { return m_aspect > 0f ? m_aspect : pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f; } set { m_aspect = value; } }

        static IEnumerable<Camera> Enabled()
        {
            var res = new List<Camera>();
            foreach (GameObject go in EngineHost.AllObjects(false))
                foreach (Component c in go.m_components)
                    if (c is Camera cam && cam.enabled) res.Add(cam);
            return res;
        }
        public static Camera main
        {
            get { foreach (Camera c in Enabled()) if (c.CompareTag("MainCamera")) return c; return null; }
        }

        // Half extents of the view at a distance z in front of the camera.
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(60f * Mathf.Deg2Rad / 2f) * z; // a 60-degree field of view
            return new Vector2(h * aspect, h);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 e = HalfExtents(v.z);
            Vector3 l = new Vector3((v.x * 2f - 1f) * e.x, (v.y * 2f - 1f) * e.y, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
    }
}
