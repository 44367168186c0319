// Stand-in for the Unity engine (not Unity's code): polygon collider, treated as a box whose size the host sets.
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 ShapeSize { get { return size; } }
    }
}
