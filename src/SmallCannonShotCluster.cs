/*
 * Sends the object along direction scaled by 10 and destroys it after 10 seconds.
 */
using UnityEngine;

public class SmallCannonShotCluster : MonoBehaviour
{
    public Vector2 direction;

    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = direction * 10;
        Destroy(gameObject, 10);
    }

}
