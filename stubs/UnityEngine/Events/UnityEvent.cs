// Stand-in for the Unity engine (not Unity's code): an event with runtime listeners (button clicks and the like).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Serializable like Unity's, so Instantiate gives a copy its own listener list.</summary>
    [Serializable]
    public class UnityEvent
    {
        internal readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call) { listeners.Add(call); }
        public void RemoveListener(Action call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (Action a in listeners.ToArray()) a();
        }
    }
}
