/*
 * Builds a scene for each boss fight, then drives it frame by frame and asserts the state of each
 * phase. Input presses, sent messages and heroes moved onto colliders or Mike's shots push each
 * fight forward. FrogArena serves both GrodaBoss and DruggedCultist because it sets their shared
 * public fields by name through reflection. CidArena wires CidBoss directly. Touch, Stomp, Lick
 * and Shoot make the hits, and Fight checks the fight flags and both limit walls together. The
 * helpers look up Bob and the bosses with GameObject.Find, so they only work after a level has
 * loaded. Tests whose attack choices depend on chance seed Random with 12 first.
 */
using System;
using System.Linq;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The boss fights of Groda, the drugged cultist and Cid from the call that starts them to their end,
/// hit by heroes placed on their colliders and by Mike's bullets, then the rules the fights rest on.
/// </summary>
public class BossTests : TestWorld
{
    /// <summary>A prefab body with a small trigger box (rocks, shurikens, shots, bullets).</summary>
    static GameObject Shot(string name, string tag = "Untagged")
    {
        // The tag parameter lets Mike's bullet carry its own "MikeBullet" tag. Zero gravity keeps
        // a spawned body at the velocity it was given, which the rock-rain test reads back as
        // exactly -30.
        GameObject p = Engine.CreatePrefab(name);
        p.tag = tag;
        p.AddComponent<Rigidbody2D>().gravityScale = 0f;
        BoxCollider2D box = p.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 0.5f);
        box.isTrigger = true;
        return p;
    }

    /// <summary>A wall (fight limits, doors) with its collider on or off.</summary>
    static GameObject Wall(string name, float x, bool enabled)
    {
        // Zone builds a trigger box 1 wide and 20 tall, centred at height 10. Turning off
        // isTrigger makes it solid, and the enabled flag decides whether it blocks at the start.
        BoxCollider2D box = Zone(name, "Untagged", x, 10f, 1f, 20f).GetComponent<BoxCollider2D>();
        box.isTrigger = false;
        box.enabled = enabled;
        return box.gameObject;
    }

    /// <summary>What every boss scene holds beside a level: NPC ground, pause menu, zoom, dialogue canvas, fade.</summary>
    static void Arena(string afterFightTrigger)
    {
        // The bot heroes' ground mask comes from the "Ground" layer. Without it, Ern's walk to x 7
        // in the first test has no ground to test against.
        GameObject.Find("GameManager").GetComponent<GameManager>().NPCWhatIsGround = LayerMask.GetMask("Ground");
        // Both snapshots share one mixer, so audioMixer.currentSnapshot shows which of them is
        // active (paused during the intro, default once the fight starts).
        var mixer = new AudioMixer();
        PauseMenu pause = new GameObject("PauseMenu").AddComponent<PauseMenu>();
        pause.pausedSnapshot = new AudioMixerSnapshot(mixer, "Paused");
        pause.defaultSnapshot = new AudioMixerSnapshot(mixer, "Default");
        // This zoom is what brings the camera's orthographicSize below 5 during Groda's intro.
        GameObject.Find("Main Camera").AddComponent<CameraZoomEffect>();
        GameObject canvas = GameObject.Find("Canvas");
        GameObject fade = Child(canvas, "FadeToBlack", 0f, 0f);
        fade.AddComponent<Image>();
        fade.AddComponent<FadeToBlack>();
        GameObject talk = Child(canvas, "DialogueCanvas", 0f, 0f);
        DialogueCanvasRefferences refs = talk.AddComponent<DialogueCanvasRefferences>();
        refs.animator = talk.AddComponent<Animator>();
        refs.nameText = Child(talk, "Name", 0f, 0f).AddComponent<TextMeshProUGUI>();
        refs.dialogueText = Child(talk, "Text", 0f, 0f).AddComponent<TextMeshProUGUI>();
        talk.AddComponent<DialogueManager>();
        new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
        // The trigger's object name and its dialogue key are the same string. The fight tests
        // check that the object is gone once the boss is dead. The empty event strings put no
        // condition on it.
        DialogueTrigger after = new GameObject(afterFightTrigger).AddComponent<DialogueTrigger>();
        after.dialogue = afterFightTrigger;
        after.eventRequired = after.notEventRequired = "";
    }

    /// <summary>
    /// Groda's meadow (or the cultist's): the boss (4 x 4 body, feet, tongue, wind) standing at x, its spikes,
    /// the fight limits, the camera's middle point, the prompt and the heroes at x 40, 37, 34 out of its reach.
    /// </summary>
    static T FrogArena<T>(float x) where T : MonoBehaviour
    {
        // This is assigned inside the setup callback, so it is null until Level has run that
        // callback.
        T boss = null;
        Level("Groda's Meadow", () =>
        {
            Arena("GrodaAfterFightTrigger");
            // The heroes stand at x 40, 37 and 34, more than 60 units from Groda's start at
            // 103.69. Touch always returns Bob to x 40.
            foreach (var (name, hx) in new[] { ("Bob", 40f), ("Ern", 37f), ("Rick", 34f) })
                GameObject.Find(name).transform.position = new Vector3(hx, 1f, 0f);
            // Both limits start disabled. Fight(true) requires BossLimits to be enabled and
            // Fight(false) requires both to be off.
            Wall("BossLimits", -150f, false);
            Wall("BossLimits2", 190f, false);
            // MiddleSide sits 0.0083 right of Groda's start. The arm-stretch test expects Groda
            // back within 1 unit of 103.6917 for the meditation and rock rain.
            new GameObject("MiddleSide").transform.position = new Vector3(103.7f, 10f, 0f);
            GameObject prompt = Engine.CreatePrefab("KeyboardPrompt");
            prompt.AddComponent<Animator>();
            new GameObject("ButtonPromptTrigger").AddComponent<ButtonPromptTrigger>().keyboardAndMouse = prompt;

            // The name depends on the type, so GameObject.Find("Groda") in the Groda test finds
            // this body.
            var go = new GameObject(typeof(T) == typeof(GrodaBoss) ? "Groda" : "Drugged Cultist");
            go.transform.position = new Vector3(x, 2f, 0f);
            Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
            // The strong gravity drops the boss onto the ground quickly. Phase 2's rise is then
            // measured as a height of 3.2 to 3.4.
            rb.gravityScale = 20f;
            go.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
            // The tongue sits 3 right of and 1 below the body's centre. Lick places Bob on this
            // transform's position.
            GameObject tongue = Child(go, "Tongue", 3f, -1f);
            BoxCollider2D tc = tongue.AddComponent<BoxCollider2D>();
            tc.size = new Vector2(2f, 1f);
            tc.isTrigger = true;
            GameObject wind = Child(go, "Wind", 0f, -3f);
            BoxCollider2D wc = wind.AddComponent<BoxCollider2D>();
            wc.size = new Vector2(6f, 2f);
            wc.isTrigger = true;
            // The wind stays off until phase 2, when the tests expect it on during the spin and
            // off again when the boss is downed.
            wc.enabled = false;
            boss = go.AddComponent<T>();
            // Each pair names a public field on T. If a name is missing, GetField returns null and
            // the SetValue call below throws, so both boss types must declare every one of these
            // fields.
            var values = new (string, object)[]
            {
                ("sp", go.AddComponent<SpriteRenderer>()), ("animator", go.AddComponent<Animator>()), ("rb", rb),
                ("feetPos", Child(go, "feet", 0f, -2f).transform), ("windCol", wc), ("windParticles", wind.AddComponent<ParticleSystem>()),
                ("grodaSpikes", new GameObject("GrodaSpikes").AddComponent<Animator>()), ("rockPre", Shot("Rock")),
                ("shurikenPre", Shot("Shuriken")), ("normalMat", new Material { name = "normal" }), ("whiteMat", new Material { name = "white" }),
            };
            foreach (var (field, value) in values) typeof(T).GetField(field).SetValue(boss, value);
            // Only GrodaBoss gets the tongue script. The cultist's tongue has the trigger collider
            // but nothing that reacts to it.
            if (boss is GrodaBoss g) tongue.AddComponent<GrodaBossTongue>().gb = g;
            go.AddComponent<SceneEvents>();
        });
        Frames(2);
        return boss;
    }

    static GameObject Bob { get { return GameObject.Find("Bob"); } }

    /// <summary>
    /// Checks the current state of animator layer 0 only.
    /// </summary>
    static bool Playing(Animator animator, string state)
    {
        return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>Bob is put on the spot for one frame (a hit on what is there) and back on the ground at x 40.</summary>
    static void Touch(Vector3 at)
    {
        // Bob stays here for exactly one step, long enough for the physics step to register
        // contact with whatever is at the spot.
        Bob.transform.position = at;
        Engine.Step();
        // Putting Bob back and clearing his velocity stops a bounce off the boss from carrying him
        // into a second, uncounted contact.
        Bob.transform.position = new Vector3(40f, GameManager.bobHeight, 0f);
        Bob.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Engine.Step();
    }

    /// <summary>Bob lands on the boss's body: a character collision from above.</summary>
    static void Stomp(Component boss)
    {
        // Groda's centre is at y 2 and its body is 4 tall, so its top is at y 4. Bob is placed at
        // 3.5 + bobHeight, which makes the contact come from above.
        Touch(boss.transform.position + new Vector3(0f, 1.5f + GameManager.bobHeight, 0f));
    }

    /// <summary>Bob touches the tongue trigger.</summary>
    static void Lick(GrodaBoss boss)
    {
        Touch(boss.GetComponentInChildren<GrodaBossTongue>().transform.position);
    }

    /// <summary>
    /// The two asserts work as a pair. With fighting true, the AND line needs all three flags on.
    /// With fighting false, the OR line needs all three off. A mix of on and off fails in either
    /// case.
    /// </summary>
    static void Fight(bool fighting)
    {
        GameManager gm = GameManager.GetInstance();
        Assert.Equal(fighting, gm.grodaFighting && gm.noswitch && GameObject.Find("BossLimits").GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(fighting, gm.grodaFighting || gm.noswitch || GameObject.Find("BossLimits2").GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void GrodaIsChosenAgainstKnockedDownSixTimesAndDies()
    {
        UnityEngine.Random.InitState(12);
        GrodaBoss groda = FrogArena<GrodaBoss>(103.6917f);
        PauseMenu pause = UnityEngine.Object.FindObjectOfType<PauseMenu>();
        PlayerMovement ern = GameObject.Find("Ern").GetComponent<PlayerMovement>();
        // Starts Groda's intro as a scene event would. The asserts that follow check the cutscene
        // state: Ern off screen, the in-game menus up, the camera zoomed, the paused snapshot
        // active and the prompt animating in.
        groda.GetComponent<SceneEvents>().BeginGrodaBoss();
        Frames(10);
        Assert.True(ern.offScreenCharacter && pause.inGameMenus && Camera.main.orthographicSize < 5f);
        Assert.Same(pause.pausedSnapshot, pause.pausedSnapshot.audioMixer.currentSnapshot);
        Assert.True(Playing(GameObject.Find("KeyboardPrompt(Clone)").GetComponent<Animator>(), "in"));
        Assert.Equal(0, groda.phase);

        // Player one's Join press answers the prompt. Two frames later the fight is in phase 1.
        InputManager.Press("Join", PlayerID.One);
        Frames(2);
        Assert.Equal(1, groda.phase);
        Fight(true);
        Assert.Same(pause.defaultSnapshot, pause.defaultSnapshot.audioMixer.currentSnapshot);
        Assert.False(ern.offScreenCharacter || pause.inGameMenus);
        // During the fight only Ern moves to layer 20. The end of the test expects every character
        // back on layer 9.
        Assert.True(ern.dontPlayDeathSound && ern.gameObject.layer == 20 && Bob.layer != 20);
        Assert.Equal(7f, ern.GetComponent<NPC>().moveToX, 3);

        // Each round is ten stomps to knock Groda down, then three licks to take a point. Three
        // rounds bring overallHealth from 6 to 3.
        for (int knockdown = 0; knockdown < 3; knockdown++)
        {
            for (int i = 0; i < 10; i++) Stomp(groda);
            Until(() => groda.downed);
            for (int i = 0; i < 3; i++) Lick(groda);
        }
        Assert.Equal(3, groda.overallHealth);
        Assert.Equal(2, groda.phase);
        // Phase 2 turns off the body collider, so stomps no longer reach it.
        Assert.False(groda.GetComponent<BoxCollider2D>().enabled);
        // 2.1 seconds lets Groda rise into the spin, with the wind and particles on and the spikes
        // up.
        Engine.Run(2.1f);
        Assert.True(groda.windCol.enabled && groda.windParticles.isPlaying && Playing(groda.animator, "spintongue") && Playing(groda.grodaSpikes, "up"));
        Assert.InRange(groda.transform.position.y, 3.2f, 3.4f);
        for (int spin = 0; spin < 3; spin++)
        {
            Until(() => groda.downed);
            Assert.True(Playing(groda.grodaSpikes, "down") && !groda.windCol.enabled && !groda.windParticles.isPlaying);
            // The licking stops as soon as the phase leaves 2, because the last point ends the
            // fight before three licks have been made.
            for (int i = 0; i < 3 && groda.phase == 2; i++) Lick(groda);
        }
        Assert.Equal(0, groda.overallHealth);
        // Time runs at half speed once the last point is lost.
        Assert.Equal(0.5f, Time.timeScale);

        Engine.Run(1.1f);
        GameObject body = GameObject.Find("Groda");
        // After 1.1 seconds the GrodaBoss component is destroyed. A destroyed Unity object
        // converts to false, although the body object remains.
        Assert.False(groda);
        Assert.Null(body.GetComponentInChildren<GrodaBossTongue>());
        Assert.False(body.GetComponent<BoxCollider2D>().enabled || groda.windCol.gameObject.activeSelf);
        Fight(false);
        Assert.All(GameManager.GetAllCharacters(), c => Assert.Equal(9, c.layer));
        Assert.Null(GameObject.Find("GrodaAfterFightTrigger"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCultistLosesAPointEachKnockdownSpinsThreeTimesAndDies()
    {
        UnityEngine.Random.InitState(12);
        // The cultist starts in phase 1 with the fight on, with no intro call and no prompt.
        DruggedCultist cultist = FrogArena<DruggedCultist>(79f);
        Assert.Equal(1, cultist.phase);
        Fight(true);
        for (int knockdown = 1; knockdown <= 3; knockdown++)
        {
            for (int i = 0; i < 10; i++) Stomp(cultist);
            // Each knockdown costs a point at once, without licks, and refills stageHealth to 10.
            // Three knockdowns give overallHealth 5, 4, then 3.
            Until(() => cultist.overallHealth == 6 - knockdown);
            Assert.Equal(10, cultist.stageHealth);
        }
        Assert.Equal(2, cultist.phase);
        Assert.False(cultist.GetComponent<BoxCollider2D>().enabled);
        Engine.Run(2.1f);
        Assert.True(cultist.windCol.enabled && Playing(cultist.grodaSpikes, "up"));
        Assert.InRange(cultist.transform.position.y, 3.2f, 3.4f);
        // No hero hits are made in phase 2, so the spins alone take overallHealth from 3 to 0
        // within the 1600-step limit.
        Until(() => cultist.overallHealth == 0, 1600);
        Assert.Equal(0, cultist.phase);
        // Kept so the test can check that the cultist does not move during the twelve seconds
        // after the fight.
        Vector3 end = cultist.transform.position;

        Engine.Run(1.1f);
        Fight(false);
        Assert.Null(GameObject.Find("GrodaAfterFightTrigger"));
        // The copied removal at the end of FinalDeath (it destroys GrodaBoss components) leaves this component on, but nothing runs on.
        Engine.Run(12f);
        Assert.True(cultist.enabled && cultist.phase == 0 && cultist.overallHealth == 0);
        Assert.Equal(end, cultist.transform.position);
        // No rocks are left falling after the fight.
        Assert.Null(GameObject.Find("Rock(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Cid's room: Cid (2 x 4 body, disabled until the cutscene enables him) patrolling x 20.9 to 50.9, his spikes,
    /// the doors, Mike with his gun, a metal claw over each hero, brought out by a trigger at x 8.
    /// </summary>
    static CidBoss CidArena()
    {
        // Assigned only when Level runs the setup callback.
        CidBoss cid = null;
        Level("Life Inc", () =>
        {
            Arena("AfterCidFightTrigger");
            var go = new GameObject("Cid");
            go.transform.position = new Vector3(40f, 2f, 0f);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<SceneEvents>();
            cid = go.AddComponent<CidBoss>();
            // Cid starts disabled and kinematic. The CidFightBegin message is what enables him.
            cid.enabled = false;
            cid.animator = go.AddComponent<Animator>();
            cid.rb = go.AddComponent<Rigidbody2D>();
            cid.rb.bodyType = RigidbodyType2D.Kinematic;
            cid.boxCollider = go.AddComponent<BoxCollider2D>();
            cid.boxCollider.size = new Vector2(2f, 4f);
            cid.quickShotPrefab = Shot("QuickShot");
            // The spikes animator is found by this name later, both by the fight and by the test's
            // spike checks.
            new GameObject("CidSpikesAttack").AddComponent<Animator>();
            // BehindDoor starts open and RightDoor starts shut. The Cid test expects BehindDoor
            // closed once the fight begins and RightDoor open after the release.
            foreach (var (door, x, shut) in new[] { ("BehindDoor", -10f, false), ("RightDoor", 60f, true) })
            {
                GameObject d = Wall(door, x, shut);
                d.AddComponent<Animator>();
                d.AddComponent<Door>();
            }
            Zone("ShootPromptTrigger", "Untagged", 12f, 1f).GetComponent<BoxCollider2D>().enabled = false;

            var mike = new GameObject("Mike");
            mike.transform.position = new Vector3(12f, 1f, 0f);
            mike.AddComponent<SpriteRenderer>();
            mike.AddComponent<Animator>();
            mike.AddComponent<Rigidbody2D>().gravityScale = 3f;
            mike.AddComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
            // The Hearts child is checked after the fight and must then be inactive.
            Child(mike, "Hearts", 0f, 1.5f);
            Child(mike, "topLeft", -0.45f, -0.95f);
            Child(mike, "bottomRight", 0.45f, -1.1f);
            mike.AddComponent<MikeShooting>().bullet = Shot("MikeBullet", "MikeBullet");
            var claws = new GameObject("Claws");
            // The claws start inactive, so GameObject.Find does not see them until the trigger at
            // x 8 turns them on.
            claws.SetActive(false);
            foreach (string hero in new[] { "Bob", "Ern", "Rick" })
                Child(claws, "Metal Claw " + hero, GameObject.Find(hero).transform.position.x, 2.5f).AddComponent<MetalClaw>();
            // The EnableClaw tag marks this zone. The Cid test expects the zone gone after Bob
            // walks into it.
            Zone("ClawTrigger", "EnableClaw", 8f, 1f).AddComponent<EnableClaw>().claw = claws;
        });
        Frames(2);
        return cid;
    }

    /// <summary>Bob, steering Mike, puts him 2 units left of Cid and fires.</summary>
    static void Shoot(CidBoss cid)
    {
        // Mike is placed at y 1, two units left of Cid's current x. The four frames after the
        // press give the bullet time to reach Cid.
        GameObject.Find("Mike").transform.position = new Vector3(cid.transform.position.x - 2f, 1f, 0f);
        InputManager.Press("Ability", PlayerID.One);
        Frames(4);
    }

    [Fact]
    public void CidHeldHeroesWatchBobShootHimDownAsMikeAndTheClawsLetGo()
    {
        UnityEngine.Random.InitState(12);
        CidBoss cid = CidArena();
        PlayerMovement bob = Bob.GetComponent<PlayerMovement>();
        Assert.Null(GameObject.Find("Metal Claw Bob"));
        // Bob walks into the claw trigger, which removes the trigger and brings out the claws.
        Bob.transform.position = new Vector3(8f, GameManager.bobHeight, 0f);
        Frames(2);
        Assert.Null(GameObject.Find("ClawTrigger"));
        // The cutscene's messages are sent by hand in their order: claws first, then the fight,
        // and the release after Cid's death.
        cid.SendMessage("CidFightClaws");
        Frames(2);
        Assert.All(GameManager.GetAllCharacters(), c => Assert.True(c.GetComponent<PlayerMovement>().clawCaptured));
        cid.SendMessage("CidFightBegin");
        Engine.Step();
        Assert.True(cid.enabled && bob.controllingMike && bob.mikeShooting && !bob.clawCaptured);
        // CidFightAgain is recorded while the fight runs and is expected to be removed once Cid is
        // dead.
        Assert.Contains("CidFightAgain", GameManager.events);
        Assert.True(GameObject.Find("BehindDoor").GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(RigidbodyType2D.Kinematic, Bob.GetComponent<Rigidbody2D>().bodyType);

        // Bob fires whenever Cid stands still in an attack or a quick shot (not while ducking or just after).
        for (int i = 0; i < 3000 && cid.health > 0; i++)
        {
            Engine.Step();
            // Shots only go in when Cid is stopped with his collider on and is neither ducking nor
            // in "side". At 3000 steps the loop gives up, and the health assert below then fails.
            if (cid.rb.velocity == Vector2.zero && cid.boxCollider.enabled && !Playing(cid.animator, "duck") && !Playing(cid.animator, "side"))
                Shoot(cid);
        }
        Assert.Equal(0, cid.health);
        // Cid's death slows time to half speed, and normal speed returns by the time the CidBoss
        // component is destroyed.
        Assert.Equal(0.5f, Time.timeScale);
        Until(() => !cid, 100);
        Assert.DoesNotContain("CidFightAgain", GameManager.events);
        Assert.Equal(1f, Time.timeScale);
        GameObject body = GameObject.Find("Cid"), mike = GameObject.Find("Mike");
        // Exact resting places after the death, for Cid's body and for Mike, whose rigidbody
        // becomes static.
        Assert.Equal(new Vector3(54.625f, -0.875f, 0f), body.transform.position);
        Assert.Equal(new Vector3(40.04f, -0.5f, 0f), mike.transform.position);
        Assert.Equal(RigidbodyType2D.Static, mike.GetComponent<Rigidbody2D>().bodyType);
        Assert.False(mike.GetComponent<BoxCollider2D>().enabled || mike.transform.Find("Hearts").gameObject.activeSelf || bob.mikeShooting);
        Assert.Null(GameObject.Find("AfterCidFightTrigger"));

        body.SendMessage("CidFightRelease");
        Frames(2);
        Assert.All(GameManager.GetAllCharacters(), c => Assert.False(c.GetComponent<PlayerMovement>().clawCaptured));
        Assert.Equal(RigidbodyType2D.Dynamic, Bob.GetComponent<Rigidbody2D>().bodyType);
        Assert.False(bob.controllingMike || GameManager.GetInstance().noswitch || GameObject.Find("RightDoor").GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GrodaAlternatesTheArmStretchAtTheHeroWithTheRockRain()
    {
        UnityEngine.Random.InitState(12);
        GrodaBoss groda = FrogArena<GrodaBoss>(103.6917f);
        // Begin skips the intro, prompt and Join press and starts the attack cycle directly.
        groda.Begin();
        Until(() => Playing(groda.animator, "armstretch"), 1000);
        // The arm stretch takes Groda to about Bob's x of 40, with its body static while the arms
        // are out.
        Assert.InRange(groda.transform.position.x, 39f, 41f);
        Assert.Equal(RigidbodyType2D.Static, groda.rb.bodyType);
        Until(() => Playing(groda.animator, "meditate"), 1500);
        Assert.InRange(groda.transform.position.x, 102.6917f, 104.6917f);
        Engine.Run(1f);
        GameObject rock = GameObject.Find("Rock(Clone)");
        // Rocks fall anywhere from x 72 to 131 around the middle, at a speed of 30.
        Assert.InRange(rock.transform.position.x, 72f, 131f);
        Assert.Equal(-30f, rock.GetComponent<Rigidbody2D>().velocity.y);
        Until(() => Playing(groda.animator, "armstretch"), 2000);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TenBodyHitsDownGrodaAndThreeTongueHitsCostAPoint()
    {
        GrodaBoss groda = FrogArena<GrodaBoss>(103.6917f);
        groda.Begin();
        // Nine of the ten body hits leave stageHealth at 1, and one more second does not knock
        // Groda down.
        for (int i = 0; i < 9; i++) Stomp(groda);
        Engine.Run(1f);
        Assert.Equal(1, groda.stageHealth);
        Assert.False(groda.downed);
        Stomp(groda);
        Until(() => groda.downed, 100);
        // Being downed opens a window of three tongue hits and makes the body static.
        Assert.Equal(3, groda.downedHits);
        Assert.Equal(RigidbodyType2D.Static, groda.rb.bodyType);

        // A hero landing on the downed body still bounces, but the hit doesn't count.
        Bob.transform.position = groda.transform.position + new Vector3(0f, 1.5f + GameManager.bobHeight, 0f);
        Engine.Step();
        Assert.True(Bob.GetComponent<Rigidbody2D>().velocity.y > 15f);
        // stageHealth stays at 0, so the bounce was not counted as a hit.
        Assert.Equal(0, groda.stageHealth);
        Lick(groda);
        Lick(groda);
        Assert.True(groda.downed && groda.overallHealth == 6);
        Lick(groda);
        Assert.False(groda.downed);
        // After the third lick Groda gets up, having lost one point: overallHealth is 5,
        // stageHealth is refilled to 10 and the phase is 1.
        Assert.Equal((5, 10, 1), (groda.overallHealth, groda.stageHealth, groda.phase));

        // Hits that empty stageHealth during an attack only queue the knockdown: the arms stay out until the attack ends.
        groda.noAttackTimer = 0f;
        Until(() => Playing(groda.animator, "armstretch"), 300);
        for (int i = 0; i < 10; i++) Stomp(groda);
        // Bob is moved out of the way so no more contacts happen while the attack plays out.
        Bob.transform.position = new Vector3(30f, GameManager.bobHeight, 0f);
        Engine.Run(4f);
        Assert.True(Playing(groda.animator, "armstretch") && !groda.downed);
        Until(() => groda.downed, 200);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CidDucksBulletsWhilePatrollingIsHurtInAQuickShotAndAlternatesArmsWithSpikes()
    {
        CidBoss cid = CidArena();
        cid.SendMessage("CidFightBegin");
        Animator spikes = GameObject.Find("CidSpikesAttack").GetComponent<Animator>();
        // Half a second after the fight begins, Cid is patrolling left at speed 5.
        Engine.Run(0.5f);
        Assert.Equal(-5f, cid.rb.velocity.x);
        Shoot(cid);
        // A shot during the patrol makes Cid duck and stop, and his health stays at 20.
        Assert.True(Playing(cid.animator, "duck") && cid.rb.velocity == Vector2.zero && cid.health == 20);
        Engine.Run(0.5f);
        Assert.Equal(-5f, cid.rb.velocity.x);
        // Once the duck is over Cid walks on. A shot during a quick shot does count, taking him
        // from 20 to 19 and flashing GameManager's white material.
        Until(() => Playing(cid.animator, "quick shot"), 200);
        Shoot(cid);
        Assert.Equal(19, cid.health);
        Assert.Same(GameManager.GetInstance().whiteMaterial, cid.GetComponent<SpriteRenderer>().material);

        // The collider switching off marks Cid's exit. 2.05 seconds later he is back at x 35.875,
        // fully opaque and extending his arms, while the spikes are not yet attacking.
        Until(() => !cid.boxCollider.enabled, 600);
        Engine.Run(2.05f);
        Assert.Equal(35.875f, cid.transform.position.x);
        Assert.Equal(1f, cid.GetComponent<SpriteRenderer>().color.a, 2);
        Assert.True(cid.boxCollider.enabled && Playing(cid.animator, "extend arms") && !Playing(spikes, "attack"));
        // The spikes attack while Cid stands idle with his collider on. After that the collider
        // turns off again for the next exit.
        Until(() => Playing(spikes, "attack"), 600);
        Assert.True(cid.boxCollider.enabled && Playing(cid.animator, "idle"));
        Until(() => !cid.boxCollider.enabled, 600);
        Assert.Empty(Engine.Errors);
    }
}
