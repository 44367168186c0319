/*
 * Plays a bounce sound when a character hits this object while its centre is higher than this
 * object's; when bloody is set, a second sound and the GreeceBounceParticles effect are added.
 */
using UnityEngine;

public class GreeceBounceSound : MonoBehaviour
{
    public bool bloody;

    void OnCollisionEnter2D (Collision2D collision)
    {
        {
            if (collision.gameObject.tag == "character")
            {
                if (collision.gameObject.transform.position.y > transform.position.y)
                {
                    FindObjectOfType<AudioManager>().Play("GreeceBounce");
                    if (bloody)
                    {
                        FindObjectOfType<AudioManager>().Play("GreeceBloodyBounce");
                        GameObject.Find("GreeceBounceParticles").GetComponent<ParticleSystem>().Play();
                    }
                }
            }
        }
    }
}
