// Stand-in for the Unity engine (not Unity's code): a 2D light's state (nothing is lit).
namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }
}
