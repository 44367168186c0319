/*
 * Bobs the object around its starting height: y = startHeight + 0.2·cos(4t), so it swings 0.2
 * above and below.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
    float startHeight;

    void Start()
    {
        startHeight = transform.position.y;
    }

    void Update()
    {
        Vector3 pos = new Vector3(0, 0.2f, 0) * Mathf.Cos(Time.time * 4);
        transform.position = new Vector2(transform.position.x, startHeight + pos.y);
    }
}
