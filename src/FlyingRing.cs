using UnityEngine;

/// <summary>
/// A ring Ern flies through; touching it counts it in GameManager and removes it.
/// </summary>
public class FlyingRing : MonoBehaviour
{
    public string id;

    void Start()
    {
        // A ring already collected is gone when the scene loads.
        if (GameManager.rings.Contains(id))
        {
            Destroy(gameObject);
        }
    }

    public void Dissapear()
    {
        FindObjectOfType<AudioManager>().Play("GetItem");
        GameManager.CollectedRing(id);
        Destroy(gameObject);
    }
}
