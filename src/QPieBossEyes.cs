/*
 * When an object tagged character and named Bob enters this trigger, tells qPieBoss which eye was
 * hit, passing the right flag.
 */
using UnityEngine;

public class QPieBossEyes : MonoBehaviour
{
    public QPieBoss qPieBoss;
    public bool right;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "character")
        {
            if(collision.gameObject.name == "Bob")
            {
                qPieBoss.DamagedEye(right);
            }
        }
    }
}
