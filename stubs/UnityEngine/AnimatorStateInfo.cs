// Stand-in for the Unity engine (not Unity's code): the state an Animator is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        /// <summary>Matches the state name alone or with its layer, e.g. "Base Layer.idle".</summary>
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }
}
