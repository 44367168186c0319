/*
 * Each Hit lowers health by one, never below zero; at zero the hand is marked cracked and its weak
 * spot's collider is turned off. RaveBoss shows or hides the weak spot with each pose.
 */
using UnityEngine;

public class RaveBossHand : MonoBehaviour
{
    public GameObject weakSpot;
    public int health = 6;
    public bool cracked;



    public void DisableWeakSpot()
    {
        weakSpot.SetActive(false);
    }

    public void EnableWeakSpot()
    {
        weakSpot.SetActive(true);
    }

    public void Hit()
    {
        if(health > 0)
        {
            health -= 1;
        }
        if(health == 0)
        {
            cracked = true;
            weakSpot.GetComponent<PolygonCollider2D>().enabled = false;
        }
    }
}
