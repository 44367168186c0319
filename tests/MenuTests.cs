/*
 * Drives the main menu, its option pages and the pause menu through scripted frames and input.
 * Each test loads a scene with a builder lambda. The lambda runs Menu() and creates the widgets it
 * needs, and the fields are set only once that builder has run. Input then comes either from
 * simulated actions (Press, Hold, DPad) or from direct calls on the widgets. The assertions read
 * the state those widgets write: the GraphicsApplier, Screen, PlayerPrefs, the AudioMixer,
 * GameManager and the navigator's selection. Every test ends by checking that the engine logged no
 * errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Luminosity.IO;
using Luminosity.IO.Examples;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Options pages, menu navigation, pause menu and quitting.</summary>
public class MenuTests : TestWorld
{
    /// <summary>
    /// These fields are filled by Menu() or the scene builders while LoadScene runs, so they stay
    /// null until a scene has been loaded.
    /// </summary>
    OptionsMenu options;
    GraphicsApplier applier;
    MenuNavigator navigator;
    /// <summary>
    /// This is the same mixer that AudioManager filters through, so volume tests can read its
    /// parameters back with GetFloat.
    /// </summary>
    AudioMixer mixer;
    /// <summary>
    /// Label and Plays read a TMP_Text and an Animator from each picker child, which is why Menu()
    /// gives the prefab both components.
    /// </summary>
    GameObject optionPrefab;

    /// <summary>The menu's managers: event system, AudioManager, OptionsMenu + GraphicsApplier, MenuNavigator (on the input object).</summary>
    void Menu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new Sound[0];
        // The chained assignment keeps a handle on the exact mixer that AudioManager uses.
        audio.filterMixer = mixer = new AudioMixer();
        var go = new GameObject("Options");
        options = go.AddComponent<OptionsMenu>();
        applier = go.AddComponent<GraphicsApplier>();
        var input = new GameObject("InputManager");
        input.AddComponent<XInputDotNetAdapter>();
        // The navigator shares an object with the XInput adapter; the navigation test expects it
        // to be swapped for a generic adapter built from linuxGamepadProfileWired.
        navigator = input.AddComponent<MenuNavigator>();
        navigator.linuxGamepadProfileWired = new GenericGamepadProfile();
        optionPrefab = Engine.CreatePrefab("Option");
        optionPrefab.AddComponent<TextMeshProUGUI>();
        optionPrefab.AddComponent<Animator>();
    }

    /// <summary>
    /// function names the setting the picker reports to. Resolution passes an empty list because
    /// UpdateGraphicsPage fills its choices from Screen.
    /// </summary>
    MultipleChoice Picker(string name, string function, params string[] choices)
    {
        var go = new GameObject(name);
        go.AddComponent<MenuNavigation>();
        MultipleChoice picker = go.AddComponent<MultipleChoice>();
        picker.function = function;
        picker.OptionPre = optionPrefab;
        picker.options = new List<string>(choices);
        return picker;
    }

    static MenuNavigation Nav(Component c) { return c.GetComponent<MenuNavigation>(); }
    /// <summary>A player's (Two by default) D-pad along DPadY (binding 1 of UI_Up and UI_Down) for a frame, then let go.</summary>
    static void DPad(float y, PlayerID player = PlayerID.Two)
    {
        // The axis is held for one frame and then set back to 0, so consecutive DPad calls each
        // count as a separate press.
        foreach (float v in new[] { y, 0f })
        {
            InputManager.SetAxis("UI_Up", player, v, 1);
            InputManager.SetAxis("UI_Down", player, v, 1);
            Engine.Step();
        }
    }

    /// <summary>
    /// option is a child index, so it only matches after the picker has created one child per
    /// choice.
    /// </summary>
    static string Label(MultipleChoice p, int option) { return p.transform.GetChild(option).GetComponent<TMP_Text>().text; }
    static bool Plays(MultipleChoice p, int option, string state) { return p.transform.GetChild(option).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    [Fact]
    public void GraphicsPickersReachTheApplierAndApplySetsTheScreen()
    {
        // Three fake resolutions. The applier starts at 1920 x 1080 with FullScreenWindow and
        // quality 2, as the assertion after UpdateGraphicsPage shows.
        Screen.SetResolutions(new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 } });
        MultipleChoice resolution = null, window = null, quality = null;
        LoadScene("MainMenu", () =>
        {
            Menu();
            resolution = Picker("Resolution", "");
            window = Picker("WindowMode", "ChangeWindowMode", "Windowed", "Borderless", "Fullscreen");
            quality = Picker("GraphicsQuality", "ChangeGraphicsQuality", "Low", "Medium", "High");
            // These down links chain Resolution, WindowMode and GraphicsQuality, so UI_Down steps
            // through the pickers in that order.
            Nav(resolution).down = Nav(window);
            Nav(window).down = Nav(quality);
            navigator.currentDefault = Nav(resolution);
        });
        Frames(1);
        options.UpdateGraphicsPage();
        Assert.Equal(new[] { "1280 x 720", "1920 x 1080", "2560 x 1440" }, resolution.options);
        Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow, 2), (applier.width, applier.height, applier.fm, applier.qualityIndex));

        // The trace needs the first Right to only select the default picker, as the first UI_Down
        // does in the navigation test. Then Right moves 1920 to 2560, Down plus Left moves
        // Borderless to Windowed, and Down plus Left moves quality 2 to 1.
        Press("UI_Right");
        Press("UI_Right");
        Press("UI_Down");
        Press("UI_Left");
        Press("UI_Down");
        Press("UI_Left");
        Assert.Equal((2560, 1440, FullScreenMode.Windowed, 1), (applier.width, applier.height, applier.fm, applier.qualityIndex));
        // Pickers change only the applier's values; Screen keeps its mode until Apply is called.
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);

        applier.Apply();
        Assert.Equal((2560, 1440, FullScreenMode.Windowed, 1), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreenMode, QualitySettings.GetQualityLevel()));

        // Filled once: showing the page again keeps the pickers until another page clears the flag.
        Screen.SetResolution(1280, 720, FullScreenMode.ExclusiveFullScreen);
        options.UpdateGraphicsPage();
        Assert.Equal(FullScreenMode.Windowed, applier.fm);
        // Clearing the flag makes the next UpdateGraphicsPage read the current screen again, which
        // is now 1280 x 720 ExclusiveFullScreen.
        options.SetWasGraphicsPageFalse();
        options.UpdateGraphicsPage();
        Assert.Equal((1280, 720, FullScreenMode.ExclusiveFullScreen), (applier.width, applier.height, applier.fm));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickerWrapsAroundAtItsEnds()
    {
        MultipleChoice quality = null, single = null;
        LoadScene("MainMenu", () =>
        {
            Menu();
            quality = Picker("GraphicsQuality", "ChangeGraphicsQuality", "Low", "Medium", "High");
            single = Picker("WindowMode", "ChangeWindowMode", "Windowed");
        });
        Frames(1);
        quality.Set("Low");
        Assert.Equal(0, applier.qualityIndex);

        // Left from index 0 wraps to 2. A Left move plays the "right" animations (in on the new
        // option, out on the old one), while Right plays the "left" ones.
        quality.Left();
        Assert.Equal(2, applier.qualityIndex);
        Assert.True(Plays(quality, 2, "rightin") && Plays(quality, 0, "rightout"));
        quality.Right();
        Assert.Equal(0, applier.qualityIndex);
        Assert.True(Plays(quality, 0, "leftin") && Plays(quality, 2, "leftout"));

        // One option never turns; an unknown value keeps the current one and sends it again.
        applier.fm = FullScreenMode.ExclusiveFullScreen;
        single.Right();
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, applier.fm);
        // Right moves Low to Medium, so the unknown "Ultra" leaves index 1 in place.
        quality.Right();
        quality.Set("Ultra");
        Assert.Equal(1, applier.qualityIndex);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VolumeSliderReachesTheMixerAndPlayerPrefs()
    {
        // The volume is saved before the scene loads; the mixer already reads -12 one frame later,
        // before the sound page is shown.
        PlayerPrefs.SetFloat("MasterVolume", -12f);
        var sliders = new Dictionary<string, Slider>();
        LoadScene("MainMenu", () =>
        {
            Menu();
            // Each slider's listener is the matching OptionsMenu setter, so any value change is
            // sent to both the mixer and PlayerPrefs.
            var setters = new Dictionary<string, Action<float>> { { "MasterVolume", options.SetMaster },
                { "SoundEffectsVolume", options.SetSoundEffects }, { "VoiceClipsVolume", options.SetVoiceClips }, { "MusicVolume", options.SetMusic } };
            foreach (KeyValuePair<string, Action<float>> set in setters)
            {
                var go = new GameObject(set.Key);
                go.AddComponent<MenuNavigation>();
                Slider s = sliders[set.Key] = go.AddComponent<Slider>();
                s.minValue = -40f;
                s.maxValue = 0f;
                s.onValueChanged.AddListener(set.Value);
            }
            navigator.currentDefault = Nav(sliders["MasterVolume"]);
        });
        Frames(1);
        Assert.True(mixer.GetFloat("Master", out float master) && master == -12f);
        options.UpdateSoundPage();
        Assert.Equal(-12f, sliders["MasterVolume"].value);

        // Player Three's press starts navigation on the default MasterVolume slider. Player One's
        // held Left then drives it to its -40 minimum.
        Press("UI_Left", PlayerID.Three);
        InputManager.Hold("UI_Left", PlayerID.One, true);
        Engine.Run(2.5f);
        Assert.Equal(-40f, sliders["MasterVolume"].value);
        // At the slider's minimum of -40 the mixer gets -80. Other values pass through unchanged,
        // for example -39 stays -39 further down.
        Assert.True(mixer.GetFloat("Master", out master) && master == -80f);
        Assert.Equal(-40f, PlayerPrefs.GetFloat("MasterVolume"));

        InputManager.Hold("UI_Left", PlayerID.One, false);
        InputManager.Hold("UI_Right", PlayerID.One, true);
        Engine.Run(1f);
        // One second of holding Right from -40 must land between -25.5 and -24.5, which is roughly
        // 15 units a second.
        Assert.InRange(sliders["MasterVolume"].value, -25.5f, -24.5f);
        Assert.True(mixer.GetFloat("Master", out master) && master == sliders["MasterVolume"].value);

        sliders["MusicVolume"].value = -39f;
        Assert.True(mixer.GetFloat("Music", out float music) && music == -39f);
        Assert.Equal(-39f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LanguageChangeIsSavedShownAndReloadsTheConversations()
    {
        Lang.folder = dataPath;
        // Each language file holds a single conversation "Hello" with one line from Bob, so
        // GetConv shows which file is loaded.
        File.WriteAllText(Path.Combine(dataPath, "English.txt"), "[Hello]\nBob||Hello\n");
        File.WriteAllText(Path.Combine(dataPath, "German.txt"), "[Hello]\nBob||Hallo\n");
        File.WriteAllText(Path.Combine(dataPath, "Russian.txt"), "[Hello]\nBob||Privet\n");
        MultipleChoice vibration = null, language = null;
        LoadScene("MainMenu", () =>
        {
            Menu();
            vibration = Picker("ControllerVibration", "ChangeControllerVibration", "On", "Off");
            language = Picker("Language", "ChangeLanguage", "English", "German", "Russian");
        });
        Frames(1);
        options.UpdateGeneralPage();
        // Showing the general page stores vibration as on (1) when nothing was saved before.
        Assert.Equal(1, PlayerPrefs.GetInt("ControllerVibration"));
        Assert.Equal("Hello", Lang.GetConv("Hello")[0].whatsays);

        // Right moves English to German and On to Off. The language change is saved, set on
        // GameManager and reloads the conversations.
        language.Right();
        vibration.Right();
        Assert.Equal(("German", "German"), (PlayerPrefs.GetString("Language"), GameManager.language));
        Assert.Equal("Hallo", Lang.GetConv("Hello")[0].whatsays);
        Assert.False(GameManager.controllerVibration);

        // Shown again, the page reads the saved values and labels them in German.
        options.SetWasGeneralPageFalse();
        options.UpdateGeneralPage();
        Assert.Equal(("Aus", "Deutsch"), (Label(vibration, 1), Label(language, 1)));

        // A saved Russian stays Russian when the page is opened again.
        language.Right();
        options.SetWasGeneralPageFalse();
        options.UpdateGeneralPage();
        Assert.Equal(("Russian", "Russian", "Privet"), (PlayerPrefs.GetString("Language"), GameManager.language, Lang.GetConv("Hello")[0].whatsays));

        // Only the in-memory language is reset; loading the scene again reads the saved Russian
        // back.
        GameManager.language = "English";
        LoadScene("MainMenu", Menu);
        Assert.Equal("Russian", GameManager.language);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ControlsAreShownPerDeviceSavedAndLoadedOnTheNextStart()
    {
        RebindInput jump = null;
        MultipleChoice device = null;
        // The same builder is used for both loads, so the second scene after Engine.Reset has
        // identical objects and differs only in the saved file.
        Action build = () =>
        {
            Menu();
            device = Picker("InputDevice", "ChangeInputDevice", "Keyboard", "Gamepad1");
            var go = new GameObject("RemapButton");
            jump = go.AddComponent<RebindInput>();
            jump.m_keyDescription = go.AddComponent<TextMeshProUGUI>();
            jump.m_controlSchemeName = "KeyboardAndMouse";
            jump.m_actionName = "Jump";
            options.inputFields = new[] { jump };
        };
        LoadScene("MainMenu", build);
        Frames(1);
        Assert.Equal("Space", jump.m_keyDescription.text);
        // Gamepad1 shows the gamepad binding A. A second Right wraps back to Keyboard and its
        // KeyboardAndMouse scheme.
        device.Right();
        Assert.Equal(("A", RebindInput.RebindType.GamepadButton), (jump.m_keyDescription.text, jump.m_rebindType));
        device.Right();
        Assert.Equal(("Space", "KeyboardAndMouse"), (jump.m_keyDescription.text, jump.m_controlSchemeName));

        // A click on the field, then K: Jump moves to K; SaveInput writes controls.inc.
        ((IPointerDownHandler)jump).OnPointerDown(new PointerEventData(EventSystem.current));
        Input.PressKey(KeyCode.K);
        Frames(1);
        Assert.Equal("K", jump.m_keyDescription.text);
        options.SaveInput();
        Assert.True(File.Exists(Path.Combine(dataPath, "controls.inc")));

        // After the reset, K must come back from controls.inc both as the label and as the live
        // Jump binding for player one.
        Engine.Reset();
        LoadScene("MainMenu", build);
        Assert.Equal("K", jump.m_keyDescription.text);
        Input.PressKey(KeyCode.K);
        Assert.True(InputManager.GetButtonDown("Jump", PlayerID.One));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NavigatingTwoLinkedButtonsAndSubmitting()
    {
        MenuNavigation play = null, quit = null;
        int quitClicks = 0;
        LoadScene("MainMenu", () =>
        {
            Menu();
            play = new GameObject("Play").AddComponent<MenuNavigation>();
            quit = new GameObject("Quit").AddComponent<MenuNavigation>();
            foreach (MenuNavigation n in new[] { play, quit })
            {
                n.gameObject.AddComponent<Button>();
                n.gameObject.AddComponent<Animator>();
            }
            play.down = quit;
            quit.up = play;
            // selectedOnClick sends the selection back to Play after Quit is submitted, and it
            // also becomes currentDefault.
            quit.selectedOnClick = play;
            quit.GetComponent<Button>().onClick.AddListener(() => quitClicks++);
            navigator.currentDefault = play;
        });
        Frames(1);
        // On Linux the generic gamepad adapter replaces XInput and the D-pad's vertical bindings are flipped.
        Assert.Null(navigator.GetComponent<XInputDotNetAdapter>());
        Assert.Same(navigator.linuxGamepadProfileWired, navigator.GetComponent<GenericGamepadStateAdapter>().m_gamepadOne);

        // The first press only selects the default, Play. It enlarges Play, locks the cursor and
        // hides it.
        Press("UI_Down");
        Assert.Same(play, navigator.selected);
        Assert.True(play.GetComponent<Animator>().GetBool("isBig"));
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));

        // A Linux pad's D-pad reads +1 down and -1 up on DPadY: UI_Down is no longer inverted, UI_Up now is.
        DPad(1f);
        Assert.Same(quit, navigator.selected);
        Assert.False(play.GetComponent<Animator>().GetBool("isBig"));
        DPad(-1f);
        Assert.Same(play, navigator.selected);
        // Player Four's pad navigates the same menu as player Two's.
        DPad(1f, PlayerID.Four);
        Assert.Same(quit, navigator.selected);
        DPad(-1f, PlayerID.Four);
        Assert.Same(play, navigator.selected);
        // The EventSystem's selection follows the navigator's.
        Press("UI_Down");
        Assert.Same(quit.gameObject, EventSystem.current.currentSelectedGameObject);

        // Submit clicks Quit once and then returns the selection to Play.
        Press("UI_Submit", PlayerID.Four);
        Assert.Equal((1, play, play), (quitClicks, navigator.selected, navigator.currentDefault));

        // The mouse: the first move after locking is ignored, the next unlocks; pointing at an item leaves navigation.
        Input.SetMousePosition(new Vector3(5f, 5f, 0f));
        Engine.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Input.SetMousePosition(new Vector3(9f, 5f, 0f));
        Engine.Step();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        ((IPointerEnterHandler)quit).OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.Equal((false, true), (navigator.navigating, Cursor.visible));
        Assert.True(navigator.selected == null && EventSystem.current.currentSelectedGameObject == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseOpensAndClosesAndQuitsToTheMenu()
    {
        PauseMenu pause = null;
        QuitGame quit = null;
        QuestUpdater quests = null;
        // Both snapshots share one mixer, so currentSnapshot shows which of them the pause menu
        // switched to.
        var paused = new AudioMixerSnapshot(new AudioMixer(), "Paused");
        var normal = new AudioMixerSnapshot(paused.audioMixer, "Default");
        // MainMenu is registered here so that QuitToMenu has a scene to load.
        Engine.RegisterScene("MainMenu", () => new GameObject("Title"));
        Level("Hangout Spot", () =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("FadeToBlack").AddComponent<Image>().gameObject.AddComponent<FadeToBlack>();
            var input = new GameObject("InputManager");
            navigator = input.AddComponent<MenuNavigator>();
            navigator.onlyCheckNavIfInGameMenu = true;
            var canvas = new GameObject("PauseMenu");
            pause = canvas.AddComponent<PauseMenu>();
            pause.menuNavigator = navigator;
            pause.pausedSnapshot = paused;
            pause.defaultSnapshot = normal;
            pause.main = Child(canvas, "Main", 0f, 0f);
            // The pause page starts hidden; opening the menu activates it.
            pause.main.SetActive(false);
            pause.resumeButton = Child(pause.main, "Resume", 0f, 0f).AddComponent<MenuNavigation>();
            pause.resumeButton.gameObject.AddComponent<Button>();
            quit = Child(pause.main, "QuitToMenu", 0f, 0f).AddComponent<QuitGame>();
            GameObject list = Child(pause.main, "Quests", 0f, 0f);
            list.AddComponent<TextMeshProUGUI>();
            quests = list.AddComponent<QuestUpdater>();
        });
        Frames(2);
        GameManager.quests.Add("Find Ern");
        GameManager.quests.Add("Go home");

        // Player Three opens the menu. Time stops, the Paused snapshot plays, the quests are
        // listed one per line and Resume becomes the default.
        Press("Pause", PlayerID.Three);
        Assert.Equal((true, true, 0f, paused), (PauseMenu.open, pause.main.activeSelf, Time.timeScale, paused.audioMixer.currentSnapshot));
        Assert.Equal("Find Ern\nGo home", quests.GetComponent<TextMeshProUGUI>().text);
        Assert.Same(pause.resumeButton, navigator.currentDefault);

        // Player One's press closes the menu and restores time scale 1 and the Default snapshot.
        Press("Pause");
        Assert.Equal((false, false, 1f, normal), (PauseMenu.open, pause.main.activeSelf, Time.timeScale, paused.audioMixer.currentSnapshot));

        // An in-game menu keeps the pause button from opening it.
        pause.InGameMenus();
        Press("Pause");
        Assert.False(PauseMenu.open);
        pause.DisableInGameMenus();
        Press("Pause");
        Assert.True(PauseMenu.open);

        // After 1.2 s MainMenu is active, and the pause state is reset: the menu is closed, time
        // runs at 1 and the Default snapshot is back.
        quit.QuitToMenu();
        Engine.Run(1.2f);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((false, 1f, normal), (PauseMenu.open, Time.timeScale, paused.audioMixer.currentSnapshot));
        Assert.Empty(Engine.Errors);

        // Quit only asks the engine to quit, which QuitRequested records.
        new GameObject("QuitButton").AddComponent<QuitGame>().Quit();
        Assert.True(Engine.QuitRequested);
    }
}
