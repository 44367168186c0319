// Stand-in for the Unity engine (not Unity's code): a sprite renderer's state (nothing is drawn).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = new Vector2(1f, 1f);
    }
}
