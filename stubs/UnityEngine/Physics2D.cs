// Stand-in for the Unity engine (not Unity's code): plain 2D physics over axis-aligned boxes: a fixed step, push-out, contact messages and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>Solid and trigger contacts persist while the boxes are at most this far apart.</summary>
        const float Skin = 0.01f;

        class Contact { public Collider2D a, b; public bool trigger; }
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static List<Collider2D> Active()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.Half.x > 0f && c.Half.y > 0f).ToList();
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider2D c in Active())
            {
                if (!InMask(c, layerMask)) continue;
                Vector2 o = c.Center, h = c.Half;
                float dx = Math.Max(Math.Abs(point.x - o.x) - h.x, 0f), dy = Math.Max(Math.Abs(point.y - o.y) - h.y, 0f);
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            Vector2 o = (pointA + pointB) / 2f;
            Vector2 h = new Vector2(Math.Abs(pointA.x - pointB.x) / 2f, Math.Abs(pointA.y - pointB.y) / 2f);
            foreach (Collider2D c in Active())
                if (InMask(c, layerMask) && Overlap(c.Center - o, c.Half + h, 0f)) return c;
            return null;
        }

        /// <summary>Nearest collider along the ray; a ray that starts inside a collider hits it at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = distance;
            foreach (Collider2D c in Active())
            {
                if (!InMask(c, layerMask)) continue;
                Vector2 o = c.Center, h = c.Half;
                float near = 0f, far = distance;
                if (!Slab(origin.x, d.x, o.x - h.x, o.x + h.x, ref near, ref far) ||
                    !Slab(origin.y, d.y, o.y - h.y, o.y + h.y, ref near, ref far)) continue;
                if (best.collider == null || near < bestT)
                {
                    bestT = near;
                    best = new RaycastHit2D(c, origin + d * near, near);
                }
            }
            return best;
        }

        static bool Slab(float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (dir == 0f) return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>Whether two boxes (centre offset d, summed half sizes h) overlap or are at most skin apart.</summary>
        static bool Overlap(Vector2 d, Vector2 h, float skin)
        {
            return Math.Abs(d.x) <= h.x + skin && Math.Abs(d.y) <= h.y + skin;
        }

        static bool Dynamic(Rigidbody2D rb) { return rb != null && rb.bodyType == RigidbodyType2D.Dynamic; }

        /// <summary>One step of Time.fixedDeltaTime: move the bodies, push Dynamic ones out of solids, send contact messages.</summary>
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> all = Active();
            var body = all.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * rb.gravityScale * dt;
                Transform t = rb.transform;
                t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0f) t.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * t.rotation;
                if (rb.bodyType != RigidbodyType2D.Dynamic) continue;
                // Only Static and Kinematic solids push a Dynamic body out, so two Dynamic bodies
                // pass through each other here even though their contact messages are still sent,
                // unlike Unity, which resolves collisions between Dynamic bodies.
                foreach (Collider2D own in all.Where(c => body[c] == rb && !c.isTrigger))
                    foreach (Collider2D solid in all.Where(c => !c.isTrigger && body[c] != rb && !Dynamic(body[c])))
                        PushOut(rb, own, solid);
            }

            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = body[a], rb = body[b];
                    if (ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool interacts = trigger
                        ? (ra != null && ra.bodyType != RigidbodyType2D.Static) || (rb != null && rb.bodyType != RigidbodyType2D.Static)
                        : Dynamic(ra) || Dynamic(rb);
                    if (interacts && Overlap(a.Center - b.Center, a.Half + b.Half, Skin))
                        now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }

            Dictionary<long, Contact> before = contacts;
            contacts = now;
            foreach (var pair in before)
                if (!now.TryGetValue(pair.Key, out Contact c) || c.trigger != pair.Value.trigger) Send(pair.Value, "Exit");
            // Solid contacts get only Enter and Exit messages here and never OnCollisionStay2D,
            // unlike Unity, which sends OnCollisionStay2D on each step while two colliders keep
            // touching.
            foreach (var pair in now)
                if (!before.TryGetValue(pair.Key, out Contact c) || c.trigger != pair.Value.trigger) Send(pair.Value, "Enter");
                else if (pair.Value.trigger) Send(pair.Value, "Stay");
        }

        /// <summary>A collider that goes (destroyed): its contacts' exits are sent at once, while its components are still there.</summary>
        internal static void Exit(Collider2D c)
        {
            foreach (var pair in contacts.Where(p => p.Value.a == c || p.Value.b == c).ToList())
            {
                contacts.Remove(pair.Key);
                Send(pair.Value, "Exit");
            }
        }

        static long Key(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
        }

        static void PushOut(Rigidbody2D rb, Collider2D own, Collider2D solid)
        {
            Vector2 d = own.Center - solid.Center, h = own.Half + solid.Half;
            Vector2 pen = new Vector2(h.x - Math.Abs(d.x), h.y - Math.Abs(d.y));
            if (pen.x <= 0f || pen.y <= 0f) return;
            Vector2 v = rb.velocity;
            if (pen.x < pen.y)
            {
                float s = Mathf.Sign(d.x);
                rb.transform.position += new Vector3(s * pen.x, 0f, 0f);
                if (v.x * s < 0f) rb.velocity = new Vector2(0f, v.y);
            }
            else
            {
                float s = Mathf.Sign(d.y);
                rb.transform.position += new Vector3(0f, s * pen.y, 0f);
                if (v.y * s < 0f) rb.velocity = new Vector2(v.x, 0f);
            }
        }

        static void Send(Contact c, string phase)
        {
            Deliver(c.a, c.b, c.trigger, phase);
            Deliver(c.b, c.a, c.trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            GameObject go = self.gameObject;
            if (go == null) return;
            if (trigger) go.SendMessage("OnTrigger" + phase + "2D", other, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage("OnCollision" + phase + "2D", new Collision2D(other, self), SendMessageOptions.DontRequireReceiver);
        }

        internal static void ResetState()
        {
            gravity = new Vector2(0f, -9.81f);
            contacts = new Dictionary<long, Contact>();
        }
    }
}
