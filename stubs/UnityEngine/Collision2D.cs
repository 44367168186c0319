// Stand-in for the Unity engine (not Unity's code): what OnCollisionEnter2D/Exit2D receive: the other collider of the contact.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }
        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }
}
