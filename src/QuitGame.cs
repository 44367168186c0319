/*
 * Quits the application, or fades to black and fades out the music, then resets shared pause and
 * mode state before loading MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitGame : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void QuitToMenu()
    {
        FindObjectOfType<FadeToBlack>().StartFade(QuitToMenuReal);
        FindObjectOfType<Music>().FadeOut();
    }
    void QuitToMenuReal()
    {
        // Static fields and Time.timeScale persist across scene loads, so the paused state is
        // cleared here before MainMenu loads.
        PauseMenu.open = false;
        GameManager.singleplayer = true;
        GameManager.twoplayercoop = false;
        FindObjectOfType<PauseMenu>().defaultSnapshot.TransitionTo(0f);
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("MainMenu");
    }
}
