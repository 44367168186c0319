/*
 * Tests the heroes' movement, jumping, flight, damage, respawn and camera following by loading a
 * scene through HeroLevel, optionally adjusting objects in the setup callback, then driving player
 * input and advancing the engine. Input goes through InputManager as held actions, taps and
 * horizontal axis values. Time advances by whole frames, single steps, timed runs or Until
 * conditions. Assertions read each hero's Rigidbody2D, transform, PlayerMovement flags and heart
 * sprites, and the CameraFollow position and targets. Most tests finish by requiring Engine.Errors
 * to be empty. The two static helpers at the end are shared input sequences that expect a freshly
 * loaded level with Bob under player one.
 */
using System;
using Luminosity.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The heroes' controller (PlayerMovement) driven by input actions, physics steps and trigger
/// messages, with the camera that follows them.
/// </summary>
public class HeroTests : TestWorld
{
    /// <summary>
    /// Loads the scene with the optional setup callback, then advances two frames so the level's
    /// start-up frames have run before a test reads positions or isGrounded.
    /// </summary>
    static void HeroLevel(string scene, Action extra = null)
    {
        Level(scene, extra);
        Frames(2);
    }

    /// <summary>
    /// Sets a named action held or released for one player. The tests rely on that state lasting
    /// across frames until Hold is called again, which is how Run, Jump and Vertical stay down for
    /// a span of frames.
    /// </summary>
    static void Hold(string action, bool held, PlayerID player = PlayerID.One)
    {
        InputManager.Hold(action, player, held);
    }

    /// <summary>The player's stick or arrow keys: 1 right, -1 left, 0 let go.</summary>
    static void Walk(float axis, PlayerID player = PlayerID.One)
    {
        // The axis keeps its value until the next Walk call, so every test that walks sets it back
        // with Walk(0f) before reading a resting state.
        InputManager.SetAxis("Horizontal", player, axis);
    }


