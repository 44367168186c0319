using UnityEngine;

/// <summary>
/// A platform that stays put until StartMoving, then travels to destination at speed.
/// </summary>
public class MovingPlatform : MonoBehaviour
{
    public Vector2 destination;
    public float speed = 1f;
    public bool moving;

    public void StartMoving()
    {
        moving = true;
    }

    void Update()
    {
        if (moving)
        {
            transform.position = Vector2.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}
