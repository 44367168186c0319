// Stand-in for the Unity engine (not Unity's code): box collider (size, offset).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 ShapeSize { get { return size; } }
    }
}
