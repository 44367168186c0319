/*
 * Toggles a pause menu when any of four players presses Pause, unless in-game menus are active.
 * Open shows main, makes the resume button MenuNavigator's default, sets the cursor and focus by
 * input type, freezes time, switches to the paused mixer snapshot and refreshes the quest list.
 * Close reverses this. InGameMenus closes the menu but keeps the cursor free and blocks the
 * toggle.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so MenuNavigator and QuitGame can read and reset it without a reference; it also
    /// persists across scene loads.
    /// </summary>
    public static bool open = false;
    public MenuNavigator menuNavigator;
    public MenuNavigation resumeButton;

    /// <summary>
    /// While true, the Pause button is ignored; InGameMenus sets it.
    /// </summary>
    public bool inGameMenus;
    public AudioMixerSnapshot pausedSnapshot;
    public AudioMixerSnapshot defaultSnapshot;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {
        if (Luminosity.IO.InputManager.GetButtonDown("Pause", Luminosity.IO.PlayerID.One) || Luminosity.IO.InputManager.GetButtonDown("Pause", Luminosity.IO.PlayerID.Two) ||
        Luminosity.IO.InputManager.GetButtonDown("Pause", Luminosity.IO.PlayerID.Three) || Luminosity.IO.InputManager.GetButtonDown("Pause", Luminosity.IO.PlayerID.Four))
        {
            if (!inGameMenus)
            {
                if (open)
                {
                    Close();
                }
                else
                {
                    Open();
                }
            }
        }
    }

    /// <summary>
    /// currentDefault is set before CheckNav so that the call entering navigation mode focuses the
    /// resume button.
    /// </summary>
    public void Open()
    {

        main.SetActive(true);
        menuNavigator.currentDefault = resumeButton;
        // With a controller, navigation mode starts at once and the cursor is hidden; otherwise
        // the cursor is freed, and the resume button is focused only if navigation was already on.
        if (GameManager.controller && menuNavigator != null)
        {
            menuNavigator.CheckNav();
            menuNavigator.selected = resumeButton;
            resumeButton.Select();
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            if (menuNavigator.navigating)
            {
                menuNavigator.selected = resumeButton;
                resumeButton.Select();
            }
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

        }
        // A time scale of zero freezes scaled time while paused; Close restores it to 1.
        Time.timeScale = 0.0f;
        open = true;
        // A zero duration switches mixer snapshots immediately.
        pausedSnapshot.TransitionTo(0f);

        GetComponentInChildren<QuestUpdater>().UpdateQuests();
    }

    /// <summary>
    /// Clearing currentDefault and selected means a later CheckNav focuses nothing until Open sets
    /// a default again.
    /// </summary>
    public void Close()
    {
        menuNavigator.currentDefault = null;
        menuNavigator.selected = null;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        Time.timeScale = 1.0f;
        open = false;
        defaultSnapshot.TransitionTo(0f);
        main.SetActive(false);
    }

    public GameObject main;
    /// <summary>
    /// Closes the pause menu but leaves the cursor free, and blocks the Pause toggle until
    /// DisableInGameMenus.
    /// </summary>
    public void InGameMenus()
    {
        inGameMenus = true;
        Close();
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }
    public void DisableInGameMenus()
    {
        inGameMenus = false;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void AddLowpass()
    {
        pausedSnapshot.TransitionTo(0f);
    }



    public void RemoveLowpass()
    {
        defaultSnapshot.TransitionTo(0f);
    }
}
