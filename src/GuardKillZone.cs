/*
 * On the first trigger contact, Hurt enables this BoxCollider2D after 1 s and disables it 0.5 s
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardKillZone : MonoBehaviour
{
    public Guard guard;
    public bool attacking;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Reacts to any collider, not only to characters.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!attacking)
        {
            StartCoroutine(Hurt());
            attacking = true;
        }
    }

    IEnumerator Hurt()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<BoxCollider2D>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
