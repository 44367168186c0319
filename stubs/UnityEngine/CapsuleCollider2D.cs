// Stand-in for the Unity engine (not Unity's code): capsule collider, treated as its size box.
namespace UnityEngine
{
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        internal override Vector2 ShapeSize { get { return size; } }
    }
}
