/*
 * Keeps gosInRange as the character-tagged objects now inside this trigger, adding each one once
 * on entry and removing it on exit. RaveBoss reads its count to start and end the eye cover.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaveBossCloseToEyeDetector : MonoBehaviour
{
    public List<GameObject> gosInRange;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "character" && (gosInRange.Contains(collision.gameObject) == false))
        {
            gosInRange.Add(collision.gameObject);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character" && gosInRange.Contains(collision.gameObject))
        {
            gosInRange.Remove(collision.gameObject);
        }
    }
}
