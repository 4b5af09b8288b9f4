// Stand-in for the engine's 2D physics: Rigidbody2D, colliders, trigger messages, Physics2D.Raycast (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    // Velocity moves the body each physics step; gravity is not applied.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        /// <summary>
        /// Write-only in this stub, whereas Unity's isKinematic can also be read.
        /// </summary>
        public bool isKinematic { set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public RigidbodyType2D bodyType { get; set; }

        internal void Move(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (drag > 0) velocity *= 1 / (1 + drag * dt);
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

        // World-space box around the shape (rotation is ignored).
        internal abstract void Box(out Vector2 min, out Vector2 max);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 s = Scale, half = new Vector2(size.x * s.x, size.y * s.y) / 2;
            min = Center - half;
            max = Center + half;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            var r = new Vector2(WorldRadius, WorldRadius);
            min = Center - r;
            max = Center + r;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal Vector2 World(int i) => transform.TransformPoint(points[i] + offset);

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            min = max = World(0);
            for (int i = 1; i < points.Length; i++)
            {
                min = Vector2.Min(min, World(i));
                max = Vector2.Max(max, World(i));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => _contacts.Clear();

        static List<Collider2D> ActiveColliders()
        {
            var found = new List<Collider2D>();
            foreach (GameObject go in World.Objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (c is Collider2D col && col._enabled && !col._destroyed) found.Add(col);
            return found;
        }

        // Moves bodies, then sends trigger messages for overlapping pairs where a side is a trigger
        // and at least one side has a Rigidbody2D.
        internal static void Step(float dt)
        {
            // Bodies only move by velocity: solid colliders never block or push them and no
            // OnCollisionEnter2D-style messages are sent, unlike Unity, where non-trigger
            // colliders collide and report contacts.
            foreach (GameObject go in World.Objects.ToArray())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody2D>() is Rigidbody2D body && !body._destroyed) body.Move(dt);

            List<Collider2D> all = ActiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var bodies = all.ConvertAll(c => c.attachedRigidbody);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, _contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in _contacts)
                if (!now.Contains(pair)) Send(pair, "OnTriggerExit2D");
            _contacts = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (self == null || other == null) return;
            World.SendTo(self.gameObject, message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) World.SendTo(body.gameObject, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is EdgeCollider2D && b is EdgeCollider2D) return false;
            if (b is EdgeCollider2D) (a, b) = (b, a);
            if (a is EdgeCollider2D edge)
            {
                for (int i = 0; i + 1 < edge.points.Length; i++)
                    if (SegmentTouches(edge.World(i), edge.World(i + 1), b)) return true;
                return false;
            }
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
            if (b is CircleCollider2D) (a, b) = (b, a);
            b.Box(out Vector2 min, out Vector2 max);
            if (a is CircleCollider2D c)
            {
                Vector2 p = c.Center;
                var closest = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
                return (closest - p).magnitude <= c.WorldRadius;
            }
            a.Box(out Vector2 amin, out Vector2 amax);
            return amin.x <= max.x && amax.x >= min.x && amin.y <= max.y && amax.y >= min.y;
        }

        static bool SegmentTouches(Vector2 p, Vector2 q, Collider2D shape)
        {
            if (shape is CircleCollider2D c)
            {
                Vector2 d = q - p;
                float t = d.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(c.Center - p, d) / d.sqrMagnitude) : 0;
                return (p + d * t - c.Center).magnitude <= c.WorldRadius;
            }
            shape.Box(out Vector2 min, out Vector2 max);
            return RayBox(p, q - p, min, max) <= 1;
        }

        // Where p + t*d first meets the box (0 when p starts inside), or infinity.
        static float RayBox(Vector2 p, Vector2 d, Vector2 min, Vector2 max)
        {
            float t0 = 0, t1 = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? p.x : p.y, v = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(v) < 1e-9f)
                {
                    if (o < lo || o > hi) return float.PositiveInfinity;
                    continue;
                }
                float a = (lo - o) / v, b = (hi - o) / v;
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
                if (t0 > t1) return float.PositiveInfinity;
            }
            return t0;
        }

        // Where p + t*d crosses segment ab, or infinity.
        static float RaySegment(Vector2 p, Vector2 d, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a, w = a - p;
            float den = d.x * e.y - d.y * e.x;
            if (Math.Abs(den) < 1e-9f) return float.PositiveInfinity;
            float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
            return t >= 0 && u >= 0 && u <= 1 ? t : float.PositiveInfinity;
        }

        static float RayHit(Vector2 origin, Vector2 dir, Collider2D c)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 m = origin - circle.Center;
                float r = circle.WorldRadius, b = Vector2.Dot(m, dir), cc = m.sqrMagnitude - r * r;
                return cc > 0 && b > 0 || b * b - cc < 0 ? float.PositiveInfinity : Math.Max(0, -b - MathF.Sqrt(b * b - cc));
            }
            if (c is EdgeCollider2D edge)
            {
                float best = float.PositiveInfinity;
                for (int i = 0; i + 1 < edge.points.Length; i++) best = Math.Min(best, RaySegment(origin, dir, edge.World(i), edge.World(i + 1)));
                return best;
            }
            c.Box(out Vector2 min, out Vector2 max);
            return RayBox(origin, dir, min, max);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = RayHit(origin, dir, c);
                if (t > distance || hit.collider != null && t >= hit.distance) continue;
                hit = new RaycastHit2D { collider = c, distance = t };
            }
            return hit;
        }
    }
}
