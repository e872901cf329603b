// Stands in for Unity's 2D physics as the scripts use it: colliders as axis-aligned boxes, trigger messages, OnMouse* messages; Rigidbody2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual void LocalBox(out Vector2 center, out Vector2 size) { center = Vector2.zero; size = Vector2.zero; }

        /// <summary>World AABB: position + (offset + shape centre) * scale, size * |scale| (rotation ignored).</summary>
        internal void WorldBox(out Vector2 min, out Vector2 max)
        {
            var t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            LocalBox(out var c, out var size);
            float cx = p.x + (offset.x + c.x) * s.x, cy = p.y + (offset.y + c.y) * s.y;
            float hx = Math.Abs(size.x * s.x) * 0.5f, hy = Math.Abs(size.y * s.y) * 0.5f;
            min = new Vector2(cx - hx, cy - hy); max = new Vector2(cx + hx, cy + hy);
        }
        public Bounds bounds
        {
            get
            {
                WorldBox(out var min, out var max);
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override void LocalBox(out Vector2 center, out Vector2 s) { center = Vector2.zero; s = size; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override void LocalBox(out Vector2 center, out Vector2 s)
        {
            center = Vector2.zero;
            // Unity scales the radius by the larger of |x| and |y| scale; WorldBox scales per axis, so pre-compensate.
            var sc = transform.lossyScale; float ax = Math.Abs(sc.x), ay = Math.Abs(sc.y), m = Math.Max(ax, ay);
            s = new Vector2(ax > 0 ? 2 * radius * m / ax : 0, ay > 0 ? 2 * radius * m / ay : 0);
        }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        /// <summary>
        /// The capsule counts as a plain box of its full size, so the corners outside Unity's
        /// rounded ends also overlap here.
        /// </summary>
        internal override void LocalBox(out Vector2 center, out Vector2 s) { center = Vector2.zero; s = size; }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        /// <summary>
        /// The polygon counts as the bounding box of its points, while Unity tests the polygon
        /// shape itself.
        /// </summary>
        internal override void LocalBox(out Vector2 center, out Vector2 s)
        {
            var pts = points;
            if (pts == null || pts.Length == 0) { center = s = Vector2.zero; return; }
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var p in pts) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
            center = new Vector2((x0 + x1) / 2, (y0 + y1) / 2); s = new Vector2(x1 - x0, y1 - y0);
        }
    }

    /// <summary>
    /// This has no members and nothing moves it, unlike Unity's Rigidbody2D, which simulates
    /// velocity, gravity and collisions.
    /// </summary>
    public class Rigidbody2D : Component
    {
    }

    public static class Physics2D
    {
        static readonly HashSet<long> s_ignoredLayers = new HashSet<long>();
        static Dictionary<long, (Collider2D a, Collider2D b)> s_contacts = new Dictionary<long, (Collider2D, Collider2D)>();
        static Collider2D s_hover, s_pressed;

        /// <summary>The project's layer collision matrix (set-up side; src itself never calls it).</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            long k = LayerKey(layer1, layer2);
            if (ignore) s_ignoredLayers.Add(k); else s_ignoredLayers.Remove(k);
        }
        static long LayerKey(int a, int b) => a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;

        struct Box { public Collider2D c; public Vector2 min, max; }

        static List<Box> LiveBoxes()
        {
            var l = new List<Box>();
            foreach (var go in EngineHost.objects)
            {
                if (go._destroyed || go._placeholder || !go.activeInHierarchy) continue;
                foreach (var comp in go.components)
                    if (comp is Collider2D col && col._enabled && !col._destroyed)
                    {
                        col.WorldBox(out var min, out var max);
                        l.Add(new Box { c = col, min = min, max = max });
                    }
            }
            return l;
        }

        /// <summary>Runs after LateUpdate: OnTriggerEnter2D/Stay2D/Exit2D for overlapping collider boxes.
        /// In Unity a trigger pair needs a Rigidbody2D on one side and isTrigger on one side; the scene
        /// and prefab data that would say so are missing, so every pair of enabled colliders on active
        /// objects (not on the same GameObject, layers not ignored) counts. A collider that is disabled,
        /// deactivated or destroyed gets Exit.</summary>
        internal static void Simulate()
        {
            // Unity sends trigger messages from its fixed-timestep physics step, not once per
            // rendered frame as here.
            var boxes = LiveBoxes();
            boxes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
            var now = new Dictionary<long, (Collider2D a, Collider2D b)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var p = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].min.x <= p.max.x; j++)
                {
                    var q = boxes[j];
                    if (q.min.y > p.max.y || q.max.y < p.min.y) continue;
                    if (p.c._gameObject == q.c._gameObject) continue;
                    if (s_ignoredLayers.Count > 0 && s_ignoredLayers.Contains(LayerKey(p.c._gameObject._layer, q.c._gameObject._layer))) continue;
                    var (a, b) = p.c._id < q.c._id ? (p.c, q.c) : (q.c, p.c);
                    now[((long)a._id << 32) | (uint)b._id] = (a, b);
                }
            }
            var old = s_contacts;
            s_contacts = now;
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.a, kv.Value.b, "OnTriggerExit2D");
            foreach (var kv in now)
                Send(kv.Value.a, kv.Value.b, old.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }
        static void Send(Collider2D a, Collider2D b, string msg)
        {
            if (!a._gameObject._destroyed) a._gameObject.SendMessage(msg, b);
            if (!b._gameObject._destroyed) b._gameObject.SendMessage(msg, a);
        }

        /// <summary>Runs before Update: OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton on the collider under
        /// Camera.main.ScreenToWorldPoint(Input.mousePosition) nearest the camera (smallest world z, as Unity's
        /// ray orders 2D hits by depth); at equal depth the higher sortingOrder.</summary>
        internal static void MouseEvents()
        {
            Collider2D hit = null;
            var cam = Camera.main;
            if (cam != null)
            {
                Vector3 w = cam.ScreenToWorldPoint(Input.mousePosition);
                int best = int.MinValue; float bestZ = float.MaxValue;
                foreach (var b in LiveBoxes())
                {
                    if (b.c._gameObject._layer == 2) continue; // Ignore Raycast
                    if (w.x < b.min.x || w.x > b.max.x || w.y < b.min.y || w.y > b.max.y) continue;
                    var r = b.c._gameObject.GetComponent<Renderer>();
                    int order = r != null ? r.sortingOrder : 0;
                    float z = b.c.transform.position.z;
                    if (z < bestZ || z == bestZ && order >= best) { bestZ = z; best = order; hit = b.c; }
                }
            }
            if ((object)s_hover != null && s_hover._destroyed) s_hover = null;
            if ((object)hit != s_hover)
            {
                if (s_hover != null) Msg(s_hover, "OnMouseExit");
                s_hover = hit;
                if (hit != null) Msg(hit, "OnMouseEnter");
            }
            if (s_hover != null) Msg(s_hover, "OnMouseOver");
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            if (s_pressed != null && !down && Input.GetMouseButton(0)) Msg(s_pressed, "OnMouseDrag");
            if (down && s_hover != null) { s_pressed = s_hover; Msg(s_pressed, "OnMouseDown"); }
            if (up && s_pressed != null)
            {
                var p = s_pressed; s_pressed = null;
                Msg(p, "OnMouseUp");
                if (p == s_hover) Msg(p, "OnMouseUpAsButton");
            }
        }
        static void Msg(Collider2D c, string m) { if (!c._destroyed && !c._gameObject._destroyed) c._gameObject.SendMessage(m); }

        internal static void Reset()
        {
            s_contacts = new Dictionary<long, (Collider2D, Collider2D)>();
            s_hover = s_pressed = null; // the layer matrix is project settings and stays
        }
    }
}
