using UnityEngine;

/// <summary>
/// Trigger that stops the camera where it is when a hero touches it.
/// </summary>
public class FreezeCamera : MonoBehaviour
{
    public void Trigger()
    {
        FindObjectOfType<CameraFollow>().FreezeAtCurrentPosition();
    }
}
