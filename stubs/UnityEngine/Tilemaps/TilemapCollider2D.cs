// Stand-in for the Unity engine (not Unity's code): tilemap collider, treated as one box whose size the host sets (none by default).
namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Collider2D
    {
        public Vector2 size;
        internal override Vector2 ShapeSize { get { return size; } }
    }
}
