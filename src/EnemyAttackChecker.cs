/*
 * Calls EmployeeAttack on the assigned Guard whenever a collider tagged "character" enters this
 * trigger.
 */
using UnityEngine;

public class EnemyAttackChecker : MonoBehaviour
{
    public Guard guardScript;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            guardScript.EmployeeAttack();
        }
    }
}
