/*
 * Runs a Factory level through the whole fast-travel flow. StationParts builds the saving, fade,
 * dialogue, menu and pause objects, plus a trigger zone holding a FastTravelStation whose list
 * prefab ListPrefab assembles from three Item buttons. Each test loads the level with that
 * builder, then steers it only through GameManager.events, simulated input and elapsed engine
 * time, checking the scene, the menu navigator and GameManager state. OpenList is shared by the
 * two tests that need the list open, and relies on Bob already standing inside the station's zone.
 */
using Luminosity.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Fast travel: stations unlocking with "Chapter 4", the list a station opens, travelling through
/// the "FastTravel" scene, and closing the list.
/// </summary>
public class FastTravelTests : TestWorld
{
    /// <summary>
    /// StationParts assigns both fields each time it runs, so they refer to whichever holder and
    /// station it built last.
    /// </summary>
    GameObject holder;
    FastTravelStation station;

    /// <summary>A menu item of the list: MenuNavigation on a Button (clickWithInput "" as the inspector keeps it).</summary>
    static MenuNavigation Item(GameObject parent, string name, float y)
    {
        GameObject go = Child(parent, name, 0f, y);
        go.AddComponent<Button>();
        MenuNavigation nav = go.AddComponent<MenuNavigation>();
        nav.clickWithInput = "";
        return nav;
    }

    /// <summary>The list prefab: "Greece" and "Biosphere" linked above the back button, the buttons wired as in the inspector.</summary>
    static GameObject ListPrefab()
    {
        GameObject list = Engine.CreatePrefab("FastTravelList");
        list.AddComponent<Animator>();
        FastTravelList ftl = list.AddComponent<FastTravelList>();
        MenuNavigation greece = Item(list, "FastTravelLocation1", 2f), bio = Item(list, "FastTravelLocation2", 1f), back = Item(list, "BackButton", 0f);
        (greece.down, bio.up, bio.down, back.up) = (bio, greece, back, bio);
        FastTravelLocation first = greece.gameObject.AddComponent<FastTravelLocation>();
        FastTravelLocation second = bio.gameObject.AddComponent<FastTravelLocation>();
        (first.scene, first.unlockableLocationBelow, first.backButton) = ("Greece", bio.gameObject, back);
        (second.scene, second.backButton) = ("Biosphere", back);
        greece.GetComponent<Button>().onClick.AddListener(first.Click);
        bio.GetComponent<Button>().onClick.AddListener(second.Click);
        // The back button closes the list; the cancel test counts its clicks with a second
        // listener.
        back.GetComponent<Button>().onClick.AddListener(ftl.Close);
        return list;
    }

