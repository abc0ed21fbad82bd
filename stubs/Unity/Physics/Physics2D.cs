// Stand-in for Unity's 2D physics: Collider2D, BoxCollider2D, RaycastHit2D, Physics2D queries and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // An axis-aligned box: transform.position + offset * lossyScale, size * |lossyScale|; z and rotation are ignored.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 boxSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var size = Vector2.Scale(boxSize, scale);
                return new Bounds((Vector2)transform.position + Vector2.Scale(offset, scale), new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)));
            }
        }

        void OnEnable() => Physics2D.Add(this);
        void OnDisable() => Physics2D.Remove(this);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 boxSize => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly List<Collider2D> enabled = new List<Collider2D>();
        static Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();

        static Physics2D() { Engine.OnFixedStep += UpdateTriggers; }

        internal static void Add(Collider2D c) { if (!enabled.Contains(c)) enabled.Add(c); }
        internal static void Remove(Collider2D c) => enabled.Remove(c);

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            // angle is not used, so the query box stays axis-aligned, whereas Unity rotates it by
            // angle degrees.
            var query = new Bounds(point, new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)));
            return Live(layerMask).Where(c => Overlap(query, c.bounds)).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault();

        // Hits sorted by distance; a ray starting inside a box hits it at distance 0.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<(float t, RaycastHit2D hit)>();
            foreach (var c in Live(layerMask))
            {
                var b = c.bounds;
                if (!Physics.RayBox(origin, direction, b.min, b.max, 2, out float t)) continue;
                t = Mathf.Max(t, 0f);
                if (t <= distance) hits.Add((t, new RaycastHit2D { collider = c }));
            }
            return hits.OrderBy(h => h.t).Select(h => h.hit).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        static IEnumerable<Collider2D> Live(int layerMask) =>
            enabled.ToArray().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.isActiveAndEnabled);

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        // Each fixed step: pairs of colliders (one a trigger, on different objects) that start or stop overlapping
        // get OnTriggerEnter2D / OnTriggerExit2D on both objects, each with the other collider.
        static void UpdateTriggers()
        {
            var live = Live(~0).ToArray();
            var boxes = live.Select(c => c.bounds).ToArray();
            var now = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Unlike Unity, no Rigidbody2D is needed on either collider, the layer
                    // collision matrix is not consulted, and no OnTriggerStay2D is sent while a
                    // pair keeps overlapping.
                    if (!a.isTrigger && !b.isTrigger || !Overlap(boxes[i], boxes[j]) || a.gameObject == b.gameObject) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { var t = a; a = b; b = t; }
                    now[(long)a.GetInstanceID() << 32 | (uint)b.GetInstanceID()] = (a, b);
                }
            var exits = contacts.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var enters = now.Where(p => !contacts.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            contacts = now;
            foreach (var (a, b) in exits) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            foreach (var (a, b) in enters) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to != null) to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
