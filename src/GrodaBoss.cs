/*
 * Runs a two-phase boss fight. After a pause for choosing a character, the boss hops around the
 * arena, alternates tongue and shuriken attacks, and every ten seconds does an arm-extend or
 * rock-rain attack, until repeated body hits knock it down. While it is down, tongue hits reported
 * by GrodaBossTongue count down downedHits, and each full count removes one overallHealth point;
 * three knockdowns end phase 1. Phase 2 sweeps a spinning tongue with wind for ten seconds between
 * knockdowns. Update drives the fight through shared flags and timers, coroutines end attacks by
 * clearing those flags, and the last knockdown runs FinalDeath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Luminosity.IO;

public class GrodaBoss : MonoBehaviour
{
    /// <summary>
    /// 0 before and after the fight, 1 for the hopping phase, 2 for the spinning-tongue phase;
    /// Update and DownedHit branch on it.
    /// </summary>
    public int phase = 0;
    /// <summary>
    /// Down sets it to 3; each tongue hit lowers it, and reaching 0 costs one overallHealth point.
    /// </summary>
    public int downedHits = 0;
    /// <summary>
    /// Body hits left before a knockdown; Hit lowers it and BackNormal refills it to 10.
    /// </summary>
    public int stageHealth = 10;
    /// <summary>
    /// Knockdowns left. Starting at 6 gives three in phase 1 (6, 5, 4 down to 3, which starts phase
    /// 2) and three in phase 2 (3, 2, 1 down to 0, which runs FinalDeath).
    /// </summary>
    public int overallHealth = 6;
    public SpriteRenderer sp;
    public Animator animator;
    public Rigidbody2D rb;
    public bool downed = false;
    /// <summary>
    /// Counts down only in phase 1 while the boss is neither downed nor attacking; ChooseAttack
    /// fires after it runs out and resets it to 10.
    /// </summary>
    public float noAttackTimer = 10;

    public Transform feetPos;
    bool attacking = false;
    public bool isGrounded = false;
    bool wasGrounded = false;
    /// <summary>
    /// Counts down only while grounded; at 0 the boss hops, or attacks if noAttackTimer has also
    /// run out.
    /// </summary>
    public float jumpTimer = 0.5f;

    bool jumpsearching = false;
    Transform jumpsearchPlayer;
    /// <summary>
    /// Kept between hops, because Jump only changes it past the arena edge positions, so the boss
    /// keeps hopping one way until it crosses one.
    /// </summary>
    int jumpdir = 1;

    bool downWhenGrounded = false;
    LayerMask whatIsGround;
    /// <summary>
    /// Starts at 2 so the first ChooseAttack wraps it to 1 and opens with the arm attack.
    /// </summary>
    int nextattack = 2;
    bool choosingCharacter = false;

    bool rockAttackJumping = false;
    bool rainingRocks = false;

    public GameObject rockPre;
    public GameObject shurikenPre;

    bool spinningtongue = false;
    float spinningTongueTimer;

    public BoxCollider2D windCol;
    public ParticleSystem windParticles;
    float spinningTongueSpeed = 10;
    float spinningTongueAcc = 1f;
    public Animator grodaSpikes;

    public Material normalMat;
    public Material whiteMat;

    // Start is called before the first frame update
    void Start()
    {
        // Default target for the arm attack until ExtendArmsStart replaces it with PickTarget's
        // choice.
        jumpsearchPlayer = GameObject.Find("Ern").transform;
        whatIsGround = GameManager.GetInstance().NPCWhatIsGround;
        audioManager = FindObjectOfType<AudioManager>();
    }

    /// <summary>
    /// Pauses play for a character choice with a lowpass filter, frozen talk, menus flagged, a
    /// camera zoom and a button prompt; Update waits for any player's Join press to undo this and
    /// call Begin.
    /// </summary>
    public void ChooseCharacter()
    {
        FindObjectOfType<AudioManager>().AddLowpass();
        GameManager.StopFollowing();
        FindObjectOfType<GameManager>().talkFrozen = true;
        FindObjectOfType<PauseMenu>().inGameMenus = true;
        FindObjectOfType<CameraFollow>().StopFollowingNonPlayerTarget();
        FindObjectOfType<CameraZoomEffect>().StartZoom(0.01f, 30, null, true);
        GameObject.Find("ButtonPromptTrigger").GetComponent<ButtonPromptTrigger>().SpawnPrompt();
        choosingCharacter = true;

        // Characters are marked off-screen a tenth of a second later; Update's Join branch clears
        // the flag again.
        Invoke("ChoosingFrozen", 0.1f);
    }
    void ChoosingFrozen()
    {
        foreach (GameObject g in GameManager.GetAllCharacters())
        {
            g.GetComponent<PlayerMovement>().offScreenCharacter = true;
        }
    }
    /// <summary>
    /// Locks character switching, enables both arena limit colliders, centres the camera and starts
    /// the boss music, then sets phase 1 so Update begins the hop and attack loop.
    /// </summary>
    public void Begin()
    {
        GameManager.GetInstance().grodaFighting = true;
        FindObjectOfType<PauseMenu>().inGameMenus = false;
        FindObjectOfType<GameManager>().noswitch = true;
        GameObject.Find("BossLimits").GetComponent<BoxCollider2D>().enabled = true;
        GameObject.Find("BossLimits2").GetComponent<BoxCollider2D>().enabled = true;
        FindObjectOfType<CameraFollow>().StartFollowingNonPlayerTarget(GameObject.Find("MiddleSide").transform);

        FindObjectOfType<Music>().Play("Biosphere Boss");
        FindObjectOfType<Music>().PlayAfter("Biosphere Boss Looped");

        phase = 1;
    }
    /// <summary>
    /// Called on the frame the feet first touch ground; making the body Static holds the boss in
    /// place until the next Jump.
    /// </summary>
    void Land()
    {
        rb.bodyType = RigidbodyType2D.Static;
        animator.SetBool("jumping", false);
        // The first landing plays no sound or shake.
        if(landedOnce)
        {
            audioManager.Play("GrodaLand");
            FindObjectOfType<CameraShake>().Shake(0.2f, 0.5f);
        }
        landedOnce = true;
    }
    // Update is called once per frame
    void Update()
    {
        // Saved before the new ground check so isGrounded && !wasGrounded is true on exactly one
        // landing frame.
        wasGrounded = isGrounded;

        isGrounded = Physics2D.OverlapCircle(feetPos.position, .2f, whatIsGround);
        if(isGrounded && !wasGrounded) Land();

        if (choosingCharacter)
        {
            if (InputManager.GetButtonDown("Join", PlayerID.One) || InputManager.GetButtonDown("Join", PlayerID.Two) || InputManager.GetButtonDown("Join", PlayerID.Three) || InputManager.GetButtonDown("Join", PlayerID.Four))
            {
                FindObjectOfType<CameraZoomEffect>().Back();
                FindObjectOfType<AudioManager>().RemoveLowpass();
                foreach (GameObject g in GameManager.GetAllCharacters())
                {
                    g.GetComponent<PlayerMovement>().offScreenCharacter = false;
                }
                // Every character except the chosen one walks off to the left, has its death sound
                // muted and moves to layer 20; FinalDeath later puts all characters on layer 9.
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("character"))
                {
                    if (g != FindObjectOfType<GameManager>().currentCharacterGO)
                    {
                        g.GetComponent<NPC>().WalkABitCustom("left", 30);
                        g.GetComponent<PlayerMovement>().dontPlayDeathSound = true;
                        g.layer = 20;
                    }
                }
                choosingCharacter = false;
                Begin();
            }
        }
        // A knockdown requested in the air, by Hit or by the end of the tongue spin, waits here
        // until the boss touches ground.
        if(downWhenGrounded && isGrounded)
        {
            Down();
            downWhenGrounded = false;
        }
        // With noAttackTimer at 3 and jumpTimer at 0 on the ground the boss hops and jumpTimer
        // restarts at 0.5; once noAttackTimer has passed 0, the next grounded frame with jumpTimer
        // at 0 starts a big attack instead.
        if(phase == 1 && !downed && !attacking)
        {
            noAttackTimer -= Time.deltaTime;
            if(isGrounded)
            {
                jumpTimer -= Time.deltaTime;
            }
            if(noAttackTimer <= 0 && isGrounded && jumpTimer <= 0)
            {
                ChooseAttack();
            }
            if(jumpTimer <= 0 && noAttackTimer > 0 && !attacking)
            {
                Jump(false, 50);
                jumpTimer = 0.5f;
            }
            // Each landing from a hop attacks one target: the tongue if it is closer than 20
            // units, otherwise shurikens, with jumpTimer set to 1.3 s or 1 s so the next hop
            // waits.
            if(!wasGrounded && isGrounded && !attacking)
            {
                var t = PickTarget();

                if (Vector2.Distance(t.transform.position, transform.position) < 20)
                {
                    FlipTowards(t);
                    animator.Play("tongueattack");
                    audioManager.Play("GrodaTongueAttack");
                    jumpTimer = 1.3f;
                }
                else
                {
                    FlipTowards(t);
                    animator.Play("shuriken");
                    audioManager.Play("GrodaShuriken");
                    audioManager.Play("GrodaSwooshSwoosh");
                    jumpTimer = 1f;
                }
            }
        }
        // The arm attack flight steers at 20 units per second toward the target's x and attacks
        // once it is within 1 unit and no longer rising.
        if(jumpsearching)
        {
            if(transform.position.x > jumpsearchPlayer.position.x)
            {
                rb.velocity = new Vector2(-20, rb.velocity.y);
            }
            if (transform.position.x < jumpsearchPlayer.position.x)
            {
                rb.velocity = new Vector2(20, rb.velocity.y);
            }
            if(transform.position.x < jumpsearchPlayer.position.x + 1 && transform.position.x > jumpsearchPlayer.position.x - 1 && rb.velocity.y <= 0)
            {
                StartCoroutine(ExtendArmsAttack());
                jumpsearching = false;
            }
            // Once falling, going Kinematic with zero vertical speed cuts gravity, so the boss
            // hovers at the top of the jump and keeps sliding sideways until it reaches the
            // target.
            if(rb.velocity.y < 0)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, 0);
            }
        }
        // Same steering as the arm attack, but toward the fixed x 103.6917, accepting anywhere
        // between 102.6917 and 104.6917.
        if(rockAttackJumping)
        {
            if (transform.position.x > 103.6917f)
            {
                rb.velocity = new Vector2(-20, rb.velocity.y);
            }
            if (transform.position.x < 103.6917f)
            {
                rb.velocity = new Vector2(20, rb.velocity.y);
            }
            if (transform.position.x < 104.6917f && transform.position.x > 102.6917f && rb.velocity.y <= 0)
            {
                StartCoroutine(RainRocksAttack());
                rockAttackJumping = false;
            }
            if (rb.velocity.y < 0)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, 0);
            }
        }
        // A spin sound plays every 0.1 s; after the 10 s timer the body turns Dynamic, the wind
        // and spikes stop, and Down follows on landing.
        if (phase == 2 && spinningtongue)
        {
            tongueSoundTimer -= Time.deltaTime;
            if (tongueSoundTimer <= 0)
            {
                audioManager.Play("GrodaSpinTongue");
                tongueSoundTimer = 0.1f;
            }

            spinningTongueTimer -= Time.deltaTime;
            if(spinningTongueTimer <= 0)
            {
                rb.bodyType = RigidbodyType2D.Dynamic;
                animator.Play("idle");
                downWhenGrounded = true;
                SpikesDown();
                windCol.enabled = false;
                windParticles.Stop();
                spinningtongue = false;
            }

            // Runs on the first falling frame after StartPhase2's jump: the boss stops at that
            // height as Kinematic and the spin and wind start; the vertical speed then stays 0, so
            // this does not repeat.
            if(rb.velocity.y < 0)
            {
                animator.SetBool("jumping", false);
                animator.Play("spintongue");
                rb.velocity = new Vector2(rb.velocity.x, 0);
                rb.bodyType = RigidbodyType2D.Kinematic;
                windCol.enabled = true;
                windParticles.Play();
            }

            // The sign of spinningTongueAcc sets direction. Past x 114 it falls by deltaTime per
            // second toward -1, so turning from +10 to -10 units per second takes about two
            // seconds; below x 87 it rises back toward 1.
            rb.velocity = new Vector2(spinningTongueSpeed * spinningTongueAcc, rb.velocity.y);
            if(transform.position.x < 87 && spinningTongueAcc < 1)
            {
                spinningTongueAcc += Time.deltaTime;
            }
            if(transform.position.x > 114 && spinningTongueAcc > -1)
            {
                spinningTongueAcc -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Cycles nextattack through 1, 2, 1, 2: 1 starts the arm attack and 2 the rock rain.
    /// </summary>
    void ChooseAttack()
    {
        nextattack++;
        if(nextattack == 3)
        {
            nextattack = 1;
        }
        if(nextattack == 1)
        {
            ExtendArmsStart();
        }
        if(nextattack == 2)
        {
            RainRocksStart();
        }
        noAttackTimer = 10;
    }
    /// <summary>
    /// Picks the target, then jumps straight up at 60; Update's jumpsearching branch handles the
    /// rest.
    /// </summary>
    void ExtendArmsStart()
    {
        jumpsearchPlayer = PickTarget().transform;
        Jump(true, 60);
        attacking = true;
        jumpsearching = true;
    }
    void RainRocksStart()
    {
        rockAttackJumping = true;
        attacking = true;
        Jump(true, 30);
    }
    /// <summary>
    /// Holds the stretched-arm pose for 5 s as Static, then returns to the idle loop with the hop
    /// timer at 0.5 s.
    /// </summary>
    IEnumerator ExtendArmsAttack()
    {
        rb.bodyType = RigidbodyType2D.Static;
        animator.SetBool("jumping", false);
        animator.Play("armstretch");
        audioManager.Play("GrodaArmExtend");
        yield return new WaitForSeconds(5f);
        jumpTimer = 0.5f;
        attacking = false;
        animator.Play("idle");
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.velocity = new Vector2(0, 0);
    }
    /// <summary>
    /// Drops 40 rocks, one every 0.4 s, about 16 s in all. Each rock appears at a random whole x
    /// from 72 to 131 (the int Random.Range excludes 132) at height 47.5, falls at 30 while
    /// spinning and is destroyed after 10 s.
    /// </summary>
    IEnumerator RainRocksAttack()
    {
        rb.bodyType = RigidbodyType2D.Static;
        rainingRocks = true;
        animator.SetBool("jumping", false);
        animator.Play("meditate");
        audioManager.Play("GrodaRainRocks");
        int timer = 40;
        while(rainingRocks)
        {
            var spawnedrock = Instantiate(rockPre, new Vector2(Random.Range(72, 132), 47.5f), new Quaternion());
            var rrb = spawnedrock.GetComponent<Rigidbody2D>();
            rrb.angularVelocity = 400f;
            rrb.velocity = new Vector2(0, -30);
            Destroy(spawnedrock, 10f);
            yield return new WaitForSeconds(0.4f);
            timer--;
            if(timer <= 0)
            {
                animator.Play("idle");
                rb.bodyType = RigidbodyType2D.Dynamic;
                attacking = false;
                jumpTimer = 0.5f;
                rainingRocks = false;
            }
        }
    }
    /// <summary>
    /// A straight-up jump has no sideways speed. Otherwise the boss moves at 20 in jumpdir, which
    /// turns to -1 past x 111.6917 and to 1 below x 95.6917; at x 100, after moving right, it keeps
    /// jumping right.
    /// </summary>
    public void Jump(bool straightup, int height)
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        animator.SetBool("jumping", true);
        rb.bodyType = RigidbodyType2D.Dynamic;
        audioManager.Play("GrodaJump");
        if (!straightup)
        {
            if (transform.position.x > 111.6917f)
            {
                jumpdir = -1;
            }
            if (transform.position.x < 95.6917f)
            {
                jumpdir = 1;
            }
            rb.velocity = new Vector2(20 * jumpdir, height);
        }
        else
        {
            rb.velocity = new Vector2(0, height);
        }
    }
    /// <summary>
    /// When stageHealth reaches 0 in phase 1, the knockdown is queued through downWhenGrounded.
    /// Outside an attack the boss also turns Dynamic, clears the arm-search flag and goes idle;
    /// during an attack the running coroutine finishes first.
    /// </summary>
    public void Hit()
    {
        stageHealth--;
        StartCoroutine(Flash());
        audioManager.Play("GrodaHit");
        if(stageHealth <= 0 && phase == 1)
        {
            if(!attacking)
            {
                rb.bodyType = RigidbodyType2D.Dynamic;
                attacking = false;
                jumpsearching = false;
                animator.Play("idle");
                downWhenGrounded = true;
            }
            else
            {
                downWhenGrounded = true;
            }
        }
    }
    IEnumerator Flash()
    {
        sp.material = whiteMat;
        yield return new WaitForSeconds(0.1f);
        sp.material = normalMat;
    }
    /// <summary>
    /// Runs at half game speed while the 1 s white flash waits in real time, so the slowdown does
    /// not stretch it. It then frees the arena limits, moves characters to layer 9, starts the
    /// after-fight dialogue and removes the tongue component and this component.
    /// </summary>
    IEnumerator FinalDeath()
    {
        FindObjectOfType<PauseMenu>().inGameMenus = true;
        Time.timeScale = 0.5f;
        phase = 0;

        sp.material = whiteMat;
        animator.SetBool("downed", false);
        animator.SetBool("downedHit", false);
        audioManager.Play("GrodaFinalDeath");
        yield return new WaitForSecondsRealtime(1);

        sp.material = normalMat;

        GameManager.GetInstance().grodaFighting = false;
        FindObjectOfType<GameManager>().noswitch = true;
        GameObject.Find("BossLimits").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("BossLimits2").GetComponent<BoxCollider2D>().enabled = false;

        foreach (GameObject a in GameManager.GetAllCharacters())
        {
            a.layer = 9;
        }
        var t = GameObject.Find("GrodaAfterFightTrigger");
        t.GetComponent<DialogueTrigger>().TriggerDialogue(t.transform.position);
        FindObjectOfType<GameManager>().noswitch = false;
        animator.SetBool("jumping", false);
        animator.Play("idle");
        windCol.gameObject.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
        Destroy(GetComponentInChildren<GrodaBossTongue>());
        Destroy(GetComponent<GrodaBoss>());
    }
    /// <summary>
    /// The flash is skipped only for the killing hit (downedHits 0 with overallHealth 1), because
    /// FinalDeath sets the white material itself and Flash would switch it back after 0.1 s.
    /// </summary>
    public void DownedHit(Rigidbody2D plrb)
    {
        downedHits--;
        if(downedHits != 0 || overallHealth != 1)
        {
            StartCoroutine(Flash());
        }
        animator.SetBool("downedHit", true);
        // Restarts the downhit animation from its beginning even if it is already playing.
        animator.Play("downhit", -1, 0);
        audioManager.Play("GrodaDownedHit");
        if(downedHits <= 0)
        {
            overallHealth--;
            // Each phase 1 knockdown ends with BackNormal; the one that drops overallHealth to 3
            // also starts phase 2.
            if(phase == 1)
            {
                BackNormal();
                if(overallHealth == 3)
                {
                    StartPhase2();
                }
            }
            else if(phase == 2)
            {
                if(overallHealth == 0)
                {
                    StartCoroutine(FinalDeath());
                    // The player who landed the final hit is launched upward at 50, and the method
                    // returns before phase 2 can restart.
                    plrb.GetComponent<PlayerMovement>().noBetterJump = true;
                    plrb.velocity = new Vector3(0, 50);
                    return;
                }

                animator.SetBool("downedHit", false);
                animator.SetBool("downed", false);
                downed = false;
                jumpTimer = 2;
                noAttackTimer = 10;
                StartPhase2();
            }
        }
    }
    /// <summary>
    /// Enables the body collider that StartPhase2 disables, freezes the body and faces it toward x
    /// 103.6917; at exactly that x the facing is unchanged.
    /// </summary>
    void Down()
    {
        downedHits = 3;
        animator.SetBool("downed", true);
        audioManager.Play("GrodaDown");
        GetComponent<BoxCollider2D>().enabled = true;
        rb.bodyType = RigidbodyType2D.Static;
        downed = true;
        if (transform.position.x > 103.6917f)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        if (transform.position.x < 103.6917f)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
    void BackNormal()
    {
        animator.SetBool("downedHit", false);
        animator.Play("idle");
        stageHealth = 10;
        rb.bodyType = RigidbodyType2D.Dynamic;
        animator.SetBool("downed", false);
        downed = false;
    }
    /// <summary>
    /// Any character touching the boss counts as a hit unless the boss is downed. A character above
    /// the boss's position is also bounced up at 20.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "character")
        {
            if(!downed)
            {
                Hit();
            }
            if(collision.gameObject.transform.position.y > transform.position.y)
            {
                collision.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            }
        }
    }
    /// <summary>
    /// Toggles the facing between 1 and -1; any other x scale is left as it is.
    /// </summary>
    void Flip()
    {
        if(transform.localScale.x == 1)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (transform.localScale.x == -1)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
    /// <summary>
    /// In single player the current character is the target. Otherwise the target is a random
    /// living non-bot character, picked from the first two in two-player coop and from the first
    /// three in other modes.
    /// </summary>
    GameObject PickTarget()
    {
        if (GameManager.singleplayer)
        {
            return FindObjectOfType<GameManager>().currentCharacterGO;
        }
        else if (GameManager.twoplayercoop)
        {
            var chars = GameManager.GetAllCharacters();
            var potentialchars = new List<GameObject>();
            foreach (GameObject g in chars)
            {
                if (g.GetComponent<PlayerMovement>().isBot == false && g.GetComponent<PlayerMovement>().dead == false)
                {
                    potentialchars.Add(g);
                    print("added " + g.name + " as a potential target");
                }
            }
            var r = Random.Range(0, Mathf.Min(2, potentialchars.Count));
            print(potentialchars[r].name);
            return potentialchars[r];
        }
        else if(!GameManager.singleplayer)
        {
            var chars = GameManager.GetAllCharacters();
            var potentialchars = new List<GameObject>();
            foreach (GameObject g in chars)
            {
                if (g.GetComponent<PlayerMovement>().isBot == false && g.GetComponent<PlayerMovement>().dead == false)
                {
                    potentialchars.Add(g);
                }
            }
            var r = Random.Range(0, Mathf.Min(3, potentialchars.Count));
            print(potentialchars[r].name);
            return potentialchars[r];
        }
        return null;
    }

    /// <summary>
    /// An x scale of 1 faces larger x and -1 faces smaller x; at equal x the facing is kept.
    /// </summary>
    void FlipTowards(GameObject o)
    {
        if(transform.position.x < o.transform.position.x)
        {
            transform.localScale = new Vector2(1, 1);
        }
        if(transform.position.x > o.transform.position.x)
        {
            transform.localScale = new Vector2(-1, 1);
        }
    }
    AudioManager audioManager;
    float tongueSoundTimer = 0;
    bool landedOnce = false;
    public void ShurikenLeft()
    {
        Shuriken(-1);
    }
    public void ShurikenRight()
    {
        Shuriken(1);
    }
    /// <summary>
    /// Resets the scale to 1, then spawns the shuriken 1.3 units below the boss moving horizontally
    /// at 35 in dir.
    /// </summary>
    void Shuriken(int dir)
    {
        transform.localScale = new Vector2(1, 1);
        var shuriken = Instantiate(shurikenPre, new Vector2(transform.position.x, transform.position.y - 1.3f), new Quaternion());
        var s = shuriken.GetComponent<Rigidbody2D>();
        s.velocity = new Vector2(35 * dir, 0);
    }

    /// <summary>
    /// Jumps straight up at 25, and Update turns the fall into the spin sweep. The body collider is
    /// disabled, and the spikes rise two seconds later through Invoke.
    /// </summary>
    void StartPhase2()
    {
        var c = GetComponent<BoxCollider2D>();
        phase = 2;
        spinningtongue = true;
        spinningTongueTimer = 10;
        Jump(true, 25);
        c.enabled = false;
        Invoke("UpSpikes", 2);
    }
    void UpSpikes()
    {
        grodaSpikes.Play("up");
    }
    void SpikesDown()
    {
        grodaSpikes.Play("down");
    }
}
