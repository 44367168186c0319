/*
 * Builds the join menu by hand and drives it with per-player presses, checking the counters in
 * Joining, the CharacterSelection slots and the input statics on GameManager. It then loads levels
 * to check that the chosen devices reach each hero's PlayerMovement, and that the free hero
 * becomes a bot. JoinMenu fills the static joining and slots fields, so each test calls it before
 * pressing anything. A keyboard join lands on PlayerID.One. The slots' zero-based inputid pairs
 * with PlayerID, so PlayerID.Three gives 2 and PlayerID.Four gives 3.
 */
using System.Linq;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Co-op: joining and picking heroes in the join menu (Joining, CharacterSelection), then the level
/// giving each hero its player's device and making the free hero a bot.
/// </summary>
public class CoopTests : TestWorld
{
    /// <summary>
    /// These are static, so JoinMenu replaces them in every test before they are used.
    /// </summary>
    static Joining joining;
    static CharacterSelection[] slots;

    /// <summary>The join menu: three player slots, each with its three hero pictures, and the Begin button.</summary>
    internal static void JoinMenu()
    {
        LoadScene("Co-op Menu", () =>
        {
            AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            // An empty sound list and a fresh mixer give the menu's AudioManager what it needs
            // without playing any sound.
            audio.sounds = new Sound[0];
            audio.filterMixer = new AudioMixer();
            joining = new GameObject("Joining").AddComponent<Joining>();
            joining.twoplayerdebug = new GameObject("TwoplayerDebug").AddComponent<TextMeshProUGUI>();
            joining.beginButton = new GameObject("Begin").AddComponent<Button>();
            // Begin starts disabled. The tests expect it to turn on only when at least two players
            // have joined with different heroes.
            joining.beginButton.interactable = false;
            slots = new CharacterSelection[3];
            for (int i = 0; i < 3; i++)
            {
                var go = new GameObject("Player" + (i + 1));
                CharacterSelection s = go.AddComponent<CharacterSelection>();
                // Slot numbers are one-based, which is why the debug text of the second slot reads
                // "Player 2".
                s.playerid = i + 1;
                s.joining = joining;
                s.Bob = Pictured(go, "Bob");
                s.Ern = Pictured(go, "Ern");
                s.Rick = Pictured(go, "Rick");
                s.joinedParent = Child(go, "Joined", 0f, 0f);
                // The joined group stays hidden until a player joins this slot.
                s.joinedParent.SetActive(false);
                s.joinedSwitchButton = s.joinedParent.AddComponent<Button>();
                s.text = Child(go, "Name", 0f, 0f).AddComponent<TextMeshProUGUI>();
                s.debugText = Child(go, "Debug", 0f, 0f).AddComponent<TextMeshProUGUI>();
                slots[i] = s;
            }
            joining.player1 = slots[0];
            joining.player2 = slots[1];
            joining.player3 = slots[2];
        });
        Engine.Step();
    }

    /// <summary>
    /// Each hero picture starts hidden. Picking that hero shows it, as slots[1].Ern does after pad
    /// three joins.
    /// </summary>
    static GameObject Pictured(GameObject slot, string hero)
    {
        GameObject picture = Child(slot, hero, 0f, 0f);
        picture.AddComponent<Animator>();
        picture.SetActive(false);
        return picture;
    }

