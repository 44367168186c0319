/*
 * Runs a two-phase boss fight from Update, which checks each frame whether the boss is on the
 * ground. In phase 1, timers choose between sideways hops, an attack on each landing picked by the
 * target's distance, and two special attacks that alternate. Hits lower stageHealth, and when it
 * runs out a knockdown is queued for the next grounded frame. overallHealth counts knockdowns: at
 * 3 the fight switches to phase 2, a timed spinning-tongue sweep that ends in another knockdown,
 * and at 0 in phase 2 the fight ends. Update and the coroutines share flags such as attacking,
 * jumpsearching, rockAttackJumping and spinningtongue, and each attack coroutine clears attacking
 * itself when it finishes.
 */
using Luminosity.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DruggedCultist : MonoBehaviour
{
    /// <summary>
    /// Hits left before a knockdown; Hit lowers it and BackNormal refills it to 10.
    /// </summary>
    public int stageHealth = 10;

    /// <summary>
    /// Drops by one on every knockdown in Down or DownedHit; from 6, the third knockdown reaches 3
    /// and starts phase 2.
    /// </summary>
    public int overallHealth = 6;

    /// <summary>
    /// 1 after Begin, 2 after StartPhase2, 0 after FinalDeath; Update runs no attack logic for
    /// phase 0.
    /// </summary>
    public int phase;

    public int downedHits;

    /// <summary>
    /// Counts down only in phase 1 while not downed or attacking; a special attack starts once it
    /// reaches zero, and ChooseAttack resets it to 10.
    /// </summary>
    public float noAttackTimer = 10f;

    /// <summary>
    /// Counts down only while grounded; a landing sets it to 1.3 or 1 so the landing attack plays
    /// before the next hop.
    /// </summary>
    public float jumpTimer = 0.5f;

    /// <summary>
    /// Kept between hops, so the boss keeps bouncing one way until Jump sees it past a horizontal
    /// bound.
    /// </summary>
    private int jumpdir = 1;

    /// <summary>
    /// Starts at 2 so the first ChooseAttack wraps 3 to 1 and opens with the arm attack.
    /// </summary>
    private int nextattack = 2;

    public SpriteRenderer sp;

    public Animator animator;

    public Rigidbody2D rb;

    public bool downed;

    public Transform feetPos;

    private bool attacking;

    public bool isGrounded;

    /// <summary>
    /// Last frame's ground state; a landing is a frame where isGrounded is true and this is false.
    /// </summary>
    private bool wasGrounded;

    private bool jumpsearching;

    private Transform jumpsearchPlayer;

    /// <summary>
    /// Queues a knockdown until the boss is next grounded, so Down never runs in mid-air.
    /// </summary>
    private bool downWhenGrounded;

    private LayerMask whatIsGround;

    private bool choosingCharacter;

    private bool rockAttackJumping;

    private bool rainingRocks;

    public GameObject rockPre;

    public GameObject shurikenPre;

    private bool spinningtongue;

    private float spinningTongueTimer;

    private float spinningTongueSpeed = 10f;

    private float spinningTongueAcc = 1f;

    public BoxCollider2D windCol;

    public ParticleSystem windParticles;

    public Animator grodaSpikes;

    public Material normalMat;

    public Material whiteMat;

    private AudioManager audioManager;

    private float tongueSoundTimer;

    /// <summary>
    /// Makes the first landing (the spawn drop) silent and shakeless.
    /// </summary>
    private bool landedOnce;

    private void Start()
    {
        // Default target for the arm-stretch jump; ExtendArmsStart replaces it with PickTarget
        // before each use.
        jumpsearchPlayer = GameObject.Find("Ern").transform;
        whatIsGround = GameManager.GetInstance().NPCWhatIsGround;
        audioManager = FindObjectOfType<AudioManager>();
        Begin();
    }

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

    private void Land()
    {
        // Pins the boss where it landed; each Jump sets the body back to Dynamic.
        rb.bodyType = RigidbodyType2D.Static;
        animator.SetBool("jumping", false);
        if (landedOnce)
        {
            audioManager.Play("GrodaLand");
            FindObjectOfType<CameraShake>().Shake(0.2f, 0.5f);
        }
        landedOnce = true;
    }

    private void Update()
    {
        wasGrounded = isGrounded;
        // The ground check runs first so that Land, the queued knockdown and the landing attack
        // all see this frame's value.
        isGrounded = Physics2D.OverlapCircle(feetPos.position, 0.2f, whatIsGround);
        if (isGrounded && !wasGrounded)
        {
            Land();
        }
        if (choosingCharacter)
        {
            // Any of the four players' Join ends character choice: the other characters walk off,
            // lose their death sound and move to layer 20 before the fight begins.
            if (InputManager.GetButtonDown("Join", PlayerID.One) || InputManager.GetButtonDown("Join", PlayerID.Two) || InputManager.GetButtonDown("Join", PlayerID.Three) || InputManager.GetButtonDown("Join", PlayerID.Four))
            {
                FindObjectOfType<CameraZoomEffect>().Back();
                FindObjectOfType<AudioManager>().RemoveLowpass();
                foreach (GameObject character in GameManager.GetAllCharacters())
                {
                    character.GetComponent<PlayerMovement>().offScreenCharacter = false;
                }
                foreach (GameObject character in GameObject.FindGameObjectsWithTag("character"))
                {
                    if (character != FindObjectOfType<GameManager>().currentCharacterGO)
                    {
                        character.GetComponent<NPC>().WalkABitCustom("left", 30f);
                        character.GetComponent<PlayerMovement>().dontPlayDeathSound = true;
                        character.layer = 20;
                    }
                }
                choosingCharacter = false;
                Begin();
            }
        }
        if (downWhenGrounded && isGrounded)
        {
            Down();
            downWhenGrounded = false;
        }
        if (phase == 1 && !downed && !attacking)
        {
            noAttackTimer -= Time.deltaTime;
            if (isGrounded)
            {
                jumpTimer -= Time.deltaTime;
            }
            // Attack check comes before the hop check; ChooseAttack sets attacking and refills
            // noAttackTimer, so the hop below fails in the same frame.
            if (noAttackTimer <= 0f && isGrounded && jumpTimer <= 0f)
            {
                ChooseAttack();
            }
            if (jumpTimer <= 0f && noAttackTimer > 0f && !attacking)
            {
                Jump(false, 50);
                jumpTimer = 0.5f;
            }
            // On landing, a target within 20 units gets the tongue attack and a farther one gets
            // the shuriken animation, with a longer wait after the tongue.
            if (!wasGrounded && isGrounded && !attacking)
            {
                GameObject target = PickTarget();
                if (Vector2.Distance(target.transform.position, transform.position) < 20f)
                {
                    FlipTowards(target);
                    animator.Play("tongueattack");
                    audioManager.Play("GrodaTongueAttack");
                    jumpTimer = 1.3f;
                }
                else
                {
                    FlipTowards(target);
                    animator.Play("shuriken");
                    audioManager.Play("GrodaShuriken");
                    audioManager.Play("GrodaSwooshSwoosh");
                    jumpTimer = 1f;
                }
            }
        }
        if (jumpsearching)
        {
            // Steers at 20 units per second toward the chosen target's x.
            if (transform.position.x > jumpsearchPlayer.position.x)
            {
                rb.velocity = new Vector2(-20f, rb.velocity.y);
            }
            if (transform.position.x < jumpsearchPlayer.position.x)
            {
                rb.velocity = new Vector2(20f, rb.velocity.y);
            }
            // Starts the arm attack once within 1 unit horizontally and no longer rising.
            if (transform.position.x < jumpsearchPlayer.position.x + 1f && transform.position.x > jumpsearchPlayer.position.x - 1f && rb.velocity.y <= 0f)
            {
                StartCoroutine(ExtendArmsAttack());
                jumpsearching = false;
            }
            // Once falling, the body turns Kinematic with no vertical speed, so the boss hovers at
            // its peak until it lines up with the target.
            if (rb.velocity.y < 0f)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, 0f);
            }
        }
        if (rockAttackJumping)
        {
            // Same hover-and-steer as the arm attack, but toward x 79, and the rock rain starts
            // within 1 unit of it.
            if (transform.position.x > 79f)
            {
                rb.velocity = new Vector2(-20f, rb.velocity.y);
            }
            if (transform.position.x < 79f)
            {
                rb.velocity = new Vector2(20f, rb.velocity.y);
            }
            if (transform.position.x < 80f && transform.position.x > 78f)
            {
                StartCoroutine(RainRocksAttack());
                rockAttackJumping = false;
            }
            if (rb.velocity.y < 0f)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, 0f);
            }
        }
        if (phase == 2 && spinningtongue)
        {
            tongueSoundTimer -= Time.deltaTime;
            if (tongueSoundTimer <= 0f)
            {
                audioManager.Play("GrodaSpinTongue");
                // Repeats the spin sound every 0.1 seconds of the spin.
                tongueSoundTimer = 0.1f;
            }
            spinningTongueTimer -= Time.deltaTime;
            if (spinningTongueTimer <= 0f)
            {
                // When the spin ends, gravity returns and a knockdown is queued for the landing;
                // the spikes and wind are turned off.
                rb.bodyType = RigidbodyType2D.Dynamic;
                animator.Play("idle");
                downWhenGrounded = true;
                SpikesDown();
                windCol.enabled = false;
                windParticles.Stop();
                spinningtongue = false;
            }
            // The first falling frame is the jump's peak: the boss hovers there, spins, and turns
            // on the wind collider.
            if (rb.velocity.y < 0f)
            {
                animator.SetBool("jumping", false);
                animator.Play("spintongue");
                rb.velocity = new Vector2(rb.velocity.x, 0f);
                rb.bodyType = RigidbodyType2D.Kinematic;
                windCol.enabled = true;
                windParticles.Play();
            }
            // Only the horizontal speed is set, so the jump still rises to its peak.
            // spinningTongueAcc swings between about -1 and 1, which gives a horizontal speed
            // between -10 and 10.
            rb.velocity = new Vector2(spinningTongueSpeed * spinningTongueAcc, rb.velocity.y);
            // Left of x 87 the factor grows by 1 per second, right of x 114 it shrinks; going from
            // -1 to 1 takes about 2 seconds, so the sweep slows, stops and reverses.
            if (transform.position.x < 87f && spinningTongueAcc < 1f)
            {
                spinningTongueAcc += Time.deltaTime;
            }
            if (transform.position.x > 114f && spinningTongueAcc > -1f)
            {
                spinningTongueAcc -= Time.deltaTime;
            }
        }
    }

    private void ChooseAttack()
    {
        // Cycles 1, 2, 1, 2: from 2 it wraps to 1 for the arm attack, then 2 for the rock rain.
        nextattack++;
        if (nextattack == 3)
        {
            nextattack = 1;
        }
        if (nextattack == 1)
        {
            ExtendArmsStart();
        }
        if (nextattack == 2)
        {
            RainRocksStart();
        }
        noAttackTimer = 10f;
    }

    private void ExtendArmsStart()
    {
        // Locks the target at the start so the steering in Update follows one character for the
        // whole jump.
        jumpsearchPlayer = PickTarget().transform;
        Jump(true, 60);
        attacking = true;
        jumpsearching = true;
    }

    private void RainRocksStart()
    {
        rockAttackJumping = true;
        attacking = true;
        Jump(true, 30);
    }

    private IEnumerator ExtendArmsAttack()
    {
        // Static holds the boss in the air for the 5-second arm stretch; afterwards it is Dynamic
        // with zero speed so it drops straight down.
        rb.bodyType = RigidbodyType2D.Static;
        animator.SetBool("jumping", false);
        animator.Play("armstretch");
        audioManager.Play("GrodaArmExtend");
        yield return new WaitForSeconds(5f);
        jumpTimer = 0.5f;
        attacking = false;
        animator.Play("idle");
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.velocity = new Vector2(0f, 0f);
    }

    private IEnumerator RainRocksAttack()
    {
        rb.bodyType = RigidbodyType2D.Static;
        rainingRocks = true;
        animator.SetBool("jumping", false);
        animator.Play("meditate");
        audioManager.Play("GrodaRainRocks");
        // 40 rocks at 0.4-second gaps make the rain last about 16 seconds.
        int timer = 40;
        while (rainingRocks)
        {
            // Random.Range with ints excludes the upper bound, so rocks spawn at whole x values 72
            // to 131.
            GameObject rrock = Instantiate(rockPre, new Vector2(Random.Range(72, 132), 47.5f), new Quaternion());
            Rigidbody2D rockrb = rrock.GetComponent<Rigidbody2D>();
            rockrb.angularVelocity = 400f;
            rockrb.velocity = new Vector2(0f, -30f);
            // Each rock is removed after 10 seconds whether or not it hit anything.
            Destroy(rrock, 10f);
            yield return new WaitForSeconds(0.4f);
            timer--;
            if (timer <= 0)
            {
                animator.Play("idle");
                rb.bodyType = RigidbodyType2D.Dynamic;
                attacking = false;
                jumpTimer = 0.5f;
                rainingRocks = false;
            }
        }
    }

    public void Jump(bool straightup, int height)
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        animator.SetBool("jumping", true);
        rb.bodyType = RigidbodyType2D.Dynamic;
        audioManager.Play("GrodaJump");
        // A straight jump has no horizontal speed; the others use 20 units per second in jumpdir.
        if (straightup)
        {
            rb.velocity = new Vector2(0f, height);
        }
        else
        {
            // Example: at x 90 jumpdir becomes -1, giving velocity (-20, 50) for a hop; between
            // 72.375 and 87.125 the last direction is kept.
            if (transform.position.x > 87.125f)
            {
                jumpdir = -1;
            }
            if (transform.position.x < 72.375f)
            {
                jumpdir = 1;
            }
            rb.velocity = new Vector2(20 * jumpdir, height);
        }
    }

    public void Hit()
    {
        stageHealth--;
        StartCoroutine(Flash());
        audioManager.Play("GrodaHit");
        // Only phase 1 queues a knockdown; in phase 2 a hit only flashes and plays a sound.
        if (stageHealth <= 0 && phase == 1)
        {
            // When idle, a pending arm jump is cancelled so the boss falls; during an attack, the
            // coroutine ends the attack itself and the knockdown waits for the landing.
            if (!attacking)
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

    private IEnumerator Flash()
    {
        // Swaps to the white material for 0.1 seconds as hit feedback.
        sp.material = whiteMat;
        yield return new WaitForSeconds(0.1f);
        sp.material = normalMat;
    }

    private IEnumerator FinalDeath()
    {
        FindObjectOfType<PauseMenu>().inGameMenus = true;
        // Time is halved, but WaitForSecondsRealtime keeps the pause at one real second.
        Time.timeScale = 0.5f;
        phase = 0;
        sp.material = whiteMat;
        animator.SetBool("downed", false);
        animator.SetBool("downedHit", false);
        audioManager.Play("GrodaFinalDeath");
        yield return new WaitForSecondsRealtime(1f);
        sp.material = normalMat;
        GameManager.GetInstance().grodaFighting = false;
        FindObjectOfType<GameManager>().noswitch = true;
        GameObject.Find("BossLimits").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("BossLimits2").GetComponent<BoxCollider2D>().enabled = false;
        foreach (GameObject character in GameManager.GetAllCharacters())
        {
            // Puts every character back on layer 9 after the walk-off moved the others to layer
            // 20.
            character.layer = 9;
        }
        GameObject afterFightTrigger = GameObject.Find("GrodaAfterFightTrigger");
        afterFightTrigger.GetComponent<DialogueTrigger>().TriggerDialogue(afterFightTrigger.transform.position);
        FindObjectOfType<GameManager>().noswitch = false;
        animator.SetBool("jumping", false);
        animator.Play("idle");
        windCol.gameObject.SetActive(false);
        GetComponent<BoxCollider2D>().enabled = false;
        // Removes the tongue and GrodaBoss components and the body collider, so the defeated boss
        // takes no more hits.
        Destroy(GetComponentInChildren<GrodaBossTongue>());
        Destroy(GetComponent<GrodaBoss>());
    }

    public void DownedHit(Rigidbody2D plrb)
    {
        downedHits--;
        // Skips the flash on the blow that takes overallHealth from 1 to 0 and downedHits to 0;
        // FinalDeath sets the white material itself.
        if (downedHits != 0 || overallHealth != 1)
        {
            StartCoroutine(Flash());
        }
        animator.SetBool("downedHit", true);
        animator.Play("downhit", -1, 0f);
        audioManager.Play("GrodaDownedHit");
        if (downedHits <= 0)
        {
            // Each time downedHits runs out, one overallHealth is lost.
            overallHealth--;
            // The phase 2 branch is an else, so a knockdown that starts phase 2 calls StartPhase2
            // only once.
            if (phase == 1)
            {
                BackNormal();
                if (overallHealth == 3)
                {
                    StartPhase2();
                }
            }
            else if (phase == 2)
            {
                if (overallHealth == 0)
                {
                    StartCoroutine(FinalDeath());
                    plrb.GetComponent<PlayerMovement>().noBetterJump = true;
                    // The player who lands the final blow is launched upward at 50.
                    plrb.velocity = new Vector3(0f, 50f);
                    return;
                }
                animator.SetBool("downedHit", false);
                animator.SetBool("downed", false);
                downed = false;
                jumpTimer = 2f;
                noAttackTimer = 10f;
                StartPhase2();
            }
        }
    }

    private void Down()
    {
        overallHealth--;
        // In phase 2 the last knockdown freezes the boss and ends the fight instead of getting up.
        if (phase == 2 && overallHealth == 0) { rb.bodyType = RigidbodyType2D.Static; StartCoroutine(FinalDeath()); return; }
        BackNormal();
        // In phase 2 every knockdown that leaves health starts another spin, so from 3 there are
        // three spins before the fight ends.
        if (phase == 2 || overallHealth == 3) StartPhase2();
    }

    private void BackNormal()
    {
        animator.SetBool("downedHit", false);
        animator.Play("idle");
        stageHealth = 10;
        // Dynamic so gravity and the next Jump act on the body again.
        rb.bodyType = RigidbodyType2D.Dynamic;
        animator.SetBool("downed", false);
        downed = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            // Touching a character counts as a hit unless the boss is downed.
            if (!downed)
            {
                Hit();
            }
            // A character above the boss is bounced upward at 20.
            if (collision.gameObject.transform.position.y > transform.position.y)
            {
                collision.gameObject.GetComponent<PlayerMovement>().noBetterJump = true;
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 20f);
            }
        }
    }

    private void Flip()
    {
        if (transform.localScale.x == 1f)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else if (transform.localScale.x == -1f)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    private GameObject PickTarget()
    {
        // In the co-op branches, Random.Range(0, 0) returns 0, so an empty list makes
        // potentialTargets[index] throw.
        if (GameManager.singleplayer)
        {
            return FindObjectOfType<GameManager>().currentCharacterGO;
        }
        if (GameManager.twoplayercoop)
        {
            List<GameObject> potentialTargets = new List<GameObject>();
            foreach (GameObject character in GameManager.GetAllCharacters())
            {
                if (!character.GetComponent<PlayerMovement>().isBot && !character.GetComponent<PlayerMovement>().dead)
                {
                    potentialTargets.Add(character);
                    print("added " + character.name + " as a potential target");
                }
            }
            int index = Random.Range(0, potentialTargets.Count);
            print(potentialTargets[index].name);
            return potentialTargets[index];
        }
        if (!GameManager.singleplayer)
        {
            List<GameObject> potentialTargets = new List<GameObject>();
            foreach (GameObject character in GameManager.GetAllCharacters())
            {
                if (!character.GetComponent<PlayerMovement>().isBot && !character.GetComponent<PlayerMovement>().dead)
                {
                    potentialTargets.Add(character);
                }
            }
            int index = Random.Range(0, potentialTargets.Count);
            print(potentialTargets[index].name);
            return potentialTargets[index];
        }
        return null;
    }

    private void FlipTowards(GameObject o)
    {
        // Equal x leaves the facing unchanged.
        if (transform.position.x < o.transform.position.x)
        {
            transform.localScale = new Vector2(1f, 1f);
        }
        if (transform.position.x > o.transform.position.x)
        {
            transform.localScale = new Vector2(-1f, 1f);
        }
    }

    public void ShurikenLeft()
    {
        Shuriken(-1);
    }

    public void ShurikenRight()
    {
        Shuriken(1);
    }

    private void Shuriken(int dir)
    {
        // Resets facing to the right, then fires a shuriken 1.3 units below the center at 35 units
        // per second in dir.
        transform.localScale = new Vector2(1f, 1f);
        Instantiate(shurikenPre, new Vector2(transform.position.x, transform.position.y - 1.3f), new Quaternion()).GetComponent<Rigidbody2D>().velocity = new Vector2(35 * dir, 0f);
    }

    private void StartPhase2()
    {
        phase = 2;
        spinningtongue = true;
        spinningTongueTimer = 10f;
        Jump(true, 25);
        // Disables the body collider, so touching characters cause no hits during the spin;
        // FinalDeath disables it again.
        GetComponent<BoxCollider2D>().enabled = false;
        // Invoke finds UpSpikes by name, so renaming that method stops the spikes from rising two
        // seconds into the spin.
        Invoke("UpSpikes", 2f);
    }

    private void UpSpikes()
    {
        grodaSpikes.Play("up");
    }

    private void SpikesDown()
    {
        grodaSpikes.Play("down");
    }
}
