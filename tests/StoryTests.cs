/*
 * Story-flow tests: each builds a level with TestWorld.Level plus the objects a scene needs, sets
 * GameManager static flags or events beforehand where the load must see them, then steps frames,
 * walks Bob, presses inputs or sends the named messages that animation events would send. They
 * check the scene's objects, GameManager's static state and the active scene. Where a test loads
 * another scene, it registers that scene with a counter so it can assert the scene was built
 * exactly once. The TestWorld constructor restores static fields between tests, so flags set here
 * do not leak.
 */
using System.Collections.Generic;
using System.Linq;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene state on load, function triggers, cutscene events, level exits and the debug console.</summary>
public class StoryTests : TestWorld
{
    /// <summary>The level parts a fade or a scene change needs: FadeToBlack on the Canvas, the pause menu and Saving.</summary>
    static void FadeAndSaving()
    {
        // Needs the Canvas created by Managers, so this must run inside a Level builder, which
        // calls Managers before the extra objects.
        GameObject fade = Child(GameObject.Find("Canvas"), "FadeToBlack", 0f, 0f);
        fade.AddComponent<Image>();
        fade.AddComponent<FadeToBlack>();
        new GameObject("PauseMenu").AddComponent<PauseMenu>();
        GameObject.Find("GameManager").AddComponent<Saving>();
    }

    static void WalkRight(float seconds)
    {
        // The axis is cleared afterwards so Bob does not keep walking during later steps.
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Engine.Run(seconds);
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
    }

    [Fact]
    public void FactoryIsLoadedWithTheWallCrushedAndTheIntroRemovedInChapterFour()
    {
        // Set before the load so that EventChecker, running on the first frames, sees both events.
        GameManager.events = new List<string> { "CrushedWall", "Chapter 4" };
        Level("Factory", () =>
        {
            new GameObject("EventChecker").AddComponent<EventChecker>();
            new GameObject("CrushWallTrigger");
            var wall = new GameObject("Explosions");
            // The wall starts in its idle animation with the cracked child hidden; with
            // CrushedWall recorded, the load must disable the animator and show the cracked child.
            wall.AddComponent<Animator>().Play("explodingWallIdle");
            Explosions explosions = wall.AddComponent<Explosions>();
            explosions.cracked = Child(wall, "Cracked", 0f, 0f);
            explosions.cracked.SetActive(false);
            new GameObject("TilemapCover");
            new GameObject("Door");
            new GameObject("IntroRoom");
            // These four objects belong to the intro and must be removed on load in chapter four,
            // along with the crush trigger.
            new GameObject("noswitchTrigger");
        });
        Frames(2);
        Assert.Empty(Engine.Errors);

        Assert.Null(GameObject.Find("CrushWallTrigger"));
        Assert.False(GameObject.Find("Explosions").GetComponent<Animator>().enabled);
        Assert.True(Object.FindObjectOfType<Explosions>().cracked.activeSelf);
        foreach (string name in new[] { "TilemapCover", "Door", "IntroRoom", "noswitchTrigger" })
            Assert.Null(GameObject.Find(name));
    }

