/*
 * When a character collides with this button, it blows up the sentry that holds the button. It
 * then sets each of qPieBoss's left, middle and right sentry flags whose matching flag is set on
 * this button. Finally it bounces the character up at 20 units a second with noBetterJump set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Experimental.Rendering.Universal;

public class QPieBossSentryKillButton : MonoBehaviour
{
    public GameObject explosion;
    public Light2D lit;
    public QPieBoss qPieBoss;
    public bool left;
    public bool middle;
    public bool right;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "character")
        {
            GameObject g = Instantiate(explosion, transform.position, new Quaternion());
            g.SetActive(true);
            g.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground 1";
            Destroy(g, 2);
            // The parent is destroyed after 0.3 seconds so the 0.2 second light and sprite fades
            // finish first.
            Destroy(transform.parent.gameObject, 0.3f);
            DOTween.To(() => lit.intensity, x => lit.intensity = x, 0, 0.2f);
            GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
            transform.parent.GetComponentInParent<SpriteRenderer>().DOFade(0, 0.2f);
            if(left)
            {
                qPieBoss.leftSentryDown = true;
            }

            if(middle)
            {
                qPieBoss.middleSentryDown = true;
            }
            if(right)
            {
                qPieBoss.rightSentryDown = true;
            }
            collision.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
        }
    }
}
