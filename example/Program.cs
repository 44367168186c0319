// The start: does Unity's part for the game. It registers the two scenes it visits, built from the game's
// own classes with the values an inspector would hold (art is blank), runs frames through the stand-in
// engine and plays what a new player does, printing what the game's code did.
using System;
using System.IO;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays a new player's first minutes by building each scene's objects in code, driving input and
/// frames, and printing what the game's components report after each step.
/// </summary>
static class Program
{
    static void Main()
    {
        // Each registered name maps to a builder that creates that scene's objects when the scene
        // loads; "Bob's Home" must match the Saving.newGameScene value set in both builders.
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Bob's Home", BobsHome);
        SceneManager.LoadScene("MainMenu");
        Engine.Run(1f);
        Show("main menu");

        // Slot1 is the first of the three slots MainMenu names "Slot" + n, and its onClick runs
        // SaveFile.Load; the three seconds that follow give the load time to finish before the
        // scene is reported.
        GameObject.Find("Slot1").GetComponent<Button>().onClick.Invoke();
        Engine.Run(3f);
        Show("chose save slot 1");
        // The file name carries the slot number, so slot 1 writes savefile_1.inc.
        Say("  save file written: " + File.Exists(Application.persistentDataPath + "/savefile_1.inc"));

        // The axis stays at 1 until reset, so a second of frames walks Bob right, and the extra
        // 0.3 seconds at 0 let him stop before his position is printed.
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Engine.Run(1f);
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        Engine.Run(0.3f);
        Show("Bob walked right");
        // Jump is held for 0.3 seconds and then released; the 1.5 seconds after give him time to
        // fall back with gravityScale 3.
        InputManager.Hold("Jump", PlayerID.One, true);
        Engine.Run(0.3f);
        InputManager.Hold("Jump", PlayerID.One, false);
        Show("Bob jumped");
        Engine.Run(1.5f);
        Show("Bob landed");

        // A single press, not a held button; the line after prints which hero GameManager now
        // treats as current.
        InputManager.Press("Switch Left", PlayerID.One);
        Engine.Run(0.5f);
        Say("  now playing: " + GameManager.GetInstance().currentCharacterGO.name);
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Engine.Run(1.5f);
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        Engine.Run(0.3f);
        Show("Ern walked to Fisk");
        // Fisk's trigger is 4 wide around x = 10, covering x 8 to 12, so Ern has to stand inside
        // it for this press to start the talk.
        InputManager.Press("Talk", PlayerID.One);
        Engine.Run(0.1f);
        var refs = UnityEngine.Object.FindObjectOfType<DialogueCanvasRefferences>();
        Say("  talking: " + UnityEngine.Object.FindObjectOfType<GlobalDialogueManager>().isTalking + ", bubble shows " + refs.nameText.text + ": " + refs.dialogueText.text);
        // The second Talk press moves the conversation on; the printout shows whether that ended
        // it.
        InputManager.Press("Talk", PlayerID.One);
        Engine.Run(0.1f);
        Say("  talking after Talk: " + UnityEngine.Object.FindObjectOfType<GlobalDialogueManager>().isTalking);

        // The save point's trigger is 1 wide at x = 16 (15.5 to 16.5), further right than Fisk.
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Engine.Run(1.5f);
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        Engine.Run(0.3f);
        Show("Ern touched the save point");
        // A newer write time than the one from the slot choice shows the save point wrote the file
        // again.
        Say("  save file at " + File.GetLastWriteTime(Application.persistentDataPath + "/savefile_1.inc").ToString("HH:mm:ss"));

        InputManager.Press("Pause", PlayerID.One);
        // One frame is enough to see the pause state and time scale the pause left.
        Engine.Step();
        Say("  paused: " + PauseMenu.open + ", time scale " + Time.timeScale);
        GameObject.Find("QuitToMenu").GetComponent<Button>().onClick.Invoke();
        Engine.Run(3f);
        Show("quit to the menu");
        Say(Engine.Errors.Count == 0 ? "done, no script errors" : "script errors: " + Engine.Errors.Count);
    }

    static void Say(string text) { System.Console.WriteLine(text); }

