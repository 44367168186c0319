/*
 * Tests the save system: save points writing a slot file, the main menu's slots loading, starting
 * or deleting a game, and the menu background picking its look from the last used save.
 * SavingParts, SavePointAt and MainMenu build the scene pieces. SaveInLevel and ReadSave write and
 * read slot files as savefile_N.inc under dataPath with a BinaryFormatter. A test usually saves in
 * one scene, then builds the main menu and checks what the slots show or what loading does to
 * GameManager's static progress fields. NotASave is written into a slot file to check that a file
 * holding another serialized type is never turned back into an object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>A serializable type that is no save file's; counts the times a BinaryFormatter made one.</summary>
[Serializable]
public class NotASave
{
    /// <summary>
    /// Counts every NotASave the formatter rebuilds. It is static, so it carries over between
    /// tests; the test that reads it sets it to 0 first.
    /// </summary>
    public static int made;
    public string level = "Biosphere";

    /// <summary>
    /// The formatter calls this once it has finished rebuilding an object, so made counts rebuilt
    /// objects and not objects created with new.
    /// </summary>
    [OnDeserialized]
    void Made(StreamingContext context) { made++; }
}

/// <summary>Save points, the main menu's save slots, new game, load, delete and the menu background.</summary>
public class SaveTests : TestWorld
{
    /// <summary>Saving on the level's GameManager, with the saving icon canvas the levels have.</summary>
    static void SavingParts()
    {
        GameObject gmObject = GameObject.Find("GameManager");
        // Adds Saving to the GameManager the level already has, so saves made in the level go
        // through it.
        gmObject.AddComponent<Saving>();
        var canvas = new GameObject("SavingIconCanvas");
        SavingIcon icon = canvas.AddComponent<SavingIcon>();
        icon.icon = Child(canvas, "Icon", 0f, 0f).AddComponent<Image>();
        // The icon starts fully transparent; the first test checks that saving fades it in and out
        // again.
        icon.icon.color = new Color(1f, 1f, 1f, 0f);
        gmObject.GetComponent<GameManager>().savingIcon = canvas;
    }

    /// <summary>
    /// The zone spans 1 by 3 units, centred at height 1.5, so a hero standing at x on the ground
    /// touches it. The id is stored as an int, and the first test shows it saved as the string "5".
    /// </summary>
    static SavePoint SavePointAt(int id, float x)
    {
        SavePoint sp = Zone("SavePoint", "SavePoint", x, 1.5f, 1f, 3f).AddComponent<SavePoint>();
        sp.savePointID = id;
        return sp;
    }

    /// <summary>Plays a level, gives GameManager the progress and saves it to a slot through Saving.</summary>
    void SaveInLevel(int slot, string savePointId, string customScene, params string[] events)
    {
        // Frames(2) lets the level set itself up before the static progress is changed and saved.
        Level("Biosphere", SavingParts);
        Frames(2);
        GameManager.savefile = slot;
        // AddRange appends to whatever GameManager.events already holds rather than replacing it.
        GameManager.events.AddRange(events);
        Saving saving = UnityEngine.Object.FindObjectOfType<Saving>();
        // A non-null value makes the save resume in that scene instead of the current one; the
        // "Exit Room" case reads back level "Exit Room" although it was saved in Biosphere.
        saving.customSceneValue = customScene;
        saving.Save(savePointId);
    }

    SaveData ReadSave(int slot)
    {
        // Throws if the slot has no file; tests that expect no file check with File.Exists
        // instead.
        using (FileStream f = File.OpenRead(Path.Combine(dataPath, "savefile_" + slot + ".inc")))
            return (SaveData)new BinaryFormatter().Deserialize(f);
    }

    static TextMeshProUGUI Text(GameObject parent, string name, string text = "")
    {
        TextMeshProUGUI t = Child(parent, name, 0f, 0f).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>The main menu: fade, music, sounds, Saving (new games start in "Bob's Home"), the save slots and the background.</summary>
    static void MainMenu(params int[] slots)
    {
        LoadScene("MainMenu", () =>
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            GameObject fade = Child(canvas, "FadeToBlack", 0f, 0f);
            fade.AddComponent<Image>();
            fade.AddComponent<FadeToBlack>();
            AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            audio.sounds = new Sound[0];
            audio.filterMixer = new AudioMixer();
            new GameObject("Music").AddComponent<Music>();
            Saving saving = new GameObject("Saving").AddComponent<Saving>();
            saving.newGameScene = "Bob's Home";
            // Each slot object stays inactive while its SaveFile fields are filled and is
            // activated only afterwards, so the component has its parts wired before the object
            // goes live.
            foreach (int n in slots)
            {
                var go = new GameObject("File" + n);
                go.SetActive(false);
                go.AddComponent<Button>();
                go.AddComponent<MenuNavigation>().clickWithInput = "";
                SaveFile file = go.AddComponent<SaveFile>();
                file.number = n;
                file.saving = saving;
                file.filenum = Child(go, "Number", 0f, 0f);
                file.empty = Child(go, "Empty", 0f, 0f);
                file.deleteCross = Child(go, "DeleteCross", 0f, 0f);
                file.deleteCross.AddComponent<IconDeleteSaveFile>();
                file.fruitText = Text(go, "Fruits");
                file.animalText = Text(go, "Animals");
                file.chapterText = Text(go, "Chapter", "Chapter One");
                file.fruitImage = Child(go, "FruitImage", 0f, 0f).AddComponent<Image>();
                file.animalImage = Child(go, "AnimalImage", 0f, 0f).AddComponent<Image>();
                // Clicking the slot button calls SaveFile.Load; tests trigger it with
                // onClick.Invoke or through MenuNavigator input.
                go.GetComponent<Button>().onClick.AddListener(file.Load);
                go.SetActive(true);
            }
            var bg = new GameObject("Background");
            // The same order as the slots: all background parts and the logo are assigned while
            // the object is inactive, then it is switched on.
            bg.SetActive(false);
            MainMenuBackgroundManager m = bg.AddComponent<MainMenuBackgroundManager>();
            m.one = Child(bg, "One", 0f, 0f);
            m.two = Child(bg, "Two", 0f, 0f);
            m.three = Child(bg, "Three", 0f, 0f);
            m.four = Child(bg, "Four", 0f, 0f);
            m.five = Child(bg, "Five", 0f, 0f);
            m.logo = Child(bg, "Logo", 0f, 0f).AddComponent<Image>();
            m.escapedLogo = new Sprite { name = "escaped" };
            bg.SetActive(true);
        });
    }

    /// <summary>
    /// GameObject.Find returns null for an inactive or missing "FileN", which would make
    /// GetComponent throw here.
    /// </summary>
    static SaveFile Slot(int n) { return GameObject.Find("File" + n).GetComponent<SaveFile>(); }

    [Fact]
    public void HeroTouchingASavePointWritesTheGameStateToTheSlotAndShowsTheIcon()
    {
        GameManager.savefile = 2;
        GameManager.events = new List<string> { "EnteredBiosphere" };
        GameManager.fruits = new List<string> { "BiosphereFruit" };
        GameManager.howmanyfruits = 1;
        GameManager.rings = new List<string> { "ring1", "ring2" };
        GameManager.howmanyrings = 2;
        GameManager.collectedAnimals = new List<int> { 4 };
        GameManager.quests = new List<string> { "Find someone bouncy" };
        GameManager.carrying = new Dictionary<string, int> { { "Rick", 2 } };
        GameManager.dialoguesTriggered = new List<string> { "IntroTrigger" };
        GameManager.heartsUnlocked = 2;
        GameManager.backathangout = true;
        // The save point sits at x 0.5, where Bob stands, so he touches it while the level is
        // still starting. Three frames are enough for the save file to be written.
        Level("Biosphere", () => { SavingParts(); SavePointAt(5, 0.5f); });
        Frames(3);
        Assert.Empty(Engine.Errors);

        SaveData data = ReadSave(2);
        Assert.Equal("Biosphere", data.level);
        Assert.Equal("5", data.savePointID);
        Assert.Equal(new[] { "EnteredBiosphere" }, data.events);
        Assert.Equal(new[] { "BiosphereFruit" }, data.fruits);
        Assert.Equal(1, data.howmanyfruits);
        Assert.Equal(2, data.howmanyrings);
        Assert.Equal(new[] { "ring1", "ring2" }, data.rings);
        Assert.Equal(new[] { 4 }, data.collectedAnimals);
        Assert.Equal(new[] { "Find someone bouncy" }, data.quests);
        Assert.Equal(2, data.carrying["Rick"]);
        Assert.Equal(new[] { "IntroTrigger" }, data.dialoguesTriggered);
        Assert.Equal(2, data.heartsUnlocked);
        Assert.True(data.backathangout);
        Assert.False(data.nightLevel);
        Assert.Equal("Bob", data.lastCharacter);
        // Only the slot in GameManager.savefile, here 2, is written.
        Assert.False(File.Exists(Path.Combine(dataPath, "savefile_1.inc")));
        // Every hero now respawns at the save point, Rick too though he stands 6 units away.
        Assert.Equal(0.5f, GameObject.Find("Rick").GetComponent<PlayerMovement>().previousSavePoint.x);

        Image icon = GameObject.Find("SavingIconCanvas").GetComponent<SavingIcon>().icon;
        // At 0.6 s the icon is fully shown, and 3.6 s after saving it is faded out again.
        Engine.Run(0.6f);
        Assert.Equal(1f, icon.color.a, 2);
        Engine.Run(3f);
        Assert.Equal(0f, icon.color.a, 2);
    }

    [Fact]
    public void ChoosingASavedSlotResumesItsSceneAtTheSavePoint()
    {
        GameManager.savefile = 1;
        GameManager.events = new List<string> { "Chapter 3" };
        GameManager.howmanyfruits = 4;
        Level("Biosphere", () => { SavingParts(); SavePointAt(3, 40f); });
        Frames(2);
        GameObject.Find("SavePoint").GetComponent<SavePoint>().Save();
        // Progress after the save is lost when the file is loaded.
        GameManager.AddEvent("NotSaved");
        GameManager.howmanyfruits = 9;
        // Changing savefile to 3 shows that loading slot 1 resets it to 1, instead of the value
        // merely surviving from the save.
        GameManager.savefile = 3;

        MainMenu(1);
        Frames(2);
        GameObject.Find("File1").GetComponent<Button>().onClick.Invoke();
        // 1.2 s covers the fade before the scene change, and the next two frames let the loaded
        // scene place the heroes.
        Engine.Run(1.2f);
        Frames(2);
        Assert.Empty(Engine.Errors);

        Assert.Equal("Biosphere", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameManager.savefile);
        // Loading records the chosen slot in PlayerPrefs as PrevSaveFile, which the menu
        // background test reads.
        Assert.Equal(1, PlayerPrefs.GetInt("PrevSaveFile"));
        Assert.Equal(new[] { "Chapter 3" }, GameManager.events);
        Assert.Equal(4, GameManager.howmanyfruits);
        // All three heroes start at the saved point, x 40, and respawn there as well.
        foreach (string hero in new[] { "Bob", "Ern", "Rick" })
        {
            GameObject h = GameObject.Find(hero);
            Assert.Equal(40f, h.transform.position.x, 2);
            Assert.Equal(40f, h.GetComponent<PlayerMovement>().previousSavePoint.x, 2);
        }
    }

    [Fact]
    public void ChoosingAnEmptySlotWithAPadStartsAFreshGameInItPlayedWithThatPad()
    {
        GameManager.savefile = 1;
        GameManager.events = new List<string> { "Chapter 5" };
        GameManager.howmanyfruits = 7;
        GameManager.heartsUnlocked = 3;
        // The menu's Saving starts new games in "Bob's Home", so that scene must be registered
        // before the slot is chosen.
        Engine.RegisterScene("Bob's Home", () =>
        {
            Managers();
            Ground(0f, -0.5f, 100f);
            Hero("Bob", 0f, GameManager.bobHeight);
        });
        MainMenu(2);
        Frames(2);
        SaveFile slot = Slot(2);
        // An empty slot shows only its Empty marker: no delete cross and no fruit count.
        Assert.True(slot.empty.activeSelf);
        Assert.False(slot.deleteCross.activeSelf);
        Assert.False(slot.fruitText.enabled);

        // Pad two presses Join and picks the slot with UI_Submit (the first press starts menu navigation).
        new GameObject("InputManager").AddComponent<MenuNavigator>().currentDefault = slot.GetComponent<MenuNavigation>();
        Press("Join", PlayerID.Two);
        Press("UI_Submit", PlayerID.Two);
        Press("UI_Submit", PlayerID.Two);
        Engine.Run(1.2f);
        Frames(2);
        Assert.Empty(Engine.Errors);

        Assert.Equal("Bob's Home", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameManager.savefile);
        // Every value set at the start (Chapter 5, 7 fruits, 3 hearts) is reset: no events, 0
        // fruits, 1 heart, and the prologue flag set.
        Assert.Empty(GameManager.events);
        Assert.Equal(0, GameManager.howmanyfruits);
        Assert.Equal(1, GameManager.heartsUnlocked);
        Assert.True(GameManager.prologue);
        // A new game is saved into its slot at once, with the new game's scene as its level, and
        // no other slot is touched.
        Assert.Equal("Bob's Home", ReadSave(2).level);
        Assert.False(File.Exists(Path.Combine(dataPath, "savefile_1.inc")));

        // The pad that picked the slot plays Bob.
        InputManager.SetAxis("Horizontal", PlayerID.Two, 1f);
        Frames(10);
        Assert.True(GameObject.Find("Bob").transform.position.x > 1f);
    }

    [Fact]
    public void SavedSlotShowsFruitsChapterAndAnimalsInGerman()
    {
        GameManager.collectedAnimals = new List<int> { 1, 2, 3, 4, 5 };
        GameManager.howmanyfruits = 12;
        // Slot 3 is saved with Chapter 3 and Chapter 4 among its events. With the language
        // switched to German afterwards, the slot shows the fourth chapter's name in German, while
        // fruits and animals are shown as counts, 12 and 5.
        SaveInLevel(3, "0", null, "EnteredBiosphere", "Chapter 3", "Chapter 4");
        GameManager.language = "German";

        MainMenu(3);
        Frames(1);
        Assert.Empty(Engine.Errors);

        SaveFile slot = Slot(3);
        Assert.Equal("12", slot.fruitText.text);
        Assert.Equal("Kapitel Vier", slot.chapterText.text);
        Assert.Equal("5", slot.animalText.text);
        Assert.True(slot.animalText.enabled);
        Assert.False(slot.empty.activeSelf);
        Assert.True(slot.deleteCross.activeSelf);
    }

    [Fact]
    public void HoldingSubmitThreeSecondsDeletesTheSaveAndLettingGoEarlierKeepsIt()
    {
        SaveInLevel(1, "0", null, "EnteredBiosphere");
        string path = Path.Combine(dataPath, "savefile_1.inc");
        MainMenu(1);
        var window = new GameObject("DeleteWindow");
        GameObject box = Child(window, "DeleteBox", 0f, 0f);
        // The delete box is inactive while DeletingSaveFile's image and texts are assigned. It is
        // activated only after OpenDeleteWindow has run, and then deleting.number shows that the
        // window picked up slot 1.
        box.SetActive(false);
        DeletingSaveFile deleting = box.AddComponent<DeletingSaveFile>();
        deleting.image = box.AddComponent<Image>();
        deleting.text = Text(box, "Text");
        deleting.titleText = Text(box, "Title");
        GameObject cross = Slot(1).deleteCross;
        cross.GetComponent<IconDeleteSaveFile>().deleteWindow = window;
        Frames(1);

        cross.GetComponent<IconDeleteSaveFile>().OpenDeleteWindow();
        box.SetActive(true);
        Frames(1);
        Assert.Equal(1, deleting.number);
        // After 1.5 s of a three-second hold the countdown text reads "2". Releasing early keeps
        // the file and restores the "Hold A or Space" prompt. A later full hold by player One
        // deletes it, so either pad can drive the window.
        InputManager.Hold("UI_Submit", PlayerID.Two, true);
        Engine.Run(1.5f);
        Assert.Equal("2", deleting.text.text);
        InputManager.Hold("UI_Submit", PlayerID.Two, false);
        Frames(2);
        Assert.True(File.Exists(path));
        Assert.Equal("Hold A or Space", deleting.text.text);

        InputManager.Hold("UI_Submit", PlayerID.One, true);
        Engine.Run(3.1f);
        Assert.False(File.Exists(path));
        Assert.Equal("Deleted save 1!", deleting.text.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenuBackgroundAndLogoFollowTheLastUsedSave()
    {
        // The end-of-game save: "CompletedGame" is recorded and the save resumes in the Exit Room.
        SaveInLevel(2, "100", "Exit Room", "EnteredBiosphere", "Chapter 3", "CompletedGame");
        Assert.Equal("Exit Room", ReadSave(2).level);
        // Slot 1 reaches Chapter 5, but PrevSaveFile points at slot 2. Background three and the
        // escaped logo therefore come from slot 2's CompletedGame save, not from the furthest
        // chapter.
        SaveInLevel(1, "0", null, "EnteredBiosphere", "Chapter 3", "Chapter 4", "Chapter 5");
        PlayerPrefs.SetInt("PrevSaveFile", 2);

        // With no slots, the menu holds only the background, so the asserts see nothing but the
        // background's own reading of the saves.
        MainMenu();
        Frames(1);
        Assert.Empty(Engine.Errors);
        MainMenuBackgroundManager m = UnityEngine.Object.FindObjectOfType<MainMenuBackgroundManager>();
        Assert.True(m.three.activeSelf);
        Assert.False(m.one.activeSelf || m.two.activeSelf || m.four.activeSelf || m.five.activeSelf);
        Assert.Same(m.escapedLogo, m.logo.sprite);
    }

    [Fact]
    public void SlotFileHoldingAnotherTypeIsRefusedBesideAGameSave()
    {
        SaveInLevel(1, "0", null, "EnteredBiosphere");
        NotASave.made = 0;
        // Slot 2 is filled with a NotASave in the slot file format, and PrevSaveFile points the
        // background at it.
        using (FileStream f = File.Create(Path.Combine(dataPath, "savefile_2.inc")))
            new BinaryFormatter().Serialize(f, new NotASave());
        PlayerPrefs.SetInt("PrevSaveFile", 2);

        // The menu background, the slot and choosing the slot read the file: the other type is never made.
        MainMenu(1, 2);
        Frames(1);
        // Slot 1, saved with only EnteredBiosphere, still fills its chapter text: "Chapter Two"
        // replaces the "Chapter One" MainMenu put there.
        Assert.Equal("Chapter Two", Slot(1).chapterText.text);
        GameObject.Find("File2").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1.2f);
        Assert.Equal(0, NotASave.made);
        // Errors are allowed, but each one must be a SerializationException; made staying 0 shows
        // that no NotASave was rebuilt on the way.
        Assert.All(Engine.Errors, e => Assert.IsType<SerializationException>(e));
    }
}
