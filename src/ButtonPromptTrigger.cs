/*
 * Spawns a prompt under the scene's Canvas, choosing the controller or keyboard-and-mouse prefab
 * from the game-wide input mode, then can remove this trigger's collider or the whole trigger so
 * it fires only once.
 */
using UnityEngine;

public class ButtonPromptTrigger : MonoBehaviour
{
    public GameObject controller;
    public GameObject keyboardAndMouse;
    public bool destroy;
    public bool destroyCollider;
    public GameObject prePrompt;
    public bool dontTriggerIfThreePlayerCoop;

    public void SpawnPrompt()
    {
        // With dontTriggerIfThreePlayerCoop set, the prompt spawns only in singleplayer or
        // two-player co-op; with it unset, the prompt always spawns.
        if (!dontTriggerIfThreePlayerCoop || (dontTriggerIfThreePlayerCoop && (GameManager.singleplayer || (dontTriggerIfThreePlayerCoop && GameManager.twoplayercoop))))
        {
            if (GameManager.controller)
            {
                // The new instance is stored in prePrompt and replaces any earlier reference.
                prePrompt = Instantiate(controller, GameObject.Find("Canvas").transform);
            }
            else
            {
                prePrompt = Instantiate(keyboardAndMouse, GameObject.Find("Canvas").transform);
            }
            prePrompt.GetComponent<Animator>().Play("in");

            if (destroyCollider)
            {
                Destroy(GetComponent<BoxCollider2D>());
            }

            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }
}