    /// <summary>
    /// Prints the active scene, each hero found in it with its position, and each save slot's
    /// chapter and fruit count, or "empty" when the slot's empty marker is active.
    /// </summary>
    static void Show(string step)
    {
        Say(step + ": scene " + SceneManager.GetActiveScene().name);
        foreach (string hero in new[] { "Bob", "Ern", "Rick" })
            if (GameObject.Find(hero) != null) Say("  " + hero + " at " + GameObject.Find(hero).transform.position);
        foreach (SaveFile slot in UnityEngine.Object.FindObjectsOfType<SaveFile>())
            Say("  slot " + slot.number + ": " + (slot.empty.activeSelf ? "empty" : slot.chapterText.text + ", fruits " + slot.fruitText.text));
    }

    /// <summary>
    /// With worldPositionStays false, the child keeps its local pose under the parent; a component
    /// the object already has, such as its Transform, is reused rather than added twice.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>What every scene has: fade, sound, music and the menu navigator that loads the controls.</summary>
    static void Common()
    {
        Add<Image>("FadeToBlack").gameObject.AddComponent<FadeToBlack>();
        AudioManager audio = Add<AudioManager>("AudioManager");
        // An empty sound list and a blank mixer stand in for the inspector values the AudioManager
        // would otherwise hold.
        audio.sounds = new Sound[0];
        audio.filterMixer = new AudioMixer();
        audio.gameObject.AddComponent<Music>();
    }

