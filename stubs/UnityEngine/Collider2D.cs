// Stand-in for the Unity engine (not Unity's code): base of the 2D colliders; every collider is an axis-aligned box in world space.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static int lastId;
        internal readonly int id = ++lastId;

        public bool isTrigger;
        public Vector2 offset;

        /// <summary>Unscaled box size of this collider shape.</summary>
        internal virtual Vector2 ShapeSize { get { return Vector2.zero; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent, or null.</summary>
        internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        Vector3 Scale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
                s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, 1f);
            return s;
        }
        internal Vector2 Center
        {
            get { Vector3 s = Scale(); return new Vector2(transform.position.x + offset.x * s.x, transform.position.y + offset.y * s.y); }
        }
        internal Vector2 Half
        {
            get { Vector3 s = Scale(); Vector2 z = ShapeSize; return new Vector2(Mathf.Abs(z.x * s.x) / 2f, Mathf.Abs(z.y * s.y) / 2f); }
        }
    }
}
