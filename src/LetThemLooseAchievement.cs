/*
 * Grants an achievement whenever an object named CollectibleAnimal enters this trigger.
 */
using UnityEngine;
using Steamworks;

public class LetThemLooseAchievement : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "CollectibleAnimal")
        {
            Achievements.Completed("Let Them Loose");
        }
    }
}