    static void MainMenu()
    {
        Common();
        Add<MenuNavigator>("MenuNavigator");
        Saving saving = Add<Saving>("Saving");
        saving.newGameScene = "Bob's Home";
        for (int n = 1; n <= 3; n++)
        {
            SaveFile slot = Add<SaveFile>("Slot" + n);
            slot.number = n;
            slot.saving = saving;
            slot.gameObject.AddComponent<MenuNavigation>();
            // Clicking the slot calls its Load; this is the onClick the main flow invokes on
            // Slot1.
            slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.Load);
            slot.filenum = new GameObject("filenum");
            slot.empty = new GameObject("empty");
            slot.deleteCross = new GameObject("deleteCross");
            slot.fruitText = Add<TextMeshProUGUI>("fruits", slot.transform);
            slot.animalText = Add<TextMeshProUGUI>("animals", slot.transform);
            slot.chapterText = Add<TextMeshProUGUI>("chapter", slot.transform);
            slot.fruitImage = Add<Image>("fruitImage", slot.transform);
            slot.animalImage = Add<Image>("animalImage", slot.transform);
        }
    }

    static void BobsHome()
    {
        Common();
        var manager = new GameObject("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        gm.enterPromptKBM = Engine.CreatePrefab("EnterPromptKBM");
        gm.switchingTrail = Engine.CreatePrefab("SwitchingTrail");
        gm.switchingTrail.AddComponent<SwitchingTrail>();
        // The manager carries its own Saving, so save points in this scene have one to write with.
        manager.AddComponent<Saving>().newGameScene = "Bob's Home";
        new GameObject("Canvas");
        Camera camera = Add<Camera>("Main Camera");
        // The tag marks this camera as the scene's main camera; CameraFollow and CameraShake then
        // move this object.
        camera.tag = "MainCamera";
        gm.cameraFollow = camera.gameObject.AddComponent<CameraFollow>();
        camera.gameObject.AddComponent<CameraShake>();

        // The floor is 200 by 1 and centred at y = -0.5, so its top is at y = 0; it is on the
        // Ground layer the heroes' checks look for.
        Add<BoxCollider2D>("Floor").size = new Vector2(200f, 1f);
        GameObject.Find("Floor").layer = LayerMask.NameToLayer("Ground");
        GameObject.Find("Floor").transform.position = new Vector3(0f, -0.5f, 0f);
        // Heroes stand 3 units apart, left of Fisk at x = 10.
        Hero("Bob", 0f);
        Hero("Ern", -3f);
        Hero("Rick", -6f);

        NPC fisk = Add<NPC>("Fisk");
        fisk.transform.position = new Vector3(10f, 1f, 0f);
        fisk.dialogue = "FiskMeetingBob";
        // The NPC's own object gets the "npc" tag and a trigger box, plus a Range.
        Trigger(fisk.gameObject, "npc", 4f).AddComponent<Range>();
        SavePoint savePoint = Add<SavePoint>("SavePoint");
        savePoint.savePointID = 1;
        savePoint.transform.position = new Vector3(16f, 1f, 0f);
        Trigger(savePoint.gameObject, "SavePoint", 1f);

        Add<GlobalDialogueManager>("GlobalDialogueManager");
        DialogueCanvasRefferences refs = Add<DialogueCanvasRefferences>("DialogueCanvas");
        refs.gameObject.AddComponent<DialogueManager>();
        refs.nameText = Add<TextMeshProUGUI>("Name", refs.transform);
        refs.dialogueText = Add<TextMeshProUGUI>("Text", refs.transform);
        refs.animator = refs.gameObject.AddComponent<Animator>();

        PauseMenu pause = Add<PauseMenu>("PauseMenu");
        pause.menuNavigator = pause.gameObject.AddComponent<MenuNavigator>();
        pause.menuNavigator.onlyCheckNavIfInGameMenu = true;
        var mixer = new AudioMixer();
        pause.pausedSnapshot = new AudioMixerSnapshot(mixer, "Paused");
        pause.defaultSnapshot = new AudioMixerSnapshot(mixer, "Default");
        pause.main = new GameObject("Main");
        pause.main.transform.SetParent(pause.transform, false);
        pause.resumeButton = Add<Button>("Resume", pause.main.transform).gameObject.AddComponent<MenuNavigation>();
        Add<TextMeshProUGUI>("Quests", pause.main.transform).gameObject.AddComponent<QuestUpdater>();
        QuitGame quit = Add<QuitGame>("QuitToMenu", pause.main.transform);
        quit.gameObject.AddComponent<Button>().onClick.AddListener(quit.QuitToMenu);
        // The pause menu's main panel starts hidden, so QuitToMenu can only be found once pausing
        // has shown it.
        pause.main.SetActive(false);
    }

    /// <summary>
    /// Tags the host, gives it a trigger box `width` wide and 2 high, and returns the host so a
    /// caller can add more components to it.
    /// </summary>
    static GameObject Trigger(GameObject host, string tag, float width)
    {
        host.tag = tag;
        BoxCollider2D box = host.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, 2f);
        box.isTrigger = true;
        return host;
    }

    /// <summary>A hero with its body, feet and wall checks, standing on the floor.</summary>
    static void Hero(string name, float x)
    {
        // Triggers such as Elevator and CollectibleAnimal react only to objects tagged
        // "character".
        var go = new GameObject(name) { tag = "character" };
        // The body is 2.25 high, so a centre at y = 1.125 puts its bottom at y = 0, on the floor's
        // top.
        go.transform.position = new Vector3(x, 1.125f, 0f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().gravityScale = 3f;
        // The NPC component lets DialogueManager read bubbleHigher when a hero is the one
        // speaking.
        go.AddComponent<NPC>();
        PlayerMovement pm = go.AddComponent<PlayerMovement>();
        pm.jumpForce = 20f;
        pm.landingParticles = Engine.CreatePrefab("LandingParticles");
        pm.boxCollider = go.AddComponent<BoxCollider2D>();
        pm.boxCollider.size = new Vector2(1f, 2.25f);
        pm.animator = go.AddComponent<Animator>();
        // Ground and wall checks both use the Ground layer, the layer the floor was put on.
        pm.whatIsGround = pm.whatIsWall = LayerMask.GetMask("Ground");
        pm.topLeft = Add<Transform>("topLeft", go.transform);
        // The feet box spans local y -1.05 to -1.25, world 0.075 to -0.125, so it straddles the
        // floor top at 0 while the hero stands.
        pm.topLeft.localPosition = new Vector3(-0.45f, -1.05f, 0f);
        pm.bottomRight = Add<Transform>("bottomRight", go.transform);
        pm.bottomRight.localPosition = new Vector3(0.45f, -1.25f, 0f);
        pm.rightWallRef = Add<Transform>("rightWall", go.transform);
        // The wall probes sit 0.55 from the centre, just outside the body's 0.5 half-width.
        pm.rightWallRef.localPosition = new Vector3(0.55f, 0f, 0f);
        pm.leftWallRef = Add<Transform>("leftWall", go.transform);
        pm.leftWallRef.localPosition = new Vector3(-0.55f, 0f, 0f);
    }
}
