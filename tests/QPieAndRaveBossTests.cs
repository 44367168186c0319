using System;
using System.Collections.Generic;
using System.Linq;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The boss fights of Q-Pie and Rave, run by their own timers, coroutines, physics and
/// trigger messages from their start to their end, with the heroes' hits scripted.
/// </summary>
public class QPieAndRaveBossTests : TestWorld
{

    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Engine.CreatePrefab(name);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static T Box<T>(GameObject go, Vector2 size, bool trigger = true, bool on = true) where T : Collider2D
    {
        T c = go.AddComponent<T>();
        typeof(T).GetField("size").SetValue(c, size);
        c.isTrigger = trigger;
        c.enabled = on;
        return c;
    }

    static int Clones(string name) { return Engine.objects.Count(g => g.name == name + "(Clone)" && g.activeInHierarchy); }

    static void Hold(string action, bool held) { InputManager.Hold(action, PlayerID.One, held); }

    /// <summary>Puts a body at a point, at rest.</summary>
    static void Put(Component body, Vector3 at)
    {
        body.transform.position = at;
        body.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    /// <summary>A fight level: heroes with their level values, Saving beside the GameManager, the fade, the pause menu.</summary>
    static void Arena(string scene, Action extra)
    {
        Level(scene, () =>
        {
            GameManager.GetInstance().gameObject.AddComponent<Saving>();
            GameManager.GetInstance().NPCWhatIsGround = LayerMask.GetMask("Ground");
            new GameObject("FadeToBlack", typeof(Image), typeof(FadeToBlack));
            new GameObject("PauseMenu", typeof(PauseMenu));
            extra();
        });
        Frames(2);
    }

    /// <summary>The Final Boss arena: Q-Pie with eyes, tears, lever and cannon, three sentries, the flying-phase parts.</summary>
    static QPieBoss QPieArena()
    {
        QPieBoss q = null;
        Arena("Final Boss", () =>
        {
            GameObject.Find("Ground").name = "Tilemap";
            GameObject.Find("AudioManager").GetComponent<AudioManager>().sounds = new[] { new Sound { name = "QPieTearsWater", clip = new AudioClip("tears", 5f), volume = 1f, pitch = 1f, loop = true } };
            GameObject.Find("Bob").AddComponent<SceneEvents>();
            foreach (string name in new[] { "Bob", "Rick" })
            {
                Pm(name).grabTrigger = Child(GameObject.Find(name), "GrabTrigger", 0f, 0f);
                Pm(name).grabTrigger.SetActive(false);
            }
            new GameObject("ScreamCanvas").AddComponent<RectTransform>();
            Zone("Death", "Death", 0f, -8f, 400f, 1f);
            new GameObject("AttackPrompt").AddComponent<ButtonPromptTrigger>().keyboardAndMouse = Prefab("KeyboardPrompt", typeof(Animator));
            new GameObject("GlobalDialogueManager", typeof(GlobalDialogueManager));
            DialogueCanvasRefferences refs = new GameObject("DialogueCanvas", typeof(DialogueManager)).AddComponent<DialogueCanvasRefferences>();
            refs.animator = refs.gameObject.AddComponent<Animator>();
            refs.nameText = refs.dialogueText = refs.gameObject.AddComponent<TextMeshProUGUI>();
            DialogueTrigger middle = new GameObject("QPieBossMiddleTrigger").AddComponent<DialogueTrigger>();
            middle.dialogue = "QPieBossMiddle";
            middle.eventRequired = middle.notEventRequired = "";
            foreach (string name in new[] { "ExplosionGenerator", "BackgroundExplosionGenerator" })
                new GameObject(name).AddComponent<ExplosionGenerator>().explosionPrefab = Prefab("Explosion", typeof(SpriteRenderer));
            GameObject shown = Prefab("ShotExplosion", typeof(SpriteRenderer));
            shown.SetActive(false);

            var boss = new GameObject("Q-Pie");
            boss.transform.position = new Vector3(0f, 30f, 0f);
            q = boss.AddComponent<QPieBoss>();
            q.animator = boss.AddComponent<Animator>();
            q.spriteRenderer = boss.AddComponent<SpriteRenderer>();
            Box<PolygonCollider2D>(boss, new Vector2(6f, 6f), true, false);
            q.screams = q.germanScreams = new[] { "s1", "s2", "s3", "s4", "s5" };
            q.screamBoxPrefab = Prefab("ScreamBox");
            Child(q.screamBoxPrefab, "Text", 0f, 0f).AddComponent<TextMeshProUGUI>();
            q.tearDrop = Prefab("TearDrop", typeof(SpriteRenderer));
            q.rockPre = Prefab("Rock", typeof(SpriteRenderer), typeof(Rigidbody2D));
            q.missilePre = Prefab("Missile", typeof(SpriteRenderer));
            q.cannonShotPre = Prefab("CannonShot", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BigCannonShot));
            q.cannonShotPre.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            BigCannonShot shot = q.cannonShotPre.GetComponent<BigCannonShot>();
            shot.explosion = shown;
            shot.cluster = Prefab("Cluster");
            foreach (Vector2 d in new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down })
            {
                GameObject piece = Child(shot.cluster, "SmallShot", 0f, 0f);
                piece.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                piece.AddComponent<SmallCannonShotCluster>().direction = d;
            }
            q.cannon = Child(boss, "Cannon", -2f, 0f);
            q.cannon.AddComponent<QPieBossCannon>();
            Child(q.cannon, "ShootPoint", -3f, 0f);
            q.cannon.SetActive(false);
            q.leftTears = Eye(q, "LeftEye", -2.5f, false);
            q.rightTears = Eye(q, "RightEye", 4.43f, true);
            // The lever hangs in front of Rick (who stands at x = 6) when the boss is at x = 0.
            GameObject lever = Child(boss, "Lever", 7f, -9f);
            Box<BoxCollider2D>(lever, new Vector2(1f, 1f));
            lever.AddComponent<QPieBossRickAttack>().qPieBoss = q;
            q.sentry1 = Sentry(q, 0, shown);
            q.sentry2 = Sentry(q, 1, shown);
            q.sentry3 = Sentry(q, 2, shown);
        });
        return q;
    }

    /// <summary>An eye (trigger, off until the tears run) and the tear stream named "Water" from the floor up to it.</summary>
    static QPieBossTears Eye(QPieBoss q, string name, float x, bool right)
    {
        GameObject eye = Child(q.gameObject, name, x, 2.06f);
        QPieBossEyes eyes = eye.AddComponent<QPieBossEyes>();
        eyes.qPieBoss = q;
        eyes.right = right;
        GameObject water = Child(q.gameObject, "Water", x, -4.85f);
        water.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        Box<BoxCollider2D>(water, new Vector2(2f, 13.8f), true, false);
        QPieBossTears tears = water.AddComponent<QPieBossTears>();
        tears.id = name;
        tears.eyeCol = Box<CapsuleCollider2D>(eye, new Vector2(1.5f, 1.5f), true, false);
        return tears;
    }

    /// <summary>A sentry waiting off screen (inactive) with its light cone and the kill button on top.</summary>
    static GameObject Sentry(QPieBoss q, int which, GameObject explosion)
    {
        var go = new GameObject("Sentry" + which, typeof(SpriteRenderer));
        go.transform.position = new Vector3(15f * which - 15f, 39.49f, 0f);
        Sentry s = go.AddComponent<Sentry>();
        s.rb = go.AddComponent<Rigidbody2D>();
        s.rb.bodyType = RigidbodyType2D.Kinematic;
        s.layerMask = LayerMask.GetMask("Default", "Ground");
        GameObject cone = Child(go, "Light", 0f, -3f);
        s.lightSource = cone.AddComponent<Light2D>();
        s.polyCol = Box<PolygonCollider2D>(cone, new Vector2(2f, 4f));
        GameObject button = Child(go, "KillButton", 0f, 0.75f);
        Box<BoxCollider2D>(button, new Vector2(1.5f, 0.5f), false);
        QPieBossSentryKillButton kill = button.AddComponent<QPieBossSentryKillButton>();
        button.AddComponent<SpriteRenderer>();
        kill.explosion = explosion;
        kill.lit = s.lightSource;
        kill.qPieBoss = q;
        kill.left = which == 0;
        kill.middle = which == 1;
        kill.right = which == 2;
        go.SetActive(false);
        return go;
    }

    /// <summary>Bob, the active hero, walks into a tear stream and swims up it into the eye.</summary>
    static void SwimIntoEye(QPieBoss q, QPieBossTears tears, Func<bool> eyeDown)
    {
        Until(() => tears.GetComponent<BoxCollider2D>().enabled);
        Hold("Horizontal", true);
        InputManager.SetAxis("Horizontal", PlayerID.One, Mathf.Sign(tears.transform.position.x - Pm("Bob").transform.position.x));
        Until(() => Pm("Bob").isSwimming, 300);
        Hold("Horizontal", false);
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        Hold("Vertical", true);
        Until(eyeDown, 300);
        Hold("Vertical", false);
        Engine.Step();
        Assert.False(q.bobAttacking || q.vulnerableAttacking || Pm("Bob").isSwimming);
        Assert.False(tears.GetComponent<BoxCollider2D>().enabled || tears.eyeCol.enabled);
    }

    /// <summary>Ern drops onto a sentry's kill button: the button bounces him and the sentry goes.</summary>
    static void StompSentry(GameObject sentry, Func<bool> down)
    {
        Put(Pm("Ern"), sentry.transform.position + new Vector3(0f, 4.5f, 0f));
        Until(down, 100);
        Assert.Equal(20f, Pm("Ern").GetComponent<Rigidbody2D>().velocity.y, 3);
        Until(() => sentry == null, 30);
    }

    [Fact]
    public void QPieFightRunsFromTheJumpInToTheFinalCutscene()
    {
        UnityEngine.Random.InitState(13);
        QPieBoss q = QPieArena();
        Engine.RegisterScene("After Boss Falling", () => new GameObject("FallingCutscene"));
        Transform boss = q.transform;

        // It jumps into the arena centre and shouts as it lands.
        Engine.Run(1.8f);
        Assert.Equal(new Vector3(0f, 11.75f, 0f), boss.position);
        Assert.Equal("s1", GameObject.Find("ScreamCanvas").transform.GetChild(0).Find("Text").GetComponent<TextMeshProUGUI>().text);

        // Ground phase: the head slam (left, right, back), then the eyes cry; Bob swims up the tears into each.
        Until(() => q.headSlamming);
        Until(() => boss.position.x == -21f, 100);
        Until(() => boss.position.x == 19f, 300);
        Until(() => !q.normalAttacking, 400);
        Assert.Equal(0f, boss.position.x);
        Until(() => q.bobAttacking, 150);
        Engine.Run(0.7f);
        Assert.Equal(2, Clones("TearDrop"));
        SwimIntoEye(q, q.leftTears, () => q.leftEyeDown);
        Assert.False(UnityEngine.Object.FindObjectOfType<AudioManager>().sounds[0].source.isPlaying);
        Assert.Equal(1, q.vulnerableAttackProgress);
        Until(() => q.rockAttacking, 150);
        Until(() => Clones("Rock") == 5, 600);
        Until(() => q.rightTears.GetComponent<BoxCollider2D>().enabled, 900);
        Assert.False(q.leftTears.GetComponent<BoxCollider2D>().enabled);
        SwimIntoEye(q, q.rightTears, () => q.rightEyeDown);
        Assert.Equal(2, q.vulnerableAttackProgress);

        // The sentries jump in; Ern stomps the three kill buttons.
        Until(() => q.ernAttacking, 800);
        Engine.Run(0.8f);
        Assert.Equal(22.5f, q.sentry2.transform.position.y, 3);
        StompSentry(q.sentry1, () => q.leftSentryDown);
        StompSentry(q.sentry2, () => q.middleSentryDown);
        StompSentry(q.sentry3, () => q.rightSentryDown);
        Until(() => !q.ernAttacking, 600);
        Assert.Equal(3, q.vulnerableAttackProgress);

        // Rick hits the lever while it is down: the ground fight ends and the boss leaves for the middle talk.
        GameManager.GetInstance().SwitchCharacter(GameManager.GetRick(), null);
        Until(() => q.animator.GetCurrentAnimatorStateInfo(0).IsName("rickattack"), 900);
        InputManager.Press("Ability", PlayerID.One);
        Until(() => q.phase == 2, 60);
        Assert.Equal(4, q.vulnerableAttackProgress);
        Engine.Run(1.2f);
        Assert.Equal(-100f, q.targetPosition);
        Until(() => GameObject.Find("QPieBossMiddleTrigger") == null, 300);

        // The cutscene hands over to the flying phase.
        GameManager.GetBob().GetComponent<SceneEvents>().EnableGrabbing();
        q.StartFlyingPhaseVoid();
        Until(() => q.phase == 3, 200);
        Assert.Contains("FinalBossCheckpoint", GameManager.events);
        Assert.Equal("Untagged", GameObject.Find("Death").tag);
        Assert.False(GameObject.Find("Death").GetComponent<BoxCollider2D>().isTrigger);
        Assert.Null(GameObject.Find("Tilemap"));
        Assert.NotNull(GameObject.Find("KeyboardPrompt(Clone)"));
        Assert.True(q.cannon.activeSelf && Pm("Ern").isFlying);
        Assert.Equal(new Vector3(29f, 11.75f, 0f), boss.position);

        // A missile, then a cannon shot at Ern that bursts into a cluster.
        Until(() => Clones("Missile") == 1, 200);
        Until(() => Clones("CannonShot") == 1, 300);
        BigCannonShot shot = UnityEngine.Object.FindObjectOfType<BigCannonShot>();
        Engine.Step();
        Assert.Equal((Vector2)GameManager.GetErn().transform.position, shot.targetPos);
        Until(() => shot == null, 200);
        Assert.Equal(1, Clones("ShotExplosion"));
        Engine.Step();
        Assert.Contains(Engine.objects, g => g.name == "SmallShot" && g.GetComponent<Rigidbody2D>().velocity.magnitude == 10f);

        // Rick, carried beside the boss, attacks on Ern's Ability: the 20th hit starts the death.
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal(3, q.phase);
            Put(Pm("Rick"), new Vector3(25.4f, 11.75f, 0f));
            InputManager.Press("Ability", PlayerID.One);
            Frames(20);
        }
        Assert.Equal(4, q.phase);
        Assert.False(q.cannon.activeSelf);
        Assert.True(GameManager.GetInstance().talkFrozen);
        Assert.DoesNotContain("FinalBossCheckpoint", GameManager.events);
        Assert.Equal(0.3f, Time.timeScale);

        // Slow motion, explosions, the white fade hiding the boss, then black and the falling cutscene.
        Engine.Run(1.2f);
        Assert.Equal(1f, Time.timeScale);
        Until(() => Clones("Explosion") > 0, 20);
        Until(() => !q.spriteRenderer.enabled, 200);
        Assert.True(Clones("Explosion") > 0);
        Engine.Run(1.1f);
        Assert.Equal(0, Clones("Explosion"));
        Until(() => SceneManager.GetActiveScene().name == "After Boss Falling", 600);
        Assert.NotNull(GameObject.Find("FallingCutscene"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCannonPointsItsBackAtErn()
    {
        QPieBossCannon cannon = null;
        Arena("Final Boss", () => cannon = new GameObject("Cannon").AddComponent<QPieBossCannon>());
        Transform ern = GameManager.GetErn().transform;
        var cases = new[] { (new Vector3(10f, 0f, 4f), 0f), (new Vector3(0f, 10f, 0f), 90f), (new Vector3(-5f, -5f, 0f), 225f), (new Vector3(0f, -10f, 0f), 270f) };
        foreach (var c in cases)
        {
            cannon.transform.position = ern.position + c.Item1;
            Engine.Step();
            Assert.Equal(c.Item2, cannon.transform.eulerAngles.z, 2);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TearsTurnedOffBeforeTheyHitStayHarmlessAndUnseen()
    {
        QPieBossTears tears = QPieArena().leftTears;
        tears.On();
        Engine.Run(0.3f);
        tears.Off();
        Engine.Run(1.5f);
        Assert.False(tears.GetComponent<BoxCollider2D>().enabled || tears.eyeCol.enabled);
        Assert.Equal(0f, tears.GetComponent<SpriteRenderer>().color.a);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The Rave Boss arena: the body with two glasses (eyes behind) and close-to-eye detectors, two hands with weak spots.</summary>
    static RaveBoss RaveArena()
    {
        RaveBoss r = null;
        Arena("Rave Boss", () =>
        {
            GameObject.Find("Bob").transform.position = new Vector3(120f, GameManager.bobHeight, 0f);
            GameObject.Find("Ern").transform.position = new Vector3(125f, GameManager.ernHeight, 0f);
            GameObject.Find("Rick").transform.position = new Vector3(150f, GameManager.rickHeight, 0f);
            var body = new GameObject("Rave", typeof(SpriteRenderer));
            body.transform.position = new Vector3(137.54f, 30f, 0f);
            r = body.AddComponent<RaveBoss>();
            r.handSprite = new Sprite { name = "hand" };
            r.flatHandSprite = new Sprite { name = "flat" };
            r.openHandSprite = new Sprite { name = "open" };
            r.coverHandSprite = new Sprite { name = "cover" };
            r.rockPrefab = Prefab("Rock", typeof(SpriteRenderer), typeof(Rigidbody2D));
            r.leftHand = Hand(r, "LeftHand", 125f);
            r.rightHand = Hand(r, "RightHand", 150f);
            r.leftGlass = Glass(body, -7f);
            r.rightGlass = Glass(body, 7f);
            r.leftCloseToEyeDetector = Detector(body, -7f);
            r.rightCloseToEyeDetector = Detector(body, 7f);
        });
        return r;
    }

    static RaveBossCloseToEyeDetector Detector(GameObject body, float x)
    {
        GameObject go = Child(body, "CloseToEyeDetector", x, 0f);
        Box<BoxCollider2D>(go, new Vector2(8f, 8f));
        RaveBossCloseToEyeDetector d = go.AddComponent<RaveBossCloseToEyeDetector>();
        d.gosInRange = new List<GameObject>();
        return d;
    }

    static GameObject Hand(RaveBoss r, string name, float x)
    {
        var hand = new GameObject(name);
        hand.transform.position = new Vector3(x, 10f, 0f);
        hand.AddComponent<SpriteRenderer>().sprite = r.handSprite;
        hand.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Box<BoxCollider2D>(hand, new Vector2(4f, 2f), false, false);
        Child(hand, "BottomPos", 0f, -1.1f);
        RaveBossHand rbh = hand.AddComponent<RaveBossHand>();
        rbh.weakSpot = Child(hand, "WeakSpot", 0f, 1.25f);
        Box<PolygonCollider2D>(rbh.weakSpot, new Vector2(2f, 0.5f));
        RaveBossHandWeakSpot ws = rbh.weakSpot.AddComponent<RaveBossHandWeakSpot>();
        ws.rb = r;
        ws.rbh = rbh;
        return hand;
    }

    static RaveBossGlass Glass(GameObject body, float x)
    {
        GameObject go = Child(body, "Glass", x, 0f);
        go.AddComponent<SpriteRenderer>();
        Box<PolygonCollider2D>(go, new Vector2(3f, 3f));
        RaveBossGlass glass = go.AddComponent<RaveBossGlass>();
        glass.rb = body.GetComponent<RaveBoss>();
        glass.eye = Child(go, "Eye", 0f, 0f);
        glass.eye.AddComponent<RaveBossEye>();
        glass.eye.SetActive(false);
        return glass;
    }

    /// <summary>A scripted hit: the hero is put on the target, the trigger bounces him, then he is put back.</summary>
    static void Bounce(GameObject hero, Transform target)
    {
        Vector3 home = hero.transform.position;
        Put(hero.transform, target.position);
        Engine.Step();
        Assert.Equal(20f, hero.GetComponent<Rigidbody2D>().velocity.y, 3);
        Put(hero.transform, home);
        Engine.Step();
    }

    [Fact]
    public void RaveFightRunsToBothEyesShownAndBothHandsCracked()
    {
        UnityEngine.Random.InitState(13);
        GameManager.lastCharacter = "Ern";
        RaveBoss r = RaveArena();
        Transform left = r.leftHand.transform, right = r.rightHand.transform;
        SpriteRenderer leftSprite = left.GetComponent<SpriteRenderer>(), rightSprite = right.GetComponent<SpriteRenderer>();
        RaveBossHand leftHand = left.GetComponent<RaveBossHand>(), rightHand = right.GetComponent<RaveBossHand>();
        var home = new Vector2(125f, 10f);

        // After 7 s the hand on the targeted hero's side rises to y 30, shakes flat, slams down and goes home.
        Until(() => left.position.y >= 29.5f, 400);
        Assert.InRange(Time.time, 7.6f, 7.8f);
        Assert.Same(r.flatHandSprite, leftSprite.sprite);
        Until(() => left.GetComponent<BoxCollider2D>().enabled, 150);
        Until(() => !left.GetComponent<BoxCollider2D>().enabled, 50);
        Assert.True(left.Find("BottomPos").position.y <= 0.2f);
        Until(() => Vector2.Distance(left.position, home) < 0.5f, 150);

        // Chosen at 12 s once the slam is over: falling rocks, the hands slamming in turn, then both back.
        float lowestRight = 10f;
        Until(() => Clones("Rock") == 1, 300);
        Until(() => (lowestRight = Mathf.Min(lowestRight, right.position.y)) < 2f && Vector2.Distance(right.position, new Vector2(150f, 10f)) < 0.5f
            && Vector2.Distance(left.position, home) < 0.5f, 400);
        int rocks = Clones("Rock");
        Engine.Run(1.5f);
        Assert.Equal(rocks, Clones("Rock"));
        Assert.False(leftHand.weakSpot.activeSelf);

        // Ern flies above y 14: the near hand chases him open, hurts him and returns showing its weak spot.
        Hold("Jump", true);
        Frames(10);
        Hold("Jump", false);
        Engine.Step();
        InputManager.Press("Jump", PlayerID.One);
        Engine.Step();
        Hold("Vertical", true);
        Until(() => leftSprite.sprite == r.openHandSprite, 200);
        Until(() => !Pm("Ern").isFlying, 50);
        Hold("Vertical", false);
        Assert.Same(r.handSprite, leftSprite.sprite);
        Assert.True(leftHand.weakSpot.activeSelf);
        Until(() => Vector2.Distance(left.position, home) < 0.5f, 100);

        // Six hits on the weak spot crack the hand.
        for (int i = 0; i < 6; i++) Bounce(GameObject.Find("Bob"), leftHand.weakSpot.transform);
        Assert.True(leftHand.cracked);

        // The next choice moves the body to a side, glasses and all.
        Until(() => r.movingBody, 400);
        Until(() => !r.movingBody, 400);
        Assert.InRange(Mathf.Abs(r.transform.position.x - (r.bodyLocation == "left" ? 117.3f : 162.875f)), 0f, 0.5f);

        // Bob dropped on the left glass bounces off it three times and breaks it: the eye shows and both
        // hands cover the glasses while he is close, then go back showing their weak spots.
        GameObject.Find("Bob").transform.position = r.leftGlass.transform.position + new Vector3(0f, 5f, 0f);
        Until(() => r.leftGlass.eye.activeSelf, 300);
        Assert.Equal(0, r.leftGlass.crackLevel);
        Assert.Equal(r.leftGlass.transform.position, left.position);
        Assert.Equal(r.rightGlass.transform.position, right.position);
        Assert.Same(r.coverHandSprite, rightSprite.sprite);
        Until(() => leftSprite.sprite == r.handSprite, 200);
        Assert.Empty(r.leftCloseToEyeDetector.gosInRange);
        Assert.True(rightHand.weakSpot.activeSelf);

        // The right hand and the right glass go the same way: the fight's end state.
        for (int i = 0; i < 6; i++) Bounce(GameObject.Find("Rick"), rightHand.weakSpot.transform);
        GameObject.Find("Rick").transform.position = r.rightGlass.transform.position + new Vector3(0f, 5f, 0f);
        Until(() => r.rightGlass.eye.activeSelf, 300);
        Until(() => r.rightCloseToEyeDetector.gosInRange.Count == 0, 200);
        Assert.True(r.leftGlass.eye.activeSelf && leftHand.cracked && rightHand.cracked);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASlamEndsBeforeErnIsChasedAndTheHandsKeepTheirRestSpots()
    {
        UnityEngine.Random.InitState(13);
        GameManager.lastCharacter = "Ern";
        RaveBoss r = RaveArena();
        Transform left = r.leftHand.transform, right = r.rightHand.transform;
        Put(GameObject.Find("Rick").transform, new Vector3(130f, GameManager.rickHeight, 0f));

        // All heroes are left, so the left hand slams; while it is up, Bob breaks the left glass and the
        // hands cover the eyes for a moment.
        Until(() => left.position.y >= 29.5f, 400);
        for (int i = 0; i < 3; i++) Bounce(GameObject.Find("Bob"), r.leftGlass.transform);
        Assert.True(r.leftGlass.eye.activeSelf);

        // Ern flies up on the right during the slam: the right hand chases him only once the left one is home.
        Put(GameObject.Find("Ern").transform, new Vector3(145f, GameManager.ernHeight, 0f));
        Frames(10);
        Hold("Jump", true);
        Frames(10);
        Hold("Jump", false);
        Engine.Step();
        InputManager.Press("Jump", PlayerID.One);
        Engine.Step();
        Hold("Vertical", true);
        Until(() => right.GetComponent<SpriteRenderer>().sprite == r.openHandSprite, 400);
        Hold("Vertical", false);
        Assert.True(Vector2.Distance(left.position, new Vector2(125f, 10f)) < 0.5f);
        Until(() => !Pm("Ern").isFlying, 100);

        // Falling rocks: each hand lands in turn, then both go back to their rest spots.
        float lowest = 10f;
        Until(() => Clones("Rock") == 1, 600);
        Until(() => (lowest = Mathf.Min(lowest, right.position.y)) < 2f && Vector2.Distance(right.position, new Vector2(150f, 10f)) < 0.5f
            && Vector2.Distance(left.position, new Vector2(125f, 10f)) < 0.5f, 400);
        Assert.True(lowest > -1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OnlyCharactersCrackTheGlassOneLevelABounceAndTheEyeShowsAtZero()
    {
        RaveBossGlass glass = null;
        Arena("Rave Boss", () =>
        {
            var body = new GameObject("Rave");
            body.transform.position = new Vector3(0f, 12f, 0f);
            glass = Glass(body, 10f);
        });
        var rock = new GameObject("Rock", typeof(Rigidbody2D), typeof(BoxCollider2D));
        rock.transform.position = glass.transform.position;
        Frames(2);
        Assert.Equal(3, glass.crackLevel);

        GameObject bob = GameObject.Find("Bob");
        foreach (int level in new[] { 2, 1, 0 })
        {
            Assert.False(glass.eye.activeSelf);
            Bounce(bob, glass.transform);
            Assert.Equal(level, glass.crackLevel);
        }
        Assert.True(glass.eye.activeSelf);
        Engine.Run(1f);
        Assert.Equal(0f, glass.GetComponent<SpriteRenderer>().color.a, 3);

        // Broken glass takes no more hits.
        Put(bob.transform, glass.transform.position);
        Frames(2);
        Assert.Equal(0, glass.crackLevel);
        Assert.True(bob.GetComponent<Rigidbody2D>().velocity.y < 0f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSixthWeakSpotHitCracksTheHandAndClosesTheSpot()
    {
        RaveBoss r = RaveArena();
        RaveBossHand hand = r.rightHand.GetComponent<RaveBossHand>();
        GameObject rick = GameObject.Find("Rick");
        for (int i = 0; i < 5; i++) Bounce(rick, hand.weakSpot.transform);
        Assert.Equal(1, hand.health);
        Assert.False(hand.cracked);

        Bounce(rick, hand.weakSpot.transform);
        Assert.Equal(0, hand.health);
        Assert.True(hand.cracked);
        Assert.False(hand.weakSpot.GetComponent<PolygonCollider2D>().enabled);

        Put(rick.transform, hand.weakSpot.transform.position);
        Frames(2);
        Assert.Equal(0, hand.health);
        Assert.True(rick.GetComponent<Rigidbody2D>().velocity.y < 0f);
        Assert.True(Time.time < 7f);
        Assert.Empty(Engine.Errors);
    }
}
