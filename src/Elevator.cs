using UnityEngine;

/// <summary>
/// Lift the hero standing in it drives: PlayerMovement writes holdingUp/holdingDown from Vertical
/// while its elevator field points here, which this sets while a hero is inside. Moves between
/// bottomY and topY unless locked.
/// </summary>
public class Elevator : MonoBehaviour
{
    public bool holdingUp;
    public bool holdingDown;
    public bool locked;
    public float speed = 3f;
    public float bottomY;
    public float topY;

    void Update()
    {
        if (locked)
        {
            return;
        }
        float y = transform.position.y;
        if (holdingUp)
        {
            y = Mathf.Min(y + speed * Time.deltaTime, topY);
        }
        if (holdingDown)
        {
            y -= speed * Time.deltaTime;
            if (y < bottomY)
            {
                y = bottomY;
            }
        }
        transform.position = new Vector2(transform.position.x, y);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            collision.gameObject.GetComponent<PlayerMovement>().elevator = this;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            collision.gameObject.GetComponent<PlayerMovement>().elevator = null;
            holdingUp = false;
            holdingDown = false;
        }
    }
}
