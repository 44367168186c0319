using UnityEngine;

/// <summary>
/// Ern's chase: once afterTime seconds have run out, drops a random obstacle from its position every
/// interval seconds, spread over spawnWidth on x. A respawn sets afterTime again to delay them.
/// </summary>
public class ObstacleSpawner : MonoBehaviour
{
    public GameObject[] obstacles;
    public float afterTime;
    public float interval = 1.5f;
    public float spawnWidth = 10f;
    public float lifetime = 10f;
    float timer;

    void Update()
    {
        if (afterTime > 0)
        {
            afterTime -= Time.deltaTime;
            return;
        }
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = interval;
            Vector2 pos = new Vector2(transform.position.x + Random.Range(-spawnWidth / 2, spawnWidth / 2), transform.position.y);
            GameObject o = Instantiate(obstacles[Random.Range(0, obstacles.Length)], pos, new Quaternion());
            Destroy(o, lifetime);
        }
    }
}
