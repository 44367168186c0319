using UnityEngine;
using Steamworks;

public class EscapeFromLifeIncAchievement : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Fires when this object starts, so placing it in a scene is the trigger.
        Achievements.Completed("Escape from Life Inc");
    }
}
