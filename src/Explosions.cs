using UnityEngine;

/// <summary>
/// The Factory's exploding wall; cracked is the broken wall shown when it has already been crushed.
/// </summary>
public class Explosions : MonoBehaviour
{
    public GameObject cracked;
}