    /// <summary>The level parts the path uses: saving, fade, dialogue manager, menus, and the station (a "Range" zone at Bob's place) under its holder.</summary>
    void StationParts()
    {
        GameObject gm = GameObject.Find("GameManager");
        gm.AddComponent<Saving>();
        gm.GetComponent<GameManager>().enterPromptKBM = Engine.CreatePrefab("EnterPrompt");
        new GameObject("FadeToBlack").AddComponent<Image>().gameObject.AddComponent<FadeToBlack>();
        new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        MenuNavigator navigator = new GameObject("InputManager").AddComponent<MenuNavigator>();
        navigator.onlyCheckNavIfInGameMenu = true;
        var canvas = new GameObject("PauseMenu");
        PauseMenu pause = canvas.AddComponent<PauseMenu>();
        pause.menuNavigator = navigator;
        pause.pausedSnapshot = new AudioMixerSnapshot(new AudioMixer(), "Paused");
        pause.defaultSnapshot = new AudioMixerSnapshot(pause.pausedSnapshot.audioMixer, "Default");
        pause.main = Child(canvas, "Main", 0f, 0f);
        pause.main.SetActive(false);
        holder = new GameObject("FastTravel Station");
        // The zone sits at the holder's position, 1.5 up, as a 2 by 3 trigger tagged "Range",
        // which is where OpenList expects Bob to be.
        holder.transform.position = new Vector3(0f, 1.5f, 0f);
        GameObject zone = Child(holder, "Station", 0f, 0f);
        zone.tag = "Range";
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2f, 3f);
        box.isTrigger = true;
        zone.AddComponent<Range>();
        station = zone.AddComponent<FastTravelStation>();
        station.fastTravelList = ListPrefab();
    }

    /// <summary>Bob, standing in the station's range with its prompt shown, presses Talk.</summary>
    static GameObject OpenList()
    {
        // 0.6 s lets the prompt appear; Talk swaps it for an instance of the list prefab, found by
        // Unity's "(Clone)" suffix.
        Engine.Run(0.6f);
        Assert.NotNull(GameObject.Find("EnterPrompt(Clone)"));
        Press("Talk");
        Assert.Null(GameObject.Find("EnterPrompt(Clone)"));
        return GameObject.Find("FastTravelList(Clone)");
    }

    [Fact]
    public void StationIsHiddenBeforeChapterFourAndAfterItUnlocksItsSceneOnce()
    {
        Level("Factory", StationParts);
        Frames(2);
        Assert.False(holder.activeSelf);
        Assert.DoesNotContain("Factory FastTravel", GameManager.events);

        // With "Chapter 4" present, a reload shows the holder and records the scene name plus "
        // FastTravel" as an event.
        GameManager.AddEvent("Chapter 4");
        SceneManager.LoadScene("Factory");
        Frames(3);
        Assert.True(holder.activeSelf);
        Assert.Contains("Factory FastTravel", GameManager.events);

        // A second reload must not add the unlock again: exactly one "Factory FastTravel" entry
        // remains.
        SceneManager.LoadScene("Factory");
        Frames(3);
        Assert.Single(GameManager.events, e => e == "Factory FastTravel");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChoosingAnUnlockedLocationTravelsThroughTheFastTravelSceneToIt()
    {
        Animator drake = null;
        // The flight scene's timer is 3 s; the waits after submitting bracket it, and drake
        // captures the Animator built inside the scene.
        Engine.RegisterScene("FastTravel", () =>
        {
            new GameObject("Saving").AddComponent<Saving>();
            new GameObject("FadeToBlack").AddComponent<Image>().gameObject.AddComponent<FadeToBlack>();
            drake = new GameObject("Drake").AddComponent<Animator>();
            var events = new GameObject("EventChecker");
            events.AddComponent<EventChecker>();
            events.AddComponent<FastTravelScene>().timer = 3f;
        });
        Engine.RegisterScene("Greece", () => new GameObject("Greek Sun"));
        Level("Factory", StationParts);
        // Only Greece's unlock event is present, so Biosphere stays locked.
        GameManager.events.AddRange(new[] { "Chapter 4", "Greece FastTravel" });
        GameObject list = OpenList();

        Assert.NotNull(list);
        Assert.True(GameManager.GetInstance().talkFrozen);
        Assert.True(Object.FindObjectOfType<PauseMenu>().inGameMenus);
        Assert.Equal(new Vector3(0f, 10.5f, 0f), list.transform.position);
        MenuNavigator navigator = Object.FindObjectOfType<MenuNavigator>();
        MenuNavigation greece = list.transform.Find("FastTravelLocation1").GetComponent<MenuNavigation>();
        Assert.Same(greece, navigator.currentDefault);

        // "Biosphere" is locked: hidden, and the back button links straight to "Greece".
        Frames(1);
        Assert.False(list.transform.Find("FastTravelLocation2").gameObject.activeSelf);
        // Two downs end on the back button and one up lands on Greece, so navigation does not stop
        // on the hidden Biosphere.
        Press("UI_Down");
        Press("UI_Down");
        Assert.Equal("BackButton", navigator.selected.name);
        Press("UI_Up");
        Assert.Same(greece, navigator.selected);

        Press("UI_Submit");
        Assert.True(GameManager.fastTravelling);
        Assert.Equal("Greece", GameManager.fastTravellingTo);
        // 0.6 s covers the fade; then the FastTravel scene is active and, a frame later, Drake
        // plays "flying".
        Engine.Run(0.6f);
        Assert.Equal("FastTravel", SceneManager.GetActiveScene().name);
        Frames(1);
        Assert.True(drake.GetCurrentAnimatorStateInfo(0).IsName("flying"));

        // About 2.5 s into the FastTravel scene it is still active, short of the 3 s timer; at
        // about 3.6 s Greece has loaded with its "Greek Sun".
        Engine.Run(2.5f);
        Assert.Equal("FastTravel", SceneManager.GetActiveScene().name);
        Engine.Run(1.1f);
        Assert.Equal("Greece", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Greek Sun"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CancellingTheListClosesItAndLetsTheHeroesMoveAgain()
    {
        Level("Factory", StationParts);
        GameManager.events.Add("Chapter 4");
        GameObject list = OpenList();
        GameObject bob = GameObject.Find("Bob");
        float x = bob.transform.position.x;

        // Right held for 0.6 s leaves Bob's x unchanged to two decimals while the list is open.
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Engine.Run(0.6f);
        Assert.Equal(x, bob.transform.position.x, 2);

        // Cancel held down for a few frames clicks the back button once.
        int backClicks = 0;
        list.transform.Find("BackButton").GetComponent<Button>().onClick.AddListener(() => backClicks++);
        InputManager.Hold("UI_Cancel", PlayerID.One, true);
        Frames(3);
        InputManager.Hold("UI_Cancel", PlayerID.One, false);
        // Holding cancel for three frames produces one click, not three.
        Assert.Equal(1, backClicks);
        // Right after the click the pause menu leaves in-game-menu mode and the list plays "out",
        // yet talkFrozen stays true until the list is gone 0.6 s later.
        Assert.False(Object.FindObjectOfType<PauseMenu>().inGameMenus);
        Assert.True(list.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("out"));
        Assert.True(GameManager.GetInstance().talkFrozen);
        Engine.Run(0.6f);
        Assert.False(GameManager.GetInstance().talkFrozen);
        // == uses Unity's overloaded equality, which is true for a destroyed object; Assert.Null
        // would not see that.
        Assert.True(list == null);
        Engine.Run(0.5f);
        // The Horizontal axis is still 1, so once unfrozen Bob moves more than one unit in 0.5 s.
        Assert.True(bob.transform.position.x > x + 1f);
        Assert.Empty(Engine.Errors);
    }
}
