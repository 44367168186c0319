// Stand-in for the Unity engine (not Unity's code): an audio source that tracks what it plays and for how long (no sound).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float playStart, oneShotEnd = float.NegativeInfinity;

        /// <summary>True from Play until Stop, or until the clip's length has passed (real time) when not looping; one-shots count too.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                return playing && clip != null && (loop || now < playStart + clip.length) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + clip.length);
        }
    }
}
