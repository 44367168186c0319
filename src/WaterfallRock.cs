using UnityEngine;

/// <summary>
/// A "WaterfallRock"-tagged trigger that starts moving down the waterfall when it is entered
/// (Activate) and kills a hero on touch. Restart puts it back where it started, still.
/// </summary>
public class WaterfallRock : MonoBehaviour
{
    public Vector2 velocity = new Vector2(0, -12f);
    bool moving;
    Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.position;
    }

    public void Activate()
    {
        moving = true;
    }

    public void Restart()
    {
        moving = false;
        transform.position = startPosition;
    }

    void Update()
    {
        if (moving)
        {
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }
}
