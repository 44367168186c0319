// Stand-in for the Unity engine (not Unity's code): circle collider, treated as the box around the circle.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 ShapeSize { get { return new Vector2(radius * 2f, radius * 2f); } }
    }
}
