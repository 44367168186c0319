// Stand-in for the Unity engine (not Unity's code): a UI image's state (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
