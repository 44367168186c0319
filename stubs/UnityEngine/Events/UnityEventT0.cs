// Stand-in for the Unity engine (not Unity's code): an event with one argument (slider values and the like).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Serializable like Unity's, so Instantiate gives a copy its own listener list.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        internal readonly List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) { listeners.Add(call); }
        public void RemoveListener(Action<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
