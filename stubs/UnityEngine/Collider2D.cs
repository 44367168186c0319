// Stand-in for the Unity engine (not Unity's code): base of the 2D colliders; every collider is an axis-aligned box in world space (a turned box's bounding box).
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

        /// <summary>The offset and the half size scaled by the transform and turned by its rotation.</summary>
        internal Vector2 Center
        {
            get { Vector3 s = transform.lossyScale; return (Vector2)(transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0f)); }
        }
        internal Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 z = ShapeSize;
                // A circle keeps its size however it is turned.
                Quaternion r = this is CircleCollider2D ? Quaternion.identity : transform.rotation;
                Vector3 ex = r * new Vector3(z.x * s.x / 2f, 0f, 0f), ey = r * new Vector3(0f, z.y * s.y / 2f, 0f);
                return new Vector2(Mathf.Abs(ex.x) + Mathf.Abs(ey.x), Mathf.Abs(ex.y) + Mathf.Abs(ey.y));
            }
        }
    }
}
