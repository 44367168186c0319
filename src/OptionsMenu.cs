/*
 * Backs the options screen. The Update*Page methods fill the shown page's controls from engine
 * state and PlayerPrefs. The Change* and Set* methods receive chosen values, mostly by name
 * through MultipleChoice's SendMessage, and pass them to GraphicsApplier, PlayerPrefs, GameManager
 * or AudioManager. Because each MultipleChoice.Set also fires its chooser's method, filling a page
 * writes its current values back. The wasGraphicsPage and wasGeneralPage flags make those two
 * pages fill once per visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using Luminosity.IO;
using Luminosity.IO.Examples;

public class OptionsMenu : MonoBehaviour
{
    public static Hashtable optionsDictionary;
    /// <summary>
    /// Snapshot of Screen.resolutions taken in UpdateGraphicsPage; its indexes match the Resolution
    /// chooser's options, which SetResolution relies on.
    /// </summary>
    public UnityEngine.Resolution[] resolutions;
    AudioManager audioManager;

    public RebindInput[] inputFields;

    /// <summary>
    /// These flags keep the graphics and general pages from being refilled while they stay shown;
    /// opening another page or calling the SetWas*False methods clears them.
    /// </summary>
    bool wasGraphicsPage;
    bool wasGeneralPage;

    void Awake ()
    {
        optionsDictionary = new Hashtable();
    }

    // Start is called before the first frame update
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
    }

    /// <summary>
    /// Runs only while an object named Resolution exists. The array is stored before Set is called,
    /// because Set fires SetResolution, which reads it.
    /// </summary>
    public void UpdateGraphicsPage()
    {
        if (GameObject.Find("Resolution") != null)
        {
            if (!wasGraphicsPage)
            {
                wasGeneralPage = false;
                resolutions = Screen.resolutions;
                List<string> resolutionsStrings = new List<string>();

                // Index of the entry matching the current resolution; later matches replace
                // earlier ones, and 0 is used if none match. For example, 1280x720, 1920x1080,
                // 1920x1080 with a current 1920x1080 gives 2.
                int resN = 0;
                for (int i = 0; i < resolutions.Length; i++)
                {
                    var res = resolutions[i];
                    resolutionsStrings.Add(res.width + " x " + res.height);
                    if (res.width == Screen.currentResolution.width)
                    {
                        if (res.height == Screen.currentResolution.height)
                        {
                            resN = i;
                        }
                    }
                }


                GameObject.Find("Resolution").GetComponent<MultipleChoice>().options = resolutionsStrings;
                GameObject.Find("Resolution").GetComponent<MultipleChoice>().UpdateOptions();
                // Each Set on this page also fires its chooser's method, so filling the page
                // writes the current resolution, mode and quality into GraphicsApplier.
                GameObject.Find("Resolution").GetComponent<MultipleChoice>().Set(resolutionsStrings[resN]);

                // MaximizedWindow and any other mode show as Windowed.
                if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
                {
                    GameObject.Find("WindowMode").GetComponent<MultipleChoice>().Set("Fullscreen");
                }
                else if (Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
                {
                    GameObject.Find("WindowMode").GetComponent<MultipleChoice>().Set("Borderless");
                }
                else if (Screen.fullScreenMode == FullScreenMode.Windowed)
                {
                    GameObject.Find("WindowMode").GetComponent<MultipleChoice>().Set("Windowed");
                }
                else
                {
                    GameObject.Find("WindowMode").GetComponent<MultipleChoice>().Set("Windowed");
                }

                // Only quality levels 0 to 2 have labels; any other level leaves the chooser
                // unset.
                if (QualitySettings.GetQualityLevel() == 0)
                {
                    GameObject.Find("GraphicsQuality").GetComponent<MultipleChoice>().Set("Low");
                }
                else if (QualitySettings.GetQualityLevel() == 1)
                {
                    GameObject.Find("GraphicsQuality").GetComponent<MultipleChoice>().Set("Medium");
                }
                else if (QualitySettings.GetQualityLevel() == 2)
                {
                    GameObject.Find("GraphicsQuality").GetComponent<MultipleChoice>().Set("High");
                }
                wasGraphicsPage = true;
            }
        }
    }

    /// <summary>
    /// Refilled on every call; PlayerPrefs.GetFloat returns 0 for keys that were never saved.
    /// </summary>
    public void UpdateSoundPage()
    {
        if (GameObject.Find("MasterVolume") != null)
        {
            wasGraphicsPage = false;
            wasGeneralPage = false;
            GameObject.Find("MasterVolume").GetComponent<UnityEngine.UI.Slider>().value = PlayerPrefs.GetFloat("MasterVolume");
            GameObject.Find("SoundEffectsVolume").GetComponent<UnityEngine.UI.Slider>().value = PlayerPrefs.GetFloat("SoundEffectsVolume");
            GameObject.Find("VoiceClipsVolume").GetComponent<UnityEngine.UI.Slider>().value = PlayerPrefs.GetFloat("VoiceClipsVolume");
            GameObject.Find("MusicVolume").GetComponent<UnityEngine.UI.Slider>().value = PlayerPrefs.GetFloat("MusicVolume");
        }
    }

    public void UpdateControlsPage()
    {
        if (GameObject.Find("RemapButton") != null)
        {
            wasGraphicsPage = false;
            wasGeneralPage = false;
        }
    }

    public void UpdateGeneralPage()
    {
        if (GameObject.Find("ControllerVibration") != null)
        {
            if (!wasGeneralPage)
            {
                wasGraphicsPage = false;
                // A missing key shows On, and any stored value other than 1 shows Off. Set then
                // calls ChangeControllerVibration, which writes the key back.
                if (PlayerPrefs.HasKey("ControllerVibration"))
                {
                    int vibration = PlayerPrefs.GetInt("ControllerVibration");
                    if (vibration == 1)
                    {
                        GameObject.Find("ControllerVibration").GetComponent<MultipleChoice>().Set("On");
                    }
                    else
                    {
                        GameObject.Find("ControllerVibration").GetComponent<MultipleChoice>().Set("Off");
                    }
                }
                else
                {
                    GameObject.Find("ControllerVibration").GetComponent<MultipleChoice>().Set("On");
                }

                if (PlayerPrefs.HasKey("Language"))
                {
                    // Only German and Russian are shown as stored; any other value shows English.
                    if (PlayerPrefs.GetString("Language") == "German" || PlayerPrefs.GetString("Language") == "Russian")
                    {
                        GameObject.Find("Language").GetComponent<MultipleChoice>().Set(PlayerPrefs.GetString("Language"));
                    }
                    else
                    {
                        GameObject.Find("Language").GetComponent<MultipleChoice>().Set("English");
                    }
                }
                else
                {
                    GameObject.Find("Language").GetComponent<MultipleChoice>().Set("English");
                }


                wasGeneralPage = true;
            }
        }
    }

    /// <summary>
    /// Only records the level on GraphicsApplier; unknown strings change nothing.
    /// </summary>
    public void ChangeGraphicsQuality(string what)
    {
        if (what == "High")
        {
            FindObjectOfType<GraphicsApplier>().qualityIndex = 2;
        }
        if (what == "Medium")
        {
            FindObjectOfType<GraphicsApplier>().qualityIndex = 1;
        }
        if (what == "Low")
        {
            FindObjectOfType<GraphicsApplier>().qualityIndex = 0;
        }
    }

    /// <summary>
    /// Keyboard maps to the KeyboardAndMouse scheme with keyboard rebinding; any other string is
    /// used as the scheme name with gamepad-button rebinding. Awake is rerun so each field picks up
    /// the new scheme.
    /// </summary>
    public void ChangeInputDevice(string what)
    {
        foreach (var inputfield in inputFields)
        {
            if (what == "Keyboard")
            {
                inputfield.m_controlSchemeName = "KeyboardAndMouse";
                inputfield.m_rebindType = RebindInput.RebindType.Keyboard;
            }
            else
            {
                inputfield.m_controlSchemeName = what;
                inputfield.m_rebindType = RebindInput.RebindType.GamepadButton;
            }
            inputfield.Awake();
        }
    }

    public void SaveInput()
    {
        // Uses the same path that MenuNavigator.Awake loads at startup.
        InputManager.Save(Application.persistentDataPath + "/controls.inc");
    }

    /// <summary>
    /// Stores the mode on GraphicsApplier; unknown strings change nothing.
    /// </summary>
    public void ChangeWindowMode(string what)
    {
        if (what == "Windowed")
        {
            FindObjectOfType<GraphicsApplier>().fm = FullScreenMode.Windowed;
        }
        if (what == "Fullscreen")
        {
            FindObjectOfType<GraphicsApplier>().fm = FullScreenMode.ExclusiveFullScreen;
        }
        if (what == "Borderless")
        {
            FindObjectOfType<GraphicsApplier>().fm = FullScreenMode.FullScreenWindow;
        }
    }

    /// <summary>
    /// Values at or below -40, the floor MenuNavigator nudges sliders toward, become -80. For
    /// example, -40 gives -80, while -39.5 is returned unchanged.
    /// </summary>
    public float VolumeNormalize(float volume)
    {
        if (volume <= -40)
        {
            volume = -80;
        }
        return volume;
    }

    /// <summary>
    /// The index comes from the Resolution chooser's current value and must fall within the array
    /// filled by UpdateGraphicsPage.
    /// </summary>
    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        FindObjectOfType<GraphicsApplier>().width = resolution.width;
        FindObjectOfType<GraphicsApplier>().height = resolution.height;
    }

    /// <summary>
    /// Any string other than On stores 0 and turns vibration off.
    /// </summary>
    public void ChangeControllerVibration(string what)
    {
        if (what == "On")
        {
            PlayerPrefs.SetInt("ControllerVibration", 1);
            GameManager.controllerVibration = true;
        }
        else
        {
            PlayerPrefs.SetInt("ControllerVibration", 0);
            GameManager.controllerVibration = false;
        }
    }

    /// <summary>
    /// An unrecognised string leaves the stored language alone, but Lang.Start() still runs.
    /// </summary>
    public void ChangeLanguage(string what)
    {
        if (what == "English")
        {
            PlayerPrefs.SetString("Language", "English");
            GameManager.language = "English";
        }
        else
        if (what == "Russian")
        {
            PlayerPrefs.SetString("Language", "Russian");
            GameManager.language = "Russian";
        }
        else
        if (what == "German")
        {
            PlayerPrefs.SetString("Language", "German");
            GameManager.language = "German";
        }
        Lang.Start();
    }

    /// <summary>
    /// The volume setters forward to the AudioManager found in Start.
    /// </summary>
    public void SetMaster(float volume)
    {
        audioManager.SetMaster(volume);
    }
    public void SetSoundEffects(float volume)
    {
        audioManager.SetSoundEffects(volume);
    }
    public void SetVoiceClips(float volume)
    {
        audioManager.SetVoiceClips(volume);
    }
    public void SetMusic(float volume)
    {
        audioManager.SetMusic(volume);
    }

    public void SetWasGraphicsPageFalse()
    {
        wasGraphicsPage = false;
    }

    public void SetWasGeneralPageFalse()
    {
        wasGeneralPage = false;
    }
}
