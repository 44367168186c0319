// Stand-in for the Unity engine (not Unity's code): a snapshot of an audio mixer; TransitionTo makes it the mixer's current one.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; private set; }

        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
        }
    }
}
