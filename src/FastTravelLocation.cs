/*
 * Each entry is one destination in the fast travel list. It stays hidden unless its scene's fast
 * travel event is recorded or it is unlocked by default. Clicking it stores the destination and
 * fades to the intermediate FastTravel scene.
 */
using UnityEngine;
using DG.Tweening;

public class FastTravelLocation : MonoBehaviour
{
    public string scene;
    public bool unlockedByDefault;
    public GameObject unlockableLocationBelow;
    public MenuNavigation backButton;

    // Start is called before the first frame update
    void Start()
    {
        if (!GameManager.events.Contains(scene + " FastTravel") && unlockedByDefault == false)
        {
            gameObject.SetActive(false);
            return;
        }
        else if (unlockableLocationBelow != null && !GameManager.events.Contains(unlockableLocationBelow.GetComponent<FastTravelLocation>().scene + " FastTravel"))
        {
            // The entry below is still locked and therefore hidden, so down and up navigation link
            // this entry and the back button directly, skipping it.
            GetComponent<MenuNavigation>().down = backButton;
            backButton.up = GetComponent<MenuNavigation>();
        }
    }

    public void Click()
    {
        GameManager.fastTravelling = true;
        GameManager.fastTravellingTo = scene;

        FindObjectOfType<Music>().FadeOut();
        FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene("FastTravel");
    }
}
