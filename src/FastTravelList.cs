/*
 * Closing leaves in-game menu mode and plays the "out" animation, then half a second later
 * unfreezes talking and destroys the list.
 */
using UnityEngine;

public class FastTravelList : MonoBehaviour
{
    public void Close()
    {
        FindObjectOfType<PauseMenu>().DisableInGameMenus();

        GetComponent<Animator>().Play("out");
        Invoke("AllowMoveAgain", 0.5f);
    }

    private void AllowMoveAgain()
    {
        GameManager.GetInstance().talkFrozen = false;

        Destroy(gameObject);
    }
}
