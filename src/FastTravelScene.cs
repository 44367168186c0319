/*
 * Counts the timer down and, once it reaches zero, fades into the stored fast travel destination;
 * a timer that starts at zero or below never fires.
 */
using UnityEngine;

public class FastTravelScene : MonoBehaviour
{
    public float timer;

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene(GameManager.fastTravellingTo);
            }
        }
    }
}
