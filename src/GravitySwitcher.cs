/*
 * Flips gravity for a character that enters the switcher. upsideDown toggles, the gravityScale
 * sign flips, velocity is zeroed, and the y scale tweens to its mirror over 0.4 s while a white
 * overlay flashes and fades. Bob, Ern and Rick each have their own 0.4 s lockout, counted down in
 * Update, so one character does not flip back on the same pass and the others are not blocked.
 * Characters with any other name never flip.
 */
using DG.Tweening;
using UnityEngine;

public class GravitySwitcher : MonoBehaviour
{
    float bobTimer, ernTimer, rickTimer;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            if ((collision.gameObject.name == "Bob" && bobTimer <= 0) ||
                (collision.gameObject.name == "Ern" && ernTimer <= 0) ||
                (collision.gameObject.name == "Rick" && rickTimer <= 0))
            {
                if (collision.gameObject.name == "Bob")
                {
                    bobTimer = 0.4f;
                }
                if (collision.gameObject.name == "Ern")
                {
                    ernTimer = 0.4f;
                }
                if (collision.gameObject.name == "Rick")
                {
                    rickTimer = 0.4f;
                }
                collision.gameObject.GetComponent<PlayerMovement>().upsideDown = !collision.gameObject.GetComponent<PlayerMovement>().upsideDown;
                // Negating keeps the magnitude: a gravityScale of 3 becomes -3, then 3 again on
                // the next switch.
                collision.gameObject.GetComponent<Rigidbody2D>().gravityScale = -collision.gameObject.GetComponent<Rigidbody2D>().gravityScale;
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

                // The White child is made fully opaque, then faded to alpha 0 over 0.5 s, which
                // shows as a flash on each switch.
                transform.Find("White").gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                transform.Find("White").gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);

                // A flip still running is killed and scale y is snapped to exactly 1 or -1 by the
                // new upsideDown before tweening, so a flip cut short ends facing its gravity.
                collision.gameObject.transform.DOKill();
                if (collision.gameObject.GetComponent<PlayerMovement>().upsideDown)
                    collision.gameObject.transform.localScale = new Vector2(collision.gameObject.transform.localScale.x, 1);
                else
                    collision.gameObject.transform.localScale = new Vector2(collision.gameObject.transform.localScale.x, -1);

                // Example: after switching to upsideDown, scale y is snapped to 1 and tweened to
                // -1 over 0.4 s.
                collision.gameObject.transform.DOScaleY(collision.gameObject.transform.localScale.y * -1, 0.4f);
                FindObjectOfType<AudioManager>().Play("GravitySwitcher");
            }
        }
    }

    private void Update()
    {
        if (rickTimer > 0)
        {
            rickTimer -= Time.deltaTime;
        }
        if (ernTimer > 0)
        {
            ernTimer -= Time.deltaTime;
        }
        if (bobTimer > 0)
        {
            bobTimer -= Time.deltaTime;
        }
    }
}
