/*
 * Provides an in-game debug console. Pressing K opens an input field from a prefab on the game
 * canvas, Escape closes it, and Return runs the typed command and then always closes it. Commands
 * match by prefix or by exact text and can load a scene, add or remove a named event, toggle
 * talkFrozen, swap the Linux gamepad profile, or set the language in both PlayerPrefs and
 * GameManager. The active flag allows one console at a time and guards the command handling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Console : MonoBehaviour
{
    public GameObject consolePrefab;
    private TMP_InputField prevConsole;
    /// <summary>
    /// The instantiated console object; destroying it also removes the input field it carries.
    /// </summary>
    private GameObject prevConsoleParent;
    private bool active;

    public void Close()
    {
        Destroy(prevConsoleParent);
        active = false;
    }

    private void Update()
    {
        // The active check stops K from opening a second console while one is already shown.
        if (Input.GetKeyDown(KeyCode.K) && !active)
        {
            GameObject nextConsole = Instantiate(consolePrefab, GameManager.GetCanvas().transform);
            prevConsoleParent = nextConsole;
            prevConsole = nextConsole.GetComponent<TMP_InputField>();
            prevConsole.Select();
            prevConsole.ActivateInputField();
            active = true;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && active)
        {
            Close();
        }

        // Each command test runs on its own, so the text is checked against every pattern, and the
        // console closes after Return whether or not anything matched.
        if (active && Input.GetKeyDown(KeyCode.Return))
        {
            // A length above 6 means at least two characters follow the five-character prefix;
            // e.g. "load Level1" gives the scene name "Level1". The separator at index 4 is
            // skipped and not checked.
            if (prevConsole.text.Length > 6 && prevConsole.text.Substring(0, 4) == "load")
            {
                string scene = prevConsole.text.Substring(5);
                // Only a scene that can be loaded by that name is handed to Saving; any other name
                // only logs a message.
                if (Application.CanStreamedLevelBeLoaded(scene))
                {
                    FindObjectOfType<Saving>().LoadScene(scene);
                    print("DEBUG: Loading scene " + scene);
                }
                else
                {
                    print("DEBUG: Scene " + scene + " doesn't exist!");
                }
            }
            // Uses the same pattern with a six-character prefix: "event Foo" adds "Foo" through
            // GameManager.AddEvent.
            if (prevConsole.text.Length > 7 && prevConsole.text.Substring(0, 5) == "event")
            {
                string eventName = prevConsole.text.Substring(6);
                GameManager.AddEvent(eventName);
                print("DEBUG: Added event " + eventName);
            }
            // Needs at least two characters after the twelve-character prefix; the name is removed
            // directly from GameManager.events.
            if (prevConsole.text.Length > 13 && prevConsole.text.Substring(0, 11) == "deleteevent")
            {
                string eventName = prevConsole.text.Substring(12);
                GameManager.events.Remove(eventName);
                print("DEBUG: Removed event " + eventName);
            }
            // The remaining commands need an exact match, because the required length equals the
            // compared text.
            if (prevConsole.text.Length == 15 && prevConsole.text.Substring(0, 15) == "talkfrozen true")
            {
                GameManager.GetInstance().talkFrozen = true;
                print("DEBUG: Set talkFrozen to true");
            }
            if (prevConsole.text.Length == 16 && prevConsole.text.Substring(0, 16) == "talkfrozen false")
            {
                GameManager.GetInstance().talkFrozen = false;
                print("DEBUG: Set talkFrozen to false");
            }
            // Swapping the gamepad profile works only in the Linux player or editor; on other
            // platforms the command only logs.
            if (prevConsole.text.Length == 19 && prevConsole.text.Substring(0, 19) == "linux adapter wired")
            {
                if(Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor)
                {
                    FindObjectOfType<MenuNavigator>().GetComponent<Luminosity.IO.GenericGamepadStateAdapter>().m_gamepadOne = FindObjectOfType<MenuNavigator>().linuxGamepadProfileWired;
                    print("DEBUG: Set linux gamepad adapter to wired");
                }
                else
                {
                    print("DEBUG: You're on windows, you idiot");
                }
            }
            if (prevConsole.text.Length == 22 && prevConsole.text.Substring(0, 22) == "linux adapter wireless")
            {
                if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor)
                {
                    FindObjectOfType<MenuNavigator>().GetComponent<Luminosity.IO.GenericGamepadStateAdapter>().m_gamepadOne = FindObjectOfType<MenuNavigator>().linuxGamepadProfileWireless;
                    print("DEBUG: Set linux gamepad adapter to wireless");
                }
                else
                {
                    print("DEBUG: You're on windows, you idiot");
                }
            }
            // Language commands store the choice in PlayerPrefs, which EnableCharacter reads, and
            // set GameManager.language for the running session.
            if (prevConsole.text.Length == 7 && prevConsole.text.Substring(0, 7) == "russian")
            {
                PlayerPrefs.SetString("Language", "Russian");
                GameManager.language = "Russian";
                print("DEBUG: Changed language to Russian");
            }
            if (prevConsole.text.Length == 7 && prevConsole.text.Substring(0, 7) == "english")
            {
                PlayerPrefs.SetString("Language", "English");
                GameManager.language = "English";
                print("DEBUG: Changed language to English");
            }
            if (prevConsole.text.Length == 6 && prevConsole.text.Substring(0, 6) == "german")
            {
                PlayerPrefs.SetString("Language", "German");
                GameManager.language = "German";
                print("DEBUG: Changed language to German");
            }
            Close();
        }
    }
}
