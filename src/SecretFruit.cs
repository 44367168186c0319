using UnityEngine;

/// <summary>
/// A hidden fruit; PlayerMovement records its id in GameManager.fruits when a hero picks it up.
/// </summary>
public class SecretFruit : MonoBehaviour
{
    public string id;

    void Start()
    {
        // A fruit already picked up is gone when the scene loads.
        if (GameManager.fruits.Contains(id))
        {
            Destroy(gameObject);
        }
    }
}
