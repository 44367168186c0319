// Stand-in for the Unity engine (not Unity's code): an animator that keeps its current state and parameters (no clips run).
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state = "";
        // Immutable, so a copy made by Instantiate never shares changes with its original.
        ImmutableDictionary<string, bool> bools = ImmutableDictionary<string, bool>.Empty;
        ImmutableDictionary<string, float> floats = ImmutableDictionary<string, float>.Empty;

        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }

        public void SetBool(string name, bool value) { bools = bools.SetItem(name, value); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { floats = floats.SetItem(name, value); }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        /// <summary>A trigger stays set (GetBool reads it) until a transition would consume it; no transitions run here.</summary>
        public void SetTrigger(string name) { bools = bools.SetItem(name, true); }
    }
}