    [Fact]
    public void WalkingRightMovesBobRightAndFlipsHimAndRunDoublesTheSpeed()
    {
        HeroLevel("Hangout Spot", () =>
        {
            // The setup runs before the level's first frames and mirrors Bob and his heart header
            // to face left, so walking right has to turn him around.
            PlayerMovement bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();
            bob.FacingRight = false;
            bob.transform.localScale = new Vector3(-1f, 1f, 1f);
            bob.heartHeader.localScale = new Vector3(-1f, 1f, 1f);
        });
        PlayerMovement bob = Pm("Bob");
        float x0 = bob.transform.position.x;

        Walk(1f);
        // If each frame is one 0.02 s step, 30 frames is 0.6 s, or at most 5.76 units at 9.6 units
        // per second; requiring more than 4 leaves margin for the first frames.
        Frames(30);
        // runSpeed 40 scaled by the 0.02 s step and by 12 in Move.
        Assert.Equal(9.6f, bob.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.True(bob.transform.position.x > x0 + 4f);
        Assert.True(bob.FacingRight);
        Assert.Equal(1f, bob.transform.localScale.x);
        // The header's world x scale is its own scale times Bob's, so a product of 1 means the
        // hearts read unmirrored once Bob faces right.
        Assert.Equal(1f, bob.heartHeader.localScale.x * bob.transform.localScale.x);

        Hold("Run", true);
        Frames(2);
        // Holding Run on top of the walk doubles the speed within two frames: 9.6 × 2 = 19.2.
        Assert.Equal(19.2f, bob.GetComponent<Rigidbody2D>().velocity.x, 3);

        Walk(0f);
        Hold("Run", false);
        Frames(2);
        // Releasing both Walk and Run brings horizontal velocity to exactly zero within two
        // frames, and Bob is still grounded, so walking never lifted him off the floor.
        Assert.Equal(0f, bob.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(bob.isGrounded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RickFacingLeftHitsWhatIsInFrontOfHim()
    {
        // Filled in by the setup callback so the test can read the boss animator after the level
        // has loaded.
        QPieBoss q = null;
        HeroLevel("Final Boss", () =>
        {
            var boss = new GameObject("Q-Pie");
            q = boss.AddComponent<QPieBoss>();
            q.animator = boss.AddComponent<Animator>();
            boss.SetActive(false);
            // The lever hangs just left of where Rick stops.
            Zone("Lever", "Untagged", 4.5f, GameManager.rickHeight).AddComponent<QPieBossRickAttack>().qPieBoss = q;
        });
        // After switching, player one's horizontal input moves Rick rather than Bob.
        Press("Switch Left");
        PlayerMovement rick = Pm("Rick");
        Walk(-1f);
        Frames(3);
        Walk(0f);
        Frames(5);
        Assert.False(rick.FacingRight);
        // Three frames walking left and five frames idle leave Rick facing left between x 5.4 and
        // 5.9, so the lever zone at 4.5 lies just in front of him.
        Assert.InRange(rick.transform.position.x, 5.4f, 5.9f);

        Press("Ability");
        // A 0.2 s run gives the Ability hit time to reach the lever, whose attack component is
        // expected to put the boss animator into "rickdamaged".
        Engine.Run(0.2f);
        Assert.True(q.animator.GetCurrentAnimatorStateInfo(0).IsName("rickdamaged"));
    }

    [Fact]
    public void AJumpLeavesTheGroundAndLands()
    {
        HeroLevel("Hangout Spot");
        PlayerMovement bob = Pm("Bob");
        float ground = bob.transform.position.y;
        Assert.True(bob.isGrounded);

        // One step after Jump is held, isJumping is already set.
        Hold("Jump", true);
        Engine.Step();
        Assert.True(bob.isJumping);
        float top = ground;
        // The running maximum tracks Bob's height, and the loop stops on the first frame he is
        // below it, so top ends as the apex of the held jump.
        Until(() =>
        {
            top = Mathf.Max(top, bob.transform.position.y);
            return bob.transform.position.y < top;
        });
        Hold("Jump", false);
        Assert.False(bob.isGrounded);
        // The full held-jump height is kept as the yardstick for the short jump below.
        float heldTop = top - ground;
        // One extra step after landing is needed before isJumping is cleared, and Bob lands back
        // at his starting height to two decimals.
        Until(() => bob.isGrounded);
        Engine.Step();
        Assert.False(bob.isJumping);
        Assert.Equal(ground, bob.transform.position.y, 2);

        // Letting go of Jump at once cuts the jump short (the low-jump gravity).
        Press("Jump");
        top = ground;
        Until(() =>
        {
            top = Mathf.Max(top, bob.transform.position.y);
            return bob.transform.position.y < top;
        });
        // A tapped jump still has to rise more than 0.3 units but less than half the held height.
        Assert.True(top - ground > 0.3f);
        Assert.True(top - ground < heldTop / 2f);
        Until(() => bob.isGrounded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ErnFliesUpWithVertical()
    {
        // Setting lastCharacter before the load makes Ern the hero player one controls.
        GameManager.lastCharacter = "Ern";
        HeroLevel("Hangout Spot");
        PlayerMovement ern = Pm("Ern");
        Rigidbody2D rb = ern.GetComponent<Rigidbody2D>();

        // Ten frames with Jump held get Ern airborne. He releases it and takes one step, then a
        // second tap in the air starts flight with gravityScale 0.
        Hold("Jump", true);
        Frames(10);
        Hold("Jump", false);
        Engine.Step();
        Press("Jump");
        Assert.True(ern.isFlying);
        Assert.Equal(0f, rb.gravityScale);

        float y = ern.transform.position.y;
        Hold("Vertical", true);
        Frames(30);
        // Flying up with Vertical held reaches the same 9.6 units per second as walking.
        Assert.Equal(9.6f, rb.velocity.y, 3);
        Assert.True(ern.transform.position.y > y + 4f);

        // Two frames after Vertical is released let Ern stop climbing. With zero gravity he then
        // hovers at the same height to three decimals for 30 frames.
        Hold("Vertical", false);
        Frames(2);
        y = ern.transform.position.y;
        Frames(30);
        Assert.Equal(y, ern.transform.position.y, 3);

        // Jump in the air again ends the flight and gravity comes back.
        Press("Jump");
        Assert.False(ern.isFlying);
        // Gravity returns to the value in originalGravity rather than a fixed number.
        Assert.Equal(ern.originalGravity, rb.gravityScale);
        Until(() => ern.isGrounded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AHurtTriggerTakesAHeartAndASecondWithinOneAndAHalfSecondsDoesNot()
    {
        // heartsUnlocked must be set before the load so Bob starts with three hearts and heart1
        // still hidden.
        GameManager.heartsUnlocked = 3;
        HeroLevel("Hangout Spot", () =>
        {
            // Walking left, Bob meets the spikes at x -2 first, then -5 three units later, well
            // inside the 1.5 s window, then -16 after a pause.
            Zone("Spikes", "Hurt", -2f, 1f);
            Zone("Spikes", "Hurt", -5f, 1f);
            Zone("Spikes", "Hurt", -16f, 1f);
        });
        PlayerMovement bob = Pm("Bob");
        Assert.Equal(3, bob.hearts);
        Assert.False(bob.heart1.enabled);

        Walk(-1f);
        Until(() => bob.hearts < 3);
        // After the first hit all three heart images show, and only the last one turns black.
        Assert.True(bob.heart1.enabled && bob.heart3.enabled);
        Assert.Equal("blackHeart", bob.heart3.sprite.name);
        Assert.Equal("heart", bob.heart2.sprite.name);

        // Crossing the spikes at -5 so soon after the first hit leaves the count at 2.
        Until(() => bob.transform.position.x < -6f);
        Assert.Equal(2, bob.hearts);
        // Standing still for 90 frames (1.8 s at 0.02 s a frame) lets the protection window run
        // out before the last spikes.
        Walk(0f);
        Frames(90);

        Walk(-1f);
        // The third spikes take a second heart, so heart2 turns black while one heart remains and
        // Bob is still alive.
        Until(() => bob.transform.position.x < -17f);
        Assert.Equal(1, bob.hearts);
        Assert.Equal("blackHeart", bob.heart2.sprite.name);
        Assert.False(bob.dead);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DyingWithoutLevelOptionsRespawnsAtThePreviousSavePoint()
    {
        HeroLevel("Hangout Spot", () =>
        {
            // The save point at x -3 is passed before the death zone at -8, so Bob records it on
            // the way to dying.
            Zone("SavePoint", "SavePoint", -3f, 1f).AddComponent<SavePoint>().onlySetPreviousSavePoint = true;
            Zone("Pit", "Death", -8f, 1f);
        });
        PlayerMovement bob = Pm("Bob");
        Vector3 savePoint = GameObject.Find("SavePoint").transform.position;

        Walk(-1f);
        Until(() => bob.dead);
        Walk(0f);
        // The position is read from Rick's previousSavePoint, so passing the point with Bob also
        // records it there.
        Assert.Equal(savePoint, Pm("Rick").previousSavePoint);
        // While dead, Bob's body is kinematic and his box collider is off, so he neither falls nor
        // collides.
        Assert.Equal(RigidbodyType2D.Kinematic, bob.GetComponent<Rigidbody2D>().bodyType);
        Assert.False(bob.boxCollider.enabled);

        // Respawn comes between 0.6 s and 0.75 s after death. Bob then returns at the save point's
        // x with a dynamic body and his collider enabled.
        Engine.Run(0.6f);
        Assert.True(bob.dead);
        Engine.Run(0.15f);
        Assert.False(bob.dead);
        Assert.Equal(savePoint.x, bob.transform.position.x, 3);
        Assert.Equal(RigidbodyType2D.Dynamic, bob.GetComponent<Rigidbody2D>().bodyType);
        Assert.True(bob.boxCollider.enabled);

        // Back under control: the hero falls to the floor and walks again.
        Until(() => bob.isGrounded);
        Walk(1f);
        Frames(10);
        Assert.True(bob.transform.position.x > savePoint.x + 1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCameraReachesTheActiveHero()
    {
        HeroLevel("Hangout Spot");
        // On a single-player load the camera's target is Bob's transform.
        CameraFollow cam = UnityEngine.Object.FindObjectOfType<CameraFollow>();
        PlayerMovement bob = Pm("Bob");
        Assert.Same(bob.transform, cam.target);

        Walk(1f);
        Frames(60);
        Walk(0f);
        // The camera trails the moving hero, then settles on him.
        Assert.True(cam.transform.position.x < bob.transform.position.x - 0.5f);
        Frames(60);
        // After 60 idle frames the camera sits on Bob to two decimals in x and y, while z stays
        // fixed at -10.
        Assert.Equal(bob.transform.position.x, cam.transform.position.x, 2);
        Assert.Equal(bob.transform.position.y, cam.transform.position.y, 2);
        Assert.Equal(-10f, cam.transform.position.z);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InCoopTheCameraFramesAllLivingHeroes()
    {
        // Three pads join (Bob, Ern, Rick in turn) and Begin starts the level.
        CoopTests.JoinMenu();
        // Pads Two, Three and Four join in turn, so pad Four ends up controlling Rick.
        foreach (PlayerID pad in new[] { PlayerID.Two, PlayerID.Three, PlayerID.Four }) Press("Join", pad);
        // Each character selection takes its input binding before the level loads.
        foreach (CharacterSelection s in UnityEngine.Object.FindObjectsOfType<CharacterSelection>()) s.SetRightInput();
        HeroLevel("Hangout Spot", () => Zone("Pit", "Death", 20f, 3f, 1f, 6f));
        CameraFollow cam = UnityEngine.Object.FindObjectOfType<CameraFollow>();
        Transform bob = GameObject.Find("Bob").transform, ern = GameObject.Find("Ern").transform, rick = GameObject.Find("Rick").transform;
        // With three heroes joined, the camera follows three targets.
        Assert.Equal(3, cam.targets.Count);

        // Rick's player walks him off to the right; the camera stays between Bob and Rick.
        Walk(1f, PlayerID.Four);
        Frames(40);
        Walk(0f, PlayerID.Four);
        Frames(60);
        // Only pad Four walked, so Bob stays at x 0.
        Assert.Equal(0f, bob.position.x, 3);
        // The camera is expected at the midpoint of Bob and Rick alone, in both x and y.
        Assert.Equal((bob.position.x + rick.position.x) / 2f, cam.transform.position.x, 2);
        Assert.Equal((bob.position.y + rick.position.y) / 2f, cam.transform.position.y, 2);

        // Rick dies in the pit: the camera frames the two left, until he is back.
        Pm("Rick").previousSavePoint = new Vector3(9f, rick.position.y, 0f);
        Walk(1f, PlayerID.Four);
        Until(() => Pm("Rick").dead);
        Walk(0f, PlayerID.Four);
        // A dead hero is dropped from the camera's targets at once.
        Assert.DoesNotContain(rick, cam.targets);
        Engine.Run(0.6f);
        // While Rick is dead, the camera centres between Bob and Ern, checked to one decimal.
        Assert.Equal((bob.position.x + ern.position.x) / 2f, cam.transform.position.x, 1);
        Engine.Run(0.2f);
        // By 0.8 s after death, Rick has respawned and is back among the targets.
        Assert.Contains(rick, cam.targets);
        Frames(60);
        Assert.Equal((bob.position.x + rick.position.x) / 2f, cam.transform.position.x, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CoyoteTimeAllowsAJumpForATenthOfASecondAfterLeavingTheGround()
    {
        // Jump pressed on the third frame in the air (0.06 s) still jumps; on the eighth (0.16 s) it does not.
        Assert.Equal(20f, WalkOffALedgeAndPressJumpAfter(1), 3);
        // Jump pressed six frames after leaving the ledge finds Bob already falling, with negative
        // vertical velocity.
        Assert.True(WalkOffALedgeAndPressJumpAfter(6) < 0f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Builds a ledge, walks Bob off it, waits the given frames in the air, taps Jump and returns
    /// the vertical velocity read right after the tap. It then waits for the landing, so each call
    /// leaves Bob on the floor.
    /// </summary>
    static float WalkOffALedgeAndPressJumpAfter(int frames)
    {
        HeroLevel("Hangout Spot", () =>
        {
            // Bob is placed bobHeight above y 4, and the isGrounded check right after loading
            // requires him to be standing on the ledge.
            Ground(-10f, 3.5f, 4f);
            GameObject.Find("Bob").transform.position = new Vector3(-10f, 4f + GameManager.bobHeight, 0f);
        });
        PlayerMovement bob = Pm("Bob");
        Assert.True(bob.isGrounded);
        Walk(-1f);
        // The loop stops on the first frame off the ledge, so the frames argument counts frames
        // spent in the air.
        Until(() => !bob.isGrounded);
        Frames(frames);
        Press("Jump");
        float vy = bob.GetComponent<Rigidbody2D>().velocity.y;
        Until(() => bob.isGrounded);
        // Landing below y 2 shows Bob came down to the lower floor rather than back onto the
        // ledge.
        Assert.True(bob.transform.position.y < 2f);
        return vy;
    }

    [Fact]
    public void ErnCannotFlyInTheQPieChase()
    {
        GameManager.lastCharacter = "Ern";
        HeroLevel("Q-Pie Chase");
        PlayerMovement ern = Pm("Ern");

        // This is the same hold, release, step and tap sequence that starts flight in the hangout,
        // but in this scene it leaves Ern unflying with normal gravity.
        Hold("Jump", true);
        Frames(10);
        Hold("Jump", false);
        Engine.Step();
        Press("Jump");
        Assert.False(ern.isFlying);
        Assert.Equal(ern.originalGravity, ern.GetComponent<Rigidbody2D>().gravityScale);
        Until(() => ern.isGrounded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheWallJumpWorksOnlyOnceUnlocked()
    {
        // The same wall is rebuilt for both loads, so the only difference between the two runs is
        // the unlock event.
        Action wall = () => Ground(2f, 10f, 1f, 20f);
        HeroLevel("Hangout Spot", wall);
        PlayerMovement bob = Pm("Bob");
        Assert.False(bob.wallJumpUnlocked);
        // Without the unlock, a jump pressed at the wall leaves Bob facing the wall with no push
        // to the left.
        JumpAtTheWallAndPressJump();
        Assert.True(bob.FacingRight);
        Assert.True(bob.GetComponent<Rigidbody2D>().velocity.x >= 0f);
        Assert.False(bob.wallJumped);

        // The event is added before the second load, and the reloaded Bob reads it as
        // wallJumpUnlocked.
        GameManager.AddEvent("GrabbedWallJump");
        HeroLevel("Hangout Spot", wall);
        bob = Pm("Bob");
        Assert.True(bob.wallJumpUnlocked);
        JumpAtTheWallAndPressJump();
        // Pushed off up and away from the wall, now facing away from it.
        Assert.True(bob.wallJumped);
        Assert.False(bob.FacingRight);
        // The push sends him left at more than 10 and up at more than 15 units per second.
        Assert.True(bob.GetComponent<Rigidbody2D>().velocity.x < -10f);
        Assert.True(bob.GetComponent<Rigidbody2D>().velocity.y > 15f);
        Frames(20);
        // Twenty frames later he is left of x 0.5, well away from the wall.
        Assert.True(bob.transform.position.x < 0.5f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Walks right while Jump is held for 12 frames, releases it and takes one step, then requires
    /// Bob to touch the right wall in the air before tapping Jump. The walk axis is left at 1
    /// afterwards.
    /// </summary>
    static void JumpAtTheWallAndPressJump()
    {
        PlayerMovement bob = Pm("Bob");
        Walk(1f);
        Hold("Jump", true);
        Frames(12);
        Hold("Jump", false);
        Engine.Step();
        Assert.True(bob.onRightWall);
        Assert.False(bob.isGrounded);
        Press("Jump");
    }
}