    [Fact]
    public void HeroEnteringAFunctionTriggerRunsItsEventAndTheDoneTriggerIsGoneOnReload()
    {
        Level("Hangout Spot", () =>
        {
            // The zone is centred at x 12 and 1 wide, so Bob, starting at x 0, must walk for a
            // while before he enters it.
            FunctionTrigger t = Zone("Chapter3Trigger", "FunctionTrigger", 12f, 1.5f, 1f, 3f).AddComponent<FunctionTrigger>();
            t.function = "ChapterThreeEvent";
            t.destroyEvent = "Chapter 3";
        });
        Frames(2);
        Assert.DoesNotContain("Chapter 3", GameManager.events);
        WalkRight(3f);
        Assert.True(GameObject.Find("Bob").transform.position.x > 12f);
        // Exactly one event is recorded: the one the trigger function added, with no duplicate.
        Assert.Equal(new[] { "Chapter 3" }, GameManager.events);
        Assert.Null(GameObject.Find("Chapter3Trigger"));

        // After reloading the same scene the trigger must still be absent, since its destroyEvent
        // is now recorded.
        SceneManager.LoadScene("Hangout Spot");
        Frames(2);
        Assert.Null(GameObject.Find("Chapter3Trigger"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CutsceneEventCalledByNameOpensTheDoorForTheHeroes()
    {
        Level("Factory", () =>
        {
            var door = new GameObject("Door");
            door.transform.position = new Vector3(1.5f, 2f, 0f);
            // The door's collider spans x 1.25 to 1.75 up to a height of 4, so it blocks Bob
            // walking right from x 0 until it opens.
            door.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 4f);
            door.AddComponent<Animator>();
            door.AddComponent<Door>();
            new GameObject("Speaker").AddComponent<SceneEvents>();
        });
        Frames(2);
        WalkRight(1f);
        Assert.True(GameObject.Find("Bob").transform.position.x < 1.3f);

        // As the intro's animation event does.
        GameObject.Find("Speaker").SendMessage("OpenDoorBeginning");
        Assert.True(GameObject.Find("Door").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
        WalkRight(1f);
        Assert.True(GameObject.Find("Bob").transform.position.x > 2f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ErnsScreamingStopsWhenTheCutsceneSaysSo()
    {
        Level("Factory", () =>
        {
            new GameObject("Speaker").AddComponent<SceneEvents>();
            Scream scream = new GameObject("ErnScreamCanvas").AddComponent<Scream>();
            scream.screams = new[] { "Mike!", "MIKE!" };
            // Each scream spawns a copy of this prefab; its Text child shows the scream's line, so
            // the first copy shows "Mike!".
            scream.screamBoxPrefab = Engine.CreatePrefab("ScreamBox");
            Child(scream.screamBoxPrefab, "Text", 0f, 0f).AddComponent<TextMeshProUGUI>();
        });
        Frames(2);
        Assert.Equal("Mike!", GameObject.Find("ScreamBox(Clone)/Text").GetComponent<TextMeshProUGUI>().text);

        // As the cutscene's animation event does: no more boxes come.
        GameObject.Find("Speaker").SendMessage("ErnStopScreamingAtMike");
        Engine.Run(4f);
        // Four seconds pass after the stop message, yet only the first box exists.
        Assert.Equal(1, Engine.objects.Count(g => g.name == "ScreamBox(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeroesEnteringALevelExitFadeAndLoadItsSceneOnce()
    {
        // Counts builds of the destination scene, to show that the level exit loads it once
        // despite a second hero entering.
        int built = 0;
        Engine.RegisterScene("Way To Hangout Spot", () => { built++; Managers(); Hero("Bob", 0f, 2f); });
        Level("Hangout Spot", () =>
        {
            FadeAndSaving();
            // Heroes' red noses are drawn too, and walking through a wall moves them behind it.
            foreach (GameObject hero in GameManager.GetAllCharacters())
                hero.GetComponent<PlayerMovement>().rednose.AddComponent<SpriteRenderer>();
            // The exit covers x from -0.5 to 1, so Bob standing at 0 is inside it from the first
            // frame, while Ern at 3 is not.
            SwitchLevel exit = Zone("LevelExit", "SwitchLevel", 0.25f, 1.5f, 1.5f, 3f).AddComponent<SwitchLevel>();
            exit.scene = "Way To Hangout Spot";
            exit.dir = "right";
        });
        Frames(1);
        // On that first frame the exit marks itself triggered, opens the in-game menu state and
        // turns Bob into a kinematic body with no collider so he walks through.
        Assert.True(GameObject.Find("LevelExit").GetComponent<SwitchLevel>().alreadyTriggered);
        Assert.True(Object.FindObjectOfType<PauseMenu>().inGameMenus);
        Assert.False(GameObject.Find("Bob").GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(RigidbodyType2D.Kinematic, GameObject.Find("Bob").GetComponent<Rigidbody2D>().bodyType);

        // Half way through the fade Ern reaches the exit too: he walks through without restarting it.
        Engine.Run(0.5f);
        // Ern is placed inside the exit at standing height; on the next step he must become
        // kinematic too, while the scene neither changes nor gets built again.
        GameObject.Find("Ern").transform.position = new Vector3(0.5f, GameManager.ernHeight, 0f);
        Engine.Step();
        Assert.Equal(RigidbodyType2D.Kinematic, GameObject.Find("Ern").GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal("Hangout Spot", SceneManager.GetActiveScene().name);
        Assert.Equal(0, built);

        Engine.Run(0.6f);
        // After 1.1 seconds in all the fade has finished and the new scene is active.
        Assert.Equal("Way To Hangout Spot", SceneManager.GetActiveScene().name);
        Assert.Equal(1, built);
        Frames(2);
        // Two more frames pass without a second build.
        Assert.Equal(1, built);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PressedWallButtonOpensTheWayBackToTheHangoutSpotByDay()
    {
        int built = 0;
        Engine.RegisterScene("Hangout Spot", () => { built++; Managers(); Hero("Bob", 0f, 2f); });
        // Set before the load: reaching the Hangout Spot through this button must clear the night
        // flag and set backathangout.
        GameManager.nightLevel = true;
        Level("Cage", () =>
        {
            FadeAndSaving();
            var button = new GameObject("WallButton");
            button.AddComponent<SpriteRenderer>();
            button.AddComponent<WallButton>().pressed = new Sprite { name = "pressed" };
            new GameObject("Opening").AddComponent<Animator>();
            new GameObject("DialogueCanvas") { tag = "DialogueCanvas" };
            new GameObject("PressButtonSwitchLevel").AddComponent<SwitchLevel>().scene = "Hangout Spot";
            new GameObject("Cutscene").AddComponent<SceneEvents>();
        });
        Frames(2);
        // The cutscene starts the opening by name.
        GameObject.Find("Cutscene").GetComponent<SceneEvents>().StartCoroutine("Opening");
        Frames(1);
        Assert.Equal("pressed", GameObject.Find("WallButton").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(GameObject.Find("Opening").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
        // 2.3 seconds plus two frames covers the opening and the fade, after which the Hangout
        // Spot is active and built once.
        Engine.Run(2.3f);
        Frames(2);
        Assert.Equal("Hangout Spot", SceneManager.GetActiveScene().name);
        Assert.Equal(1, built);
        Assert.False(GameManager.nightLevel);
        Assert.True(GameManager.backathangout);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ConsoleAddsAnEventRefusesAnUnknownSceneAndLoadsAKnownOne()
    {
        int built = 0;
        Engine.RegisterScene("Biosphere", () => { built++; Managers(); Hero("Bob", 0f, 2f); });
        Level("Hangout Spot", () =>
        {
            FadeAndSaving();
            GameObject prefab = Engine.CreatePrefab("ConsoleInput");
            prefab.AddComponent<TMP_InputField>();
            new GameObject("Console").AddComponent<Console>().consolePrefab = prefab;
        });
        Frames(2);

        // The commands run in this order: the event is added while still in the Hangout Spot, the
        // unknown scene is refused, and only the last line changes the scene.
        foreach (string line in new[] { "event Chapter 4", "load Nowhere", "load Biosphere" })
        {
            // The key is held for one step and then released, so each press opens the console
            // once.
            Input.PressKey(KeyCode.K);
            Engine.Step();
            Input.HoldKey(KeyCode.K, false);
            TMP_InputField field = GameObject.Find("Canvas").GetComponentInChildren<TMP_InputField>();
            Assert.True(field.isFocused);
            field.text = line;
            Input.PressKey(KeyCode.Return);
            Engine.Step();
            Input.HoldKey(KeyCode.Return, false);
            if (line == "load Nowhere")
            {
                // A refused load closes the input field and keeps the current scene.
                Assert.Null(GameObject.Find("Canvas").GetComponentInChildren<TMP_InputField>());
                Assert.Equal("Hangout Spot", SceneManager.GetActiveScene().name);
            }
        }
        Assert.Contains("Chapter 4", GameManager.events);
        Assert.Equal("Biosphere", SceneManager.GetActiveScene().name);
        Assert.Equal(1, built);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackInTheCageTheUnlockedDoorOpensWhenTheHeroTalksInItsZone()
    {
        // With backathangout set, EventChecker must remove conv1Trigger and enable the door
        // collider, which starts disabled.
        GameManager.backathangout = true;
        Level("Cage", () =>
        {
            FadeAndSaving();
            new GameObject("EventChecker").AddComponent<EventChecker>();
            new GameObject("conv1Trigger");
            new GameObject("ConversationTimer");
            new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
            GameObject prompt = Engine.CreatePrefab("EnterPrompt");
            prompt.tag = "EnterPrompt";
            Child(prompt, "Sprite", 0f, 0f).AddComponent<Animator>();
            GameObject.Find("GameManager").GetComponent<GameManager>().enterPromptKBM = prompt;
            // The zone covers x from -0.5 to 1.5, so Bob at 0 is already inside the door's range
            // when he talks.
            GameObject door = Zone("CageDoor", "CageDoor", 0.5f, 1.5f, 2f, 3f);
            door.GetComponent<BoxCollider2D>().enabled = false;
            door.AddComponent<Range>();
            door.AddComponent<Animator>();
            CageDoor cage = door.AddComponent<CageDoor>();
            cage.wall = Child(door, "Bars", 1.5f, 0f).AddComponent<BoxCollider2D>();
        });
        Frames(3);
        Assert.True(GameObject.Find("CageDoor").GetComponent<BoxCollider2D>().enabled);
        Assert.Null(GameObject.Find("conv1Trigger"));

        InputManager.Press("Talk", PlayerID.One);
        Engine.Step();
        // After the talk press and 1.2 seconds, the door plays "open" and the bars' collider is
        // disabled so the heroes can pass.
        Engine.Run(1.2f);
        CageDoor opened = Object.FindObjectOfType<CageDoor>();
        Assert.True(opened.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
        Assert.False(opened.wall.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HangoutSpotTurnsToNightOnANightLevel()
    {
        GameManager.nightLevel = true;
        Level("Hangout Spot", () =>
        {
            SetNight night = GameObject.Find("GameManager").AddComponent<SetNight>();
            night.day = new[] { new GameObject("Sun") };
            night.night = new[] { new GameObject("Moon") };
            // The moon starts hidden; on a night level the sun must be hidden and the moon shown.
            night.night[0].SetActive(false);
        });
        Frames(2);
        SetNight set = Object.FindObjectOfType<SetNight>();
        Assert.False(set.day[0].activeSelf);
        Assert.True(set.night[0].activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhiteFadeStartedWhileTheSceneFadesInStillStartsJimmysChase()
    {
        Level("Jimmy Chase", () =>
        {
            FadeAndSaving();
            var jimmy = new GameObject("Jimmy");
            // Starts inactive; GameObject.Find returns only active objects, so finding Jimmy later
            // shows that the enabler switched him on.
            jimmy.SetActive(false);
            new GameObject("JimmyEnabler").AddComponent<ObjectEnabler>().objectToEnable = jimmy;
            new GameObject("JimmyLarge");
            new GameObject("Speaker", typeof(SpriteRenderer)).AddComponent<SceneEvents>();
        });
        Frames(2);
        // The cutscene's event comes while the screen still fades in from black after the load.
        GameObject.Find("Speaker").SendMessage("JimmyChaseStart");
        // 1.1 seconds lets the white fade end even though it began while the fade-in from black
        // was still running.
        Engine.Run(1.1f);
        Assert.NotNull(GameObject.Find("Jimmy"));
        Assert.Empty(Engine.Errors);
    }
}
