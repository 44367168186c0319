using UnityEngine;

/// <summary>
/// On a trigger named "Water": the world y of the water's middle line. Bob leaving the water above
/// it while falling is boosted out (PlayerMovement.OnTriggerExit2D).
/// </summary>
public class Water : MonoBehaviour
{
    public float waterMiddle;
}
