// Stand-in for the Unity engine (not Unity's code): a renderer's state (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
