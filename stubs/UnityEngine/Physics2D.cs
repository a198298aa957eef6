// Part of the stand-in for the engine (UnityEngine): the 2D colliders and queries, with real plane geometry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // World-space outline (a polygon) or circle of this collider.
        internal abstract List<Vector2[]> WorldPaths(out Vector2 center, out float radius);
    }
    public class BoxCollider2D : Collider2D
    {
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float radius)
        {
            center = Vector2.zero; radius = 0f;
            // The box is always a unit square around the transform, because this stub has no size
            // or offset; in Unity the collider's size and offset properties set both.
            Vector2 h = new Vector2(0.5f, 0.5f); // half of the size, 1 x 1
            return new List<Vector2[]> { new Vector2[] { transform.TransformPoint(new Vector2(-h.x, -h.y)), transform.TransformPoint(new Vector2(-h.x, h.y)), transform.TransformPoint(new Vector2(h.x, h.y)), transform.TransformPoint(new Vector2(h.x, -h.y)) } };
        }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float r)
        {
            center = transform.position;
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return null;
        }
    }
    public class PolygonCollider2D : Collider2D
    {
        // No path is ever set, so it has no outline.
        internal override List<Vector2[]> WorldPaths(out Vector2 center, out float radius)
        {
            center = Vector2.zero; radius = 0f;
            return new List<Vector2[]>();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider2D> All(int layerMask)
        {
            foreach (GameObject go in EngineHost.AllObjects(false))
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                    if (c is Collider2D col && col.enabled) yield return col;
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

        // Sweeps a circle from origin along direction; the first touch is found by stepping then halving.
        static bool Sweep(Collider2D col, Vector2 origin, float radius, Vector2 dir, float distance, out float hitAt)
        {
            hitAt = 0f;
            if (Distance(col, origin) <= radius) return true;
            if (dir == Vector2.zero || distance <= 0f) return false;
            // An unbounded cast is cut to 100000 units, and contact is found by testing 64 sample
            // points and then bisecting, so a collider lying wholly between two samples is not
            // reported; Unity's cast has no such limit and checks the whole path continuously.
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


        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D col in All(layerMask))
                if (Sweep(col, origin, radius, dir, distance, out float at)) hits.Add(new RaycastHit2D { collider = col, distance = at });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
