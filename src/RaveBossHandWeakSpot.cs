/*
 * When a character enters this weak spot's trigger, it bounces up at 20 units a second with
 * noBetterJump set, the sprite flashes, and one hit counts on the hand.
 */
using UnityEngine;

public class RaveBossHandWeakSpot : MonoBehaviour
{
    public RaveBoss rb;
    public RaveBossHand rbh;

    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.tag == "character")
        {
            c.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
            c.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            GameManager.FlashWhite(GetComponentInParent<SpriteRenderer>(), 0.1f);
            rbh.Hit();
        }
    }
}
