/*
 * Exercises level hazards and helpers one test at a time. Each test builds its objects in a Level
 * builder callback, lets two frames pass for start-up, then moves a hero with simulated input or
 * WalkTo and advances time with Run, Step or Frames. Assertions sample positions, colliders,
 * animator states, static GameManager lists and Steam achievement flags at chosen instants, so the
 * waits encode the timings each component is expected to keep. Loops that wait on a condition are
 * capped at a step count, so a missed condition fails an assertion instead of never ending. Every
 * test ends by requiring no engine errors.
 */
using Luminosity.IO;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

/// <summary>Searchlights, guards, glass pipes, lifts, platforms, buttons and secrets.</summary>
public class HazardTests : TestWorld
{
    /// <summary>
    /// The searchlight's resting color; the sentry test compares against it and against red to tell
    /// whether Bob is spotted.
    /// </summary>
    static readonly Color Lamp = new Color(1f, 0.9f, 0.5f, 1f);

    [Fact]
    public void SentrySpotsAHeroOnlyWithAClearLine()
    {
        // Three hearts let the onlyHurt phase take Bob down to 1 without killing him.
        GameManager.heartsUnlocked = 3;
        Sentry sentry = null;
        BoxCollider2D ledge = null;
        Level("Life Inc", () =>
        {
            new GameObject("SteamManager").AddComponent<SteamManager>();
            // A searchlight high up; its light covers the floor left of it and is on a layer its ray ignores.
            var go = new GameObject("Sentry") { layer = 2 };
            go.transform.position = new Vector3(-6f, 8f, 0f);
            sentry = go.AddComponent<Sentry>();
            sentry.layerMask = LayerMask.GetMask("Default", "Ground");
            sentry.rb = go.AddComponent<Rigidbody2D>();
            sentry.rb.bodyType = RigidbodyType2D.Kinematic;
            sentry.lightSource = go.AddComponent<Light2D>();
            sentry.lightSource.color = Lamp;
            sentry.polyCol = go.AddComponent<PolygonCollider2D>();
            sentry.polyCol.isTrigger = true;
            // Size 4 by 6 at offset (-2, -5) puts the light's trigger around (-8, 3) from the
            // sentry at (-6, 8), covering the floor at x -9 where Bob is walked.
            sentry.polyCol.size = new Vector2(4f, 6f);
            sentry.polyCol.offset = new Vector2(-2f, -5f);
            // A ledge between the light and the floor under it.
            ledge = Ground(-7f, 4f, 3f, 0.5f).GetComponent<BoxCollider2D>();
        });
        Frames(2);
        PlayerMovement bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();

        // Under the ledge Bob stands in the light but the ray hits the ledge first.
        WalkTo(-9f);
        // A full second in the light with the ledge blocking the ray leaves the lamp its resting
        // color.
        Engine.Run(1f);
        Assert.Equal(Lamp, sentry.lightSource.color);

        // With the ledge gone he is spotted; back behind it before the countdown ends, he is spared.
        ledge.enabled = false;
        Frames(2);
        // Two frames after the ledge is disabled, the ray reaches Bob and the lamp turns red.
        Assert.Equal(Color.red, sentry.lightSource.color);
        ledge.enabled = true;
        // Restoring the ledge within 0.5 s ends the countdown without harm: Bob lives, the lamp
        // returns to Lamp and the Phew achievement is set.
        Engine.Run(0.5f);
        Assert.False(bob.dead);
        Assert.Equal(Lamp, sentry.lightSource.color);
        SteamUserStats.GetAchievement("Phew", out bool phew);
        Assert.True(phew);

        // A sentry that only hurts keeps hurting a hero who stays in its light, and gives no Phew.
        sentry.onlyHurt = true;
        SteamUserStats.ClearAchievement("Phew");
        ledge.enabled = false;
        // 2.5 s in the light with onlyHurt takes Bob from 3 hearts to 1 and grants no Phew.
        Engine.Run(2.5f);
        SteamUserStats.GetAchievement("Phew", out phew);
        Assert.False(phew);
        Assert.Equal(1, bob.hearts);
        sentry.onlyHurt = false;

        // Spotted and still in sight when the countdown ends: killed.
        ledge.enabled = false;
        // The ledge stays off for the same 0.5 s that spared him before the ledge came back; this
        // time he dies.
        Engine.Run(0.5f);
        Assert.True(bob.dead);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GuardPatrolsAttacksAHeroInItsCheckerAndMarchesOnceActivated()
    {
        Guard guard = null;
        GameObject killZone = null;
        MovingPlatform platform = null;
        GameObject cutscene = null;
        Level("Elevator Guards", () =>
        {
            var go = new GameObject("Employee");
            go.transform.position = new Vector3(-12f, 1.5f, 0f);
            go.AddComponent<Animator>();
            guard = go.AddComponent<Guard>();
            // Starting at x -12 with walkDistance 2, the patrol's turning points are -14 and -10,
            // which the ±0.1 ranges after 240 steps check.
            guard.walkDistance = 2f;
            GameObject checker = Zone("AttackChecker", "Untagged", 0f, 0f, 8f, 3f);
            checker.transform.SetParent(go.transform, false);
            // Parented without keeping world position, the checker sits on the guard and moves
            // with it.
            checker.AddComponent<EnemyAttackChecker>().guardScript = guard;
            killZone = Child(go, "KillZone", 0f, 0f);
            CapsuleCollider2D reach = killZone.AddComponent<CapsuleCollider2D>();
            reach.size = new Vector2(8f, 3f);
            reach.isTrigger = true;
            BoxCollider2D hurt = killZone.AddComponent<BoxCollider2D>();
            hurt.isTrigger = true;
            // The kill zone's box starts disabled; the attack phase expects it on only between 1
            // and 1.5 s.
            hurt.enabled = false;
            killZone.AddComponent<GuardKillZone>().guard = guard;
            GameObject activator = Zone("GuardActivatorTrigger", "FunctionTrigger", 1.5f, 1f);
            activator.AddComponent<FunctionTrigger>().function = "GuardActivator";
            // The activator's array holds a null beside the real guard, and the run must still log
            // no errors.
            activator.AddComponent<GuardActivator>().guards = new[] { guard, null };
            var lift = new GameObject("Elevator");
            platform = lift.AddComponent<MovingPlatform>();
            platform.destination = new Vector2(40f, 10f);
            platform.speed = 5f;
            cutscene = new GameObject("ElevatorCutscene");
            cutscene.AddComponent<SceneEvents>();
        });
        Frames(2);

        // Patrol: back and forth over 2 units each side of the start.
        float min = 0f, max = -100f;
        for (int i = 0; i < 240; i++)
        {
            Engine.Step();
            min = Mathf.Min(min, guard.transform.position.x);
            max = Mathf.Max(max, guard.transform.position.x);
        }
        Assert.InRange(min, -14.1f, -13.9f);
        Assert.InRange(max, -10.1f, -9.9f);

        // Bob walks into its checker: it stops to attack, and the kill zone's hurt collider is on from 1 s to 1.5 s.
        InputManager.SetAxis("Horizontal", PlayerID.One, -1f);
        // Bob walks left until the guard starts attacking, capped at 300 steps; x records where
        // the guard stopped.
        for (int i = 0; i < 300 && !guard.attacking; i++) Engine.Step();
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        BoxCollider2D hurtBox = killZone.GetComponent<BoxCollider2D>();
        float x = guard.transform.position.x;
        Assert.True(guard.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attack"));
        // Samples at 0.9, 1.1, 1.6 and 1.8 s bracket the hurt window of 1 to 1.5 s; the guard
        // holds still during it and walks again afterwards.
        Engine.Run(0.9f);
        Assert.False(hurtBox.enabled);
        Engine.Run(0.2f);
        Assert.True(hurtBox.enabled);
        Assert.Equal(x, guard.transform.position.x);
        Engine.Run(0.5f);
        Assert.False(hurtBox.enabled);
        Engine.Run(0.2f);
        Assert.True(guard.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("walk"));
        Assert.NotEqual(x, guard.transform.position.x);

        // Activated, it no longer turns at the end of its patrol.
        WalkTo(1.5f);
        // Reaching the activator at x 1.5 sets oneDirection; 5 s later the guard is over 6 units
        // from -12, beyond its ±2 patrol.
        Assert.True(guard.oneDirection);
        Engine.Run(5f);
        Assert.True(Mathf.Abs(guard.transform.position.x + 12f) > 6f);

        // The guards' lift only moves once its cutscene starts it.
        Assert.Equal(Vector3.zero, platform.transform.position);
        cutscene.SendMessage("ElevatorGuardsStartMoving");
        // The distance to (40, 10) is about 41.23; at speed 5, 2 s cover 10 units, whose y share
        // is 10 × 10 / 41.23 ≈ 2.43, inside 2.2 to 2.5.
        Engine.Run(2f);
        Assert.InRange(platform.transform.position.y, 2.2f, 2.5f);
        // Eight more seconds would cover 40 units, past the remaining 31.2, so the platform ends
        // exactly on its destination.
        Engine.Run(8f);
        Assert.Equal(new Vector3(40f, 10f, 0f), platform.transform.position);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A glass pipe piece: a trigger with its particles, turned by z degrees.</summary>
    static GlassPipe Pipe(string name, float x, float y, float z, bool end)
    {
        GameObject go = Zone(name, "Untagged", x, y);
        go.transform.eulerAngles = new Vector3(0f, 0f, z);
        Child(go, "Particles", 0f, 0f).AddComponent<ParticleSystem>();
        GlassPipe pipe = go.AddComponent<GlassPipe>();
        pipe.end = end;
        // A piece is either an end or a corner, never both.
        pipe.corner = !end;
        return pipe;
    }

    [Fact]
    public void HeroGlidesThroughAThreePiecePipeAndOut()
    {
        // Replaces the static event list so the test starts with only "GottenLegRetract".
        GameManager.events = new System.Collections.Generic.List<string> { "GottenLegRetract" };
        GlassPipe entry = null, corner = null, exit = null;
        Level("Biosphere Top", () =>
        {
            // The entry at x -1.5 and the corner at -12 share Bob's height; the exit sits above
            // the corner at y 9, turned 90 degrees.
            entry = Pipe("PipeEnd", -1.5f, GameManager.bobHeight, 0f, true);
            corner = Pipe("PipeCorner", -12f, GameManager.bobHeight, 0f, false);
            exit = Pipe("PipeEnd (1)", -12f, 9f, 90f, true);
            // Registers the looping "PipeGlide" sound so glide can be checked while Bob is inside.
            GameObject.Find("AudioManager").GetComponent<AudioManager>().sounds = new[] { new Sound { name = "PipeGlide", clip = new AudioClip("glide", 1f), volume = 1f, pitch = 1f, loop = true } };
        });
        AudioSource glide = GameObject.Find("AudioManager").GetComponent<AudioSource>();
        Frames(2);
        PlayerMovement bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();

        // Bob retracts his legs (holding Ability) and rolls into the open end: it sends him left.
        InputManager.Hold("Ability", PlayerID.One, true);
        InputManager.SetAxis("Horizontal", PlayerID.One, -1f);
        // Ability and left input are held until gliding starts, capped at 300 steps.
        for (int i = 0; i < 300 && !bob.pipeGliding; i++) Engine.Step();
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        InputManager.Hold("Ability", PlayerID.One, false);
        Assert.True(bob.legRetract);
        // Inside the pipe Bob moves left at 90 units per second, his collider is a trigger, and he
        // draws on PlayerBehind with no gravity.
        Assert.Equal(new Vector2(-90f, 0f), bob.pipeGlidingVelocity);
        Assert.True(bob.boxCollider.isTrigger);
        Assert.Equal(("PlayerBehind", 0f), (bob.GetComponent<SpriteRenderer>().sortingLayerName, bob.GetComponent<Rigidbody2D>().gravityScale));
        Assert.True(entry.transform.Find("Particles").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(glide.isPlaying);

        // The corner turns him upwards on its axis.
        for (int i = 0; i < 120 && bob.pipeGlidingVelocity.x != 0f; i++) Engine.Step();
        Assert.Equal(new Vector2(0f, 90f), bob.pipeGlidingVelocity);
        Assert.Equal(-12f, bob.transform.position.x, 3);

        // The far end lets him out: solid again, with gravity, and he lands below it.
        for (int i = 0; i < 120 && bob.pipeGliding; i++) Engine.Step();
        // Leaving through the exit above y 8 restores the solid collider, the Player layer and
        // gravity 3, clears the velocity, stops the glide sound and plays the exit's particles.
        Assert.True(bob.transform.position.y > 8f);
        Assert.Equal((false, false, Vector2.zero), (bob.pipeGliding, bob.boxCollider.isTrigger, bob.pipeGlidingVelocity));
        Assert.Equal(("Player", 3f), (bob.GetComponent<SpriteRenderer>().sortingLayerName, bob.GetComponent<Rigidbody2D>().gravityScale));
        Assert.True(exit.transform.Find("Particles").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(glide.isPlaying);
        // Three seconds later he has fallen near x -12 to floor height, with his legs no longer
        // retracted.
        Engine.Run(3f);
        Assert.InRange(bob.transform.position.x, -12.5f, -11.5f);
        Assert.Equal(GameManager.bobHeight, bob.transform.position.y, 1);
        Assert.False(bob.legRetract);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LiftMovesUpWhileVerticalIsHeldAndAFloorButtonIsPressedAndReleased()
    {
        Elevator lift = null;
        ButtonScript button = null;
        Level("Hangout Spot", () =>
        {
            var go = new GameObject("Elevator") { layer = LayerMask.NameToLayer("Ground") };
            go.transform.position = new Vector3(-5f, -0.25f, 0f);
            // Bob stands on the solid 3 by 0.5 floor, whose top is 0.25 above the lift's y; the 3
            // by 3 trigger above it forms the cabin.
            go.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.5f);
            BoxCollider2D cabin = go.AddComponent<BoxCollider2D>();
            cabin.size = new Vector2(3f, 3f);
            cabin.offset = new Vector2(0f, 1.75f);
            cabin.isTrigger = true;
            lift = go.AddComponent<Elevator>();
            lift.locked = true;
            // bottomY -0.25 and topY 5.75 are the limits the lift stops at below.
            lift.bottomY = -0.25f;
            lift.topY = 5.75f;
            var b = new GameObject("FloorButton");
            button = b.AddComponent<ButtonScript>();
            button.id = "HangoutFloorButton";
            Child(b, "ButtonMain", -9f, -0.1f).AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
        });
        Frames(2);
        PlayerMovement bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();

        WalkTo(-5f);
        Assert.Same(lift, bob.elevator);

        // Locked, the lift ignores Vertical; unlocked, it carries Bob up while it is held.
        InputManager.Hold("Vertical", PlayerID.One, true);
        // While locked, the lift sets holdingUp yet does not move in 0.5 s.
        Engine.Run(0.5f);
        Assert.True(lift.holdingUp);
        Assert.Equal(-0.25f, lift.transform.position.y);
        lift.locked = false;
        // Once unlocked, 1 s of Vertical lifts it from -0.25 to about 2.7, roughly 3 units per
        // second; Bob rides at lift y + 0.25 plus his height.
        Engine.Run(1f);
        Assert.InRange(lift.transform.position.y, 2.6f, 2.8f);
        Assert.Equal(lift.transform.position.y + 0.25f + GameManager.bobHeight, bob.transform.position.y, 1);
        // Two more seconds would overshoot, so the lift stops exactly at topY and stays there
        // after the input is released.
        Engine.Run(2f);
        Assert.Equal(5.75f, lift.transform.position.y);
        InputManager.Hold("Vertical", PlayerID.One, false);
        Engine.Run(0.5f);
        Assert.False(lift.holdingUp || lift.holdingDown);
        Assert.Equal(5.75f, lift.transform.position.y);
        // A negative axis for 2.5 s brings it back to bottomY, with Bob at floor height again.
        InputManager.SetAxis("Vertical", PlayerID.One, -1f);
        Engine.Run(2.5f);
        InputManager.SetAxis("Vertical", PlayerID.One, 0f);
        Assert.Equal(-0.25f, lift.transform.position.y);
        Assert.Equal(GameManager.bobHeight, bob.transform.position.y, 1);

        // Bob walks off the lift and over the floor button.
        int pressed = 0, released = 0;
        button.onPressed.AddListener(() => pressed++);
        button.onUnpressed.AddListener(() => released++);
        WalkTo(-9f);
        Assert.Null(bob.elevator);
        Assert.True(button.pressed);
        // Standing on ButtonMain at x -9 presses the button and records its id in
        // GameManager.buttons; stepping off fires onPressed and onUnpressed once each.
        Assert.Equal(new[] { "HangoutFloorButton" }, GameManager.buttons);
        WalkTo(-12f);
        Assert.False(button.pressed);
        Assert.Equal((1, 1), (pressed, released));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChaseObstaclesWaitAfterTimeAndAreDelayedAgainWhenErnDies()
    {
        ObstacleSpawner spawner = null;
        GameObject rock = Engine.CreatePrefab("Rock");
        // The rock prefab is tagged "Death"; the test shows one hitting Ern restarts the level.
        rock.tag = "Death";
        BoxCollider2D box = rock.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        rock.AddComponent<Rigidbody2D>().gravityScale = 3f;
        Level("Ern's Home", () =>
        {
            new GameObject("LevelOptions").AddComponent<LevelOptions>().dyingRestartsScene = true;
            new GameObject("FadeToBlack").AddComponent<Image>().gameObject.AddComponent<FadeToBlack>();
            var go = new GameObject("Obstacle Spawner");
            go.transform.position = new Vector3(3f, 10f, 0f);
            spawner = go.AddComponent<ObstacleSpawner>();
            spawner.obstacles = new[] { rock };
            spawner.afterTime = 2f;
            spawner.spawnWidth = 0f;
        });
        Frames(2);
        GameObject ern = GameObject.Find("Ern");

        // At 1.9 s, before afterTime's 2 s, no rock exists yet.
        Engine.Run(1.9f);
        Assert.Null(GameObject.Find("Rock(Clone)"));
        // The first rock falls on Ern: the screen fades and he starts over with the rocks held back again.
        Engine.Run(0.8f);
        // By about 2.7 s a rock has hit Ern and talking is frozen during the fade; 1.5 s later Ern
        // is at his restart x and free again.
        Assert.True(GameManager.GetInstance().talkFrozen);
        Engine.Run(1.5f);
        Assert.Equal(514.9f, ern.transform.position.x, 2);
        Assert.False(GameManager.GetInstance().talkFrozen);
        // After the restart afterTime is 14 to 15 s, so no rock appears 10.5 s later, but one does
        // 5.5 s after that, around 16 s.
        Assert.InRange(spawner.afterTime, 14f, 15f);
        Engine.Run(10.5f);
        Assert.Null(GameObject.Find("Rock(Clone)"));
        Engine.Run(5.5f);
        Assert.NotNull(GameObject.Find("Rock(Clone)"));
        Assert.False(ern.GetComponent<PlayerMovement>().dead);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AbilityStationUnlocksWallJumpForTheHeroesAndGreeceAppears()
    {
        GameObject station = null, greece = null;
        Level("Treetops", () =>
        {
            station = Zone("WallJumpStation", "AbilityStation", -3f, 2f, 1f, 2f);
            station.AddComponent<AbilityStation>().abilityEvent = "GrabbedWallJump";
            station.AddComponent<Hover>();
            greece = new GameObject("Greece");
            greece.transform.position = new Vector3(-12f, 1.5f, 0f);
            greece.AddComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
            greece.AddComponent<GreeceBounceSound>().bloody = true;
            greece.SetActive(false);
            Zone("GreeceEnabler", "Untagged", -6f, 1f).AddComponent<GreeceEnabler>().greece = greece;
            new GameObject("GreeceBounceParticles").AddComponent<ParticleSystem>();
        });
        Frames(2);

        // The station bobs in place.
        float lowest = 10f, highest = -10f;
        // Over 100 steps the Hover keeps the station within 0.2 of its y of 2.
        for (int i = 0; i < 100; i++)
        {
            Engine.Step();
            lowest = Mathf.Min(lowest, station.transform.position.y);
            highest = Mathf.Max(highest, station.transform.position.y);
        }
        Assert.InRange(lowest, 1.79f, 1.81f);
        Assert.InRange(highest, 2.19f, 2.21f);

        // Walking to -7 passes the station at -3 and the enabler at -6: the event is added, every
        // hero gets wallJumpUnlocked, Greece is activated and the enabler is destroyed.
        WalkTo(-7f);
        Assert.Contains("GrabbedWallJump", GameManager.events);
        Assert.All(GameManager.GetAllCharacters(), c => Assert.True(c.GetComponent<PlayerMovement>().wallJumpUnlocked));
        Assert.True(greece.activeSelf);
        Assert.Null(GameObject.Find("GreeceEnabler"));

        // Walking into Greece's side makes no bounce; landing on top of it does.
        ParticleSystem blood = GameObject.Find("GreeceBounceParticles").GetComponent<ParticleSystem>();
        // Walking into Greece's side at -11 plays no blood; dropping Bob from y 6 onto its top
        // does.
        WalkTo(-11f);
        Assert.False(blood.isPlaying);
        GameObject.Find("Bob").transform.position = new Vector3(-12f, 6f, 0f);
        Engine.Run(1f);
        Assert.True(blood.isPlaying);

        // Heroes of later scenes have it too.
        Level("Hangout Spot");
        Frames(2);
        Assert.All(GameManager.GetAllCharacters(), c => Assert.True(c.GetComponent<PlayerMovement>().wallJumpUnlocked));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SecretRevealedAreaNamedCameraFrozenAndOutdoorsFaded()
    {
        SpriteRenderer cover = null, snow = null;
        TextMeshProUGUI title = null;
        Level("Snowy Peaks", () =>
        {
            // Triggers run right to left along Bob's walk: area text at -2, secret at -5, outdoors
            // at -7, camera freeze at -10.5, indoors at -14.
            Zone("AreaTextTrigger", "AreaTextTrigger", -2f, 1f).AddComponent<AreaTextTrigger>().areaName = "Snowy Peaks";
            title = new GameObject("AreaText").AddComponent<TextMeshProUGUI>();
            title.color = new Color(1f, 1f, 1f, 0f);
            GameObject.Find("AreaTextTrigger").GetComponent<AreaTextTrigger>().areaText = title;
            cover = new GameObject("SecretCover").AddComponent<SpriteRenderer>();
            Zone("SecretTrigger", "SecretTrigger", -5f, 1f).AddComponent<SecretTrigger>().cover = cover;
            Zone("OutdoorsTrigger", "Untagged", -7f, 1f);
            Zone("IndoorsTrigger", "Untagged", -14f, 1f);
            snow = new GameObject("Snowstorm").AddComponent<SpriteRenderer>();
            snow.color = new Color(1f, 1f, 1f, 0f);
            new GameObject("OutdoorsFader").AddComponent<OutdoorsFader>().sprites = new[] { snow };
            Zone("FreezeCameraTrigger", "FreezeCameraTrigger", -10.5f, 1f).AddComponent<FreezeCamera>();
        });
        Frames(2);

        WalkTo(-3f);
        Engine.Run(1f);
        // Within 1 s of reaching the area trigger, "Snowy Peaks" shows fully opaque.
        Assert.Equal(("Snowy Peaks", 1f), (title.text, title.color.a));
        WalkTo(-5.5f);
        // The secret trigger is gone on entry and its cover is transparent 0.5 s later; 3.5 s
        // after that the title has faded and its trigger is gone too.
        Assert.Null(GameObject.Find("SecretTrigger"));
        Engine.Run(0.5f);
        Assert.Equal(0f, cover.color.a);
        Engine.Run(3.5f);
        Assert.Equal(0f, title.color.a);
        Assert.Null(GameObject.Find("AreaTextTrigger"));

        // Outdoors the snowstorm fades in; past the freeze trigger the camera stays put.
        WalkTo(-8f);
        // Past the outdoors trigger the snowstorm fades in within 1 s.
        Engine.Run(1f);
        Assert.Equal(1f, snow.color.a);
        Transform cam = GameObject.Find("Main Camera").transform;
        float following = cam.position.x;
        WalkTo(-11.5f);
        Vector3 frozen = cam.position;
        // The camera was still following left, so its frozen x is smaller; walking on to -15
        // leaves it unchanged.
        Assert.True(frozen.x < following);
        WalkTo(-15f);
        Assert.Equal(frozen, cam.position);
        Engine.Run(1f);
        // The indoors trigger at -14 fades the snowstorm back out.
        Assert.Equal(0f, snow.color.a);
        Assert.Empty(Engine.Errors);
    }
}
