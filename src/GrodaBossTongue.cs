/*
 * Relays a character's touch on the boss tongue: the character bounces up at 20 and
 * GrodaBoss.DownedHit records the hit.
 */
using UnityEngine;

public class GrodaBossTongue : MonoBehaviour
{
    public GrodaBoss gb;
    void OnTriggerEnter2D(Collider2D c)
    {
        if(c.gameObject.tag == "character")
        {
            c.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
            c.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            gb.DownedHit(c.gameObject.GetComponent<Rigidbody2D>());
        }
    }
}
