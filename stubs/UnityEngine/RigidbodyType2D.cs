// Stand-in for the Unity engine (not Unity's code): how a Rigidbody2D takes part in the simulation.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
}
