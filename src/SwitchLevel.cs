using UnityEngine;

/// <summary>
/// A level exit. The first hero to touch it walks through the wall in dir and starts the fade, whose
/// callback Switch loads scene through Saving (PlayerMovement); Interact does the same from a button.
/// </summary>
public class SwitchLevel : MonoBehaviour
{
    public string scene;
    public string dir;
    public bool keepPlayingMusic;
    public bool alreadyTriggered;

    public void Switch()
    {
        FindObjectOfType<Saving>().LoadScene(scene);
    }

    public void Interact()
    {
        if (alreadyTriggered)
        {
            return;
        }
        alreadyTriggered = true;
        FindObjectOfType<FadeToBlack>().StartFade(Switch);
        if (GameObject.Find("SavingIconCanvas") != null)
        {
            GameObject.Find("SavingIconCanvas").GetComponent<SavingIcon>().FadeIn();
        }
        if (!keepPlayingMusic)
        {
            FindObjectOfType<Music>().FadeOut();
        }
    }
}