    [Fact]
    public void TwoGamepadsJoinPickHeroesAndTheLevelBindsThemWithTheThirdHeroABotUntilQuitToMenu()
    {
        JoinMenu();
        // The first pad to join takes the first slot and Bob. With a single player Begin stays
        // disabled.
        Press("Join", PlayerID.Two);
        Assert.False(joining.beginButton.interactable);
        Press("Join", PlayerID.Three);
        Assert.Equal(new[] { "Bob", "Ern" }, slots.Take(2).Select(s => s.selected));
        Assert.Equal(PlayerID.Three, slots[1].playerinputid);
        Assert.True(slots[1].Ern.activeSelf);
        Assert.True(joining.beginButton.interactable);

        // Player three moves on from Ern to Rick; Ern is left for the bot.
        Press("UI_Right", PlayerID.Three);
        Assert.Equal("Rick", slots[1].selected);
        Assert.Equal("Player 2: Rick, InputID:2", slots[1].debugText.text);
        Assert.True(joining.beginButton.interactable);
        // The co-op statics on GameManager are already set here in the menu, before any level
        // loads.
        Assert.True(GameManager.twoplayercoop);
        Assert.Equal("Ern", GameManager.tpcWhichPlayerIsBot);
        Assert.Equal(PlayerID.Two, GameManager.BobInput);
        Assert.Equal(PlayerID.Three, GameManager.RickInput);

        // Begin: the slots record their players and the co-op level starts.
        foreach (CharacterSelection s in slots.Where(s => s.joined)) s.SetRightInput();
        Level("Hangout Spot", () =>
        {
            new GameObject("FadeToBlack").AddComponent<Image>().gameObject.AddComponent<FadeToBlack>();
            new GameObject("PauseMenu").AddComponent<PauseMenu>().defaultSnapshot = new AudioMixerSnapshot(new AudioMixer(), "Default");
            new GameObject("QuitToMenu").AddComponent<QuitGame>();
        });
        Frames(2);
        Assert.Empty(Engine.Errors);
        // Pad two plays Bob, so it also becomes player one's input.
        Assert.Equal(PlayerID.Two, GameManager.playerOneInput);
        Assert.Equal(PlayerID.Two, Pm("Bob").playerID);
        Assert.Equal(PlayerID.Three, Pm("Rick").playerID);
        Assert.False(Pm("Bob").isBot);
        Assert.False(Pm("Rick").isBot);
        Assert.True(Pm("Ern").isBot);
        Assert.True(GameManager.controller);
        CameraFollow cam = Object.FindObjectOfType<CameraFollow>();
        // The camera follows only the two heroes with players, not the bot.
        Assert.Equal(new[] { "Bob", "Rick" }, cam.targets.Select(t => t.name).OrderBy(n => n));

        // Player three switches to the bot: Ern takes player three's pad, Rick becomes the bot.
        Press("Switch Right", PlayerID.Three);
        Assert.Empty(Engine.Errors);
        Assert.False(Pm("Ern").isBot);
        Assert.Equal(PlayerID.Three, Pm("Ern").playerID);
        Assert.True(Pm("Rick").isBot);
        Assert.Equal(PlayerID.Three, GameManager.ErnInput);
        Assert.Equal("Rick", GameManager.tpcWhichPlayerIsBot);
        Assert.Equal(new[] { "Bob", "Ern" }, cam.targets.Select(t => t.name).OrderBy(n => n));
        Frames(100);
        // After 100 frames the camera's x sits at the midpoint of Bob and Ern, to one decimal
        // place.
        Vector3 middle = (GameManager.GetBob().transform.position + GameManager.GetErn().transform.position) / 2f;
        Assert.Equal(middle.x, cam.transform.position.x, 1);

        // Quit to menu; the level a save slot loads then plays single player: Bob on the keyboard, the others bots.
        Engine.RegisterScene("MainMenu", () => new GameObject("Title"));
        Object.FindObjectOfType<QuitGame>().QuitToMenu();
        Engine.Run(1.2f);
        // Reloaded without the co-op setup, the level falls back to single player.
        Level("Hangout Spot");
        Frames(2);
        Assert.Equal(PlayerID.One, Pm("Bob").playerID);
        Assert.Equal(new[] { false, true, true }, new[] { Pm("Bob").isBot, Pm("Ern").isBot, Pm("Rick").isBot });
        Assert.Same(Pm("Bob").transform, Object.FindObjectOfType<CameraFollow>().target);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GrabbingInCoopGivesTheBotRickToBobsPlayer()
    {
        JoinMenu();
        Press("Join", PlayerID.Two);
        Press("Join", PlayerID.Three);
        // Two joins with no changes give Bob and Ern, which leaves Rick as the bot.
        Assert.Equal("Rick", GameManager.tpcWhichPlayerIsBot);
        foreach (CharacterSelection s in slots.Where(s => s.joined)) s.SetRightInput();
        Level("Final Boss", () =>
        {
            GameObject.Find("Bob").AddComponent<SceneEvents>();
            foreach (string name in new[] { "Bob", "Rick" })
                Pm(name).grabTrigger = Child(GameObject.Find(name), "GrabTrigger", 0f, 0f);
        });
        Frames(2);

        // As the flying phase's cutscene does: Ern flies, and Rick, who attacks on his own player's
        // Ability, takes Bob's pad.
        GameObject.Find("Bob").SendMessage("EnableGrabbing");
        Assert.True(Pm("Ern").isFlying);
        Assert.Equal(new[] { PlayerID.Three, PlayerID.Two }, new[] { Pm("Ern").playerID, Pm("Rick").playerID });
        Assert.Equal(new[] { true, false, false }, new[] { Pm("Bob").isBot, Pm("Ern").isBot, Pm("Rick").isBot });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TwoPlayersOnTheSameHeroKeepBeginDisabled()
    {
        JoinMenu();
        Press("Join", PlayerID.Two);
        Press("Join", PlayerID.Three);
        // From Ern, UI_Left goes back to Bob. Two Bobs and no Erns keep Begin disabled.
        Press("UI_Left", PlayerID.Three);
        Assert.Equal("Bob", slots[1].selected);
        Assert.Equal(2, joining.bobs);
        Assert.Equal(0, joining.erns);
        Assert.False(joining.beginButton.interactable);

        // A second Join press on a joined pad switches right like UI_Right.
        Press("Join", PlayerID.Three);
        Assert.Equal("Ern", slots[1].selected);
        Assert.True(joining.beginButton.interactable);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ResetEverythingClearsTheSlotsSoPlayersCanJoinAgain()
    {
        JoinMenu();
        // The keyboard joins first and takes slot 0 as PlayerID.One. Pad four takes slot 1.
        joining.KBMJoin();
        Press("Join", PlayerID.Four);
        Assert.Equal(PlayerID.One, slots[0].playerinputid);
        Assert.True(joining.beginButton.interactable);

        joining.ResetEverything();
        Assert.All(slots, s => Assert.False(s.joined));
        Assert.All(slots, s => Assert.Null(s.selected));
        // After the reset every slot's inputid is 4, outside the 0 to 3 the joins in this test
        // produce.
        Assert.All(slots, s => Assert.Equal(4, s.inputid));
        Assert.All(slots, s => Assert.False(s.Bob.activeSelf || s.Ern.activeSelf || s.Rick.activeSelf || s.joinedParent.activeSelf));
        Assert.Equal(0, joining.bobs + joining.erns + joining.ricks);
        Assert.False(GameManager.twoplayercoop);
        Assert.False(joining.beginButton.interactable);

        // The join flags are cleared too: pad four joins first this time and gets Bob.
        Press("Join", PlayerID.Four);
        joining.KBMJoin();
        // Joins fill the slots in the order they happen: pad four (inputid 3) takes the first slot
        // and Bob, and the keyboard (0) takes the second and Ern.
        Assert.Equal(new[] { 3, 0 }, slots.Take(2).Select(s => s.inputid));
        Assert.Equal(new[] { "Bob", "Ern" }, slots.Take(2).Select(s => s.selected));
        Assert.True(joining.beginButton.interactable);
        Assert.Empty(Engine.Errors);
    }
}
