/*
 * Drives one character of a 2D platformer, named Bob, Ern or Rick, either under a human input
 * player or as a bot that follows a leader. Update turns input and state into horizontalMove and
 * verticalMove, checks ground and walls, and runs abilities and jumps. FixedUpdate passes those
 * values to Move and adds extra gravity. Carried items, hearts, unlocks and mode flags live in
 * static GameManager fields, and this component writes into other characters' instances for
 * following, jump replay and respawn. While controlling Mike, rb, spriteRenderer, animator and
 * currentTransform point at that object, so the same code moves it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Luminosity.IO;
using UnityEngine.Experimental.Rendering.Universal;
using DG.Tweening;
using System;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Selects which input player's buttons and axes this character reads. Outside singleplayer,
    /// SetCorrectPlayerInputs overwrites it from GameManager.
    /// </summary>
    public PlayerID playerID;
    public Animator animator;
    public BoxCollider2D boxCollider;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb;
    /// <summary>
    /// Base horizontal speed before the run doubling. FixedUpdate multiplies it by the physics step
    /// and Move multiplies by 12, so with a 0.02 s step walking gives 40 × 0.02 × 12 = 9.6 units
    /// per second and running gives 19.2.
    /// </summary>
    public float runSpeed = 40f;
    /// <summary>
    /// Per-frame movement intent, written by Update from input, following, swimming or pipe gliding
    /// and consumed in FixedUpdate.
    /// </summary>
    public float horizontalMove;
    public float verticalMove;
    public bool isJumping;
    public bool isFlying;
    public bool isAttacking;
    public bool isSwimming;
    float swimfade;
    /// <summary>
    /// Bots read no movement input because canMove stays false for them. Their jumps come from
    /// JumpTrigger replays, and FixedUpdate uses holdTimer instead of the Jump button to decide
    /// jump height.
    /// </summary>
    public bool isBot;
    bool setinput;
    /// <summary>
    /// Set on every other character by FollowMe; while true, Update steers this character toward
    /// following along the x axis.
    /// </summary>
    public bool follower;
    public bool followWalkingRight;
    public bool followWalkingLeft;
    /// <summary>
    /// Extra gravity factors used by FixedUpdate. While falling, 0.2 of gravity is added per
    /// physics step; while rising with Jump released, 0.5 is added. With gravity y of -9.81 and
    /// normal gravity scale, that is about -1.96 and -4.9 per step.
    /// </summary>
    float fallMultiplier = 1.2f;
    float lowJumpMultiplier = 1.5f;
    /// <summary>
    /// Multiplier of 1 or 2 for follower walking. It becomes 2 once the follower is more than a
    /// unit past its walk threshold and stays 2 until the follower stops.
    /// </summary>
    public int followSprint = 1;
    public float jumpForce = 400f;
    /// <summary>
    /// The leader this follower tracks. FollowMe sets it and StopFollowing clears it.
    /// </summary>
    public GameObject following;
    public bool leader;
    /// <summary>
    /// Recomputed each Update from the blocking flags. It is false for bots and during attacks,
    /// waits, death, off-screen time, pipe gliding, pause, claw capture and grabs.
    /// </summary>
    bool canMove;
    /// <summary>
    /// Vibration only runs while this is true and the ControllerVibration preference is set.
    /// </summary>
    bool xinput = true;
    /// <summary>
    /// Gravity scale captured in Start. The ratio rb.gravityScale / originalGravity is multiplied
    /// into jump, slide and gravity terms. It is 1 normally, -1 when DisableFlying restores gravity
    /// for an upside-down character, and 0 while flying or swimming, which cancels those forces.
    /// </summary>
    [HideInInspector]
    public float originalGravity;
    /// <summary>
    /// For bots, the seconds a replayed jump counts as still held. It is copied from the
    /// JumpTrigger and counted down each frame, and the low-jump gravity only applies once it
    /// reaches zero.
    /// </summary>
    public float holdTimer;
    /// <summary>
    /// Logical facing. Flip toggles it together with the mirrored scale and the wall probe
    /// assignment.
    /// </summary>
    public bool FacingRight = true;
    [HideInInspector]
    public bool isTalking = false;
    GameObject cageDoorZone;
    bool insideTalkZone;
    GameObject previousNPC;
    /// <summary>
    /// Swim direction fed to the rotation code. The z of 4096 it gets from input keeps the look
    /// vector almost along the z axis.
    /// </summary>
    public Vector3 lookVec { get; private set; }
    /// <summary>
    /// Respawn moves the character here, and RespawnAllCharacters spaces the three characters
    /// around it.
    /// </summary>
    public Vector3 previousSavePoint;
    GameManager gameManager;
    public bool drowning;
    /// <summary>
    /// Prefab a leader drops at each jump position, so following bots that touch it jump there too.
    /// </summary>
    public GameObject jumpTriggerPre;
    /// <summary>
    /// Most recent trigger this leader dropped. FixedUpdate adds to its holdSeconds while Jump is
    /// held on the way up.
    /// </summary>
    public GameObject lastJumpTrigger;
    /// <summary>
    /// Turns off the low-jump gravity applied when the Jump button is released. It is set on
    /// entering water and by wind, and cleared by Land.
    /// </summary>
    public bool noBetterJump;
    /// <summary>
    /// Tells StopSwimming to launch the character upward at 30 on leaving water. FixedUpdate sets
    /// it whenever a human character is falling, and the water exit overwrites it based on
    /// position.
    /// </summary>
    bool jumpOutofWater;
    public bool waiting;

    /// <summary>
    /// wasGrounded holds the previous frame's value, so Update can spot the first grounded frame
    /// and call Land.
    /// </summary>
    public bool isGrounded;
    public bool wasGrounded;
    /// <summary>
    /// Scales horizontal velocity in Move. It is tweened down to 0.1 while Bob holds Ability with
    /// leg retract unlocked, and back to 1 on release.
    /// </summary>
    public float legRetractSpeedMultiplier = 1f;


    /// <summary>
    /// Jump buffer: a Jump press sets it to 0.1 s, so a press up to 0.1 s before landing still
    /// jumps once groundedRemember is refreshed.
    /// </summary>
    public float jumpPressRemember;
    /// <summary>
    /// Opposite corners of the box tested against whatIsGround for grounding. They are re-pointed
    /// at Mike's children while controlling Mike.
    /// </summary>
    public Transform topLeft;
    public Transform bottomRight;
    public LayerMask whatIsGround;
    public LayerMask whatIsWall;
    /// <summary>
    /// Coyote time: refreshed to 0.1 s on every grounded frame and counted down only while the
    /// character can move, so a jump still works shortly after walking off a ledge.
    /// </summary>
    public float groundedRemember;
    /// <summary>
    /// While true, Die does nothing.
    /// </summary>
    public bool cantDie;
    /// <summary>
    /// Keeps Ern in the air: a Jump press cannot switch flight off, and the toggle path does not
    /// call DisableFlying.
    /// </summary>
    [HideInInspector]
    public bool forceFly;
    private bool landedOnce;
    private GameObject area;
    /// <summary>
    /// Index of the carried item. It is shown from gameManager.drinks and mirrored in
    /// GameManager.carrying under the object name, so it survives scene loads.
    /// </summary>
    public int carrying = (int)Carryable.None;
    /// <summary>
    /// After a wall jump, Move eases the velocity instead of setting it. Cleared on ground, when
    /// swimming starts and when flying starts.
    /// </summary>
    public bool wallJumped;
    float wallJumpTimer;
    /// <summary>
    /// Distance on x a follower keeps from its leader. FollowMe gives 10 to the farther follower
    /// and 5 to the other.
    /// </summary>
    float followDistance = 5f;

    public bool onWall;
    public bool onLeftWall;
    public bool onRightWall;
    /// <summary>
    /// Fixed child probes on both sides. rightWall and leftWall are picked from them by facing: the
    /// mirrored scale moves each child to the opposite side, so rightWall is always the probe on
    /// the world right.
    /// </summary>
    public Transform rightWallRef;
    public Transform leftWallRef;
    private Transform rightWall;
    private Transform leftWall;
    /// <summary>
    /// Set for a given time by DisableMovement; it blocks canMove meanwhile.
    /// </summary>
    bool wallJumpFrozen;
    public bool wallJumpUnlocked;
    string sceneName;

    public bool slowlyFalling;
    AudioManager audioManager;
    public GameObject landingParticles;
    public bool dead;
    /// <summary>
    /// Remaining hearts. FullHearts fills it to GameManager.heartsUnlocked and Hurt counts it down.
    /// </summary>
    public int hearts;
    public SpriteRenderer heart1;
    public SpriteRenderer heart2;
    public SpriteRenderer heart3;
    public Sprite heartSprite;
    public Sprite blackHeartSprite;
    public Transform heartHeader;
    /// <summary>
    /// Seconds left during which Hurt is ignored; set to 1.5 on each hit.
    /// </summary>
    float invincibilityTimer=0f;
    [HideInInspector]
    public bool dontPlayDeathSound;
    public GameObject walkieTalkie;
    /// <summary>
    /// After Bob leaves water, this blocks swimming for 0.3 s so the trigger stay callback cannot
    /// restart swimming at once.
    /// </summary>
    float cantStartSwimmingTimer;
    public Material whiteMaterial;
    public Material defaultMaterial;
    /// <summary>
    /// Seconds Rick has held Ability; reaching 0.7 toggles the red nose.
    /// </summary>
    float holdAttackTime = 0;
    /// <summary>
    /// Stops the nose toggling again within the same hold. It is cleared only when RickAttack
    /// starts.
    /// </summary>
    bool rednoseHold;
    bool noseShining;
    public GameObject rednose;
    public bool rednoseUnlocked;
    /// <summary>
    /// The transform that movement, flipping and hearts act on: this object normally, or Mike's
    /// transform while controlling Mike.
    /// </summary>
    [HideInInspector]
    public Transform currentTransform;
    /// <summary>
    /// In two player co-op, switch input is read only while this is true. Update sets it true at
    /// the end of every co-op frame.
    /// </summary>
    public bool switchframe;
    /// <summary>
    /// While true, canMove stays false.
    /// </summary>
    public bool offScreenCharacter;
    public bool legRetractUnlocked;
    public bool legRetract;

    public bool pipeGliding;
    /// <summary>
    /// While pipeGliding, Update copies this into horizontalMove and verticalMove, and FixedUpdate
    /// lets Move set vertical speed from it.
    /// </summary>
    public Vector2 pipeGlidingVelocity;

    //SmoothRotate
    bool smoothRotating;
    /// <summary>
    /// Direction SmoothRotateTo aims the body at; smoothRotating stays true until the angle is
    /// within 0.5 degrees.
    /// </summary>
    Vector3 smoothRotateVector;

    /// <summary>
    /// Set when wind or a waterfall knocks Ern out of flight. Ern cannot fly again until Land
    /// clears it.
    /// </summary>
    bool cantFlyUntilGrounded;

    /// <summary>
    /// Flips the sense of falling in FixedUpdate and the landing particles in Jump. NoUpsideDown
    /// clears it.
    /// </summary>
    public bool upsideDown;

    /// <summary>
    /// While true, the redirected references make all movement act on Mike, and walks and jumps
    /// start instruction dialogues.
    /// </summary>
    public bool controllingMike;
    /// <summary>
    /// Last instruction dialogue started, so walking the same way again does not repeat it.
    /// </summary>
    string lastInstruction;
    public bool mikeShooting;
    public bool clawCaptured;
    public GameObject grabTrigger;
    public bool grabbed;
    public bool finalBossRickAttack;
    /// <summary>
    /// Set when a following bot enters an unclaimed JumpTrigger. The next grounded Update makes the
    /// bot jump and clears it.
    /// </summary>
    bool collidedWithJumpTrigger;
    GameObject previousJumpTrigger;

    //Great Bezel
    public bool waterEnterDontMakeSound;

    public Elevator elevator;
    /// <summary>
    /// Ern's refused flight attempts: the first only sets the first flag, the second starts the
    /// ErnCantFly dialogue and sets the second flag, and later attempts do nothing.
    /// </summary>
    bool ernCantFlyTriggeredOnce;
    bool ernCantFlyTriggeredTwice;

    public Material Dissolve;

    public Material spriteLit;

    private void Awake()
    {
        // Set here as well as in Start so other components that read currentTransform in their own
        // Start find it already set.
        currentTransform = transform;
    }

    // Start is called before the first frame update
    void Start()
    {

        // Caches components and managers, then applies saved progress from GameManager: hearts,
        // facing probes, unlocks, the walkie-talkie, the carried item and input assignment.
        rb = GetComponent<Rigidbody2D>();
        // Read before anything can change the gravity scale; every later ratio and restore depends
        // on it.
        originalGravity = GetComponent<Rigidbody2D>().gravityScale;
        spriteRenderer = GetComponent<SpriteRenderer>();
        // gameManager must be found before the Carry call below, which reads gameManager.drinks.
        gameManager = FindObjectOfType<GameManager>();
        audioManager = FindObjectOfType<AudioManager>();
        currentTransform = transform;
        // Resets hearts to the unlocked count and hides the heart sprites.
        if (GameManager.heartsUnlocked > 1)
        {
            FullHearts(false);
        }
        // Same probe choice as Flip, so a character placed facing left tests the correct sides
        // from the first frame.
        if (FacingRight)
        {
            rightWall = rightWallRef;
            leftWall = leftWallRef;
        }
        else
        {
            rightWall = leftWallRef;
            leftWall = rightWallRef;
        }

        // Unlocks are read from the shared event list, so they apply again on every scene load.
        if (GameManager.events.Contains("GrabbedWallJump"))
        {
            wallJumpUnlocked = true;
        }

        if (GameManager.events.Contains("GottenWalkieTalkie") && gameObject.name == "Bob" && !GameManager.events.Contains("Chapter 4"))
        {
            ShowWalkieTalie();
        }

        if (GameManager.events.Contains("GottenRednose"))
        {
            rednoseUnlocked = true;
        }

        if (GameManager.events.Contains("GottenLegRetract"))
        {
            legRetractUnlocked = true;
        }

        // Restores the item this character carried when the previous scene ended. The null and
        // ContainsKey checks skip characters with no stored entry.
        if (GameManager.carrying != null && GameManager.carrying.ContainsKey(gameObject.name) && GameManager.carrying[gameObject.name] != (int)Carryable.None)
        {
            Carry(GameManager.carrying[gameObject.name]);
        }

        // Cached for the flight rules in Update, which compare against scene names.
        sceneName = SceneManager.GetActiveScene().name;

        SetCorrectPlayerInputs();
    }

    /// <summary>
    /// Outside singleplayer, picks the input player stored in GameManager for this character's name
    /// and clears isBot. In two player co-op, the character named by tpcWhichPlayerIsBot becomes
    /// the bot again. In the prologue, that bot is instead given player one's input, stays human,
    /// and the camera retargets all characters. In singleplayer nothing changes.
    /// </summary>
    public void SetCorrectPlayerInputs()
    {
        if (!GameManager.singleplayer)
        {
            if (gameObject.name == "Bob")
            {
                playerID = GameManager.BobInput;
            }
            if (gameObject.name == "Ern")
            {
                playerID = GameManager.ErnInput;
            }
            if (gameObject.name == "Rick")
            {
                playerID = GameManager.RickInput;
            }
            isBot = false;
            if (GameManager.twoplayercoop)
            {
                if (gameObject.name == GameManager.tpcWhichPlayerIsBot)
                {
                    isBot = true;
                }
                if (GameManager.prologue && GameManager.tpcWhichPlayerIsBot == gameObject.name)
                {
                    print("Prologue with a character with no player! Assigning it to player 1.");
                    playerID = GameManager.playerOneInput;
                    isBot = false;
                    FindObjectOfType<CameraFollow>().TargetAllCharacters();
                }
            }
        }
    }

    /// <summary>
    /// Undoes the visual effects Carry can apply. Carry(4) swaps the probe references and toggles
    /// FacingRight, then Flip toggles it back and mirrors the scale, leaving FacingRight true with
    /// scale x -1 (or false with 1). This test finds that mismatch and repeats the same swap and
    /// flip, so facing and scale agree again. The exact comparison with ±1 only matches scales of
    /// magnitude 1.
    /// </summary>
    void ResetCarryEffects()
    {
        if (FacingRight && transform.localScale.x == -1f || !FacingRight && transform.localScale.x == 1f)
        {
            Transform t = rightWallRef;
            rightWallRef = leftWallRef;
            leftWallRef = t;
            FacingRight = !FacingRight;
            Flip();
        }
        // Restores the colour changed by id 5 and the material changed by id 6.
        spriteRenderer.color = Color.white;
        spriteRenderer.material = spriteLit;
    }

    /// <summary>
    /// Clears earlier effects first so changing items does not stack them. It then stores the id
    /// locally, on the carrying child's sprite and in GameManager.carrying. Ids 4, 5 and 6 add,
    /// respectively, the mirrored sprite with unchanged logical facing, 20% opacity, and the
    /// Dissolve material.
    /// </summary>
    public void Carry(int id)
    {
        ResetCarryEffects();
        carrying = id;
        // Expects a child named carrying with a SpriteRenderer; id must be a valid index into
        // gameManager.drinks.
        transform.Find("carrying").GetComponent<SpriteRenderer>().sprite = gameManager.drinks[id];
        GameManager.carrying[gameObject.name] = carrying;
        if (id == 4)
        {
            Transform t = rightWallRef;
            rightWallRef = leftWallRef;
            leftWallRef = t;
            FacingRight = !FacingRight;
            Flip();
        }
        if(id == 5)
        {
            spriteRenderer.color = new Color(1, 1, 1, 0.2f);
        }
        if(id == 6)
        {
            spriteRenderer.material = Dissolve;
        }
    }

    /// <summary>
    /// Same clean-up as Carry, then empties the sprite and the shared entry.
    /// </summary>
    public void Uncarry()
    {
        ResetCarryEffects();
        carrying = (int)Carryable.None;
        transform.Find("carrying").GetComponent<SpriteRenderer>().sprite = null;
        GameManager.carrying[gameObject.name] = (int)Carryable.None;
    }

    /// <summary>
    /// Rick's attack: after a 0.1 s wind-up, the DestructionZone collider is enabled for 0.25 s.
    /// isAttacking blocks canMove for the full 0.35 s, and clearing rednoseHold lets a new hold
    /// toggle the nose again.
    /// </summary>
    IEnumerator RickAttack()
    {
        isAttacking = true;
        rednoseHold = false;
        animator.SetTrigger("attack");
        yield return new WaitForSeconds(0.1f);
        transform.Find("DestructionZone").GetComponent<BoxCollider2D>().enabled = true;
        yield return new WaitForSeconds(0.25f);
        isAttacking = false;
        transform.Find("DestructionZone").GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Toggles a follow group. When this character is not leading, every other tagged character
    /// (except Ern while cantSwitchToErn is set) is pointed at it, marked as a follower with
    /// walking cleared, and given a follow distance. In two player co-op, a human follower is also
    /// marked leader. Calling it while already leading calls StopFollowing instead.
    /// </summary>
    public void FollowMe(bool makeSound)
    {
        if (!leader)
        {
            if (makeSound)
            {
                FindObjectOfType<AudioManager>().Play(gameObject.name + "Follow");
            }
            GameObject[] chars = GameObject.FindGameObjectsWithTag("character");
            // If every other character is skipped, farthest and other both stay this object, so
            // its own followDistance is written 10 and then 5.
            GameObject farthest = gameObject;
            float dist = 0;
            GameObject other = gameObject;
            foreach (GameObject c in chars)
            {
                bool cantFollow = false;
                if (GameManager.GetInstance().cantSwitchToErn && c.name == "Ern")
                {
                    cantFollow = true;
                }
                if (c != gameObject && !cantFollow)
                {
                    c.GetComponent<PlayerMovement>().following = gameObject;
                    // This finds the character farthest away on x and keeps the other one. Once
                    // the loop ends, the two found characters get follow distances of 10 and 5, so
                    // they don't stand in the same spot.
                    if (Mathf.Abs(transform.position.x - c.transform.position.x) > dist)
                    {
                        dist = Mathf.Abs(transform.position.x - c.transform.position.x);
                        other = farthest;
                        farthest = c;
                    }
                    else
                    {
                        other = c;
                    }
                    c.GetComponent<PlayerMovement>().follower = true;
                    c.GetComponent<PlayerMovement>().followWalkingLeft = false;
                    c.GetComponent<PlayerMovement>().followWalkingRight = false;
                    if (GameManager.twoplayercoop && !c.GetComponent<PlayerMovement>().isBot)
                    {
                        c.GetComponent<PlayerMovement>().leader = true;
                    }
                }
            }
            // With only one other character, farthest and other are the same character and it ends
            // up with distance 5.
            if (other == gameObject)
            {
                other = farthest;
            }
            farthest.GetComponent<PlayerMovement>().followDistance = 10f;
            other.GetComponent<PlayerMovement>().followDistance = 5f;
            leader = true;
        }
        else
        {
            StopFollowing();
        }
    }

    /// <summary>
    /// Clears following, follower, walking and leader on every other tagged character, then this
    /// one's leader flag, so the group is dissolved whoever calls it.
    /// </summary>
    public void StopFollowing()
    {
        GameObject[] chars = GameObject.FindGameObjectsWithTag("character");
        foreach (GameObject c in chars)
        {
            if (c != gameObject)
            {
                c.GetComponent<PlayerMovement>().following = null;
                c.GetComponent<PlayerMovement>().follower = false;
                c.GetComponent<PlayerMovement>().followWalkingLeft = false;
                c.GetComponent<PlayerMovement>().followWalkingRight = false;
                c.GetComponent<PlayerMovement>().leader = false;
            }
        }
        leader = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Editor-only debug keys that grant the nose, the walkie-talkie, wall jump, a second heart
        // and leg retract.
        if (Application.isEditor)
        {
            if (InputManager.GetKeyDown(KeyCode.T) && gameObject.name == "Rick")
            {
                ToggleRednose();
            }

            if (InputManager.GetKeyDown(KeyCode.P) && gameObject.name == "Bob")
            {
                ShowWalkieTalie();
            }

            if (InputManager.GetKeyDown(KeyCode.O))
            {
                wallJumpUnlocked = true;
            }

            if (InputManager.GetKeyDown(KeyCode.U))
            {
                GameManager.heartsUnlocked = 2;
                FullHearts(false);
            }

            if (InputManager.GetKeyDown(KeyCode.Y))
            {
                legRetractUnlocked = true;
            }
        }

        // Saved before the ground check further down, so a change from false to true in this frame
        // can trigger Land.
        wasGrounded = isGrounded;

        // Talk advances any running dialogue and also interacts with the range the character last
        // entered.
        if (InputManager.GetButtonDown("Talk", playerID) && !isBot && !PauseMenu.open)
        {
            if (FindObjectOfType<DialogueManager>() != null)
            {
                FindObjectOfType<DialogueManager>().TalkInput();
            }

            // area is null outside ranges; the object entered must carry a Range component.
            area?.GetComponent<Range>().Interact(gameObject);
        }


        // Bot jump replay: on the first grounded frame after touching a JumpTrigger, the bot
        // jumps. holdTimer takes the trigger's current holdSeconds, which may have grown while the
        // leader held Jump. The timer runs down every frame so FixedUpdate can apply the low-jump
        // gravity once it ends.
        if (isBot)
        {
            if(isGrounded && collidedWithJumpTrigger && previousJumpTrigger != null)
            {
                Jump(Vector2.up);
                holdTimer = previousJumpTrigger.GetComponent<JumpTrigger>().holdSeconds;
                collidedWithJumpTrigger = false;
            }
            holdTimer -= Time.deltaTime;
        }

        // Toggling follow needs a human player, switching and follow toggling both allowed, and
        // canMove. In local multiplayer other than co-op, the button does nothing.
        if (!isBot && !gameManager.noswitch && !gameManager.cantToggleFollow && canMove && InputManager.GetButtonDown("Follow Me", playerID))
        {
            if (GameManager.singleplayer || GameManager.twoplayercoop)
            {
                FollowMe(true);
            }
        }

        // When Rick's animator is in the state checked here and the Explosions object is still in
        // explodingWallIdle, Explosions is switched to explodingWall.
        if (gameObject.name == "Rick")
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("aids") && GameObject.Find("Explosions") != null)
            {
                if (GameObject.Find("Explosions").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("explodingWallIdle"))
                {
                    GameObject.Find("Explosions").GetComponent<Animator>().Play("explodingWall");
                }
            }
        }

        if (isSwimming && swimfade < 1)
        {
            swimfade += Time.deltaTime;
        }

        // The two conditions are exact opposites, so on every frame exactly one of them sets
        // canMove.
        if (!isBot && !isAttacking && !waiting && !wallJumpFrozen && !dead && !offScreenCharacter && !pipeGliding && !PauseMenu.open && !clawCaptured && !grabbed)
        {
            canMove = true;
        }
        if (isBot || isAttacking || waiting || wallJumpFrozen || dead || offScreenCharacter || pipeGliding || PauseMenu.open || clawCaptured || grabbed)
        {
            canMove = false;
        }


        // Talk near a cage door fades to black with CageDoor.Open as the fade callback, and fades
        // out the music.
        if (cageDoorZone != null && !isBot && InputManager.GetButtonDown("Talk", playerID) && !gameManager.talkFrozen)
        {
            FindObjectOfType<FadeToBlack>().StartFade(cageDoorZone.GetComponent<CageDoor>().Open);
            FindObjectOfType<Music>().FadeOut();
        }

        //Leg Retract
        if (gameObject.name == "Bob" && canMove && !gameManager.talkFrozen && legRetractUnlocked)
        {
            // Leg retract slows Bob: pressing Ability while not jumping tweens
            // legRetractSpeedMultiplier to 0.1 over 1 s, and releasing tweens it back to 1 over
            // 0.4 s. With runSpeed 40 and a 0.02 s step, walking drops from 9.6 to 0.96 units per
            // second. The release check is skipped while pipe gliding, so the retraction lasts
            // through a pipe.
            if (InputManager.GetButtonDown("Ability", playerID) && !isJumping)
            {
                legRetract = true;
                DOTween.To(() => legRetractSpeedMultiplier, x => legRetractSpeedMultiplier = x, 0.1f, 1f).SetId("legRetract");
            }
            if (legRetract && !pipeGliding && !InputManager.GetButton("Ability", playerID))
            {
                legRetract = false;
                // Only the leg retract tweens are killed, so the slow-down tween can't fight the
                // recovery tween.
                DOTween.Kill("legRetract");
                DOTween.To(() => legRetractSpeedMultiplier, x => legRetractSpeedMultiplier = x, 1, 0.4f).SetId("legRetract");
            }
        }

        // In the singleplayer final boss, Ern's Ability starts the attack coroutine on Rick's
        // component unless Rick is already attacking.
        if(gameObject.name == "Ern" && canMove && finalBossRickAttack && GameManager.singleplayer && InputManager.GetButtonDown("Ability", playerID) && !GameManager.GetRick().GetComponent<PlayerMovement>().isAttacking)
        {
            StartCoroutine(GameManager.GetRick().GetComponent<PlayerMovement>().RickAttack());
        }

        // Bob's Ability fires Mike's shot while controlling Mike in shooting mode.
        // currentTransform is Mike here and must carry MikeShooting.
        if(gameObject.name == "Bob" && controllingMike && mikeShooting)
        {
            if (InputManager.GetButtonDown("Ability", playerID))
            {
                currentTransform.GetComponent<MikeShooting>().Shoot();
            }
        }

        // The look vector has z 4096, so it points almost along the z axis and the rotation
        // reduces to a turn in the 2D plane toward (x, y); the extra 90 degrees about z aligns the
        // sprite with that direction. Lerping by deltaTime × 20 closes about a third of the gap
        // per frame at 60 fps. Within 0.5 degrees of the target, the rotation snaps and stops.
        if(smoothRotating)
        {
            Quaternion targetRotation = Quaternion.LookRotation(smoothRotateVector, Vector3.back);
            targetRotation *= Quaternion.AngleAxis(90, Vector3.forward);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 20);
            if (Mathf.Abs(transform.rotation.eulerAngles.z - targetRotation.eulerAngles.z) < 0.5)
            {
                transform.rotation = targetRotation;
                smoothRotating = false;
            }
        }

        // Rick's attack normally needs Ability, ground and canMove. In the multiplayer final boss
        // it can also start while canMove is false, as long as no attack is running.
        if (gameObject.name == "Rick" && !gameManager.talkFrozen)
        {
            if (canMove)
            {
                if (InputManager.GetButtonDown("Ability", playerID) && isGrounded && !isAttacking)
                {
                    StartCoroutine(RickAttack());
                }
            }
            else
            {
                if(finalBossRickAttack && !GameManager.singleplayer)
                {
                    if (InputManager.GetButtonDown("Ability", playerID) && !isAttacking)
                    {
                        StartCoroutine(RickAttack());
                    }
                }
            }

            // Holding Ability for 0.7 s toggles the red nose. Counting continues while isAttacking
            // because the same press starts RickAttack, which makes canMove false for 0.35 s.
            // Jumping, losing control or releasing the button resets the count. After a toggle,
            // rednoseHold prevents further toggles until RickAttack clears it.
            if (rednoseUnlocked)
            {
                if (InputManager.GetButton("Ability", playerID))
                {
                    if (!isJumping)
                    {
                        if (canMove || isAttacking)
                        {
                            holdAttackTime += Time.deltaTime;
                            if (holdAttackTime >= 0.7f && !rednoseHold)
                            {
                                ToggleRednose();
                                holdAttackTime = 0;
                                rednoseHold = true;
                            }
                        }
                        else
                        {
                            holdAttackTime = 0;
                        }
                    }
                    else
                    {
                        holdAttackTime = 0;
                    }
                }

                if (InputManager.GetButtonUp("Ability", playerID))
                {
                    holdAttackTime = 0;
                }
            }
        }
        //FOLLOW?
        if (follower && !controllingMike)
        {
            // Follower steering with hysteresis, for followDistance 5 and a leader at x 20: below
            // 15 the follower walks right, below 14 it sprints, and it stops only past 16. To the
            // left the thresholds mirror at 25, 26 and 24. The gap between start and stop keeps it
            // from toggling every frame at the edge. Bots have canMove false, and the later
            // else-branch clears movement only for non-followers, so the value set here reaches
            // FixedUpdate.
            if (!gameManager.talkFrozen && !isSwimming)
            {
                //RIGHT
                if (transform.position.x < following.transform.position.x - followDistance)
                {
                    if (!followWalkingRight)
                    {
                        animator.SetFloat("speed", 1f);
                    }
                    followWalkingRight = true;
                }
                //RIGHT SPRINT
                if (transform.position.x < following.transform.position.x - (followDistance + 1f))
                {
                    animator.SetFloat("speed", 2f);
                    followSprint = 2;
                }

                //STOP RIGHT
                if (transform.position.x > following.transform.position.x - (followDistance - 1f))
                {
                    if (followWalkingRight)
                    {
                        animator.SetFloat("speed", 0f);
                        followSprint = 1;
                    }
                    followWalkingRight = false;
                }

                //LEFT
                if (transform.position.x > following.transform.position.x + followDistance)
                {
                    if (!followWalkingLeft)
                    {
                        animator.SetFloat("speed", 1f);
                    }
                    followWalkingLeft = true;
                }

                //LEFT SPRINT
                if (transform.position.x > following.transform.position.x + (followDistance + 1f))
                {
                    animator.SetFloat("speed", 2f);
                    followSprint = 2;
                }

                //STOP LEFT
                if (transform.position.x < following.transform.position.x + (followDistance - 1f))
                {
                    if (followWalkingLeft)
                    {
                        animator.SetFloat("speed", 0f);
                        followSprint = 1;
                    }
                    followWalkingLeft = false;
                }

                if (followWalkingRight)
                {
                    horizontalMove = runSpeed * followSprint;
                }
                if (followWalkingLeft)
                {
                    horizontalMove = -runSpeed * followSprint;
                }

                //STOP MOVING
                if (!followWalkingRight && !followWalkingLeft)
                {
                    horizontalMove = 0f;
                }
            }
            else
            {
                // While dialogue is frozen or while swimming, the follower stands still.
                horizontalMove = 0;
                if (!isSwimming && canMove)
                {
                    animator.SetFloat("speed", 0);
                }
            }
        }

        //Check if grounded
        if (!isSwimming && !slowlyFalling)
        {
            // Skipped while swimming or slowly falling, so isGrounded and the wall flags keep
            // their last values then. Flying forces isGrounded false without updating the wall
            // flags.
            if (isFlying)
            {
                isGrounded = false;
            }
            else
            {
                // OverlapArea tests the box between the two corner children; each wall probe is a
                // circle of radius 0.05.
                isGrounded = Physics2D.OverlapArea(topLeft.position, bottomRight.position, whatIsGround);
                onRightWall = Physics2D.OverlapCircle(rightWall.position, 0.05f, whatIsWall);
                onLeftWall = Physics2D.OverlapCircle(leftWall.position, 0.05f, whatIsWall);
                if (onLeftWall || onRightWall)
                {
                    onWall = true;
                }
                else
                {
                    onWall = false;
                }
            }

        }

        //Wall Sliding
        if (onWall && !isGrounded && wallJumpUnlocked && !isSwimming && rb.velocity.y * (rb.gravityScale / originalGravity) < 0 && !controllingMike)
        {
            // Multiplying vertical speed by the gravity ratio gives speed along the current
            // gravity, so an upside-down character slides while moving up. With gravity scale 0
            // the product is 0 and no slide happens.
            WallSlide();
            animator.SetBool("wallSliding", true);
        }
        else
        {
            animator.SetBool("wallSliding", false);
        }

        //Grounded and is landing
        if (isGrounded && !wasGrounded && !legRetract && rb.velocity.y < 7)
        {
            // Runs on the first grounded frame only. The velocity bound skips frames where the
            // body is still moving up fast, and leg retract suppresses landing.
            Land();
        }

        //ground animations and wall jump check
        if (isGrounded)
        {
            // Refreshing groundedRemember on every grounded frame starts the coyote window that is
            // counted down below.
            wallJumped = false;
            groundedRemember = 0.1f;
        }

        //Bobs Swimming Animation
        if (gameObject.name == "Bob")
        {
            // Bob's swim animation also shows while leg retract is on, whether or not he is in
            // water.
            if (cantStartSwimmingTimer > 0)
            {
                cantStartSwimmingTimer -= Time.deltaTime;
            }

            if (!legRetract)
            {
                animator.SetBool("isSwimming", isSwimming);
            }
            else
            {
                animator.SetBool("isSwimming", true);
            }
        }

        // Written from isGrounded every frame.
        animator.SetBool("isJumping", !isGrounded);

        // Human control block, skipped for bots, blocked states and frozen dialogue.
        if (canMove && !gameManager.talkFrozen)
        {
            //Input Checking stuff
            if (elevator != null)
            {
                // Vertical input beyond ±0.5 holds the elevator up or down, and input in between
                // releases both. At exactly ±0.5 none of the strict comparisons pass, so the
                // previous state stays.
                if (InputManager.GetAxis("Vertical", playerID) > 0.5f)
                {
                    elevator.holdingUp = true;
                    elevator.holdingDown = false;
                }

                if (InputManager.GetAxis("Vertical", playerID) < -0.5f)
                {
                    elevator.holdingDown = true;
                    elevator.holdingUp = false;
                }

                if (InputManager.GetAxis("Vertical", playerID) > -0.5f && InputManager.GetAxis("Vertical", playerID) < 0.5f)
                {
                    elevator.holdingDown = false;
                    elevator.holdingUp = false;
                }
            }

            // Both windows count down only while control is allowed, so they pause during dialogue
            // and other blocking states.
            if (groundedRemember > 0)
            {
                groundedRemember -= Time.deltaTime;
            }
            if (jumpPressRemember > 0)
            {
                jumpPressRemember -= Time.deltaTime;
            }

            //Jump
            if (InputManager.GetButtonDown("Jump", playerID) && !isSwimming)
            {
                // A Jump press either toggles Ern's flight or buffers a normal jump. Flight needs
                // Ern in the air with the coyote window over, no pending wall jump, no drowning,
                // no wind or waterfall lockout and no Mike control. Otherwise the press only sets
                // the 0.1 s buffer.
                bool shouldWallJump = false;
                if (onWall && wallJumpUnlocked)
                {
                    shouldWallJump = true;
                }
                if (!isGrounded && gameObject.name == "Ern" && !drowning && !shouldWallJump && !cantFlyUntilGrounded && groundedRemember <= 0 && !controllingMike)
                {
                    bool fightingGroda = false;
                    // Flight is refused in the two chase scenes and during the Groda fight. The
                    // press is then buffered like a normal jump, and the refusals drive the
                    // ErnCantFly dialogue.
                    if (sceneName == "Groda's Meadow" && GameManager.GetInstance().grodaFighting)
                    {
                        fightingGroda = true;
                    }
                    if (sceneName != "Q-Pie Chase" && sceneName != "Jimmy Chase" && !fightingGroda)
                    {
                        // While slowly falling, the press does nothing. Otherwise it toggles
                        // isFlying, except that forceFly keeps it on; StartFlying then zeroes
                        // velocity and gravity, so a forced flyer pressing Jump just stops in
                        // place.
                        if (!slowlyFalling)
                        {
                            if (isFlying)
                            {
                                if (!forceFly)
                                {
                                    isFlying = false;
                                }
                            }
                            else
                            {
                                isFlying = true;
                            }

                            if (isFlying)
                            {
                                StartFlying();
                            }

                            if (!isFlying && !forceFly)
                            {
                                DisableFlying();
                            }
                        }
                    }
                    else
                    {
                        //Erns Cant Fly Here
                        if (ernCantFlyTriggeredOnce && !ernCantFlyTriggeredTwice)
                        {
                            SentConv conv = Lang.GetConv("ErnCantFly");
                            FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, gameObject);
                            ernCantFlyTriggeredTwice = true;
                        }

                        if (!ernCantFlyTriggeredOnce)
                        {
                            ernCantFlyTriggeredOnce = true;
                        }

                        jumpPressRemember = 0.1f;
                    }
                }
                else
                {
                    jumpPressRemember = 0.1f;
                }

                //WALL JUMP
                if (onWall && !isGrounded && wallJumpUnlocked && !controllingMike && !slowlyFalling)
                {
                    // The wall jump runs on the same press, using the wall flags from this frame's
                    // ground check.
                    WallJump();
                }
            }

            //NORMAL JUMP
            if (groundedRemember > 0 && jumpPressRemember > 0 && !isSwimming)
            {
                // The buffer and coyote windows must overlap, and both are consumed so one press
                // gives one jump. Example: pressing 0.05 s before touching down leaves 0.05 s of
                // buffer when landing refreshes groundedRemember to 0.1, so the jump fires on the
                // landing frame.
                jumpPressRemember = 0;
                groundedRemember = 0;
                Jump(Vector2.up);
            }

            // Land movement treats the stick as digital: beyond ±0.5 it walks at runSpeed, or at
            // double speed when Run is beyond 0.5. The animator speed is set to 1 or 2 to match.
            if (!isSwimming)
            {
                //Move
                if (InputManager.GetAxis("Horizontal", playerID) > 0.5f)
                {
                    if (InputManager.GetAxis("Run", playerID) > 0.5f)
                    {
                        horizontalMove = runSpeed * 2f;
                        animator.SetFloat("speed", 2f);
                    }
                    else
                    {
                        horizontalMove = runSpeed;
                        animator.SetFloat("speed", 1f);
                    }
                }
                else if (InputManager.GetAxis("Horizontal", playerID) < -0.5f)
                {
                    if (InputManager.GetAxis("Run", playerID) > 0.5f)
                    {
                        horizontalMove = -runSpeed * 2f;
                        animator.SetFloat("speed", 2f);
                    }
                    else
                    {
                        horizontalMove = -runSpeed;
                        animator.SetFloat("speed", 1f);
                    }
                }
                else
                {
                    horizontalMove = 0f;
                    if (!gameManager.talkFrozen && canMove)
                    {
                        animator.SetFloat("speed", 0f);
                    }
                }

            }
            else
            {
                // In water this block zeroes movement, and the swim block below sets it from
                // analog input. This object must have an NPC component.
                horizontalMove = 0;
                if (GetComponent<NPC>().moveToX == 0)
                {
                    animator.SetFloat("speed", 0);
                }
            }

            //VERTICAL


            if (gameObject.name == "Ern")
            {
                // Only Ern moves vertically here, and only while flying; FixedUpdate then lets
                // Move set vertical speed from it.
                animator.SetBool("isFlying", isFlying);
                if (isFlying)
                {
                    if (InputManager.GetAxis("Vertical", playerID) > 0.5f)
                    {
                        if (InputManager.GetAxis("Run", playerID) > 0.5f)
                        {
                            verticalMove = runSpeed * 2f;
                        }
                        else
                        {
                            verticalMove = runSpeed;
                        }
                    }
                    else if (InputManager.GetAxis("Vertical", playerID) < -0.5f)
                    {
                        if (InputManager.GetAxis("Run", playerID) > 0.5f)
                        {
                            verticalMove = -runSpeed * 2f;
                        }
                        else
                        {
                            verticalMove = -runSpeed;
                        }
                    }
                    else
                    {
                        verticalMove = 0f;
                    }
                }
                else
                {
                    verticalMove = 0f;
                }
            }


            // Swimming steers with analog input. The body turns toward the stick through the same
            // look rotation as SmoothRotateTo, flipY keeps the sprite upright when heading left,
            // and speed scales with tilt: 0.6 right at runSpeed 40 gives horizontalMove 24. Inside
            // ±0.5 on both axes the swimmer stops but keeps its last direction.
            if (isSwimming && !isBot && !gameManager.talkFrozen)
            {
                // LookRotation cannot use a zero vector, so the first frame in water gets a tiny z
                // direction instead.
                if (lookVec == Vector3.zero)
                {
                    lookVec = new Vector3(0, 0, 0.0001f);
                }

                Quaternion targetRotation = Quaternion.LookRotation(lookVec, Vector3.back);
                targetRotation *= Quaternion.AngleAxis(90, Vector3.forward);
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 20);


                if (InputManager.GetAxis("Horizontal", playerID) > 0.5f || InputManager.GetAxis("Horizontal", playerID) < -0.5f || InputManager.GetAxis("Vertical", playerID) > 0.5 || InputManager.GetAxis("Vertical", playerID) < -0.5)
                {
                    lookVec = new Vector3(InputManager.GetAxis("Horizontal", playerID), InputManager.GetAxis("Vertical", playerID), 4096);

                    if (InputManager.GetAxis("Horizontal", playerID) > 0)
                    {
                        spriteRenderer.flipY = false;
                    }
                    if (InputManager.GetAxis("Horizontal", playerID) < 0)
                    {
                        spriteRenderer.flipY = true;
                    }


                    if (InputManager.GetAxis("Run", playerID) > 0.5f)
                    {
                        horizontalMove = InputManager.GetAxis("Horizontal", playerID) * runSpeed * 2f;
                        verticalMove = InputManager.GetAxis("Vertical", playerID) * runSpeed * 2f;
                        animator.SetFloat("speed", 2f);
                    }
                    else
                    {
                        horizontalMove = InputManager.GetAxis("Horizontal", playerID) * runSpeed;
                        verticalMove = InputManager.GetAxis("Vertical", playerID) * runSpeed;
                        animator.SetFloat("speed", 1f);
                    }
                }
                else
                {
                    verticalMove = 0;
                    horizontalMove = 0;
                    animator.SetFloat("speed", 0);
                }

            }
            

            // Out of water, any leftover rotation eases back toward the rotation built from a tiny
            // z look vector, the same fallback the swim code uses.
            if(!isSwimming && transform.eulerAngles != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(new Vector3(0, 0, 0.0001f), Vector3.back);
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 20);
            }
        }
        else
        {
            // With no control and not following, movement and the jump animation are cleared.
            // Followers keep what the follow block set.
            if (!follower)
            {
                horizontalMove = 0;
                verticalMove = 0;
                if (!gameManager.talkFrozen && canMove)
                {
                    animator.SetFloat("speed", 0);
                }
                animator.SetBool("isJumping", false);
            }
        }

        // Pipe gliding overrides every other source of movement.
        if (pipeGliding)
        {
            horizontalMove = pipeGlidingVelocity.x;
            verticalMove = pipeGlidingVelocity.y;
        }


        // Plays the idle animation whenever there is no horizontal intent and no scripted NPC
        // walk, except in water.
        if (horizontalMove == 0 && GetComponent<NPC>().moveToX == 0 && !isSwimming)
        {
            animator.SetFloat("speed", 0);
        }

        if(invincibilityTimer > 0)
        {
            invincibilityTimer -= Time.deltaTime;
        }

        // Co-op switching prefers the bot in the pressed direction, then the bot in the other
        // direction; a human or dead character counts as unavailable. If neither side has a living
        // bot, or switching is disabled, the error sound plays. Switch Right mirrors Switch Left.
        if (GameManager.twoplayercoop && !isBot)
        {
            if (switchframe && !gameManager.talkFrozen)
            {
                if (InputManager.GetButtonDown("Switch Left", playerID))
                {
                    if (!gameManager.noswitch)
                    {
                        if (!gameManager.GetCharacterInDirection("left", gameObject).GetComponent<PlayerMovement>().isBot || gameManager.GetCharacterInDirection("left", gameObject).GetComponent<PlayerMovement>().dead)
                        {
                            if (!gameManager.GetCharacterInDirection("right", gameObject).GetComponent<PlayerMovement>().isBot || gameManager.GetCharacterInDirection("right", gameObject).GetComponent<PlayerMovement>().dead)
                            {
                                //play switch error sound
                                audioManager.Play("CantSwitchError");
                            }
                            else
                            {
                                gameManager.SwitchCharacter(gameManager.GetCharacterInDirection("right", gameObject), gameObject);
                            }
                        }
                        else
                        {
                            gameManager.SwitchCharacter(gameManager.GetCharacterInDirection("left", gameObject), gameObject);
                        }
                    }
                    else
                    {
                        audioManager.Play("CantSwitchError");
                    }
                }

                if (InputManager.GetButtonDown("Switch Right", playerID))
                {
                    if (!gameManager.noswitch)
                    {
                        if (!gameManager.GetCharacterInDirection("right", gameObject).GetComponent<PlayerMovement>().isBot || gameManager.GetCharacterInDirection("right", gameObject).GetComponent<PlayerMovement>().dead)
                        {
                            if (!gameManager.GetCharacterInDirection("left", gameObject).GetComponent<PlayerMovement>().isBot || gameManager.GetCharacterInDirection("left", gameObject).GetComponent<PlayerMovement>().dead)
                            {
                                audioManager.Play("CantSwitchError");
                            }
                            else
                            {
                                gameManager.SwitchCharacter(gameManager.GetCharacterInDirection("left", gameObject), gameObject);
                            }
                        }
                        else
                        {
                            gameManager.SwitchCharacter(gameManager.GetCharacterInDirection("right", gameObject), gameObject);
                        }
                    }
                    else
                    {
                        audioManager.Play("CantSwitchError");
                    }
                }
            }
            // Set on every co-op frame after input is handled, so switch input is read only in
            // frames that begin with it true.
            switchframe = true;
        }
    }

    //Every physics update
    private void FixedUpdate()
    {
        // Only flying, swimming and pipe gliding let Move replace vertical velocity; otherwise
        // physics keeps it.
        bool canMoveVertically = false;
        if (isFlying || isSwimming || pipeGliding)
        {
            canMoveVertically = true;
        }

        // Time.deltaTime inside FixedUpdate is the fixed step, so the move values become per-step
        // amounts that Move scales back up.
        Move(horizontalMove * Time.deltaTime, verticalMove * Time.deltaTime, canMoveVertically);

        if (!isBot)
        {
            //BETTER JUMP
            if ((rb.velocity.y < 0f && !upsideDown && !isSwimming && !slowlyFalling) || (rb.velocity.y > 0f && upsideDown && !isSwimming && !slowlyFalling))
            {
                // Falling (or rising when upside down) adds 0.2 of gravity, scaled by the gravity
                // ratio, once per physics step with no time factor; with gravity y -9.81 that is
                // about -1.96 per step. This also arms jumpOutofWater for StopSwimming.
                jumpOutofWater = true;
                rb.velocity += Vector2.up * Physics2D.gravity.y * (fallMultiplier - 1f) * (rb.gravityScale / originalGravity);
            }
            //LOW JUMP
            else if (!InputManager.GetButton("Jump", playerID) && !noBetterJump)
            {
                // Releasing Jump while still rising adds 0.5 of gravity per step, cutting the jump
                // short. noBetterJump turns this off.
                if ((!upsideDown && rb.velocity.y > 0f) || (upsideDown && rb.velocity.y < 0))
                {
                    rb.velocity += Vector2.up * Physics2D.gravity.y * (lowJumpMultiplier - 1f) * (rb.gravityScale / originalGravity);
                }
            }
            else if (InputManager.GetButton("Jump", playerID))
            {
                //HOLD HIGHER JUMP
                if (((!upsideDown && rb.velocity.y > 0f) || (upsideDown && rb.velocity.y < 0)) && lastJumpTrigger != null)
                {
                    // A leader holding Jump on the way up lengthens its last dropped trigger's
                    // holdSeconds and the timer of every bot that already touched it, so each bot
                    // replays the same hold length.
                    lastJumpTrigger.GetComponent<JumpTrigger>().holdSeconds += Time.deltaTime;
                    foreach (GameObject g in lastJumpTrigger.GetComponent<JumpTrigger>().touchedArray)
                    {
                        g.GetComponent<PlayerMovement>().holdTimer += Time.deltaTime;
                    }
                }
            }
        }
        else
        {
            //BETTER JUMP
            if (rb.velocity.y * (rb.gravityScale / originalGravity) < 0)
            {
                // Bots have no button, so holdTimer stands in for Jump: extra fall gravity applies
                // as for humans, and the low-jump cut applies only once holdTimer has run out.
                rb.velocity += Vector2.up * Physics2D.gravity.y * (fallMultiplier - 1f) * (rb.gravityScale / originalGravity);
            }
            //LOW JUMP
            else if (rb.velocity.y * (rb.gravityScale / originalGravity) > 0f)
            {
                if (holdTimer <= 0)
                {
                    rb.velocity += Vector2.up * Physics2D.gravity.y * (lowJumpMultiplier - 1f) * (rb.gravityScale / originalGravity);
                }
            }
        }
    }

    /// <summary>
    /// Clears vertical speed first so jump height does not depend on fall speed, then adds dir ×
    /// jumpForce × gravity ratio. Upside down the jump goes down, and with gravity scale 0 it adds
    /// nothing. Humans get the sound and landing particles, leaders drop a JumpTrigger for bots,
    /// and Mike control starts the jump dialogue.
    /// </summary>
    public void Jump(Vector2 dir)
    {
        animator.SetBool("isJumping", true);
        isGrounded = false;
        isJumping = true;
        rb.velocity = new Vector2(rb.velocity.x, 0);
        rb.velocity += dir * jumpForce * (rb.gravityScale / originalGravity);

        if (!isBot)
        {
            FindObjectOfType<AudioManager>().Play("Jump");

            // Particles spawn half a unit above the feet. They are mirrored and lowered one unit
            // when upside down, and destroyed after 0.5 s.
            GameObject p = Instantiate(landingParticles, new Vector2(currentTransform.position.x, bottomRight.position.y + 0.5f), new Quaternion());
            if (upsideDown)
            {
                p.transform.localScale = new Vector2(1, -1);
                p.transform.position = new Vector2(p.transform.position.x, p.transform.position.y - 1);
            }
            Destroy(p, 0.5f);
        }

        if (leader)
        {
            // Dropped at the jump position with the current rotation; bots that touch it are made
            // to jump in OnTriggerEnter2D.
            lastJumpTrigger = Instantiate(jumpTriggerPre, currentTransform.position, currentTransform.rotation);
        }

        if(controllingMike)
        {
            MikeJumpInstruction();
        }
    }

    /// <summary>
    /// Sets velocity from the per-step values: horizontal speed is move × leg retract multiplier ×
    /// 12, and vertical speed is moveVertical × 12 when allowed, or otherwise the current physics
    /// value. Dead or kinematic bodies are left alone on the normal path. Outside water, it also
    /// flips the sprite by the sign of move.
    /// </summary>
    public void Move(float move, float moveVertical, bool canMoveVertically)
    {
        float newvelocity = 0;
        if (!canMoveVertically)
        {
            newvelocity = rb.velocity.y;
        }
        else
        {
            newvelocity = moveVertical * 12f;
        }


        if (!wallJumped || isBot)
        {
            if (!dead && rb.bodyType != RigidbodyType2D.Kinematic)
            {
                rb.velocity = new Vector2(move * legRetractSpeedMultiplier * 12f, newvelocity);
            }

            //x is left and right
        }
        else
        {
            // After a human wall jump, velocity eases toward move × 20 by 1.36 × step per physics
            // step, about 2.7% with a 0.02 s step. The jump's push fades slowly, and input steers
            // only a little until landing clears wallJumped.
            rb.velocity = Vector2.Lerp(rb.velocity, new Vector2(move * 20f, newvelocity), 1.36f * Time.fixedDeltaTime);
            wallJumpTimer -= Time.deltaTime;
        }

        // In water, direction is shown by rotation and flipY, so no flip happens there.
        if (!isSwimming)
        {
            //Flipping Sprite
            if (move > 0 && !FacingRight)
            {
                Flip();
            }
            else if (move < 0 && FacingRight)
            {
                Flip();
            }
        }

        if(controllingMike)
        {
            MikeWalkInstruction(move);
        }
    }

    /// <summary>
    /// Toggles facing, re-picks the wall probes to match the mirrored children, and mirrors
    /// currentTransform's x scale. heartHeader is mirrored along with it and its y scale set to 1.
    /// </summary>
    public void Flip()
    {
        FacingRight = !FacingRight;
        if (FacingRight)
        {
            rightWall = rightWallRef;
            leftWall = leftWallRef;
        }
        else
        {
            rightWall = leftWallRef;
            leftWall = rightWallRef;
        }
        Vector3 Scaler = currentTransform.localScale;
        Scaler.x *= -1;
        currentTransform.localScale = Scaler;

        heartHeader.localScale = new Vector2(heartHeader.localScale.x * -1, 1);
    }

    /// <summary>
    /// Turns away from the wall first, so on a left wall the character faces right and on a right
    /// wall it faces left; the push direction then follows the facing. The vector is (±0.8, 0.8)
    /// with y scaled by 1.3 and x by the gravity ratio. Jump multiplies both by jumpForce and the
    /// ratio again, so with jumpForce 400 that gives 320 sideways and 416 up. If both walls touch,
    /// the right wall decides.
    /// </summary>
    public void WallJump()
    {
        wallJumped = true;
        wallJumpTimer = 0.5f;
        if (onRightWall && FacingRight)
        {
            Flip();
        }
        if (onLeftWall && !FacingRight)
        {
            Flip();
        }
        Vector2 dir = new Vector2();
        if (onLeftWall)
        {
            if (!FacingRight)
            {
                dir = Vector2.left;
            }
            else
            {
                dir = Vector2.right;
            }
        }
        if (onRightWall)
        {
            if (FacingRight)
            {
                dir = Vector2.right;
            }
            else
            {
                dir = Vector2.left;
            }
        }
        Vector2 jumpDir = (Vector2.up / 1.5f + dir / 1.5f) * 1.2f;

        Jump(new Vector2(jumpDir.x * (rb.gravityScale / originalGravity), jumpDir.y * 1.3f));
    }

    /// <summary>
    /// Blocks canMove for the given number of seconds through wallJumpFrozen.
    /// </summary>
    IEnumerator DisableMovement(float time)
    {
        wallJumpFrozen = true;
        yield return new WaitForSeconds(time);
        wallJumpFrozen = false;
    }

    /// <summary>
    /// Entering water sets gravity to 0 so only swim input moves the body, turns off the low-jump
    /// cut and ends wall sliding. A left-facing swimmer is rotated 180 degrees and flipped to face
    /// right, so its heading is carried by rotation, which the swim steering sets.
    /// </summary>
    public void StartSwimming()
    {
        wallJumped = false;
        noBetterJump = true;
        isSwimming = true;
        swimfade = 0;
        animator.SetTrigger("Legs");
        animator.SetBool("wallSliding", false);
        if (!waterEnterDontMakeSound)
        {
            audioManager.Play("Splash1");
        }
        waterEnterDontMakeSound = false;
        if (!FacingRight)
        {
            transform.eulerAngles = new Vector3(0, 0, 180);
        }
        if (!FacingRight)
        {
            Flip();
        }
        rb.gravityScale = 0;
    }

    /// <summary>
    /// Faces away from the wall, as in WallJump, and sets vertical speed to 5 along gravity (-5 ×
    /// ratio), replacing the fall speed each frame.
    /// </summary>
    public void WallSlide()
    {
        if (onRightWall && FacingRight)
        {
            Flip();
        }
        if (onLeftWall && !FacingRight)
        {
            Flip();
        }
        rb.velocity = new Vector2(rb.velocity.x, -5f * (rb.gravityScale / originalGravity));
    }

    /// <summary>
    /// A swimmer shown with flipY is turned an extra 180 degrees and unflipped instead. If armed,
    /// it is launched up at 30, and then normal gravity returns.
    /// </summary>
    public void StopSwimming()
    {
        isSwimming = false;
        if (spriteRenderer.flipY)
        {
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + 180);
            spriteRenderer.flipY = false;
        }
        if (jumpOutofWater)
        {
            rb.velocity = new Vector2(rb.velocity.x, 30f);
            jumpOutofWater = false;
        }
        GetComponent<Rigidbody2D>().gravityScale = originalGravity;
    }

    /// <summary>
    /// Applies only to Ern when not drowning. Stops all motion and restores gravity, negative when
    /// upside down, which makes the gravity ratio -1.
    /// </summary>
    public void DisableFlying()
    {
        if (gameObject.name == "Ern" && !drowning)
        {
            isFlying = false;
            animator.SetBool("isFlying", false);
            rb.velocity = new Vector2();
            if (!upsideDown)
            {
                rb.gravityScale = originalGravity;
            }
            else
            {
                rb.gravityScale = -originalGravity;
            }
        }
    }

    /// <summary>
    /// Stops motion and removes gravity, so the ratio is 0 and only verticalMove moves the body. It
    /// is not restricted to Ern.
    /// </summary>
    public void StartFlying()
    {
        wallJumped = false;
        isFlying = true;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().gravityScale = 0f;

    }

    /// <summary>
    /// Rumbles a gamepad for duration seconds of real time, then zeroes it. Input player Two drives
    /// gamepad one, Three drives gamepad two and Four drives gamepad three; other input players get
    /// no rumble.
    /// </summary>
    IEnumerator Vibration(float leftMotor, float rightMotor, float leftTrigger, float rightTrigger, float duration)
    {
        yield return new WaitForSecondsRealtime(0);
        if (xinput == true)
        {
            if (playerID == PlayerID.Two)
            {
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(leftMotor, rightMotor, leftTrigger, rightTrigger), GamepadIndex.GamepadOne);
                yield return new WaitForSecondsRealtime(duration);
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(0, 0, 0, 0), GamepadIndex.GamepadOne);
            }
            if (playerID == PlayerID.Three)
            {
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(leftMotor, rightMotor, leftTrigger, rightTrigger), GamepadIndex.GamepadTwo);
                yield return new WaitForSecondsRealtime(duration);
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(0, 0, 0, 0), GamepadIndex.GamepadTwo);
            }
            if (playerID == PlayerID.Four)
            {
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(leftMotor, rightMotor, leftTrigger, rightTrigger), GamepadIndex.GamepadThree);
                yield return new WaitForSecondsRealtime(duration);
                FindObjectOfType<XInputDotNetAdapter>().SetVibration(new GamepadVibration(0, 0, 0, 0), GamepadIndex.GamepadThree);
            }
        }
    }

    /// <summary>
    /// Requires the ControllerVibration preference to be 1. PlayerPrefs.GetInt returns 0 for a
    /// missing key, so rumble stays off until that preference is set.
    /// </summary>
    public void Vibrate(float leftMotor, float rightMotor, float leftTrigger, float rightTrigger, float duration)
    {
        if (xinput && PlayerPrefs.GetInt("ControllerVibration") == 1)
        {
            StartCoroutine(Vibration(leftMotor, rightMotor, leftTrigger, rightTrigger, duration));
        }
    }

    /// <summary>
    /// Presets lasting 0.05 s: 0.5 on all motors by default, 0.25 for Bob and 0.75 for Rick.
    /// </summary>
    public void VibrateDefault()
    {
        Vibrate(0.5f, 0.5f, 0.5f, 0.5f, 0.05f);
    }

    public void VibrateBob()
    {
        float multiplier = 0.5f;
        Vibrate(0.5f * multiplier, 0.5f * multiplier, 0.5f * multiplier, 0.5f * multiplier, 0.05f);
    }

    public void VibrateRick()
    {
        float multiplier = 1.5f;
        Vibrate(0.5f * multiplier, 0.5f * multiplier, 0.5f * multiplier, 0.5f * multiplier, 0.05f);
    }

    /// <summary>
    /// Ignored while flying. Resets the low-jump and flight lockouts. Outside water it clears
    /// isJumping and, for humans from the second landing on, plays the character's land sound and
    /// rumble; the first landing is silent because landedOnce starts false.
    /// </summary>
    public void Land()
    {
        if (!isFlying)
        {
            noBetterJump = false;
            cantFlyUntilGrounded = false;
            animator.SetBool("isJumping", false);
            if (!isSwimming)
            {
                if (!isBot)
                {
                    if (landedOnce)
                    {
                        FindObjectOfType<AudioManager>().Play(gameObject.name + " Land");


                        if (gameObject.name == "Bob")
                        {
                            VibrateBob();
                        }
                        if (gameObject.name == "Ern")
                        {
                            VibrateDefault();
                        }
                        if (gameObject.name == "Rick")
                        {
                            VibrateRick();
                        }

                    }
                }
                landedOnce = true;
                isJumping = false;
            }
        }
    }

    /// <summary>
    /// Fade callback from Die in Ern's Home: moves this character to a fixed point, sets the
    /// obstacle spawner's afterTime to 15 and unfreezes dialogue. No death state is entered in that
    /// scene.
    /// </summary>
    void RespawnErnChase()
    {
        transform.position = new Vector2(514.9f, 114.2f);
        FindObjectOfType<ObstacleSpawner>().afterTime = 15;
        FindObjectOfType<GameManager>().talkFrozen = false;
    }

    /// <summary>
    /// Places Bob 4 units right of this character's save point, Ern on it and Rick 4 units left,
    /// then revives all three. It also clears the waterfall animation flag and sets each gravity
    /// scale to this instance's originalGravity.
    /// </summary>
    public void RespawnAllCharacters()
    {
        Vector2 d = previousSavePoint;
        GameManager.GetBob().transform.position = new Vector2(d.x + 4, d.y);
        GameManager.GetErn().transform.position = new Vector2(d.x, d.y);
        GameManager.GetRick().transform.position = new Vector2(d.x - 4, d.y);
        
        foreach (var c in GameManager.GetAllCharacters())
        {
            c.GetComponent<PlayerMovement>().Revive();
            c.GetComponent<Animator>().SetBool("waterfall", false);
            c.GetComponent<Rigidbody2D>().gravityScale = originalGravity;
        }
    }

    /// <summary>
    /// Same layout around a fixed waterfall point, then restarts every WaterfallRock so the
    /// sequence begins again.
    /// </summary>
    public void RespawnWaterfall()
    {
        Vector2 d = new Vector2(428.19f, 144.25f);
        GameManager.GetBob().transform.position = new Vector2(d.x + 4, d.y);
        GameManager.GetErn().transform.position = new Vector2(d.x, d.y);
        GameManager.GetRick().transform.position = new Vector2(d.x - 4, d.y);
        
        foreach (var c in GameManager.GetAllCharacters())
        {
            c.GetComponent<PlayerMovement>().Revive();
        }

        GameObject[] approchingWaterFallRocks = GameObject.FindGameObjectsWithTag("WaterfallRock");
        foreach(GameObject g in approchingWaterFallRocks)
        {
            g.GetComponent<WaterfallRock>().Restart();
        }

    }

    /// <summary>
    /// Puts this character into the dead state without scheduling a respawn: flight off, body
    /// kinematic, collider off, carried item and walkie-talkie faded out over 0.4 s, and hearts
    /// hidden. Outside singleplayer the camera stops targeting it.
    /// </summary>
    public void CharacterDeath()
    {
        DisableFlying();
        rb.bodyType = RigidbodyType2D.Kinematic;
        animator.SetBool("dead", true);
        boxCollider.enabled = false;
        dead = true;
        transform.Find("carrying").GetComponent<SpriteRenderer>().DOFade(0f, 0.4f);
        if (walkieTalkie != null && walkieTalkie.activeSelf)
        {
            walkieTalkie.GetComponent<SpriteRenderer>().DOFade(0f, 0.4f);
        }
        {
            heart1.enabled = false;
            heart2.enabled = false;
            heart3.enabled = false;
        }

        if (!GameManager.singleplayer)
        {
            FindObjectOfType<CameraFollow>().RemoveTargetCoop(transform);
        }

        if (FindObjectOfType<LevelOptions>() != null && FindObjectOfType<LevelOptions>().dyingRestartsScene)
        {
            // The scene restarts only when no human is alive.
            bool humanAlive = false;
            foreach (GameObject c in GameManager.GetAllCharacters())
            {
                if (!c.GetComponent<PlayerMovement>().dead && !c.GetComponent<PlayerMovement>().isBot)
                {
                    humanAlive = true;
                }
            }
            if (!humanAlive)
            {
                FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene(SceneManager.GetActiveScene().name);
                FindObjectOfType<Music>().FadeOut();
            }
        }
    }

    /// <summary>
    /// Brings a dead character back where it lies with full hearts. Unlike Respawn, it neither
    /// moves the character nor fades it in.
    /// </summary>
    public void Revive()
    {
        animator.SetBool("dead", false);
        rb.bodyType = RigidbodyType2D.Dynamic;
        spriteRenderer.enabled = true;
        boxCollider.enabled = true;
        dead = false;
        FullHearts(false);
    }

    /// <summary>
    /// Does nothing while cantDie is set or the character is already dead, and dontPlayDeathSound
    /// silences one death. With LevelOptions: dyingRestartsScene fades Ern's Home back to the chase
    /// start without dying and elsewhere calls CharacterDeath; anyDeadRestartsScene reloads the
    /// scene at once. Otherwise, or with no LevelOptions, Respawn follows after 0.7 s.
    /// </summary>
    public void Die()
    {
        if (!cantDie && !dead)
        {
            if (!dontPlayDeathSound)
            {
                FindObjectOfType<AudioManager>().Play("Death");
            }
            else
            {
                dontPlayDeathSound = false;
            }

            if (FindObjectOfType<LevelOptions>() != null)
            {
                if (FindObjectOfType<LevelOptions>().dyingRestartsScene)
                {
                    if (SceneManager.GetActiveScene().name == "Ern's Home")
                    {
                        FindObjectOfType<GameManager>().talkFrozen = true;
                        FindObjectOfType<FadeToBlack>().StartFade(RespawnErnChase);
                        return;
                    }
                    else
                    {
                        CharacterDeath();
                    }
                }
                else
                {
                    if (FindObjectOfType<LevelOptions>().anyDeadRestartsScene)
                    {
                        CharacterDeath();
                        {
                            FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene(SceneManager.GetActiveScene().name);
                            if (!FindObjectOfType<LevelOptions>().dontFadeOutMusicOnDeath)
                            {
                                FindObjectOfType<Music>().FadeOut();
                            }
                        }
                    }
                    else
                    {
                        CharacterDeath();
                        // Invoke finds Respawn by its name string, so renaming that method stops
                        // the respawn with no compile error.
                        Invoke("Respawn", 0.7f);
                    }
                }
            }
            else
            {
                CharacterDeath();
                Invoke("Respawn", 0.7f);
            }


        }
    }

    /// <summary>
    /// Only acts on a dead character. Restores physics and collider, idle animation, save point
    /// position, full hearts and normal gravity, then fades the sprite in from transparent over 0.3
    /// s with a white flash. Resetting the carried item and walkie-talkie colours undoes the fade
    /// from CharacterDeath.
    /// </summary>
    public void Respawn()
    {
        if (dead)
        {
            dead = false;

            rb.bodyType = RigidbodyType2D.Dynamic;
            boxCollider.enabled = true;
            animator.SetBool("dead", false);
            animator.Play("idle");
            spriteRenderer.enabled = true;
            transform.position = previousSavePoint;
            FullHearts(false);
            NoUpsideDown();
            spriteRenderer.color = new Color(1, 1, 1, 0);
            spriteRenderer.DOFade(1f, 0.3f);
            GameManager.FlashWhite(spriteRenderer, 0.3f);

            if (!GameManager.singleplayer)
            {
                FindObjectOfType<CameraFollow>().TargetAllCharacters();
            }

            transform.Find("carrying").GetComponent<SpriteRenderer>().color = Color.white;
            if (walkieTalkie != null && walkieTalkie.activeSelf)
            {
                walkieTalkie.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }

    public void Footstep()
    {
    }


    /// <summary>
    /// Hands the character over to NPC.WalkABitThroughWall. The body becomes kinematic with no
    /// collider, the sprite, carried item, nose and walkie-talkie move to the Props 2 sorting
    /// layer, and the nose lights fade to 0 over 0.4 s. The child paths and the layer name must
    /// exist.
    /// </summary>
    public void WalkThroughWall(string dir)
    {
        transform.Find("carrying").GetComponent<SpriteRenderer>().sortingLayerName = "Props 2";
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().sortingLayerName = "Props 2";
        if (rednose != null && rednose.activeSelf)
        {
            rednose.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Props 2";
            Light2D light1 = transform.Find("Rednose/RednoseLight1").gameObject.GetComponent<Light2D>();
            DOTween.To(() => light1.intensity, x => light1.intensity = x, 0, 0.4f);
            Light2D light2 = transform.Find("Rednose/RednoseLight2").gameObject.GetComponent<Light2D>();
            DOTween.To(() => light2.intensity, x => light2.intensity = x, 0, 0.4f);
        }
        if (walkieTalkie != null)
        {
            walkieTalkie.GetComponent<SpriteRenderer>().sortingLayerName = "Props 2";
        }
        GetComponent<NPC>().WalkABitThroughWall(dir);
    }

    public void LookRight()
    {
        if (!FacingRight)
        {
            Flip();
        }
    }

    public void LookLeft()
    {
        if (FacingRight)
        {
            Flip();
        }
    }

    /// <summary>
    /// Shows the first two hearts, and the third only with more than two unlocked, using Mike's
    /// hearts while controlling Mike.
    /// </summary>
    void HeartsAppear()
    {
        if (controllingMike)
        {
            currentTransform.GetComponent<Mike>().heart1.enabled = true;
        }
        else
        {
            heart1.enabled = true;
        }

        if (controllingMike)
        {
            currentTransform.GetComponent<Mike>().heart2.enabled = true;
        }
        else
        {
            heart2.enabled = true;
        }

        if (GameManager.heartsUnlocked > 2)
        {

            if (controllingMike)
            {
                currentTransform.GetComponent<Mike>().heart3.enabled = true;
            }
            else
            {
                heart3.enabled = true;
            }

        }
    }

    /// <summary>
    /// With at most one heart unlocked, any hit kills. Otherwise a hit outside the 1.5 s
    /// invincibility removes a heart, shows the row and blackens heart number hearts + 1: going
    /// from 3 to 2 blackens the third, from 2 to 1 the second. Flashing runs while hearts remain.
    /// At zero, Mike shooting reloads the scene; otherwise Die runs.
    /// </summary>
    public void Hurt()
    {
        if (GameManager.heartsUnlocked > 1)
        {
            if(invincibilityTimer <= 0)
            {
                hearts--;
                HeartsAppear();
                invincibilityTimer = 1.5f;
                audioManager.Play("Death");
                if (hearts == 2)
                {
                    if (controllingMike)
                    {
                        currentTransform.GetComponent<Mike>().heart3.sprite = blackHeartSprite;
                    }
                    else
                    {
                        heart3.sprite = blackHeartSprite;
                    }
                    StartCoroutine(InvincibilityFlash());
                }
                if (hearts == 1)
                {
                    if (controllingMike)
                    {
                        currentTransform.GetComponent<Mike>().heart2.sprite = blackHeartSprite;
                    }
                    else
                    {
                        heart2.sprite = blackHeartSprite;
                    }
                    StartCoroutine(InvincibilityFlash());
                }
                if (hearts <= 0)
                {
                    if (controllingMike)
                    {
                        currentTransform.GetComponent<Mike>().heart1.sprite = blackHeartSprite;
                    }
                    else
                    {
                        heart1.sprite = blackHeartSprite;
                    }
                    if (mikeShooting)
                    {
                        FindObjectOfType<FadeToBlack>().StartFadeAndLoadScene(SceneManager.GetActiveScene().name);
                        FindObjectOfType<Music>().FadeOut();
                    }
                    else
                    {
                        Die();
                    }
                }
            }
            
        }
        else
        {
            Die();
        }
    }

    /// <summary>
    /// Acts only with two or more hearts unlocked. Refills hearts, moves the header to x -0.55 when
    /// three are unlocked, shows or hides the row according to show, and resets all three sprites
    /// to full. Hiding covers all three hearts; showing only the unlocked ones.
    /// </summary>
    public void FullHearts(bool show)
    {
        if (GameManager.heartsUnlocked > 1)
        {
            hearts = GameManager.heartsUnlocked;
            if (GameManager.heartsUnlocked == 3)
            {
                heartHeader.localPosition = new Vector2(-0.55f, heartHeader.localPosition.y);
            }
            if (show)
            {
                if (controllingMike)
                {
                    currentTransform.GetComponent<Mike>().heart1.enabled = true;
                    currentTransform.GetComponent<Mike>().heart2.enabled = true;
                }
                else
                {
                    heart1.enabled = true;
                    heart2.enabled = true;
                }
                if (GameManager.heartsUnlocked == 3)
                {
                    if (controllingMike)
                    {
                        currentTransform.GetComponent<Mike>().heart3.enabled = true;
                    }
                    else
                    {
                        heart3.enabled = true;
                    }

                }

            }
            else
            {
                if (controllingMike)
                {
                    currentTransform.GetComponent<Mike>().heart1.enabled = false;
                    currentTransform.GetComponent<Mike>().heart2.enabled = false;
                    currentTransform.GetComponent<Mike>().heart3.enabled = false;
                }
                else
                {
                    heart1.enabled = false;
                    heart2.enabled = false;
                    heart3.enabled = false;
                }

            }
            if (controllingMike)
            {
                currentTransform.GetComponent<Mike>().heart1.sprite = heartSprite;

                currentTransform.GetComponent<Mike>().heart2.sprite = heartSprite;
                currentTransform.GetComponent<Mike>().heart3.sprite = heartSprite;
            }
            else
            {
                heart1.sprite = heartSprite;
                heart2.sprite = heartSprite;
                heart3.sprite = heartSprite;
            }
        }
    }

    public void ShowWalkieTalie()
    {
        walkieTalkie.SetActive(true);
    }

    /// <summary>
    /// Switches the nose object on or off and plays the matching sound; turning it on also flashes
    /// it white for 0.1 s.
    /// </summary>
    void ToggleRednose()
    {
        if (!noseShining)
        {
            noseShining = true;
            rednose.SetActive(true);
            GameManager.FlashWhite(rednose.GetComponent<SpriteRenderer>(), 0.1f);
            FindObjectOfType<AudioManager>().Play("Rednose");
        }
        else
        {
            noseShining = false;
            rednose.SetActive(false);
            FindObjectOfType<AudioManager>().Play("RednoseOff");
        }
    }

    /// <summary>
    /// Runs on every frame of overlap. Wind and waterfalls knock a flying Ern out of the air with a
    /// flash and block flight until landing; wind may also disable the low-jump cut.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Wind")
        {
            if (gameObject.name == "Ern" && isFlying)
            {
                GameManager.FlashWhite(spriteRenderer, 0.1f);
                cantFlyUntilGrounded = true;
                DisableFlying();
            }
            if (collision.gameObject.GetComponent<Wind>().disableBetterJump)
            {
                noBetterJump = true;
            }
        }

        if (collision.gameObject.tag == "Waterfall")
        {
            if (gameObject.name == "Ern" && isFlying)
            {
                GameManager.FlashWhite(spriteRenderer, 0.1f);
                cantFlyUntilGrounded = true;
                DisableFlying();
            }
        }

        //STARTING TO SWIM
        if (collision.gameObject.name == "Water" && gameObject.name == "Bob" && cantStartSwimmingTimer <= 0 && !isSwimming)
        {
            // Because this is the stay callback, Bob starts swimming once the 0.3 s exit cooldown
            // ends even if he never left the water trigger.
            StartSwimming();
        }


    }


    /// <summary>
    /// Each check is independent, so a collider matching several tags or names runs every matching
    /// handler.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Hurt")
        {
            Hurt();
        }


        if (collision.gameObject.tag == "AreaTextTrigger")
        {
            collision.gameObject.GetComponent<AreaTextTrigger>().Show();
        }

        if (collision.gameObject.name == "GreeceEnabler")
        {
            collision.gameObject.GetComponent<GreeceEnabler>().Collided();
        }

        // A waterfall rock kills at once. The respawn waits until no human player is alive, using
        // the same check as CharacterDeath.
        if (!isBot && collision.tag == "WaterfallRock")
        {
            CharacterDeath();
            FindObjectOfType<AudioManager>().Play("Death");
            GameObject.Find("WaterFunctionTrigger").GetComponent<FunctionTrigger>().collidedWaterfallOnce = false;
            if (GameManager.singleplayer)
            {
                FindObjectOfType<FadeToBlack>().StartFade(RespawnWaterfall);
            }
            else
            {
                bool humanAlive = false;
                foreach (GameObject c in GameManager.GetAllCharacters())
                {
                    if (!c.GetComponent<PlayerMovement>().dead && !c.GetComponent<PlayerMovement>().isBot)
                    {
                        humanAlive = true;
                        print(c.name + " is alive");
                    }
                }
                if (!humanAlive)
                {
                    FindObjectOfType<FadeToBlack>().StartFade(RespawnWaterfall);
                }
            }
        }
        if (!isBot && collision.gameObject.tag == "AbilityStation")
        {
            collision.gameObject.GetComponent<AbilityStation>().Activate();
        }

        // Ranges, cage doors and NPCs all need a Range component; area keeps the last one entered
        // for Talk.
        if (collision.gameObject.tag == "Range" || collision.gameObject.tag == "CageDoor" || collision.gameObject.tag == "npc")
        {
            area = collision.gameObject;
            collision.gameObject.GetComponent<Range>().EnteredRange(gameObject);
            if (collision.tag == "CageDoor") cageDoorZone = collision.gameObject;
        }


        if (collision.gameObject.tag == "WaitUp")
        {
            collision.gameObject.GetComponentInParent<WaitUp>().Touched(collision.gameObject.name, gameObject);
        }

        if (collision.gameObject.tag == "FunctionTrigger")
        {
            collision.gameObject.GetComponent<FunctionTrigger>().TriggerFunction();
        }

        if (collision.tag == "Death")
        {
            Die();
        }

        if (collision.tag == "MusicTrigger")
        {
            if (SceneManager.GetActiveScene().name == "Factory")
            {
                if (gameObject.name == "Bob")
                {
                    collision.gameObject.GetComponent<MusicTrigger>().Trigger();
                }
            }
            else
            {
                collision.gameObject.GetComponent<MusicTrigger>().Trigger();
            }
        }

        // Touching Q-Pie kills humans only in the chase scene.
        if (collision.gameObject.name == "Q-Pie")
        {
            if (SceneManager.GetActiveScene().name == "Q-Pie Chase" && !isBot)
            {
                Die();
            }
        }

        if (collision.gameObject.tag == "FreezeCameraTrigger")
        {
            collision.gameObject.GetComponent<FreezeCamera>().Trigger();
        }

        if (collision.gameObject.tag == "FlyingRing")
        {
            collision.gameObject.GetComponent<FlyingRing>().Dissapear();
        }

        if (collision.gameObject.name == "OutdoorsTrigger")
        {
            FindObjectOfType<OutdoorsFader>().on = true;
            FindObjectOfType<OutdoorsFader>().back = false;
            FindObjectOfType<Music>().Play("Snowstorm");
        }

        if (collision.gameObject.name == "IndoorsTrigger")
        {
            FindObjectOfType<OutdoorsFader>().on = true;
            FindObjectOfType<OutdoorsFader>().back = true;
            FindObjectOfType<Music>().Play("Fireplace");
        }

        // Food items are counted, play their destroy animation and are removed after 2 s.
        if (collision.tag == "FoodItem")
        {
            FindObjectOfType<FoodItems>().Add();
            FindObjectOfType<AudioManager>().Play("GetItem");
            collision.gameObject.GetComponent<Animator>().Play("destroy");
            Destroy(collision.gameObject, 2f);
        }

        // The breakfast dialogue starts only once three food items have been collected.
        if (collision.gameObject.name == "MaybeFoundBreakfastTrigger" && FindObjectOfType<FoodItems>().amount == 3)
        {
            collision.gameObject.GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
        }

        // The trigger is destroyed, so switching is blocked from this point without firing again.
        if (collision.gameObject.name == "noswitchTrigger")
        {
            FindObjectOfType<GameManager>().noswitch = true;
            Destroy(collision.gameObject);
        }

        // The collider is removed so the end-of-demo fade starts only once; this object needs
        // SceneEvents.
        if (collision.gameObject.name == "EndOfDemo")
        {
            FindObjectOfType<FadeToBlack>().StartFade(GetComponent<SceneEvents>().EndOfDemo);
            Destroy(collision.gameObject.GetComponent<BoxCollider2D>());
        }

        if (collision.tag == "ButtonPromptTrigger")
        {
            collision.gameObject.GetComponent<ButtonPromptTrigger>().SpawnPrompt();
        }

        if (collision.tag == "SecretTrigger")
        {
            collision.gameObject.GetComponent<SecretTrigger>().Reveal();
        }

        // Fruit with a null id is ignored. The collider is removed at once so overlaps during the
        // 1 s destroy animation cannot count it twice.
        if (collision.gameObject.tag == "SecretFruit")
        {
            if (collision.gameObject.GetComponent<SecretFruit>().id != null)
            {
                FindObjectOfType<AudioManager>().Play("GetItem");
                GameManager.fruits.Add(collision.gameObject.GetComponent<SecretFruit>().id);
                GameManager.howmanyfruits++;
                collision.gameObject.GetComponent<Animator>().Play("destroy");
                Destroy(collision.gameObject.GetComponent<CircleCollider2D>());
                Destroy(collision.gameObject, 1f);

                Achievements.Completed("What's That? A Tasty Snack?");
            }
        }

        // Only following bots react. Per-character flags on the trigger make each of Bob, Ern and
        // Rick jump at a given trigger once, copying its holdSeconds. The bot is then listed in
        // touchedArray so the leader's continued hold extends its timer.
        if (collision.tag == "JumpTrigger")
        {
            if(isBot && following)
            {
                if (gameObject.name == "Bob")
                {
                    if (collision.gameObject.GetComponent<JumpTrigger>().bob == false)
                    {
                        collidedWithJumpTrigger = true;
                        previousJumpTrigger = collision.gameObject;
                        holdTimer = collision.gameObject.GetComponent<JumpTrigger>().holdSeconds;
                        collision.gameObject.GetComponent<JumpTrigger>().bob = true;
                    }
                }
                if (gameObject.name == "Ern")
                {
                    if (collision.gameObject.GetComponent<JumpTrigger>().ern == false)
                    {
                        collidedWithJumpTrigger = true;
                        previousJumpTrigger = collision.gameObject;
                        holdTimer = collision.gameObject.GetComponent<JumpTrigger>().holdSeconds;
                        collision.gameObject.GetComponent<JumpTrigger>().ern = true;
                    }
                }
                if (gameObject.name == "Rick")
                {
                    if (collision.gameObject.GetComponent<JumpTrigger>().rick == false)
                    {
                        collidedWithJumpTrigger = true;
                        previousJumpTrigger = collision.gameObject;
                        holdTimer = collision.gameObject.GetComponent<JumpTrigger>().holdSeconds;
                        collision.gameObject.GetComponent<JumpTrigger>().rick = true;
                    }
                }

                collision.gameObject.GetComponent<JumpTrigger>().touchedArray.Add(gameObject);
            }
        }

        // Water kills every character except Bob, who swims instead; in the Final Boss scene it
        // costs a heart instead.
        if (collision.gameObject.name == "Water" && gameObject.name != "Bob")
        {
            if (GameManager.currentSceneName != "Final Boss")
            {
                Die();
            }
            else
            {
                Hurt();
            }
        }

        if (collision.gameObject.tag == "SavePoint")
        {
            collision.gameObject.GetComponent<SavePoint>().Save();
        }

        // Bob's wake-up in the intro room. In multiplayer the camera follows only Bob, Ern and
        // Rick are marked off-screen and cannot move, and a bot Bob is handed to player one. The
        // speaker intro dialogue starts, and the trigger is destroyed so this runs once.
        if (collision.gameObject.name == "IntroRoom" && gameObject.name == "Bob")
        {
            if (!GameManager.singleplayer)
            {
                FindObjectOfType<CameraFollow>().targets = new List<Transform>();
                FindObjectOfType<CameraFollow>().targets.Add(gameObject.transform);
                GameObject.Find("Ern").GetComponent<PlayerMovement>().offScreenCharacter = true;
                GameObject.Find("Rick").GetComponent<PlayerMovement>().offScreenCharacter = true;
                if (GameManager.tpcWhichPlayerIsBot == gameObject.name)
                {
                    print("No player is Bob! Assigning it to player 1.");
                    playerID = GameManager.playerOneInput;
                    isBot = false;
                }
            }
            GameObject speaker = GameObject.Find("Speaker");
            speaker.GetComponent<NPC>().isTalking = true;
            SentConv conv = Lang.GetConv("SpeakerIntro");
            FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, speaker);
            animator.Play("wake up");
            Destroy(collision.gameObject);
        }

        // The first character to reach a level exit starts the fade to SwitchLevel.Switch, shows
        // the saving icon, fades the music and marks the exit triggered. Later characters only
        // walk through the wall.
        if (collision.tag == "SwitchLevel")
        {
            if(!collision.gameObject.GetComponent<SwitchLevel>().alreadyTriggered)
            { 
                FindObjectOfType<PauseMenu>().inGameMenus = true;
                WalkThroughWall(collision.gameObject.GetComponent<SwitchLevel>().dir);
                FindObjectOfType<FadeToBlack>().StartFade(collision.gameObject.GetComponent<SwitchLevel>().Switch);
                if (GameObject.Find("SavingIconCanvas") != null)
                {
                    GameObject.Find("SavingIconCanvas").GetComponent<SavingIcon>().FadeIn();
                }
                if (!collision.gameObject.GetComponent<SwitchLevel>().keepPlayingMusic)
                {
                    FindObjectOfType<Music>().FadeOut();
                }
                collision.gameObject.GetComponent<SwitchLevel>().alreadyTriggered = true;
            }
            else
            {
                WalkThroughWall(collision.gameObject.GetComponent<SwitchLevel>().dir);
            }
        }

        if (collision.tag == "DialogueTrigger")
        {
            collision.gameObject.GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
        }

        if (collision.tag == "EnableClaw")
        {
            collision.gameObject.GetComponent<EnableClaw>().Enable();
        }

        // Ern in this water stays afloat: drowning is set, flight is forced on and gravity
        // removed. drowning blocks DisableFlying and the in-air flight toggle.
        if (collision.gameObject.name == "WaterNoDrown" && gameObject.name == "Ern")
        {
            drowning = true;
            animator.SetBool("isDrowning", true);
            isFlying = true;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().gravityScale = 0f;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Range" || collision.gameObject.tag == "CageDoor" || collision.gameObject.tag == "npc")
        {
            // Clears area only when the range being left is the current one, so entering B before
            // leaving A keeps B.
            if (area == collision.gameObject)
            {
                area = null;
            }
            collision.gameObject.GetComponent<Range>().ExitedRange(gameObject);
        }



        //Exiting Water
        if (collision.gameObject.name == "Water" && gameObject.name == "Bob" && cantStartSwimmingTimer <= 0)
        {
            // On leaving water after the cooldown, the launch is armed only when Bob is above the
            // Water's waterMiddle. Swimming then stops, and the 0.3 s cooldown keeps the stay
            // callback from starting a new swim at once.
            if (collision.gameObject.GetComponent<Water>() == null)
            {
                jumpOutofWater = false;
            }
            else if (transform.position.y > collision.gameObject.GetComponent<Water>().waterMiddle)
            {
                jumpOutofWater = true;
            }
            else
            {
                jumpOutofWater = false;
            }
            StopSwimming();
            audioManager.Play("Splash2");
            cantStartSwimmingTimer = 0.3f;
        }

        // Prompts tagged EnterPrompt play their disappear animation and are destroyed after 1 s.
        if (collision.tag == "CageDoor")
        {
            cageDoorZone = null;
            foreach (GameObject prompt in GameObject.FindGameObjectsWithTag("EnterPrompt"))
            {
                prompt.GetComponentInChildren<Animator>().Play("disappear");
                Destroy(prompt, 1f);
            }
        }
    }

    /// <summary>
    /// Releasing a button mirrors the press in OnCollisionEnter2D.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.name == "ButtonMain")
        {
            collision.gameObject.GetComponentInParent<ButtonScript>().Unpressed();
        }
    }

    /// <summary>
    /// Solid contacts: buttons are pressed, spikes kill, and Hurt objects hurt as in the trigger
    /// version.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "ButtonMain")
        {
            collision.gameObject.GetComponentInParent<ButtonScript>().Pressed(gameObject);
        }
        if (collision.gameObject.tag == "spike")
        {
            Die();
        }
        if (collision.gameObject.tag == "Hurt")
        {
            Hurt();
        }
    }

    /// <summary>
    /// Blinks between the white and default materials at shrinking intervals, about 1.59 s in
    /// total, slightly longer than the 1.5 s invincibility, and ends on the default material. The
    /// renderer is captured at the start, so switching to or from Mike later does not move the
    /// blinking.
    /// </summary>
    IEnumerator InvincibilityFlash()
    {
        SpriteRenderer theSP = spriteRenderer;
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.3f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.3f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.2f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.2f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.1f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.1f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.07f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.07f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.05f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.05f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.03f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.03f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.03f);
        theSP.material = defaultMaterial;
        yield return new WaitForSeconds(0.03f);
        theSP.material = whiteMaterial;
        yield return new WaitForSeconds(0.03f);
        theSP.material = defaultMaterial;
    }

    /// <summary>
    /// Starts the turn that Update performs. The z of 4096 gives the same in-plane turn as
    /// swimming.
    /// </summary>
    public void SmoothRotateTo(Vector2 v)
    {
        smoothRotating = true;
        smoothRotateVector = new Vector3(v.x, v.y, 4096);
    }

    /// <summary>
    /// Restores normal positive gravity and sets y scale back to 1, keeping the x facing.
    /// </summary>
    public void NoUpsideDown()
    {
        upsideDown = false;
        rb.gravityScale = originalGravity;
        transform.localScale = new Vector2(transform.localScale.x, 1);
    }

    /// <summary>
    /// Only one character may control Mike; if another already does, this returns. Resets its own
    /// animation, then redirects rb, sprite, animator, transform, ground corners and heart header
    /// to Mike, so Move, Flip, Jump and the ground check act on Mike. Facing is read from Mike's
    /// scale. boxCollider and the wall probes stay on the character, and wall sliding is off while
    /// controlling Mike.
    /// </summary>
    public void StartControllingMike()
    {
        if (GameObject.Find("Mike") != null)
        {
            foreach (GameObject c in GameManager.GetAllCharacters())
            {
                if (c.GetComponent<PlayerMovement>().controllingMike)
                {
                    return;
                }
            }

            animator.SetBool("wallSliding", false);
            animator.SetBool("isJumping", false);
            animator.Play("idle");

            controllingMike = true;
            rb = GameObject.Find("Mike").GetComponent<Rigidbody2D>();
            spriteRenderer = GameObject.Find("Mike").GetComponent<SpriteRenderer>();
            currentTransform = GameObject.Find("Mike").transform;
            animator = GameObject.Find("Mike").GetComponent<Animator>();
            bottomRight = GameObject.Find("Mike").transform.Find("bottomRight");
            topLeft = GameObject.Find("Mike").transform.Find("topLeft");
            heartHeader = GameObject.Find("Mike").transform.Find("Hearts");

            if (currentTransform.localScale.x < 0)
            {
                FacingRight = false;
            }
            else
            {
                FacingRight = true;
            }


            if (!GameManager.singleplayer)
            {
                FindObjectOfType<CameraFollow>().TargetAllCharacters();
            }
        }
        else
        {
            print("No Mike object in scene!");
        }
    }

    /// <summary>
    /// Stops Mike before rb is pointed back, since after the swap Mike's body is no longer
    /// referenced here. Then restores the references from its own children and its facing from its
    /// own scale.
    /// </summary>
    public void StopControllingMike()
    {
        animator.SetFloat("speed", 0);
        rb.velocity = new Vector2();
        controllingMike = false;
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        currentTransform = transform;
        bottomRight = transform.Find("bottomRight");
        topLeft = transform.Find("topLeft");
        heartHeader = transform.Find("Hearts");

        if (transform.localScale.x < 0)
        {
            FacingRight = false;
        }
        else
        {
            FacingRight = true;
        }
    }

    /// <summary>
    /// Starts a direction dialogue when the walking direction changes, and nothing while any
    /// dialogue is running. lastInstruction only updates when a dialogue starts, so a change made
    /// during dialogue is announced later. The conversation key is the prefix plus the character's
    /// name.
    /// </summary>
    void MikeWalkInstruction(float move)
    {
        if (!FindObjectOfType<GlobalDialogueManager>().isTalking)
        {
            if (move > 0)
            {
                if (lastInstruction != "right")
                {
                    lastInstruction = "right";
                    SentConv conv = Lang.GetConv("ControllingMikeWalkRight" + gameObject.name);
                    FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, gameObject);
                }
            }
            else if(move < 0)
            {
                if(lastInstruction != "left")
                {
                    lastInstruction = "left";
                    SentConv conv = Lang.GetConv("ControllingMikeWalkLeft" + gameObject.name);
                    FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Every jump outside dialogue starts the jump dialogue. Setting lastInstruction to jump makes
    /// the next walk in either direction announce again.
    /// </summary>
    void MikeJumpInstruction()
    {
        if (!FindObjectOfType<GlobalDialogueManager>().isTalking)
        {
            lastInstruction = "jump";
            SentConv conv = Lang.GetConv("ControllingMikeJump" + gameObject.name);
            FindObjectOfType<GlobalDialogueManager>().StartDialogue(conv, gameObject);
        }
    }


}
