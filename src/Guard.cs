using System.Collections;
using UnityEngine;

/// <summary>
/// A Life Inc employee on patrol: walks back and forth over walkDistance around its start, or only
/// onward once oneDirection is set (GuardActivator). EmployeeAttack stops it for an attack.
/// </summary>
public class Guard : MonoBehaviour
{
    public float speed = 2f;
    public float walkDistance = 4f;
    public bool facingRight = true;
    public bool oneDirection;
    public float attackTime = 1.5f;
    public bool attacking;
    float startX;

    void Start()
    {
        startX = transform.position.x;
    }

    void Update()
    {
        if (attacking)
        {
            return;
        }
        float dir = facingRight ? 1f : -1f;
        transform.position = new Vector2(transform.position.x + dir * speed * Time.deltaTime, transform.position.y);
        if (!oneDirection && (facingRight ? transform.position.x >= startX + walkDistance : transform.position.x <= startX - walkDistance))
        {
            Turn();
        }
    }

    void Turn()
    {
        facingRight = !facingRight;
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    public void EmployeeAttack()
    {
        if (!attacking)
        {
            StartCoroutine(Attack());
        }
    }

    IEnumerator Attack()
    {
        attacking = true;
        GetComponent<Animator>().Play("attack");
        yield return new WaitForSeconds(attackTime);
        GetComponent<Animator>().Play("walk");
        attacking = false;
    }
}
