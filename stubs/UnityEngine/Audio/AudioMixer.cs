// Stand-in for the Unity engine (not Unity's code): an audio mixer asset keeping its exposed parameters and snapshot blend.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>The snapshot last reached by AudioMixerSnapshot.TransitionTo.</summary>
        internal AudioMixerSnapshot currentSnapshot;
        /// <summary>The last TransitionToSnapshots call: snapshots, their weights (copied) and the time.</summary>
        internal AudioMixerSnapshot[] blendSnapshots;
        internal float[] blendWeights;
        internal float blendTime;

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            blendSnapshots = (AudioMixerSnapshot[])snapshots.Clone();
            blendWeights = (float[])weights.Clone();
            blendTime = timeToReach;
        }
    }
}
