/*
 * Stations stay hidden until the "Chapter 4" event exists, and otherwise record the current scene
 * as unlocked for fast travel. Interacting freezes talking, enters menu mode and spawns the list
 * above the station, making its first location the default selection. After half a second the
 * list's back button begins answering the cancel input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FastTravelStation : MonoBehaviour
{
    public GameObject fastTravelList;
    GameObject previousList;

    void Start()
    {
        if (!GameManager.events.Contains("Chapter 4"))
        {
            // Hides the parent object, so the whole station group is switched off, and skips the
            // unlocking below.
            transform.parent.gameObject.SetActive(false);
            return;
        }

        // The check stops the unlock event from being added again on later visits.
        if (!GameManager.events.Contains(SceneManager.GetActiveScene().name + " FastTravel"))
        {
            GameManager.AddEvent(SceneManager.GetActiveScene().name + " FastTravel");
        }
    }

    public void Interact()
    {
        GetComponent<Range>().DisablePrompt();
        GameManager.GetInstance().talkFrozen = true;

        FindObjectOfType<PauseMenu>().InGameMenus();

        GameObject listClone = Instantiate(fastTravelList);
        // Kept so EnableControllerBack can reach this clone when it runs half a second later.
        previousList = listClone;
        listClone.transform.position = new Vector2(transform.position.x, transform.position.y + 9);

        FindObjectOfType<MenuNavigator>().currentDefault = listClone.transform.Find("FastTravelLocation1").GetComponent<MenuNavigation>();

        if (FindObjectOfType<MenuNavigator>().navigating == true)
        {
            FindObjectOfType<MenuNavigator>().selected = listClone.transform.Find("FastTravelLocation1").GetComponent<MenuNavigation>();
            listClone.transform.Find("FastTravelLocation1").GetComponent<MenuNavigation>().Select();
        }

        listClone.transform.SetAsFirstSibling();

        Invoke("EnableControllerBack", 0.5f);
    }

    void EnableControllerBack()
    {
        previousList.transform.Find("BackButton").GetComponent<MenuNavigation>().clickWithInput = "UI_Cancel";
    }
}
