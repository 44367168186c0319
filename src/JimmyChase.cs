using UnityEngine;

/// <summary>
/// The chase in "Jimmy Chase": starts disabled; once enabled, Jimmy's large body moves right at speed.
/// </summary>
public class JimmyChase : MonoBehaviour
{
    public float speed = 5f;

    void Update()
    {
        transform.position = new Vector2(transform.position.x + speed * Time.deltaTime, transform.position.y);
    }
}
