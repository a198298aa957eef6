// Part of the stand-in for the engine (UnityEngine): 2D and 3D colliders and the 2D queries, with real plane geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public class Rigidbody : Component { public bool isKinematic { get; set; } public bool useGravity { get; set; } = true; }
    public class Rigidbody2D : Component { public bool isKinematic { get; set; } public float gravityScale { get; set; } = 1f; public Vector2 velocity { get; set; } }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        // World-space outline (a polygon) or circle of this collider.
        internal abstract List<Vector2[]> WorldPaths(out Vector2 center, out float radius);
        public Bounds bounds
        {
            get
            {
                List<Vector2[]> paths = WorldPaths(out Vector2 c, out float r);
                if (paths == null) return new Bounds(c, new Vector3(r * 2, r * 2));
                var b = new Bounds(paths[0].Length > 0 ? (Vector3)paths[0][0] : transform.position, Vector3.zero);
                foreach (Vector2[] p in paths) foreach (Vector2 v in p) b.Encapsulate(v);
                return b;
            }
        }
        public bool OverlapPoint(Vector2 point) { return Physics2D.Distance(this, point) <= 0f; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float radius)
        {
            center = Vector2.zero; radius = 0f;
            Vector2 h = size / 2f, o = offset;
            return new List<Vector2[]> { new Vector2[] { transform.TransformPoint(o + new Vector2(-h.x, -h.y)), transform.TransformPoint(o + new Vector2(-h.x, h.y)), transform.TransformPoint(o + new Vector2(h.x, h.y)), transform.TransformPoint(o + new Vector2(h.x, -h.y)) } };
        }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float r)
        {
            center = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return null;
        }
    }
    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> m_paths = new List<Vector2[]> { new Vector2[0] };
        public Vector2[] points { get { return (Vector2[])m_paths[0].Clone(); } set { m_paths[0] = (Vector2[])value.Clone(); } }
        public int pathCount { get { return m_paths.Count; } set { while (m_paths.Count < value) m_paths.Add(new Vector2[0]); if (m_paths.Count > value) m_paths.RemoveRange(value, m_paths.Count - value); } }
        public Vector2[] GetPath(int index) { return (Vector2[])m_paths[index].Clone(); }
        public void SetPath(int index, Vector2[] path) { m_paths[index] = (Vector2[])path.Clone(); }
        public int GetTotalPointCount() { int n = 0; foreach (Vector2[] p in m_paths) n += p.Length; return n; }
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float radius)
        {
            center = Vector2.zero; radius = 0f;
            var res = new List<Vector2[]>();
            foreach (Vector2[] p in m_paths) res.Add(Array.ConvertAll(p, v => (Vector2)transform.TransformPoint(v + offset)));
            return res;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 centroid { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static IEnumerable<Collider2D> All(int layerMask)
        {
            foreach (GameObject go in EngineHost.AllObjects(false))
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                    if (c is Collider2D col && col.enabled && (queriesHitTriggers || !col.isTrigger)) yield return col;
            }
        }

        // Distance from a point to the collider's area (0 or less when inside).
        internal static float Distance(Collider2D col, Vector2 p)
        {
            List<Vector2[]> paths = col.WorldPaths(out Vector2 c, out float r);
            if (paths == null) return Vector2.Distance(p, c) - r;
            bool inside = false;
            float best = float.MaxValue;
            foreach (Vector2[] poly in paths)
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    Vector2 a = poly[j], b = poly[i];
                    if ((b.y > p.y) != (a.y > p.y) && p.x < (a.x - b.x) * (p.y - b.y) / (a.y - b.y) + b.x) inside = !inside;
                    Vector2 ab = b - a;
                    float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
                    best = Math.Min(best, Vector2.Distance(p, a + ab * t));
                }
            return inside ? 0f : best;
        }

        static Vector2 ClosestPoint(Collider2D col, Vector2 p)
        {
            List<Vector2[]> paths = col.WorldPaths(out Vector2 c, out float r);
            if (paths == null) return c + (p - c).normalized * r;
            Vector2 best = p; float bd = float.MaxValue;
            foreach (Vector2[] poly in paths)
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    Vector2 a = poly[j], ab = poly[i] - a;
                    float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0f;
                    Vector2 q = a + ab * t;
                    float d = Vector2.Distance(p, q);
                    if (d < bd) { bd = d; best = q; }
                }
            return best;
        }

        // Sweeps a circle from origin along direction; the first touch is found by stepping then halving.
        static bool Sweep(Collider2D col, Vector2 origin, float radius, Vector2 dir, float distance, out float hitAt)
        {
            hitAt = 0f;
            if (Distance(col, origin) <= radius) return true;
            if (dir == Vector2.zero || distance <= 0f) return false;
            if (float.IsInfinity(distance)) distance = 100000f;
            const int steps = 64;
            float prev = 0f;
            for (int i = 1; i <= steps; i++)
            {
                float t = distance * i / steps;
                if (Distance(col, origin + dir * t) > radius) { prev = t; continue; }
                float lo = prev, hi = t;
                for (int k = 0; k < 20; k++) { float m = (lo + hi) / 2f; if (Distance(col, origin + dir * m) <= radius) hi = m; else lo = m; }
                hitAt = hi;
                return true;
            }
            return false;
        }

        static RaycastHit2D MakeHit(Collider2D col, Vector2 origin, Vector2 dir, float at, float distance)
        {
            Vector2 centre = origin + dir * at, point = ClosestPoint(col, centre);
            Vector2 n = (centre - point).normalized;
            return new RaycastHit2D { collider = col, centroid = centre, point = point, normal = n == Vector2.zero ? -dir : n, distance = at, fraction = distance > 0 && !float.IsInfinity(distance) ? at / distance : 0f };
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D col in All(layerMask))
                if (Sweep(col, origin, radius, dir, distance, out float at)) hits.Add(MakeHit(col, origin, dir, at, distance));
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = CircleCastAll(origin, radius, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return CircleCastAll(origin, 0f, direction, distance, layerMask); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return CircleCast(origin, 0f, direction, distance, layerMask); }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return RaycastAll(start, end - start, Vector2.Distance(start, end), layerMask); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var res = new List<Collider2D>();
            foreach (Collider2D col in All(layerMask)) if (Distance(col, point) <= radius) res.Add(col);
            return res.ToArray();
        }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { Collider2D[] a = OverlapCircleAll(point, radius, layerMask); return a.Length > 0 ? a[0] : null; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapCircleAll(point, 0f, layerMask); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapCircle(point, 0f, layerMask); }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) { return m.m_Mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
        public static int NameToLayer(string layerName)
        {
            switch (layerName) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; case "UI": return 5; default: return -1; }
        }
        public static string LayerToName(int layer) { switch (layer) { case 0: return "Default"; case 1: return "TransparentFX"; case 2: return "Ignore Raycast"; case 4: return "Water"; case 5: return "UI"; default: return ""; } }
        public static int GetMask(params string[] names) { int m = 0; foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }
}
