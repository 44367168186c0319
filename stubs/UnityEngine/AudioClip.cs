// Stand-in for the Unity engine (not Unity's code): a silent audio clip with a name and a length in seconds.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }
}
