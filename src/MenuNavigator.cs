/*
 * Drives menu focus from buttons on all four player slots: Update moves the selection along
 * MenuNavigation up, down, left and right links, passes left and right to a MultipleChoice when
 * there is no neighbour, nudges Slider values while a button is held, and clicks on submit. The
 * navigating flag separates keyboard or gamepad use from mouse use: CheckNav turns it on and
 * swallows the first press, and MouseMoved turns it off. Awake loads saved bindings, chooses a
 * gamepad adapter by platform and reads the language from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.IO;
using Luminosity.IO;
public class MenuNavigator : MonoBehaviour
{

    /// <summary>
    /// The entry that currently has keyboard or gamepad focus; null while the mouse is in use or
    /// nothing is chosen. Every move deselects the old entry before selecting the new one.
    /// </summary>
    public MenuNavigation selected;
    /// <summary>
    /// Entry focused when CheckNav starts navigation mode; Click replaces it with the clicked
    /// entry's selectedOnClick, and PauseMenu sets and clears it.
    /// </summary>
    public MenuNavigation currentDefault;
    /// <summary>
    /// True while directional input drives the selection; CheckNav sets it and MouseMoved clears
    /// it.
    /// </summary>
    public bool navigating = false;

    Vector3 lastMousePosition;
    /// <summary>
    /// Set by CheckNav when it locks the cursor, so Update ignores the next mouse-position change
    /// instead of unlocking the cursor again.
    /// </summary>
    bool cursorLockmov = false;
    /// <summary>
    /// When set, input is handled only while a PauseMenu is open or in its in-game-menu state.
    /// </summary>
    public bool onlyCheckNavIfInGameMenu;
    /// <summary>
    /// Profile given to the generic gamepad adapter on Linux.
    /// </summary>
    public GenericGamepadProfile linuxGamepadProfileWired;

    public GenericGamepadProfile linuxGamepadProfileWireless;



    [Header("Russian Fonts")]

    public TMP_FontAsset russianMenuFont;
    public TMP_FontAsset russianDefaultDialogueFont;

    void Awake()
    {
        // Saved bindings are loaded before the Linux inversions below, so those inversions replace
        // whatever the file held for players Two to Four.
        if (File.Exists(Application.persistentDataPath + "/controls.inc"))
        {
            InputManager.Load(Application.persistentDataPath + "/controls.inc");
        }

                // On Linux the XInput adapter is replaced by the generic gamepad adapter with the
                // wired profile; other platforms add the XInput adapter instead.
                if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor)
                {
                    // simply deleting the gamepad and disabling XInput doesn't work, the game has to be totally restarted by closing it and relaunching
                    Destroy(GetComponent<XInputDotNetAdapter>());
                    gameObject.AddComponent<GenericGamepadStateAdapter>();
                    GetComponent<GenericGamepadStateAdapter>().m_gamepadOne = linuxGamepadProfileWired;

                    //By default, the D-Pad buttons are inverted. This fixes it

                    InputManager.GetAction(PlayerID.Two, "Vertical").GetBinding(0).Invert = true;

                    // For players Two to Four, binding 0 of Vertical and binding 1 of UI_Up are
                    // inverted, and binding 1 of UI_Down is explicitly not; player One keeps its
                    // bindings as loaded.
                    InputManager.GetAction(PlayerID.Two, "UI_Up").GetBinding(1).Invert = true;
                    InputManager.GetAction(PlayerID.Two, "UI_Down").GetBinding(1).Invert = false;

                    InputManager.GetAction(PlayerID.Three, "Vertical").GetBinding(0).Invert = true;

                    InputManager.GetAction(PlayerID.Three, "UI_Up").GetBinding(1).Invert = true;
                    InputManager.GetAction(PlayerID.Three, "UI_Down").GetBinding(1).Invert = false;

                    InputManager.GetAction(PlayerID.Four, "Vertical").GetBinding(0).Invert = true;

                    InputManager.GetAction(PlayerID.Four, "UI_Up").GetBinding(1).Invert = true;
                    InputManager.GetAction(PlayerID.Four, "UI_Down").GetBinding(1).Invert = false;
            }
            else
            {
                gameObject.AddComponent<XInputDotNetAdapter>();
            }



        // Only the three known names are kept; a missing key or any other stored string leaves the
        // game in English.
        if (PlayerPrefs.HasKey("Language"))
        {
            if (PlayerPrefs.GetString("Language") == "English")
            {
                GameManager.language = "English";
            }
            else if (PlayerPrefs.GetString("Language") == "Russian")
            {
                GameManager.language = "Russian";
            }
            else if (PlayerPrefs.GetString("Language") == "German")
            {
                GameManager.language = "German";
            }
            else
            {
                GameManager.language = "English";
            }
        }
        else
        {
            GameManager.language = "English";
        }
    }

    void Start()
    {
        lastMousePosition = Input.mousePosition;
    }

    // Update is called once per frame
    void Update()
    {



        // When onlyCheckNavIfInGameMenu is set, FindObjectOfType looks up a PauseMenu every frame,
        // and navigation runs only while its inGameMenus flag or the static open flag is true.
        bool canNavigate = false;
        if (onlyCheckNavIfInGameMenu)
        {
            if (FindObjectOfType<PauseMenu>().inGameMenus || PauseMenu.open)
            {
                canNavigate = true;
            }
            else
            {
                canNavigate = false;
            }
        }
        else
        {
            canNavigate = true;
        }






        if (canNavigate)
        {
            // Each action is checked for all four player slots, so any player can drive the menu.
            // CheckNav runs before the move: the first press after mouse use only enters
            // navigation mode and focuses currentDefault, and later presses follow the up link.
            if (InputManager.GetButtonDown("UI_Up", PlayerID.One) || InputManager.GetButtonDown("UI_Up", PlayerID.Two) ||
       InputManager.GetButtonDown("UI_Up", PlayerID.Three) || InputManager.GetButtonDown("UI_Up", PlayerID.Four))
            {
                if (CheckNav())
                {
                    // The null-conditional skips the move when nothing is selected or the entry
                    // has no up neighbour.
                    if (selected?.up != null)
                    {
                        selected.Deselect();
                        selected.up.Select();
                        selected = selected.up;
                    }
                }
            }
            if (InputManager.GetButtonDown("UI_Down", PlayerID.One) || InputManager.GetButtonDown("UI_Down", PlayerID.Two) ||
                InputManager.GetButtonDown("UI_Down", PlayerID.Three) || InputManager.GetButtonDown("UI_Down", PlayerID.Four))
            {
                if (CheckNav())
                {
                    if (selected?.down != null)
                    {
                        selected.Deselect();
                        selected.down.Select();
                        selected = selected.down;
                    }
                }
            }
            if (InputManager.GetButtonDown("UI_Right", PlayerID.One) || InputManager.GetButtonDown("UI_Right", PlayerID.Two) ||
                InputManager.GetButtonDown("UI_Right", PlayerID.Three) || InputManager.GetButtonDown("UI_Right", PlayerID.Four))
            {
                if (CheckNav())
                {
                    // Without a right neighbour, a MultipleChoice on the entry takes the press and
                    // cycles to its next option.
                    if (selected?.right != null)
                    {
                        selected.Deselect();
                        selected.right.Select();
                        selected = selected.right;
                    }
                    else
                        if (selected?.GetComponent<MultipleChoice>() != null)
                    {
                        selected.GetComponent<MultipleChoice>().Right();
                    }
                }
            }
            // Held buttons, not just presses, nudge a selected Slider by 15 units per second, with
            // no CheckNav gate; at 60 fps that is about 0.0167 × 15 ≈ 0.25 per frame. The value
            // only rises while it is below 0 and only falls while it is above -40, and Slider
            // clamps to its own min and max.
            if (InputManager.GetButton("UI_Right", PlayerID.One) || InputManager.GetButton("UI_Right", PlayerID.Two) ||
                InputManager.GetButton("UI_Right", PlayerID.Three) || InputManager.GetButton("UI_Right", PlayerID.Four))
            {
                if (selected != null)
                {
                    if (selected.GetComponent<Slider>() != null)
                    {
                        if (selected.GetComponent<Slider>().value < 0)
                        {
                            selected.GetComponent<Slider>().value += Time.deltaTime * 15;
                        }
                    }
                }
            }
            // The held-left nudge runs before the left press below, so it acts on the entry
            // selected before the move. On the right side the press comes first, so a move onto a
            // slider is nudged in the same frame.
            if (InputManager.GetButton("UI_Left", PlayerID.One) || InputManager.GetButton("UI_Left", PlayerID.Two) ||
                InputManager.GetButton("UI_Left", PlayerID.Three) || InputManager.GetButton("UI_Left", PlayerID.Four))
            {
                if (selected != null)
                {
                    if (selected.GetComponent<Slider>() != null)
                    {
                        if (selected.GetComponent<Slider>().value > -40)
                        {
                            selected.GetComponent<Slider>().value -= Time.deltaTime * 15;
                        }
                    }
                }
            }
            if (InputManager.GetButtonDown("UI_Left", PlayerID.One) || InputManager.GetButtonDown("UI_Left", PlayerID.Two) ||
                InputManager.GetButtonDown("UI_Left", PlayerID.Three) || InputManager.GetButtonDown("UI_Left", PlayerID.Four))
            {
                if (CheckNav())
                {
                    if (selected?.left != null)
                    {
                        selected.Deselect();
                        selected.left.Select();
                        selected = selected.left;
                    }
                    else
                        if (selected?.GetComponent<MultipleChoice>() != null)
                    {
                        selected.GetComponent<MultipleChoice>().Left();
                    }
                }
            }
            // Submit also goes through CheckNav, so the first press after mouse use only focuses
            // the default entry instead of clicking it.
            if (InputManager.GetButtonDown("UI_Submit", PlayerID.One) || InputManager.GetButtonDown("UI_Submit", PlayerID.Two) ||
                InputManager.GetButtonDown("UI_Submit", PlayerID.Three) || InputManager.GetButtonDown("UI_Submit", PlayerID.Four))
            {
                if (CheckNav())
                {
                    if (selected != null)
                    {
                        Click();
                    }
                }
            }

            // The first position change after CheckNav locked the cursor is swallowed once, so the
            // lock's own repositioning does not unlock it. Any later movement frees the cursor but
            // leaves it hidden and navigation on until MouseMoved runs.
            if (lastMousePosition != Input.mousePosition)
            {
                if (cursorLockmov)
                {
                    cursorLockmov = false;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.None;
                    lastMousePosition = Input.mousePosition;
                }
                lastMousePosition = Input.mousePosition;
            }
        }
    }

    /// <summary>
    /// Returns false on the call that switches into navigation mode, so that input only locks and
    /// hides the cursor and focuses currentDefault if one is set. Returns true on every later call
    /// until MouseMoved clears navigating.
    /// </summary>
    public bool CheckNav()
    {
        if (!navigating)
        {
            navigating = true;
            cursorLockmov = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            if (currentDefault != null)
            {
                currentDefault.Select();
                selected = currentDefault;
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Leaves navigation mode: shows and frees the cursor, clears the EventSystem's selected object
    /// and drops the current entry. Does nothing when not navigating.
    /// </summary>
    public void MouseMoved()
    {
        if (navigating)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
            navigating = false;
            selected?.Deselect();
            selected = null;
        }

    }

    /// <summary>
    /// Update only calls this with selected set. It invokes a Button's onClick listeners, then, if
    /// the entry names a selectedOnClick, focuses that entry and makes it the new default, so
    /// re-entering navigation starts there.
    /// </summary>
    public void Click()
    {
        if (selected.GetComponent<Button>() != null)
        {
            selected.GetComponent<Button>().onClick.Invoke();
        }
        if (selected?.selectedOnClick != null)
        {
            selected.selectedOnClick.Select();
            currentDefault = selected.selectedOnClick;
            selected = selected.selectedOnClick;
        }
    }
}
