/*
 * Each character that enters this trigger bounces up at 20 units a second, flashes the sprite and
 * lowers crackLevel. From 3, the third hit shows the eye, disables the collider and fades the
 * glass out over one second.
 */
using UnityEngine;
using DG.Tweening;

public class RaveBossGlass : MonoBehaviour
{
    public int crackLevel = 3;
    public RaveBoss rb;
    public GameObject eye;

    void OnTriggerEnter2D(Collider2D c)
    {
        if(c.gameObject.tag == "character")
        {
            c.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
            c.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            GameManager.FlashWhite(GetComponentInParent<SpriteRenderer>(), 0.1f);
            crackLevel -= 1;
            if(crackLevel <= 0)
            {
                eye.SetActive(true);
                GetComponent<PolygonCollider2D>().enabled = false;
                GetComponent<SpriteRenderer>().DOFade(0, 1);
            }
        }
    }
}
