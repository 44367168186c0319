using UnityEngine;

/// <summary>
/// Holds one object for cutscenes: Enable and Disable switch it on and off; screens and credits
/// panels also use it as the prefab they instantiate.
/// </summary>
public class ObjectEnabler : MonoBehaviour
{
    public GameObject objectToEnable;

    public void Enable()
    {
        objectToEnable.SetActive(true);
    }

    public void Disable()
    {
        objectToEnable.SetActive(false);
    }
}
