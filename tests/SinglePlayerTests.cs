/*
 * Tests single-player play in the "Hangout Spot" level: switching heroes by their x order, moving
 * control to a gamepad that presses Join, Follow Me with bots copying the leader's jumps, wait-up
 * signs and button prompts. SoloLevel builds the level with the jump-trigger prefab and the two
 * switch sounds these tests read. Extra scene pieces come in through its callback. Until, Frames
 * and Engine.Run advance the engine between input calls and asserts. Pm, Current and Playing read
 * hero, GameManager and AudioManager state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Single player: switching heroes and input devices, follow me, wait-up signs and button prompts.
/// </summary>
public class SinglePlayerTests : TestWorld
{
    /// <summary>A level with the inspector values these jobs need: the jump-trigger prefab and sounds.</summary>
    static void SoloLevel(Action extra = null)
    {
        // All three heroes share one JumpTrigger prefab, tagged and given a 1 by 2 trigger box.
        // The AudioManager's sounds are replaced by just CantSwitchError and SwitchCharacter. The
        // callback runs last, so it can change anything set here.
        Level("Hangout Spot", () =>
        {
            GameObject jumpTrigger = Engine.CreatePrefab("JumpTrigger");
            jumpTrigger.tag = "JumpTrigger";
            BoxCollider2D box = jumpTrigger.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1f, 2f);
            box.isTrigger = true;
            jumpTrigger.AddComponent<JumpTrigger>().touchedArray = new List<GameObject>();
            foreach (string name in new[] { "Bob", "Ern", "Rick" })
                Pm(name).jumpTriggerPre = jumpTrigger;
            GameObject.Find("AudioManager").GetComponent<AudioManager>().sounds = new[] { Sound("CantSwitchError"), Sound("SwitchCharacter") };
            if (extra != null) extra();
        });
        Frames(2);
    }

    static Sound Sound(string name)
    {
        return new Sound { name = name, clip = new AudioClip(name, 0.5f), volume = 1f, pitch = 1f };
    }

    static bool Playing(string sound)
    {
        // Array.Find returns null for a name not in sounds, and then .source would throw; only the
        // two names SoloLevel registers are asked for.
        return Array.Find(UnityEngine.Object.FindObjectOfType<AudioManager>().sounds, s => s.name == sound).source.isPlaying;
    }

    static GameObject Current()
    {
        return GameManager.GetInstance().currentCharacterGO;
    }

    /// <summary>Steps until the condition holds, calling each (if given) every frame.</summary>
    static void Until(Func<bool> condition, Action each = null, int max = 900)
    {
        for (int i = 0; !condition(); i++)
        {
            if (i == max) throw new Exception("condition not reached in " + max + " frames");
            Engine.Step();
            if (each != null) each();
        }
    }

    [Fact]
    public void SwitchRightGoesByXOrderWrapsAroundAndSkipsADeadHero()
    {
        SoloLevel(() =>
        {
            // Gull's npc zone at x 0 puts Bob, who starts in range, under a keyboard enter prompt
            // from the first frames.
            GameObject.Find("GameManager").GetComponent<GameManager>().enterPromptKBM = Engine.CreatePrefab("EnterPrompt");
            Zone("Gull", "npc", 0f, 1f).AddComponent<Range>();
        });
        CameraFollow cam = UnityEngine.Object.FindObjectOfType<CameraFollow>();
        Assert.Equal("Bob", Current().name);
        Assert.NotNull(GameObject.Find("EnterPrompt(Clone)"));

        // Bob stands at Gull; switching away takes Gull's prompt off.
        Press("Switch Right");
        Assert.Equal("Ern", Current().name);
        Assert.Null(GameObject.Find("EnterPrompt(Clone)"));
        Assert.True(Pm("Bob").isBot);
        Assert.False(Pm("Ern").isBot);
        Assert.Same(Pm("Ern").transform, cam.target);
        Assert.True(Playing("SwitchCharacter"));
        // The trail flies from Bob to Ern; it goes one second after it arrives.
        SwitchingTrail trail = UnityEngine.Object.FindObjectOfType<SwitchingTrail>();
        Frames(3);
        Assert.True(trail.reachedTarget);
        // The trail's target is Ern, at x 3.
        Assert.Equal(3f, trail.transform.position.x, 1);
        InputManager.Hold("Horizontal", PlayerID.One, true);
        Frames(10);
        InputManager.Hold("Horizontal", PlayerID.One, false);
        Engine.Run(1.1f);
        // A destroyed Unity object compares equal to null through its overloaded ==, while the C#
        // reference stays set. That is why this uses == null and not Assert.Null.
        Assert.True(trail == null);

        Press("Switch Right");
        Assert.Equal("Rick", Current().name);
        // Rick stands still: this trail goes a second after it arrives too.
        trail = UnityEngine.Object.FindObjectOfType<SwitchingTrail>();
        Engine.Run(1.1f);
        Assert.True(trail == null);
        // Rick is the far right hero: right wraps to the far left, Bob, unless he is dead.
        Pm("Bob").CharacterDeath();
        // From Rick, right would wrap to Bob, but Bob is dead, so Ern comes next. Left from Ern
        // would be Bob too and wraps on to Rick.
        Press("Switch Right");
        Assert.Equal("Ern", Current().name);
        Press("Switch Left");
        Assert.Equal("Rick", Current().name);

        // While noswitch is set, switching does nothing, and the error sound is asserted only
        // after it is cleared.
        GameManager.GetInstance().noswitch = true;
        Press("Switch Right");
        Assert.Equal("Rick", Current().name);
        GameManager.GetInstance().noswitch = false;

        // With the other two dead there is no one to switch to.
        Pm("Ern").CharacterDeath();
        Assert.False(Playing("CantSwitchError"));
        Press("Switch Right");
        Assert.Equal("Rick", Current().name);
        Assert.True(Playing("CantSwitchError"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoinOnPlayerThreeMovesControlToThatGamepad()
    {
        GameManager.language = "German";
        // The callback creates the UsingInput text inside the scene setup, so the level can find
        // it when Join is pressed.
        SoloLevel(() => new GameObject("UsingInput").AddComponent<TextMeshProUGUI>());
        TextMeshProUGUI banner = GameObject.Find("UsingInput").GetComponent<TextMeshProUGUI>();

        Press("Join", PlayerID.Three);
        // Joining moves every hero to the new pad, not just the current one. Pad Three is reported
        // as playernumber 2, so the German banner names controller 2.
        Assert.All(new[] { "Bob", "Ern", "Rick" }, n => Assert.Equal(PlayerID.Three, Pm(n).playerID));
        Assert.True(GameManager.controller);
        Assert.Equal(2, GameManager.playernumber);
        Assert.Equal("Verwenden von Controller 2", banner.text);

        // The keyboard no longer switches heroes; the gamepad does.
        Press("Switch Right", PlayerID.One);
        Assert.Equal("Bob", Current().name);
        Press("Switch Right", PlayerID.Three);
        Assert.Equal("Ern", Current().name);
        float x = Pm("Ern").transform.position.x;
        InputManager.SetAxis("Horizontal", PlayerID.Three, 1f);
        Frames(10);
        Assert.True(Pm("Ern").transform.position.x > x + 1f);

        // After 2 s the banner is cleared to the empty string.
        Engine.Run(2f);
        Assert.Equal("", banner.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FollowMeMakesTheBotsWalkAfterTheLeaderAndJumpWhereHeJumped()
    {
        SoloLevel();
        PlayerMovement bob = Pm("Bob"), ern = Pm("Ern"), rick = Pm("Rick");
        // Ern's start height is the ground reference for his jump height, measured before anyone
        // moves.
        float ground = ern.transform.position.y;

        Press("Follow Me");
        Assert.True(bob.leader);
        Assert.Same(bob.gameObject, ern.following);
        Assert.Same(bob.gameObject, rick.following);

        // Bob walks right and jumps at x = 8, holding Jump for a while.
        InputManager.Hold("Horizontal", PlayerID.One, true);
        Until(() => bob.transform.position.x >= 8f);
        float bobGround = bob.transform.position.y, bobTop = 0f;
        // Eight frames of holding Jump must register in the trigger as more than 0.1 s of hold
        // time, which the bots then copy.
        InputManager.Hold("Jump", PlayerID.One, true);
        Frames(8);
        InputManager.Hold("Jump", PlayerID.One, false);
        JumpTrigger trigger = UnityEngine.Object.FindObjectOfType<JumpTrigger>();
        Assert.True(trigger.holdSeconds > 0.1f);

        // NaN marks that Ern has not jumped yet, so only the x of his first jumping frame is kept.
        float ernJumpX = float.NaN, ernTop = 0f;
        Until(() => bob.transform.position.x >= 22f, () =>
        {
            bobTop = Mathf.Max(bobTop, bob.transform.position.y - bobGround);
            if (float.IsNaN(ernJumpX) && ern.isJumping) ernJumpX = ern.transform.position.x;
            ernTop = Mathf.Max(ernTop, ern.transform.position.y - ground);
        });
        InputManager.Hold("Horizontal", PlayerID.One, false);
        // Sixty frames let the bots walk in and come to rest at their follow distances.
        Frames(60);

        // Ern jumped where Bob did, as high, and both bots stopped at their distances.
        Assert.InRange(ernJumpX, trigger.transform.position.x - 1f, trigger.transform.position.x + 0.5f);
        Assert.InRange(ernTop, bobTop - 0.4f, bobTop + 0.4f);
        Assert.True(trigger.ern && trigger.rick);
        Assert.InRange(bob.transform.position.x - ern.transform.position.x, 3.5f, 5f);
        Assert.InRange(bob.transform.position.x - rick.transform.position.x, 8.5f, 10f);
        Assert.True(ern.isGrounded && rick.isGrounded);

        // Pressing Follow Me again toggles it off, clearing leader, follower and following.
        Press("Follow Me");
        Assert.False(bob.leader);
        Assert.False(ern.follower || rick.follower);
        Assert.Null(ern.following);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWaitUpSignIsLoweredOnceAllThreeHeroesHaveCrossedIt()
    {
        SoloLevel(() =>
        {
            var go = new GameObject("WaitUp");
            go.transform.position = new Vector3(10f, 2f, 0f);
            go.AddComponent<WaitUp>();
            // The two crossing zones are children of the WaitUp object, and the test later finds
            // them by path. Once all three heroes have crossed, both zones are gone.
            Zone("left", "WaitUp", 0f, 0f, 0.5f, 4f).transform.SetParent(go.transform, false);
            Zone("right", "WaitUp", 30f, 0f, 0.5f, 4f).transform.SetParent(go.transform, false);
            GameObject sign = Child(go, "WaitUpSign", 0f, 1f);
            // Each ring starts grey with a hidden, transparent icon, so the asserts can tell which
            // heroes have crossed.
            foreach (string ring in new[] { "BobRing", "ErnRing", "RickRing" })
            {
                GameObject r = Child(sign, ring, 0f, 0f);
                r.AddComponent<SpriteRenderer>().color = Color.gray;
                SpriteRenderer icon = Child(r, "Icon", 0f, 0f).AddComponent<SpriteRenderer>();
                icon.enabled = false;
                icon.color = new Color(1f, 1f, 1f, 0f);
            }
        });
        WaitUp waitUp = UnityEngine.Object.FindObjectOfType<WaitUp>();

        // Bob leads the other two across.
        Press("Follow Me");
        InputManager.Hold("Horizontal", PlayerID.One, true);
        Until(() => Pm("Bob").transform.position.x >= 14f);
        Assert.True(waitUp.bob);
        Assert.False(waitUp.rick);
        // By x 14 only Bob has crossed: his ring icon is shown, and Rick has not been counted yet.
        SpriteRenderer bobIcon = GameObject.Find("WaitUp/WaitUpSign/BobRing/Icon").GetComponent<SpriteRenderer>();
        Assert.True(bobIcon.enabled);
        Until(() => Pm("Bob").transform.position.x >= 22f);
        InputManager.Hold("Horizontal", PlayerID.One, false);
        Assert.True(waitUp.ern && waitUp.rick);
        Assert.Null(GameObject.Find("WaitUp/left"));
        Assert.Null(GameObject.Find("WaitUp/right"));

        Engine.Run(0.5f);
        foreach (string ring in new[] { "BobRing", "ErnRing", "RickRing" })
        {
            Assert.Equal(Color.white, GameObject.Find("WaitUp/WaitUpSign/" + ring).GetComponent<SpriteRenderer>().color);
            Assert.Equal(1f, GameObject.Find("WaitUp/WaitUpSign/" + ring + "/Icon").GetComponent<SpriteRenderer>().color.a);
        }
        // Half a second after the last crossing every ring is white and every icon opaque. Ern's
        // icon has moved to local y -0.517.
        Assert.Equal(-0.517f, GameObject.Find("WaitUp/WaitUpSign/ErnRing/Icon").transform.localPosition.y, 3);
        Assert.Equal(1f, waitUp.transform.localScale.y);

        // One second after the third ring the sign sinks three units over 1.7 s.
        Engine.Run(2.3f);
        // The sign's y scale reaches 0 and its position moves from y 2 to y -1, three units down.
        Assert.Equal(0f, waitUp.transform.localScale.y, 3);
        Assert.Equal(-1f, waitUp.transform.position.y, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AButtonPromptIsPutOnTheCanvasAndGoesOutWhenItsButtonIsPressed()
    {
        SoloLevel(() =>
        {
            // destroy makes the trigger zone remove itself once the prompt is shown, while the
            // prompt stays on the canvas.
            ButtonPromptTrigger trigger = Zone("PromptTrigger", "ButtonPromptTrigger", 1.5f, 1f, 1f, 2f).AddComponent<ButtonPromptTrigger>();
            trigger.controller = Prompt("TalkPromptController");
            trigger.keyboardAndMouse = Prompt("TalkPromptKeyboard");
            trigger.destroy = true;
        });

        InputManager.Hold("Horizontal", PlayerID.One, true);
        // The keyboard prompt is the one used, since no pad has joined; it is created under Canvas
        // as a "(Clone)".
        Until(() => GameObject.Find("Canvas/TalkPromptKeyboard(Clone)") != null);
        InputManager.Hold("Horizontal", PlayerID.One, false);
        GameObject prompt = GameObject.Find("Canvas/TalkPromptKeyboard(Clone)");
        Animator animator = prompt.GetComponent<Animator>();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("in"));
        Frames(30);
        Assert.Null(GameObject.Find("PromptTrigger"));
        // prompt != null uses Unity's overloaded comparison, so this checks that the prompt has
        // not been destroyed, not just that the reference is set.
        Assert.True(prompt != null);

        // Pressing the prompt's own input, Talk, switches the animator to "out". The prompt is
        // destroyed within 1.05 s.
        Press("Talk");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("out"));
        Engine.Run(1.05f);
        Assert.True(prompt == null);
        Assert.Empty(Engine.Errors);
    }

    static GameObject Prompt(string name)
    {
        // Both prompt variants are prefabs with an Animator and a ButtonPrompt waiting for Talk,
        // and the trigger picks one for the current input.
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<Animator>();
        prefab.AddComponent<ButtonPrompt>().input = "Talk";
        return prefab;
    }
}
