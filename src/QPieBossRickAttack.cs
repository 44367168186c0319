/*
 * Touching an object named DestructionZone starts qPieBoss.RickAttackDamaged as a coroutine owned
 * by this component.
 */
using UnityEngine;

public class QPieBossRickAttack : MonoBehaviour
{
    public QPieBoss qPieBoss;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "DestructionZone")
        {
            StartCoroutine(qPieBoss.RickAttackDamaged());
        }
    }
}
