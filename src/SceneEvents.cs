/*
 * Runs scripted game events: each method changes scene objects found by name through
 * GameObject.Find or FindObjectOfType, or changes GameManager static state, plays sounds, moves
 * the camera or loads scenes. The same component sits on several characters and props, so a method
 * acts on whichever object it is attached to, and some methods also set flags on other objects'
 * instances. Update is the only per-frame logic. It moves the object while the flying and jumping
 * flags are set. While checkGrounded is set, it detects a landing and runs the landed step chosen
 * by gameObject.name. The fall methods make the body Dynamic and start ground checking after a
 * delay. Longer sequences are chained through coroutines, name-based Invoke delays or FadeToBlack
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Pathfinding;
using TMPro;
using UnityEngine.Tilemaps;


public class SceneEvents : MonoBehaviour
{
    /// <summary>
    /// Filled in lazily by Update from a child named "feet" on the first ground check and cached
    /// after that; objects that reach the OverlapCircle branch need that child.
    /// </summary>
    [HideInInspector] Transform feet;


    /// <summary>
    /// Set by ErnFlyUp on this instance, and by KorpStartFlying on other objects' instances, which
    /// private access allows because they are the same class.
    /// </summary>
    [HideInInspector] bool flyingup;
    [HideInInspector] bool flyingdown;
    /// <summary>
    /// Set only through StartGroundChecking. Cleared after a landing so the landed step runs once:
    /// Mike clears it in his branch, China Chimp clears it in ChinaChimpLandedScene, and the
    /// overlap branch clears it after any hit.
    /// </summary>
    bool checkGrounded;
    /// <summary>
    /// Raised by GrodaJumpAway and lowered 4 s later by GrodaStopJumpingAway.
    /// </summary>
    bool jumpingAway;
    /// <summary>
    /// The three movement flags are independent: with flyingup and flyingdown both set, the two 10
    /// u/s moves cancel out. Translate works in local space, so a rotated object moves along its
    /// own up axis.
    /// </summary>
    void Update()
    {
        if (flyingup)
        {
            // Scaling by Time.deltaTime keeps the speed at 10 units per second whatever the frame
            // rate; at 60 fps each frame moves about 0.167 units.
            transform.Translate(Vector2.up * 10 * Time.deltaTime);
        }
        if (flyingdown)
        {
            transform.Translate(Vector2.down * 10 * Time.deltaTime);
        }
        if (jumpingAway)
        {
            // At 35 units per second for the 4 s before GrodaStopJumpingAway clears the flag,
            // Groda rises about 140 units.
            transform.Translate(Vector2.up * 35 * Time.deltaTime);
        }

        if (checkGrounded)
        {
            if (feet == null)
            {
                feet = transform.Find("feet");
            }

            // Mike lands at a fixed height instead of by a ground overlap. Snapping y to 13.5
            // undoes any overshoot from the last frame's fall.
            if (gameObject.name == "Mike")
            {
                if (transform.position.y <= 13.5f)
                {
                    // Cleared before the coroutine starts; otherwise the next frame would pass the
                    // same test and start MikeLandedScene again.
                    checkGrounded = false;
                    transform.position = new Vector2(transform.position.x, 13.5f);
                    StartCoroutine(MikeLandedScene());
                }
            }
            else if (gameObject.name == "China Chimp")
            {
                // Unlike Mike's branch, this one leaves checkGrounded set; ChinaChimpLandedScene
                // clears it, so the landing still runs only once.
                if (transform.position.y <= 20.25f)
                {
                    transform.position = new Vector2(transform.position.x, 20.25f);
                    ChinaChimpLandedScene();
                }
            }
            else if (Physics2D.OverlapCircle(feet.position, 0.2f, GameManager.GetInstance().NPCWhatIsGround))
            {
                if (gameObject.name == "Greece")
                {
                    // The same Greece object has a separate landing in the "Rave Boss" scene that
                    // adds a shake and a delayed freeze.
                    if (GameManager.currentSceneName == "Rave Boss")
                    {
                        GreeceLandedSceneRaveBoss();
                    }
                    else
                    {
                        GreeceLandedScene();
                    }
                }
                else if (gameObject.name == "Groda")
                {
                    GrodaLandedScene();
                }
                checkGrounded = false;
            }
        }
    }

    /// <summary>
    /// The button sprite changes and the camera freezes at once, the dialogue canvas is destroyed,
    /// and the level switch runs one second later.
    /// </summary>
    public IEnumerator Opening()
    {
        GameObject.Find("WallButton").GetComponent<SpriteRenderer>().sprite = GameObject.Find("WallButton").GetComponent<WallButton>().pressed;
        FindObjectOfType<AudioManager>().Play("ButtonDown");
        FindObjectOfType<CameraFollow>().FreezeAtCurrentPosition();
        GameObject.Find("Opening").GetComponent<Animator>().Play("open");
        Destroy(GameObject.FindGameObjectWithTag("DialogueCanvas"));
        yield return new WaitForSeconds(1f);
        // Both static flags are set before Interact triggers the switch, so anything that reads
        // them during the switch sees the new values.
        GameManager.nightLevel = false;
        GameManager.backathangout = true;
        GameObject.Find("PressButtonSwitchLevel").GetComponent<SwitchLevel>().Interact();
    }

    /// <summary>
    /// The tilemap and both button colliders stop colliding at once, and the fade and scene load
    /// start 1.3 s later.
    /// </summary>
    public IEnumerator QPieSuperScream()
    {
        GameObject.Find("Tilemap").GetComponent<TilemapCollider2D>().enabled = false;
        GameObject.Find("ButtonMain").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("ButtonGrey").GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(1.3f);
        FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene("Q-Pie Chase");
    }

    /// <summary>
    /// The green tint shows that the vent lock is open, and turning off its collider lets
    /// characters pass.
    /// </summary>
    public void OpenVents()
    {
        GameObject.Find("ventlock").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("ventlock").GetComponent<SpriteRenderer>().color = Color.green;
    }

    /// <summary>
    /// Switching is allowed again and both characters stop being off-screen. The switch prompt
    /// appears only in singleplayer or two-player co-op, while the camera and input reset run in
    /// every mode that is not singleplayer, co-op included.
    /// </summary>
    public void ErnRickMeet()
    {
        FindObjectOfType<GameManager>().noswitch = false;
        GameObject.Find("Ern").GetComponent<PlayerMovement>().offScreenCharacter = false;
        GameObject.Find("Rick").GetComponent<PlayerMovement>().offScreenCharacter = false;
        if (GameManager.singleplayer || GameManager.twoplayercoop)
        {
            GameObject.Find("SwitchCharacterPrompt").GetComponent<ButtonPromptTrigger>().SpawnPrompt();
        }

        if (!GameManager.singleplayer)
        {
            FindObjectOfType<CameraFollow>().TargetAllCharacters();
            foreach (GameObject go in GameManager.GetAllCharacters())
            {
                go.GetComponent<PlayerMovement>().SetCorrectPlayerInputs();
            }
        }
    }

    public void OpenDoorBeginning()
    {
        GameObject.Find("Door").GetComponent<Door>().Open();
    }

    public void BobMoveDown()
    {
        // DOTween moves the world Y to 3.625 over 0.5 s; false turns off snapping to whole units.
        transform.DOMoveY(3.625f, 0.5f, false);
    }

    public void BobCapture()
    {
        StartCoroutine(BobCaptureCo());
    }
    /// <summary>
    /// The capture sprite and its animation replace Bob's sprite; two seconds later the cannon
    /// sound plays and "Ern's Home" loads through the instant transition.
    /// </summary>
    private IEnumerator BobCaptureCo()
    {
        GameObject.Find("Bob Capture").GetComponent<SpriteRenderer>().enabled = true;
        GameObject.Find("Bob Capture").GetComponent<Animator>().enabled = true;
        GameObject.Find("Bob").GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(2f);
        FindObjectOfType<AudioManager>().Play("CannonShot");
        FindObjectOfType<FadeToBlack>().StartInstant("Ern's Home");
    }

    public void StartScreamMom()
    {
        GameObject.Find("ScreamCanvas").GetComponent<Scream>().enabled = true;
    }

    public void DestroyScream()
    {
        Destroy(GameObject.Find("ScreamCanvas"));
    }

    public void HideFoodItems()
    {
        FindObjectOfType<FoodItems>().Hide();
    }

    public void OpenCave()
    {
        // Destroying the obstacle tilemap opens the cave, and the trigger is switched on only from
        // then.
        Destroy(GameObject.Find("ObstacleTilemap"));
        GameObject.Find("FishyTrigger").GetComponent<BoxCollider2D>().enabled = true;
    }

    public void Flap()
    {
        FindObjectOfType<AudioManager>().Play("Flap");
    }

    public void SnowStep()
    {
        FindObjectOfType<AudioManager>().Play("SnowStep");
    }

    /// <summary>
    /// The flying animation stops and pathfinding movement is switched off, and the collider
    /// becomes solid instead of a trigger, so the object can be stood on or bumped.
    /// </summary>
    public void KorpDown()
    {
        GetComponent<Animator>().SetBool("isFlying", false);
        GetComponent<AIPath>().canMove = false;
        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<BoxCollider2D>().isTrigger = false;
        // The Vector2 converts to a Vector3 with z = 0, so the result is the identity rotation,
        // which clears any tilt left from flying.
        transform.rotation = Quaternion.Euler(Vector2.zero);
    }

    public void FadeOutMusic()
    {
        FindObjectOfType<Music>().FadeOut();
    }

    public void EndOfDemo()
    {
        SceneManager.LoadScene("End Of Demo");
    }

    public void BobCam()
    {
        FindObjectOfType<CameraFollow>().StopFollowingNonPlayerTarget();
    }

    public void FadeInOut()
    {
        FindObjectOfType<FadeToBlack>().StartFade(FindObjectOfType<FadeToBlack>().Pointless);
    }

    public void BaDumTss()
    {
        FindObjectOfType<AudioManager>().Play("Ba Dum Tss");
    }

    /// <summary>
    /// The fruit animation plays only if the object exists, but the event is recorded either way.
    /// </summary>
    public void GiveFruit()
    {
        if (GameObject.Find("Secret Fruit") != null)
        {
            GameObject.Find("Secret Fruit").GetComponent<Animator>().Play("appearfrombelow");
        }
        GameManager.events.Add("MushmushGottenFruit");
    }

    public void CrushedWall()
    {
        GameManager.events.Add("CrushedWall");
    }

    /// <summary>
    /// Faces right when Bob is strictly to the right; when the x values are equal the sprite is
    /// flipped.
    /// </summary>
    public void LookTowardsBob()
    {
        if (GameObject.Find("Bob").transform.position.x > transform.position.x)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
    }

    public void Drowning()
    {
        GetComponent<Animator>().SetBool("isDrowning", true);
    }

    public void ErnStartScreamingAtMike()
    {
        GameObject.Find("ErnScreamCanvas").GetComponent<Scream>().StartCo();
    }

    public void ErnStopScreamingAtMike()
    {
        GameObject.Find("ErnScreamCanvas").GetComponent<Scream>().StopCo();
    }

    /// <summary>
    /// Mike is moved to the "Props" layer at order -1 before falling, so he draws behind other
    /// props on that layer while he drops.
    /// </summary>
    public void MikeStartGroundChecking()
    {
        GetComponent<SpriteRenderer>().sortingLayerName = "Props";
        GetComponent<SpriteRenderer>().sortingOrder = -1;
        StartGroundChecking();
    }

    public void StartGroundChecking()
    {
        checkGrounded = true;
    }

    /// <summary>
    /// Runs once, from Update, after Mike is snapped to y 13.5.
    /// </summary>
    IEnumerator MikeLandedScene()
    {
        // Kinematic with zero velocity means gravity no longer acts on him, so he stays at the
        // snapped height.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        FindObjectOfType<CameraShake>().ShakeDefault();
        GetComponent<NPC>().dialogue = "MikeFallen";
        // GameObject.Find only returns active objects, so once this line runs "WaitUpBridge" can
        // no longer be found by name.
        GameObject.Find("WaitUpBridge").SetActive(false);
        yield return new WaitForSeconds(1f);
        GetComponent<Animator>().SetBool("waterfall", false);
        yield return new WaitForSeconds(0.3f);

        // The conversation is fetched by the same key that was assigned to the NPC dialogue above,
        // and it starts 1.3 s after landing, with Bob passed to StartDialogue.
        SentConv conv = Lang.GetConv("MikeFallen");
        FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, GameObject.Find("Bob"));
    }

    public void RefreshIgelDoor()
    {
        GameObject.Find("IgelDoor").GetComponent<Door>().Open();
        print("Opened!");
        FindObjectOfType<RingCounter>().FadeOut();
    }

    public void ShowRingCounter()
    {
        FindObjectOfType<RingCounter>().FadeIn();
    }

    /// <summary>
    /// Singleplayer returns right after ChooseCharacter, so the co-op block below can only run in
    /// the multiplayer modes, after Begin.
    /// </summary>
    public void BeginGrodaBoss()
    {
        if (GameManager.singleplayer)
        {
            GetComponent<GrodaBoss>().ChooseCharacter();
            return;
        }
        else
        {
            GetComponent<GrodaBoss>().Begin();
        }

        if (GameManager.twoplayercoop)
        {
            GameManager.StopFollowing();
            // The player without an active role walks left. Die is scheduled by name on its
            // PlayerMovement 8 s later with the death sound muted, and the object moves to layer
            // 20.
            GameObject go = GameManager.TwoPlayerFindInactivePlayer();
            go.GetComponent<NPC>().WalkABitCustom("left");
            go.GetComponent<PlayerMovement>().dontPlayDeathSound = true;
            go.GetComponent<PlayerMovement>().Invoke("Die", 8f);
            go.layer = 20;
        }
    }

    /// <summary>
    /// The waterfall border colliders are enabled before the save at "SavePoint_6" is written.
    /// </summary>
    public void OpenTreetopsOpening()
    {
        GameObject.Find("Opening").GetComponent<Animator>().Play("open");
        GameObject.Find("WaterfallBorders").GetComponent<BoxCollider2D>().enabled = true;
        GameObject.Find("WaterfallBorders2").GetComponent<BoxCollider2D>().enabled = true;
        GameObject.Find("SavePoint_6").GetComponent<SavePoint>().Save();
    }

    public void SaveBeforeWaterfall()
    {
    }

    public void GreeceFall()
    {
        // Ground checking starts 0.8 s after the body turns Dynamic. If the feet start on ground,
        // an immediate check would end the fall on its first frame. The 645 degrees per second of
        // angular velocity makes the body spin as it drops.
        Invoke("StartGroundChecking", 0.8f);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Rigidbody2D>().angularVelocity = 645f;
    }

    void GreeceLandedScene()
    {
        // Static takes the body out of the physics simulation, so Greece stays where she landed.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
    }

    public void GrodaAfterFight()
    {
        // Time.timeScale is set back to 1 before anything else so the rest of the scene runs at
        // normal speed. Groda is then placed at a fixed position, the music restarts and every
        // character respawns.
        Time.timeScale = 1f;
        FindObjectOfType<PauseMenu>().inGameMenus = false;
        transform.position = new Vector2(104.125f, 4.375f);
        FindObjectOfType<Music>().Play("Treetops");
        GameManager.RespawnAllCharacters();
    }

    public void EnableVargMeadow()
    {
        GameObject.Find("VargEnabler").GetComponent<ObjectEnabler>().Enable();
    }



    /// <summary>
    /// The child "Whole Key" must exist under this object. FindGameObjectsWithTag only returns
    /// active objects, so every active "KeyPart" object is enabled once.
    /// </summary>
    public void KeyThrowSound()
    {
        FindObjectOfType<CameraShake>().ShakeDefault();
        FindObjectOfType<AudioManager>().Play("Glass Shatter");
        Destroy(transform.Find("Whole Key").gameObject);
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("KeyPart"))
        {
            go.GetComponent<KeyPart>().Enable();
        }
    }

    public void CheckEventChangesDialogue()
    {
        GetComponent<EventChangesDialogue>().Check();
    }

    /// <summary>
    /// The door opens inside the FadeToBlack callback, so the change happens during the fade and
    /// not before it.
    /// </summary>
    public void KasperOpenDoor()
    {
        FindObjectOfType<FadeToBlack>().StartFade(KasperOpenDoorReal);
    }
    /// <summary>
    /// The quest event is recorded, this object's collider is turned off and the key part counter
    /// text is refreshed.
    /// </summary>
    public void KasperOpenDoorReal()
    {
        GameObject.Find("KasperDoor").GetComponent<Door>().Open();
        GameManager.events.Add("KasperQuestFinished");
        GetComponent<BoxCollider2D>().enabled = false;
        FindObjectOfType<KeyPartCounter>().UpdateText();
    }

    /// <summary>
    /// Mike moves to the "Props" layer and his collider is turned off.
    /// </summary>
    public void MikeBehindTree()
    {
        GetComponent<SpriteRenderer>().sortingLayerName = "Props";
        GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// A copy of the enabler's objectToEnable is instantiated under "Canvas", so the stored object
    /// itself stays untouched. The same pattern is used by the walkie-talkie, rednose and leg
    /// retract screens.
    /// </summary>
    public void LifeFlowerScreen()
    {
        Achievements.Completed("Let's Get Healthy Now");
        GameManager.heartsUnlocked = 2;
        Instantiate(GameObject.Find("LifeFlowerScreenEnabler").GetComponent<ObjectEnabler>().objectToEnable, GameObject.Find("Canvas").transform);
    }

    public void EnableCageDoorSoon()
    {
        // Invoke finds EnableCageDoorReal by its name as a string, so renaming that method stops
        // this call without any compile error.
        Invoke("EnableCageDoorReal", 0.5f);
    }

    void EnableCageDoorReal()
    {
        GameObject.Find("CageDoor").GetComponent<BoxCollider2D>().enabled = true;
    }

    private void DisableCutsceneOverlay()
    {
        // Both overlay methods tween the sprite's alpha over 0.5 s: to 0 to hide it and to 1 to
        // show it.
        GameObject.Find("CutsceneOverlay").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
    }
    private void EnableCutsceneOverlay()
    {
        GameObject.Find("CutsceneOverlay").GetComponent<SpriteRenderer>().DOFade(1f, 0.5f);
    }

    private void GreeceUncarryDrink()
    {
        foreach (GameObject character in GameObject.FindGameObjectsWithTag("character"))
        {
            // ContainsKey is checked first so a character with no entry in carrying is skipped
            // instead of throwing. Only characters whose stored value is not Carryable.None are
            // made to uncarry.
            if (GameManager.carrying.ContainsKey(character.name) && GameManager.carrying[character.name] != (int)Carryable.None)
            {
                character.GetComponent<PlayerMovement>().Uncarry();
            }
        }
    }

    public void GrodaFall()
    {
        // Uses the same 0.8 s delayed ground check as GreeceFall, and plays "falling" until
        // GrodaLandedScene switches to "idle".
        Invoke("StartGroundChecking", 0.8f);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Animator>().Play("falling");
    }

    void GrodaLandedScene()
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GetComponent<Animator>().Play("idle");
    }

    /// <summary>
    /// Records the achievement and event, shows the walkie-talkie on Bob and adds a copy of the
    /// screen under "Canvas".
    /// </summary>
    private void WalkieTalkieScreen()
    {
        Achievements.Completed("Communication Is Key");
        GameManager.AddEvent("GottenWalkieTalkie");
        GameObject.Find("Bob").GetComponent<PlayerMovement>().ShowWalkieTalie();
        Instantiate(GameObject.Find("WalkieTalkieScreenEnabler").GetComponent<ObjectEnabler>().objectToEnable, GameObject.Find("Canvas").transform);
    }

    /// <summary>
    /// The collider is turned off and the body made Static so that neither collisions nor gravity
    /// act against the upward Translate in Update.
    /// </summary>
    public void GrodaJumpAway()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GetComponent<Animator>().SetBool("jumping", true);
        jumpingAway = true;
        Invoke("GrodaStopJumpingAway", 4f);
    }

    private void GrodaStopJumpingAway()
    {
        jumpingAway = false;
    }

    /// <summary>
    /// Korp only gets the flying animation, while Pelican, Echo and Bullet rise through their own
    /// Update at 10 u/s. Each is destroyed after 30 s, about 300 units up, so all three need a
    /// SceneEvents component.
    /// </summary>
    private void KorpStartFlying()
    {
        GameObject.Find("Korp").GetComponent<Animator>().SetBool("isFlying", true);
        GameObject.Find("Pelican").GetComponent<SceneEvents>().flyingup = true;
        GameObject.Find("Echo").GetComponent<SceneEvents>().flyingup = true;
        GameObject.Find("Bullet").GetComponent<SceneEvents>().flyingup = true;
        Destroy(GameObject.Find("Pelican"), 30f);
        Destroy(GameObject.Find("Echo"), 30f);
        Destroy(GameObject.Find("Bullet"), 30f);
    }

    /// <summary>
    /// After a 0.6 s delay the "Dialogue2" trigger starts at this object's position; MikeCallVents2
    /// does the same with "Dialogue3".
    /// </summary>
    private void MikeCallVents()
    {
        Invoke("MikeCallVentsReal", 0.6f);
    }

    private void MikeCallVentsReal()
    {
        GameObject.Find("Dialogue2").GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
    }

    private void MikeCallVents2()
    {
        Invoke("MikeCallVents2Real", 0.6f);
    }

    private void MikeCallVents2Real()
    {
        GameObject.Find("Dialogue3").GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
    }

    /// <summary>
    /// In singleplayer, control moves from Ern to Bob before the flicker starts.
    /// </summary>
    private void RickFlash()
    {
        if (GameManager.singleplayer && GameManager.GetInstance().currentCharacterGO.name == "Ern")
        {
            GameManager.GetInstance().SwitchCharacter(GameManager.GetBob(), GameManager.GetErn());
        }

        StartCoroutine(RickFlash2());
    }

    /// <summary>
    /// Flicker timeline: on for 1 s, then off and on at gaps of 0.2, 0.4, 0.2 and 0.2 s, then four
    /// gaps of 0.1 s. It ends disabled about 2.4 s after it starts.
    /// </summary>
    private IEnumerator RickFlash2()
    {
        FindObjectOfType<AudioManager>().Play("Lightning");
        ObjectEnabler ri = GameObject.Find("RickImaginaryEnabler").GetComponent<ObjectEnabler>();
        ri.Enable();
        yield return new WaitForSeconds(1f);
        ri.Disable();
        yield return new WaitForSeconds(0.2f);
        ri.Enable();
        yield return new WaitForSeconds(0.4f);
        ri.Disable();
        yield return new WaitForSeconds(0.2f);
        ri.Enable();
        yield return new WaitForSeconds(0.2f);
        ri.Disable();
        yield return new WaitForSeconds(0.1f);
        ri.Enable();
        yield return new WaitForSeconds(0.1f);
        ri.Disable();
        yield return new WaitForSeconds(0.1f);
        ri.Enable();
        yield return new WaitForSeconds(0.1f);
        ri.Disable();
    }

    private void ErnFlyUp()
    {
        // Only co-op with a human Ern hands that player to whichever of Rick or Bob is a bot, with
        // SwitchCharacter used as in MakeSureBobIsActive. The other multiplayer modes just drop
        // Ern from the camera targets.
        if (!GameManager.singleplayer)
        {
            if (GameManager.twoplayercoop)
            {
                if (!GameManager.GetErn().GetComponent<PlayerMovement>().isBot)
                {
                    if (GameManager.GetRick().GetComponent<PlayerMovement>().isBot)
                    {
                        GameManager.GetInstance().SwitchCharacter(GameManager.GetRick(), GameManager.GetErn());
                    }
                    if (GameManager.GetBob().GetComponent<PlayerMovement>().isBot)
                    {
                        GameManager.GetInstance().SwitchCharacter(GameManager.GetBob(), GameManager.GetErn());
                    }
                    FindObjectOfType<CameraFollow>().TargetAllCharacters();
                }
            }
            else
            {
                FindObjectOfType<CameraFollow>().RemoveTargetCoop(GameManager.GetErn().transform);
            }
        }
        // Ern rises at 10 u/s through flyingup; after the 5 s delay, about 50 units,
        // BreakUpErnTeleport moves him. Switching to Ern is blocked and he is marked off-screen,
        // which AllowSwitchToErnAgain later undoes.
        GetComponent<PlayerMovement>().StartFlying();
        GetComponent<Animator>().Play("angry fly");
        GameManager.StopFollowing();
        GameManager.GetInstance().cantSwitchToErn = true;
        GameObject.Find("Ern").GetComponent<PlayerMovement>().offScreenCharacter = true;
        // Bob's and Rick's respawn point becomes "BobErnSpawnPosition" while Ern is away.
        GameObject.Find("Bob").GetComponent<PlayerMovement>().previousSavePoint = GameObject.Find("BobErnSpawnPosition").transform.position;
        GameObject.Find("Rick").GetComponent<PlayerMovement>().previousSavePoint = GameObject.Find("BobErnSpawnPosition").transform.position;
        flyingup = true;
        Invoke("BreakUpErnTeleport", 5f);
    }

    private void BreakUpErnTeleport()
    {
        // The flag is cleared before the teleport; otherwise Ern would keep rising from his new
        // position.
        flyingup = false;
        transform.position = new Vector2(186.375f, 43.75f);
        GetComponent<Animator>().SetBool("isFlying", true);
        GetComponent<Animator>().Play("fly");
    }

    private void BreakUpErnLand()
    {
        // Descends at 10 u/s for 2 s, so about 20 units, before BreakUpErnLand2 stops the descent
        // and flying.
        flyingdown = true;
        Invoke("BreakUpErnLand2", 2f);
    }

    private void BreakUpErnLand2()
    {
        flyingdown = false;
        GetComponent<PlayerMovement>().DisableFlying();
        GetComponent<Animator>().SetBool("isFlying", false);
    }

    private void AllowSwitchToErnAgain()
    {
        if (!GameManager.singleplayer)
        {
            FindObjectOfType<CameraFollow>().TargetAllCharacters();
        }
        GameManager.GetInstance().cantSwitchToErn = false;
        GameObject.Find("Ern").GetComponent<PlayerMovement>().offScreenCharacter = false;
    }

    private void HeadquartersKnockout()
    {
        // The chapter event and the quest are recorded before the instant fade, whose callback
        // loads the "Chapter 4" scene.
        GameManager.AddEvent("Chapter 4");
        GameManager.CompletedQuest("Reach Life Inc Headquarters");
        FindObjectOfType<FadeToBlack>().StartInstantFunction(LoadChapterFourIntro);
        GameManager.GetErn().GetComponent<PlayerMovement>().DisableFlying();
    }

    public void LoadChapterFourIntro()
    {
        SceneManager.LoadScene("Chapter 4");
    }

    public void GreeceFallRaveBoss()
    {
        // Same delayed ground check as GreeceFall, without the spin. Update routes the landing to
        // GreeceLandedSceneRaveBoss when the scene is "Rave Boss".
        Invoke("StartGroundChecking", 0.8f);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Animator>().Play("standing");
    }

    void GreeceLandedSceneRaveBoss()
    {
        FindObjectOfType<CameraShake>().ShakeDefault();
        // The body stays Dynamic for 0.5 s after the shake before GreeceLandedSceneRaveBoss2 makes
        // it Static.
        Invoke("GreeceLandedSceneRaveBoss2", 0.5f);
    }

    void GreeceLandedSceneRaveBoss2()
    {
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
    }

    public void GreeceBloodParticles()
    {
        GameObject.Find("GreeceBloodParticles").GetComponent<ParticleSystem>().Play();
        FindObjectOfType<AudioManager>().Play("GreeceStab");
    }

    public void RaveKnifeSound()
    {
        FindObjectOfType<AudioManager>().Play("RaveKnife");
    }
    
    private void RaveBossScream()
    {
        FindObjectOfType<AudioManager>().Play("GhostScream");
    }

    private void BeginRaveFight()
    {
        FindObjectOfType<FadeToBlack>().StartWhiteFade(BeginRaveFight2);
    }
    /// <summary>
    /// Runs as the white fade's callback. The camera lock fields are written to LevelOptions first
    /// and only then applied through UpdateCameraOptions, so the order matters.
    /// </summary>
    public void BeginRaveFight2()
    {
        GameObject.Find("Bob").GetComponent<Animator>().Play("idle");
        GameObject.Find("Ern").GetComponent<Animator>().Play("idle");
        GameObject.Find("Rick").GetComponent<Animator>().Play("idle");
        FindObjectOfType<CameraFollow>().StopFollowingNonPlayerTarget();
        FindObjectOfType<AudioManager>().Play("GhostlyHit");
        GameManager.GetInstance().cantToggleFollow = false;
        GameObject.Find("Door1").GetComponent<Door>().Close();
        LevelOptions lvlOptions = FindObjectOfType<LevelOptions>();
        GameObject.Find("Greece").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        lvlOptions.lockedX = true;
        lvlOptions.lockedY = true;
        lvlOptions.lockedPosition = new Vector2(142f, 29f);
        lvlOptions.zoomout = 1;
        FindObjectOfType<CameraFollow>().UpdateCameraOptions();
        // Deactivating this object stops any coroutines running on this component.
        gameObject.SetActive(false);
    }

    private void RudolphRednose()
    {
        GameObject.Find("RudolphRednoseEnabler").GetComponent<ObjectEnabler>().Enable();
        // Both rednose methods need a child named "rednose" to flash.
        GameManager.FlashWhite(transform.Find("rednose").GetComponent<SpriteRenderer>());
        FindObjectOfType<AudioManager>().Play("Rednose");
    }
    private void RudolphRednoseOff()
    {
        GameObject.Find("RudolphRednoseEnabler").GetComponent<ObjectEnabler>().Disable();
        GameManager.FlashWhite(transform.Find("rednose").GetComponent<SpriteRenderer>());
    }

    private void RednoseScreen()
    {
        Achievements.Completed("Your Time to Shine");
        GameManager.AddEvent("GottenRednose");
        GameObject.Find("Rick").GetComponent<PlayerMovement>().rednoseUnlocked = true;
        Instantiate(GameObject.Find("RednoseScreenEnabler").GetComponent<ObjectEnabler>().objectToEnable, GameObject.Find("Canvas").transform);
    }

    private void RickPanic0()
    {
        FindObjectOfType<AudioManager>().Play("Lightning");
        FindObjectOfType<Music>().Play("RickPanic");
    }

    private void RickPanic()
    {
        StartCoroutine(RickPanic2());
    }

    /// <summary>
    /// Timeline from start: the light tweens to 1 over 1 s, dips to 0.4 at 8 s and back at 9.2 s,
    /// dips again at 14.4 s and back at 15.6 s. The music fades at 16.8 s, the light starts a 5 s
    /// fade to 0 at 18 s and Rick goes idle at 22 s, one second before the light reaches 0.
    /// </summary>
    private IEnumerator RickPanic2()
    {
        GetComponent<NPC>().walkSpeed = -0.8f;
        UnityEngine.Experimental.Rendering.Universal.Light2D li = GameObject.Find("WhiteLight").GetComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>();
        // DOTween.To drives the intensity through a getter and setter pair because it is a plain
        // property.
        DOTween.To(() => li.intensity, x => li.intensity = x, 1f, 1f);
        GameObject.Find("RickPanicGlitchy").GetComponent<Animator>().Play("play");
        yield return new WaitForSeconds(8f);
        DOTween.To(() => li.intensity, x => li.intensity = x, 0.4f, 1f);
        yield return new WaitForSeconds(1.2f);
        DOTween.To(() => li.intensity, x => li.intensity = x, 1f, 0.7f);
        yield return new WaitForSeconds(0.7f);
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(4f);
        DOTween.To(() => li.intensity, x => li.intensity = x, 0.4f, 1f);
        yield return new WaitForSeconds(1.2f);
        DOTween.To(() => li.intensity, x => li.intensity = x, 1f, 0.7f);
        yield return new WaitForSeconds(0.7f);
        yield return new WaitForSeconds(0.5f);
        FindObjectOfType<Music>().FadeOut();
        yield return new WaitForSeconds(1.2f);
        DOTween.To(() => li.intensity, x => li.intensity = x, 0f, 5f);
        yield return new WaitForSeconds(4f);
        GameObject.Find("Rick").GetComponent<Animator>().Play("idle");
    }

    private void ElevatorGuardsCloseDoors()
    {
        GameObject.Find("Door").GetComponent<Door>().Close();
        GameObject.Find("Door (1)").GetComponent<Door>().Close();
    }

    private void ElevatorGuardsStartMoving()
    {
        // The elevator and the theme start together, and Invoke switches the music to "Vents" 35 s
        // later.
        GameObject.Find("Elevator").GetComponent<MovingPlatform>().StartMoving();
        FindObjectOfType<Music>().Play("Experiment Theme");
        Invoke("ElevatorGuardsStopMusic", 35f);
    }

    private void ElevatorGuardsStopMusic()
    {
        FindObjectOfType<Music>().Play("Vents");
    }

    private void DisableWalkieTalkie()
    {
        // The two flags are always set as opposite values, so only one change is pending for the
        // next sentence.
        FindObjectOfType<DialogueManager>().enableWalkieTalkieNextSentence = false;
        FindObjectOfType<DialogueManager>().disableWalkieTalkieNextSentence = true;
    }

    private void EnableWalkieTalkie()
    {
        FindObjectOfType<DialogueManager>().disableWalkieTalkieNextSentence = false;
        FindObjectOfType<DialogueManager>().enableWalkieTalkieNextSentence = true;
    }

    private void UnlockIndustrialDoor()
    {
        GameObject.Find("IndustrialDoor").GetComponent<CageDoor>().Unlock();
    }

    public void ScannerSound()
    {
        FindObjectOfType<AudioManager>().Play("Scanner");
    }



    private void LegRetractScreen()
    {
        // Unlocks leg retract on Bob, records the achievement, event and quest, and shows the
        // screen copy.
        Achievements.Completed("Who Needs Legs?");
        GameManager.AddEvent("GottenLegRetract");
        GameManager.CompletedQuest("Search the Biosphere Top");
        GameObject.Find("Bob").GetComponent<PlayerMovement>().legRetractUnlocked = true;
        Instantiate(GameObject.Find("LegRetractScreenEnabler").GetComponent<ObjectEnabler>().objectToEnable, GameObject.Find("Canvas").transform);
    }

    private void BulletFlyOver()
    {
        // The level switch runs from the fade callback, after the screen has faded.
        FindObjectOfType<FadeToBlack>().StartFade(BulletFlyOver2);
    }

    private void BulletFlyOver2()
    {
        GameObject.Find("FlyOverSwitchLevel").GetComponent<SwitchLevel>().Switch();
    }

    private void KorpKrewJingle()
    {
        StartCoroutine(KorpKrewJingleReal());
    }

    private IEnumerator KorpKrewJingleReal()
    {
        FindObjectOfType<AudioManager>().Play("KorpKrewJingle");
        yield return new WaitForSeconds(4f);
        // After the 4 s jingle, the previous song fades back in.
        FindObjectOfType<Music>().FadeBackInOldSong();
    }

    private void JimmyFallingFloor()
    {
        // The chapter event and quest are recorded before the coroutine starts, so they are in
        // place even if the scene changes mid-sequence.
        GameManager.AddEvent("Chapter 5");
        GameManager.CompletedQuest("Get back to Groda");
        StartCoroutine(JimmyFallingFloor2());
    }

    private IEnumerator JimmyFallingFloor2()
    {
        // The floor reference is taken before the waits.
        Transform floor = GameObject.Find("JimmyFallingFloor").transform;
        // Seven shakes 0.1 s apart (0.7 s) plus the 1.4 s pause mean the floor starts dropping 2.1
        // s in.
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(1.4f);
        floor.DOMoveY(-50f, 2.7f, false);
        // The collider turns off as the 2.7 s drop to y -50 begins, and the three Dynamic bodies
        // fall under gravity. The scene loads 2.3 s later, before the floor tween ends.
        floor.gameObject.GetComponent<TilemapCollider2D>().enabled = false;
        GameObject.Find("Groda").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GameObject.Find("Rave").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GameObject.Find("Mike").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GameObject.Find("Bob").GetComponent<Animator>().Play("surprised");
        GameObject.Find("Ern").GetComponent<Animator>().Play("surprised");
        GameObject.Find("Rick").GetComponent<Animator>().Play("surprised");

        yield return new WaitForSeconds(2.3f);
        FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene("Jimmy Falling");
    }

    private void JimmyTestingQuarters()
    {
        transform.Find("Barrier").GetComponent<BoxCollider2D>().enabled = true;
    }

    private void GrodaRescueCenterTopOpenDoor()
    {
        GameObject.Find("TopDoor").GetComponent<Door>().Open();
        GameManager.AddEvent("GrodaRescueCenterTopOpenedDoor");
    }

    /// <summary>
    /// Speech bubble heights for the bench scene: Ern 2.5, Bob 1.5 and Rick 0.
    /// </summary>
    private void BenchScene()
    {
        GameObject.Find("Ern").GetComponent<NPC>().bubbleHigher = 2.5f;
        GameObject.Find("Bob").GetComponent<NPC>().bubbleHigher = 1.5f;
        GameObject.Find("Rick").GetComponent<NPC>().bubbleHigher = 0f;
    }

    private void JimmyChaseStart()
    {
        FindObjectOfType<FadeToBlack>().StartWhiteFade(JimmyChaseStart2);
    }

    private void JimmyChaseStart2()
    {
        GameObject.Find("JimmyEnabler").GetComponent<ObjectEnabler>().Enable();
        GetComponent<SpriteRenderer>().sortingLayerName = "BackgroundTiles";
        GetComponent<SpriteRenderer>().sortingOrder = -1;
        // localPosition is set after parenting, so (-1.125, 3.25) is measured from "JimmyLarge".
        transform.parent = GameObject.Find("JimmyLarge").transform;
        transform.localPosition = new Vector2(-1.125f, 3.25f);
    }

    private void JimmyChaseStartReal()
    {
        GameManager.AddEvent("JimmyChaseStarted");
        FindObjectOfType<JimmyChase>().enabled = true;
        FindObjectOfType<CameraFollow>().StopFollowingNonPlayerTarget();
        GameManager.GetInstance().talkFrozen = false;
    }

    private void DisableCollider()
    {
        GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so Mike has to be active by the time the next
    /// two lines look him up.
    /// </summary>
    private void CidFightEnableMike()
    {
        GameObject.Find("MikeObjectEnabler").GetComponent<ObjectEnabler>().Enable();
        GameObject.Find("Mike").GetComponent<Animator>().SetBool("shooting", true);
        GameObject.Find("Mike").GetComponent<Animator>().Play("shoot idle");
    }

    private void CidFightClaws()
    {
        // Each claw gets its matching character as target before being switched on.
        GameObject.Find("Metal Claw Bob").GetComponent<MetalClaw>().target = GameObject.Find("Bob");
        GameObject.Find("Metal Claw Bob").GetComponent<MetalClaw>().on = true;
        GameObject.Find("Metal Claw Ern").GetComponent<MetalClaw>().target = GameObject.Find("Ern");
        GameObject.Find("Metal Claw Ern").GetComponent<MetalClaw>().on = true;
        GameObject.Find("Metal Claw Rick").GetComponent<MetalClaw>().target = GameObject.Find("Rick");
        GameObject.Find("Metal Claw Rick").GetComponent<MetalClaw>().on = true;
    }

    private void CidFightBegin()
    {
        GameManager.AddEvent("CidFightAgain");
        GetComponent<CidBoss>().enabled = true;
        // Bob takes control of Mike in shooting mode with the claw capture cleared, and the prompt
        // trigger and the door are set for the fight.
        GameObject.Find("Bob").GetComponent<PlayerMovement>().StartControllingMike();
        GameObject.Find("Bob").GetComponent<PlayerMovement>().mikeShooting = true;
        GameObject.Find("Bob").GetComponent<PlayerMovement>().clawCaptured = false;
        GameObject.Find("BehindDoor").GetComponent<Door>().Close();
        GameObject.Find("ShootPromptTrigger").GetComponent<BoxCollider2D>().enabled = true;
        FindObjectOfType<Music>().PlayIfNotPlaying("CidFight");
    }

    /// <summary>
    /// Releases all three claws, gives control back from Mike, allows switching again and opens the
    /// exit door.
    /// </summary>
    private void CidFightRelease()
    {
        GameObject.Find("Metal Claw Bob").GetComponent<MetalClaw>().Release();
        GameObject.Find("Metal Claw Ern").GetComponent<MetalClaw>().Release();
        GameObject.Find("Metal Claw Rick").GetComponent<MetalClaw>().Release();
        GameObject.Find("Bob").GetComponent<PlayerMovement>().StopControllingMike();
        GameManager.GetInstance().noswitch = false;
        GameObject.Find("RightDoor").GetComponent<Door>().Open();
    }

    private void MakeSureBobIsActive()
    {
        // Switching is locked before any forced switch, so the player can't leave Bob afterwards.
        GameManager.GetInstance().noswitch = true;
        if (GameManager.singleplayer)
        {
            if (GameManager.GetInstance().currentCharacterGO.name != "Bob")
            {
                GameManager.GetInstance().SwitchCharacter(GameManager.GetBob(), null);
            }
        }
        else if (GameManager.twoplayercoop)
        {
            // Bob goes to player one's character. For example, if player one plays Ern and player
            // two plays Rick with Bob as the bot, the Ern player is moved onto Bob.
            if (GameManager.tpcWhichPlayerIsBot == "Bob")
            {
                print("No player is Bob! Assigning it to player 1.");
                GameObject assigned;
                if (GameManager.ErnInput == GameManager.playerOneInput)
                {
                    assigned = GameManager.GetErn();
                }
                else
                {
                    assigned = GameManager.GetRick();
                }
                GameManager.GetInstance().SwitchCharacter(GameManager.GetBob(), assigned);
                FindObjectOfType<CameraFollow>().TargetAllCharacters();
            }
        }
    }

    /// <summary>
    /// LevelOptions and CameraFollow each keep their own lockedY, so both are written to keep them
    /// in step.
    /// </summary>
    private void NoLockY()
    {
        FindObjectOfType<LevelOptions>().lockedY = false;
        FindObjectOfType<CameraFollow>().lockedY = false;
    }

    private void LockY()
    {
        FindObjectOfType<LevelOptions>().lockedY = true;
        FindObjectOfType<CameraFollow>().lockedY = true;
    }

    /// <summary>
    /// Both animators play "jump out", the collider is turned off so nothing collides with this
    /// object, and the glass shatter sound plays.
    /// </summary>
    private void CidJumpOut()
    {
        GetComponent<Animator>().Play("jump out");
        GameObject.Find("CidJumpOut").GetComponent<Animator>().Play("jump out");
        GetComponent<BoxCollider2D>().enabled = false;
        FindObjectOfType<AudioManager>().Play("Glass Shatter");
    }

    private void OutsideAmbience()
    {
        FindObjectOfType<Music>().Play("Outside");
    }

    private void QPiePopUp()
    {
        GameManager.GetBob().GetComponent<Animator>().Play("surprised");
        GameManager.GetErn().GetComponent<Animator>().Play("surprised");
        GameManager.GetRick().GetComponent<Animator>().Play("surprised");
        GameObject.Find("Mike").GetComponent<Animator>().Play("neutral");
        // Q-Pie rises to 69.625 over 2.5 s. The characters start 0.3 s later and take 1.3 s, so
        // they arrive at about 1.6 s, ahead of it.
        GameObject.Find("Giant Q-Pie").transform.DOMoveY(69.625f, 2.5f, false);
        Invoke("QPiePopUp2", 0.3f);
    }

    private void QPiePopUp2()
    {
        GameManager.GetBob().transform.DOMoveY(69.625f, 1.3f, false);
        GameManager.GetErn().transform.DOMoveY(69.625f, 1.3f, false);
        GameManager.GetRick().transform.DOMoveY(69.625f, 1.3f, false);
        GameObject.Find("Mike").transform.DOMoveY(69.625f, 1.3f, false);
        // The fade starts while the characters are still rising; its callback loads "Final Boss"
        // through Saving and not SceneManager.
        FindObjectOfType<FadeToBlack>().StartFade(QPiePopUp3);
    }

    private void QPiePopUp3()
    {
        FindObjectOfType<Saving>().LoadScene("Final Boss");
    }

    private void EnableKorp()
    {
        GameObject.Find("KorpObjectEnabler").GetComponent<ObjectEnabler>().Enable();
    }

    public void EnableGrabbing()
    {
        // forceFly is set before StartFlying. Grab triggers are enabled on Bob and Rick, who are
        // marked off-screen, and switching and follow toggling are locked.
        GameManager.GetErn().GetComponent<PlayerMovement>().forceFly = true;
        GameManager.GetErn().GetComponent<PlayerMovement>().StartFlying();

        GameManager.GetBob().GetComponent<PlayerMovement>().grabTrigger.SetActive(true);
        GameManager.GetRick().GetComponent<PlayerMovement>().grabTrigger.SetActive(true);

        GameManager.GetBob().GetComponent<PlayerMovement>().offScreenCharacter = true;
        GameManager.GetRick().GetComponent<PlayerMovement>().offScreenCharacter = true;

        GameManager.GetInstance().noswitch = true;
        GameManager.StopFollowing();
        GameManager.GetInstance().cantToggleFollow = true;
        if (GameManager.singleplayer)
        {
            if (GameManager.GetInstance().currentCharacterGO.name != "Ern")
            {
                GameManager.GetInstance().SwitchCharacter(GameManager.GetErn(), null);
            }
        }
        else if (GameManager.twoplayercoop)
        {
            if (GameManager.tpcWhichPlayerIsBot == "Ern")
            {
                print("CO-OP: No player is Ern! Assigning it to player 1.");
                GameObject assigned;
                // For example, if player one plays Rick and player two plays Bob with Ern as the
                // bot, Rick's player takes Ern and Rick becomes the bot, so the check below then
                // gives Rick to Bob's player.
                if (GameManager.BobInput == GameManager.playerOneInput)
                {
                    assigned = GameManager.GetBob();
                }
                else
                {
                    assigned = GameManager.GetRick();
                }
                GameManager.GetInstance().SwitchCharacter(GameManager.GetErn(), assigned);
                FindObjectOfType<CameraFollow>().TargetAllCharacters();
            }
            // Rick attacks on his own player's Ability in the flying phase, so he needs a player
            // too. Both checks can run in the same call: the switch above can leave Rick the bot.
            if (GameManager.tpcWhichPlayerIsBot == "Rick")
            {
                print("CO-OP: No player is Rick! Assigning it to the player currently playing Bob.");
                GameObject assigned = GameManager.GetBob();
                GameManager.GetInstance().SwitchCharacter(GameManager.GetRick(), assigned);
                FindObjectOfType<CameraFollow>().TargetAllCharacters();
            }
        }


    }


    private void MikeGetUp()
    {
        // Resets Mike's rotation and scale, puts him at y -0.625 and moves him back to the
        // "Default" layer.
        GameObject.Find("Mike").GetComponent<Animator>().Play("ending flash");
        GameObject.Find("Mike").transform.eulerAngles = Vector3.zero;
        GameObject.Find("Mike").transform.localScale = new Vector2(1, 1);
        GameObject.Find("Mike").transform.position = new Vector2(GameObject.Find("Mike").transform.position.x, -0.625f);
        GameObject.Find("Mike").GetComponent<SpriteRenderer>().sortingLayerName = "Default";
    }
    private void MikeFlashSound()
    {
        FindObjectOfType<AudioManager>().Play("MikeEndingFlash");
    }

    private void MikeLieDown()
    {
        // Stops Mike's walking, lowers his bubble, plays the "sleep" animation, flips him and
        // turns him 90 degrees about z at y -3.25.
        GameObject.Find("Mike").GetComponent<NPC>().moveToX = 0f;
        GameObject.Find("Mike").GetComponent<NPC>().bubbleHigher = 0f;
        GameObject.Find("Mike").GetComponent<Animator>().SetFloat("speed", 0f);
        GameObject.Find("Mike").GetComponent<Animator>().Play("sleep");
        GameObject.Find("Mike").GetComponent<SpriteRenderer>().flipY = true;
        GameObject.Find("Mike").GetComponent<SpriteRenderer>().flipX = false;
        GameObject.Find("Mike").transform.position = new Vector2(GameObject.Find("Mike").transform.position.x, -3.25f);
        GameObject.Find("Mike").transform.eulerAngles = new Vector3(0, 0, 90);
        GameObject.Find("Mike").GetComponent<SpriteRenderer>().sortingLayerName = "Props 2";
    }

    private void MikeEvenSlower()
    {
        // A lower value than the -0.8 that RickPanic2 uses for its NPC walk speed.
        GameObject.Find("Mike").GetComponent<NPC>().walkSpeed = -0.5f;
    }

    private void MikeDie()
    {
        FindObjectOfType<AudioManager>().Play("MikeDie");
        // Destroys both spark objects; Destroy does nothing when Find returns null.
        Destroy(GameObject.Find("MikeSpark1"));
        Destroy(GameObject.Find("MikeSpark2"));
    }

    // CREDITS *********************

    private void Credits()
    {
        // In-game menus are blocked and talking is frozen for the whole credits run, and the later
        // scenes set talkFrozen again.
        FindObjectOfType<PauseMenu>().inGameMenus = true;
        GameManager.GetInstance().talkFrozen = true;
        // The first target is placed 5.08 units below the camera and the camera jumps to it.
        // NoLockY then lets the camera follow it on its 6 s climb to y 46.25.
        GameObject.Find("CreditsTargetFirst").transform.position = new Vector2(FindObjectOfType<CameraFollow>().gameObject.transform.position.x, FindObjectOfType<CameraFollow>().gameObject.transform.position.y - 5.08f);
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("CreditsTargetFirst").transform);
        FindObjectOfType<CameraFollow>().JumpToNonPlayerTarget();
        NoLockY();
        GameObject.Find("CreditsTargetFirst").transform.DOMoveY(46.25f, 6f, false);
        FindObjectOfType<Music>().Play("Credits");
        // The logo appears at 1.3 s and scene 2 starts at 5 s, one second before the target's
        // climb ends.
        Invoke("CreditsLogo", 1.3f);
        Invoke("CreditsStartScene2", 5f);
    }

    private void CreditsLogo()
    {
        GameObject go = Instantiate(GameObject.Find("LogoEnabler").GetComponent<ObjectEnabler>().objectToEnable, GameManager.GetCanvas().transform);
        go.GetComponent<Image>().DOFade(1f, 1f);
        // Renamed so CreditsStartScene2 and CreditsScene2 can find this copy by name.
        go.name = "CreditsLogoInstance";
    }

    private void CreditsStartScene2()
    {
        GameManager.GetInstance().talkFrozen = true;
        FindObjectOfType<FadeToBlack>().StartFade(CreditsScene2);
        // The logo fades over 1 s while the screen fade runs, and CreditsScene2 destroys it
        // afterwards.
        GameObject.Find("CreditsLogoInstance").GetComponent<Image>().DOFade(0f, 1f);
    }

    private void CreditsScene2()
    {
        Destroy(GameObject.Find("CreditsLogoInstance"));
        StartCoroutine(CreditsScene2Co());
    }

    /// <summary>
    /// Each text scene fades its texts in over 1 s, holds, fades out over 1 s and waits 1 s before
    /// the next screen fade, so this one takes 7 s.
    /// </summary>
    private IEnumerator CreditsScene2Co()
    {
        GameObject.Find("CreditsTarget2").transform.DOMoveX(-65.5f, 15f);
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("CreditsTarget2").transform);
        FindObjectOfType<CameraFollow>().JumpToNonPlayerTarget();
        GameObject go = Instantiate(GameObject.Find("CreatedBy").GetComponent<ObjectEnabler>().objectToEnable, GameManager.GetCanvas().transform);
        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        yield return new WaitForSeconds(6f);
        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<FadeToBlack>().StartFade(CreditsScene3);
    }

    private void CreditsScene3()
    {
        StartCoroutine(CreditsScene3Co());
    }

    private IEnumerator CreditsScene3Co()
    {
        // The characters are placed, talking sounds are muted and the Groda dialogue starts at
        // this object's position.
        GameManager.GetInstance().talkFrozen = true;
        GameManager.GetBob().transform.position = new Vector2(504.75f, -2.875f);
        GameManager.GetErn().transform.position = new Vector2(510f, -1.875f);
        GameManager.GetRick().transform.position = new Vector2(515.875f, -1.25f);
        GameManager.GetInstance().dialogueDontMakeTalkingSound = true;
        GameObject.Find("CreditsGrodaTrigger").GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("CreditsTarget3").transform);
        FindObjectOfType<CameraFollow>().JumpToNonPlayerTarget();
        GameObject go = Instantiate(GameObject.Find("MusicBy").GetComponent<ObjectEnabler>().objectToEnable, GameManager.GetCanvas().transform);
        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        yield return new WaitForSeconds(6f);
        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<FadeToBlack>().StartFade(CreditsScene4);
    }

    private void CreditsScene4()
    {
        StartCoroutine(CreditsScene4Co());
    }

    private IEnumerator CreditsScene4Co()
    {
        GameManager.GetInstance().talkFrozen = true;
        // The camera target slides to x -671.125 over 20 s, while the walkers and the three
        // characters head to about -753.
        GameObject.Find("CreditsTarget4").transform.DOMoveX(-671.125f, 20f);
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("CreditsTarget4").transform);
        FindObjectOfType<CameraFollow>().JumpToNonPlayerTarget();
        GameObject go = Instantiate(GameObject.Find("AdditionalArt").GetComponent<ObjectEnabler>().objectToEnable, GameManager.GetCanvas().transform);
        GameObject.Find("GrodaWalking").GetComponent<NPC>().moveToX = -753.25f;
        GameObject.Find("HundWalking").GetComponent<NPC>().moveToX = -749.125f;
        GameManager.GetBob().transform.position = new Vector2(-565.07f, -2.875001f);
        GameManager.GetErn().transform.position = new Vector2(-560.73f, -1.88f);
        GameManager.GetRick().transform.position = new Vector2(-555.54f, -1.234998f);
        GameManager.GetBob().GetComponent<NPC>().moveToX = -753.25f;
        GameManager.GetErn().GetComponent<NPC>().moveToX = -753.25f;
        GameManager.GetRick().GetComponent<NPC>().moveToX = -753.25f;

        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(1f, 1);
        yield return new WaitForSeconds(5.5f);
        // RaveWalking flips at 5.5 s and the texts fade out half a second later.
        GameObject.Find("RaveWalking").GetComponent<SpriteRenderer>().flipX = true;
        yield return new WaitForSeconds(0.5f);
        go.transform.Find("CreditsText1").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        go.transform.Find("CreditsText2").GetComponent<TextMeshProUGUI>().DOFade(0f, 1);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<FadeToBlack>().StartFade(CreditsScene5);
    }

    private void CreditsScene5()
    {
        StartCoroutine(CreditsScene5Co());
    }

    private IEnumerator CreditsScene5Co()
    {
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("CreditsTarget5").transform);
        FindObjectOfType<CameraFollow>().JumpToNonPlayerTarget();
        GameObject go = Instantiate(GameObject.Find("Scrolling").GetComponent<ObjectEnabler>().objectToEnable, GameManager.GetCanvas().transform);
        // Sibling index 0 makes it the canvas's first child, so it draws behind the canvas's other
        // UI.
        go.transform.SetSiblingIndex(0);
        yield return new WaitForSeconds(27f);
        GameManager.AddEvent("CompletedGame");
        // customSceneValue is set before Save, so the save written after the 27 s scroll carries
        // "Exit Room".
        FindObjectOfType<Saving>().customSceneValue = "Exit Room";
        FindObjectOfType<Saving>().Save("100");
        FindObjectOfType<FadeToBlack>().StartFade(LoadMainMenu);
    }

    private void LoadMainMenu()
    {
        // Called as the final fade's callback and loads the "End Screen" scene.
        SceneManager.LoadScene("End Screen");
    }

    private void Zelda()
    {
        // The event is recorded, this collider turned off and the animal made Dynamic so it falls
        // under gravity.
        GameManager.AddEvent("Zelda");
        GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("CollectibleAnimal").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }

    private void RescueMissionStarted()
    {
        // FindObjectsOfType only returns active objects, so only the animals active at that moment
        // get glitter.
        foreach (CollectibleAnimal animal in FindObjectsOfType<CollectibleAnimal>())
        {
            animal.SpawnGlitter();
        }
    }

    private void FlipScale()
    {
        // Negating x mirrors the object, so two calls restore it. LookRightScale, by contrast,
        // resets both axes to 1.
        transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
    }

    private void DisableBoxCollider()
    {
        GetComponent<BoxCollider2D>().enabled = false;
    }

    private void LookRightScale()
    {
        transform.localScale = new Vector2(1f, 1f);
    }

    private void HundAnimalCount1()
    {
        // Any language value other than "German" gets the English sentence.
        if (GameManager.language == "German")
        {
            FindObjectOfType<DialogueManager>().customSent = GameManager.collectedAnimals.Count.ToString() + " TIERE GEFUNDEN!!";
        }
        else
        {
            FindObjectOfType<DialogueManager>().customSent = GameManager.collectedAnimals.Count.ToString() + " ANIMALS!";
        }
    }

    private void HundAnimalCount2()
    {
        // Total animals minus collected minus one; for example, 20 sprites with 5 collected gives
        // 14.
        int totalanimalsleft = GameManager.GetInstance().animalSprites.Length - GameManager.collectedAnimals.Count - 1;
        if (GameManager.language == "German")
        {
            FindObjectOfType<DialogueManager>().customSent = totalanimalsleft.ToString() + " TIERE DA DRAUßEN!";
        }
        else
        {
            FindObjectOfType<DialogueManager>().customSent = totalanimalsleft.ToString() + " LEFT OUT THERE!";
        }
    }

    private void MonitorHangoutSpotOn()
    {
        GameObject.Find("Monitor").GetComponent<Monitor>().On();
    }
    private void MonitorHangoutSpotOff()
    {
        GameObject.Find("Monitor").GetComponent<Monitor>().Off();
    }

    public void ChinaChimpFall()
    {
        GameManager.AddEvent("ChinaChimpFallen");
        // Same delayed-check pattern as the other falls, but the landing is the fixed height 20.25
        // in Update and not a ground overlap.
        Invoke("StartGroundChecking", 0.5f);
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Animator>().Play("hat fall down");
    }

    void ChinaChimpLandedScene()
    {
        checkGrounded = false;
        FindObjectOfType<CameraShake>().ShakeDefault();
        // Kinematic with zero velocity stops the fall at the snapped height.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    private void ControlPhoneDontRegisterNextClick()
    {
        GameObject.Find("ControlPhone").GetComponent<ControlPhone>().dontRegisterNextClick = true;
    }

    private void BobControlMikeCutscene()
    {
        // Bob takes control of Mike, turns around and has noBetterJump set;
        // BobControlMikeCutsceneJump then jumps straight up.
        GetComponent<Animator>().SetBool("meetup", true);
        GameManager.GetBob().GetComponent<PlayerMovement>().StartControllingMike();
        GameManager.GetBob().GetComponent<PlayerMovement>().Flip();
        GameManager.GetBob().GetComponent<PlayerMovement>().noBetterJump = true;
    }

    private void BobControlMikeCutsceneJump()
    {
        GameManager.GetBob().GetComponent<PlayerMovement>().Jump(Vector2.up);
    }

    private void BobControlMikeCutsceneStop()
    {
        GameManager.GetBob().GetComponent<PlayerMovement>().StopControllingMike();
        // Once Mike is deactivated, GameObject.Find("Mike") returns null.
        GameObject.Find("Mike").SetActive(false);
    }

    private void KnockoutSound()
    {
        // The knockout sound plays only in these two scenes.
        if (GameManager.currentSceneName == "Headquarters" || GameManager.currentSceneName == "Hangout Spot")
        {
            FindObjectOfType<AudioManager>().Play("GuardKnockOut");
        }
    }
    private void SlowerCameraSmoothSpeed()
    {
        // A smaller smoothSpeed makes the camera trail further behind; ResetCameraSmoothSpeed sets
        // it back to 0.2.
        FindObjectOfType<CameraFollow>().smoothSpeed = 0.05f;
    }
    private void ResetCameraSmoothSpeed()
    {
        FindObjectOfType<CameraFollow>().smoothSpeed = 0.2f;
    }
}
