using UnityEngine;

/// <summary>
/// Trigger that brings Greece into the scene the first time a hero touches it.
/// </summary>
public class GreeceEnabler : MonoBehaviour
{
    public GameObject greece;

    public void Collided()
    {
        greece.SetActive(true);
        Destroy(gameObject);
    }
}
