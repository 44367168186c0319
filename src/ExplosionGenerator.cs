using System.Collections;
using UnityEngine;

/// <summary>
/// Generate (run as a coroutine on this component) spawns an explosion at a random point of the
/// area around this object every interval, until the coroutine is stopped.
/// </summary>
public class ExplosionGenerator : MonoBehaviour
{
    public GameObject explosionPrefab;
    public Vector2 areaSize = new Vector2(10f, 6f);
    public float interval = 0.15f;
    public float explosionLifetime = 1f;

    public IEnumerator Generate()
    {
        while (true)
        {
            Vector2 p = new Vector2(transform.position.x + Random.Range(-areaSize.x, areaSize.x) / 2f, transform.position.y + Random.Range(-areaSize.y, areaSize.y) / 2f);
            GameObject explosion = Instantiate(explosionPrefab, p, new Quaternion());
            Destroy(explosion, explosionLifetime);
            yield return new WaitForSeconds(interval);
        }
    }
}
