/*
 * Runs a boss fight in four values of `phase`: 1 alternates timed ground attacks with vulnerable
 * attacks that advance as the boss's eyes and sentries go down; 2 is an idle stretch in which the
 * boss drifts to x = -100; 3 is a flying stage with missiles, cannon shots and a health count; 4
 * is the death sequence that ends in loading another scene. Update moves the boss toward
 * `targetPosition` every frame and counts down the attack timers, and the attack coroutines change
 * `targetPosition` and clear the attacking flags when they finish. Other objects call the public
 * methods (DamagedEye, RickAttackDamaged, StartFlyingPhaseVoid) to move the fight forward. The
 * "FinalBossCheckpoint" event is added when the flying stage starts and removed on death, so a
 * retry resumes at the flying-phase transition instead of the intro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Experimental.Rendering.Universal;
using TMPro;

public class QPieBoss : MonoBehaviour
{
    public Animator animator;
    public SpriteRenderer spriteRenderer;

    [Header("Normal Phase")]
    public int phase = 1;
    /// <summary>
    /// Selects the vulnerable attack: 1 tears (BobAttack), 2 sentries (ErnAttack), 3 RickAttack.
    /// DamagedEye raises it to 2 once both eyes are down, ErnAttack raises it to 3 once all
    /// sentries are down, and RickAttackDamaged sets 4, which matches no branch.
    /// </summary>
    public int vulnerableAttackProgress = 1;
    public QPieBossTears leftTears, rightTears;
    public GameObject tearDrop, rockPre;
    public bool vulnerableAttacking, normalAttacking, headSlamming, rockAttacking, bobAttacking, leftEyeDown, rightEyeDown;
    public bool ernAttacking, leftSentryDown, middleSentryDown, rightSentryDown;
    public GameObject sentry1, sentry2, sentry3;
    /// <summary>
    /// Alternates between 1 and 2 to pick the next ground or flying attack.
    /// </summary>
    public int normalAttack = 1;
    /// <summary>
    /// Ground-phase countdowns in seconds. With these starting values the first normal attack comes
    /// after 4 s, and each attack then hands the other timer a 2 s lead.
    /// </summary>
    public float vulnerableAttackTimer = 6, normalAttackTimer = 4;
    /// <summary>
    /// World x that Update moves the boss toward at 40 units per second; y is left unchanged.
    /// </summary>
    public float targetPosition;
    [Header("Flying Phase")]
    public int flyingHealth = 20;
    public GameObject missilePre;
    public GameObject cannonShotPre;
    public GameObject screamBoxPrefab;
    public string[] screams, germanScreams;
    /// <summary>
    /// Index of the next scream line, wrapping after five lines.
    /// </summary>
    int screamprogress = 0;
    public GameObject cannon;

    // Start is called before the first frame update
    void Start()
    {
        //If player died in the boss, return the boss to the starting state
        if(GameManager.events.Contains("FinalBossCheckpoint"))
        {
            // A retry after the flying stage started picks up at phase 2, placed offscreen at x =
            // -100 with no intro jump or shout.
            phase = 2;
            targetPosition = -100;
            transform.position = new Vector2(-100, transform.position.y);
            // Only starts the second track if nothing is queued, so a retry does not restart music
            // that is already running.
            if(FindObjectOfType<Music>().IsNewMusicNull())
            {
                FindObjectOfType<Music>().Play("FinalBoss2");
            }
            // Grabbing is enabled after a 0.5 s delay instead of in the same frame as Start.
            Invoke("EnableGrabbingFromCheckpoint", 0.5f);
        }
        else
        {
            // Intro jump to the arena position; the Shout is delayed by the same 1.7 s so it
            // happens on landing.
            transform.DOJump(new Vector2(0, 11.75f), 5, 1, 1.7f);
            Invoke("Shout", 1.7f);
            FindObjectOfType<Music>().Play("FinalBoss");
            FindObjectOfType<Music>().PlayAfter("FinalBoss2");
        }
    }

    void EnableGrabbingFromCheckpoint()
    {
        GameManager.GetBob().GetComponent<SceneEvents>().EnableGrabbing();
    }
    // Update is called once per frame
    void Update()
    {
        // Horizontal movement for every phase comes only from this line, so attacks move the boss
        // by changing `targetPosition`. Example: going from 0 to -21 takes about 0.53 s.
        transform.position = Vector2.MoveTowards(transform.position, new Vector2(targetPosition, transform.position.y), Time.deltaTime * 40);

        if (phase == 1)
        {
            // Both timers stop while any attack runs, so the pause between attacks counts only
            // idle time.
            if (!normalAttacking && !vulnerableAttacking)
            {
                vulnerableAttackTimer -= Time.deltaTime;
                normalAttackTimer -= Time.deltaTime;
                if (normalAttackTimer <= 0)
                {
                    NormalAttack();
                }
                // If both timers reach zero in the same frame, NormalAttack has already set this
                // timer to 2, so only the normal attack starts.
                if (vulnerableAttackTimer <= 0)
                {
                    VulnerableAttack();
                }
            }
        }

        if(phase == 3)
        {
            if(!normalAttacking)
            {
                normalAttackTimer -= Time.deltaTime;
                if (normalAttackTimer <= 0)
                {
                    FlyingAttack();
                }
            }
        }
    }

    void NormalAttack()
    {
        normalAttacking = true;
        // Sets the vulnerable attack to follow 2 idle seconds after this one ends, and the next
        // normal attack 6 seconds after that. Example: the first normal attack fires at 4 s, and
        // once it finishes the vulnerable timer runs out 2 s later.
        normalAttackTimer = 6;
        vulnerableAttackTimer = 2;
        if(normalAttack == 1)
        {
            StartCoroutine(HeadSlamAttack());
        }
        else
        {
            StartCoroutine(RockAttack());
        }
        normalAttack++;
        if(normalAttack == 3)
        {
            normalAttack = 1;
        }
    }

    void VulnerableAttack()
    {
        vulnerableAttacking = true;
        // The mirror of NormalAttack: the next normal attack comes 2 idle seconds after this one.
        vulnerableAttackTimer = 6;
        normalAttackTimer = 2;
        if (vulnerableAttackProgress == 1)
        {
            StartCoroutine(BobAttack());
        }
        else
        if (vulnerableAttackProgress == 2)
        {
            StartCoroutine(ErnAttack());
        }
        else
        if (vulnerableAttackProgress == 3)
        {
            StartCoroutine(RickAttack());
        }
    }

    IEnumerator HeadSlamAttack()
    {
        headSlamming = true;
        // Going from 0 to -21 takes about 0.53 s at 40 units/s, which fits inside the 0.75 s wait.
        // The later move from -21 to 19 covers 40 units in exactly the 1 s wait.
        targetPosition = -21;
        animator.Play("side");
        yield return new WaitForSeconds(0.75f);
        animator.Play("idle");
        transform.DOShakePosition(1);
        FindObjectOfType<AudioManager>().Play("Q-PieBossSlam");
        yield return new WaitForSeconds(1);
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(1);
        animator.Play("sideright");
        targetPosition = 19;
        yield return new WaitForSeconds(1);
        animator.Play("idle");
        transform.DOShakePosition(1);
        FindObjectOfType<AudioManager>().Play("Q-PieBossSlam");
        yield return new WaitForSeconds(1);
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        animator.Play("slam");
        yield return new WaitForSeconds(1);
        animator.Play("side");
        targetPosition = 0;
        yield return new WaitForSeconds(0.5f);
        animator.Play("idle");
        Shout();
        yield return new WaitForSeconds(1.5f);
        // Clearing `normalAttacking` restarts the Update countdowns.
        headSlamming = false;
        normalAttacking = false;
    }

    IEnumerator RockAttack()
    {
        rockAttacking = true;
        yield return new WaitForSeconds(0.75f);
        transform.DOShakePosition(1.5f);
        yield return new WaitForSeconds(1.7f);
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(0.2f);
        animator.Play("idle");
        yield return new WaitForSeconds(0.2f);
        // RocksFall runs on its own coroutine. It drops its last rock about 7 s after starting,
        // while this attack ends about 3.4 s after starting it, so rocks keep falling during the
        // next countdown.
        StartCoroutine(RocksFall());
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(0.2f);
        animator.Play("idle");
        yield return new WaitForSeconds(0.2f);
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(0.2f);
        animator.Play("idle");
        yield return new WaitForSeconds(0.2f);
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(0.2f);
        animator.Play("idle");
        yield return new WaitForSeconds(0.2f);
        animator.Play("slam");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(0.2f);
        animator.Play("idle");
        Shout();
        yield return new WaitForSeconds(2f);
        rockAttacking = false;
        normalAttacking = false;
    }

    IEnumerator RocksFall()
    {
        yield return new WaitForSeconds(1);
        // Drops five rocks 1.5 s apart, after a 1 s delay.
        int timer = 5;
        while (timer > 0)
        {
            // Random x across the arena and a fixed spawn height above it; each rock is given a
            // downward speed of 20, spins at 90 degrees per second and is destroyed after 15 s if
            // still present.
            GameObject o = Instantiate(rockPre, new Vector2(Random.Range(-35.09f, 35.20f), 41.5f), new Quaternion());
            Rigidbody2D r = o.GetComponent<Rigidbody2D>();
            o.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground 1";
            r.angularVelocity = 90;
            r.velocity = new Vector2(0f, -20f);
            Destroy(o, 15);
            FindObjectOfType<AudioManager>().Play("QPieRockRumble");
            yield return new WaitForSeconds(1.5f);
            timer--;
        }
    }

    IEnumerator BobAttack()
    {
        bobAttacking = true;
        // Only eyes that are still intact produce a tear drop and, later, a stream of tears.
        if (!leftEyeDown)
        {
            GameObject t = Instantiate(tearDrop, new Vector2(-2.5f, 13.81f), new Quaternion());
            t.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            t.GetComponent<SpriteRenderer>().DOFade(1, 0.2f);
            Destroy(t, 5);
            FindObjectOfType<AudioManager>().Play("QPieDrop");
        }
        yield return new WaitForSeconds(0.6f);
        if (!rightEyeDown)
        {
            GameObject t = Instantiate(tearDrop, new Vector2(4.43f, 13.81f), new Quaternion());
            t.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            t.GetComponent<SpriteRenderer>().DOFade(1, 0.2f);
            Destroy(t, 5);
            FindObjectOfType<AudioManager>().Play("QPieDrop");
        }
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<AudioManager>().Play("QPieTearsWater");
        if (!leftEyeDown)
        {
            leftTears.On();
        }
        if (!rightEyeDown)
        {
            rightTears.On();
        }
        yield return new WaitForSeconds(5);
        // DamagedEye calls StopTears, which clears `bobAttacking`. In that case the attack was
        // interrupted, so no shout is played, and StopTears runs again here to end the attack.
        if (bobAttacking == true)
        {
            Shout();
        }
        StopTears();
    }
    void StopTears()
    {
        FindObjectOfType<AudioManager>().Stop("QPieTearsWater");
        leftTears.Off();
        rightTears.Off();
        // If Bob is swimming when the water is turned off, he is made to stop swimming.
        if(GameObject.Find("Bob").GetComponent<PlayerMovement>().isSwimming)
        {
            GameObject.Find("Bob").GetComponent<PlayerMovement>().StopSwimming();
        }
        bobAttacking = false;
        // Ends the vulnerable attack whether the tears ran their full time or an eye was hit.
        vulnerableAttacking = false;
    }

    IEnumerator ErnAttack()
    {
        ernAttacking = true;
        if (!leftSentryDown)
        {
            sentry1.SetActive(true);
            // Sentries are kept disabled while they jump in and are enabled only after their light
            // has faded up, one sentry after another.
            sentry1.GetComponent<Sentry>().Disable();
            sentry1.transform.DOJump(new Vector2(sentry1.transform.position.x, 22.50f), 5, 1, 0.7f);
        }
        if (!middleSentryDown)
        {
            sentry2.SetActive(true);
            sentry2.GetComponent<Sentry>().Disable();
            sentry2.transform.DOJump(new Vector2(sentry2.transform.position.x, 22.50f), 5, 1, 0.7f);
        }
        if (!rightSentryDown)
        {
            sentry3.SetActive(true);
            sentry3.GetComponent<Sentry>().Disable();
            sentry3.transform.DOJump(new Vector2(sentry3.transform.position.x, 22.50f), 5, 1, 0.7f);
        }
        yield return new WaitForSeconds(1);

        if (!leftSentryDown)
        {
            Light2D l = sentry1.GetComponentInChildren<Light2D>();
            l.enabled = true;
            l.intensity = 0;
            // Fades the light from 0 to 1.19 over 0.8 s, which matches the wait before the sentry
            // is enabled.
            DOTween.To(() => l.intensity,
                (float x) => l.intensity = x,
                1.19f,
                0.8f);
            FindObjectOfType<AudioManager>().Play("QPieLaser");
            yield return new WaitForSeconds(0.8f);
            // The sentry object may have been destroyed during the 0.8 s wait; Unity's null check
            // catches that.
            if(sentry1 != null)
            {
                sentry1.GetComponent<Sentry>().Enable();
            }
            yield return new WaitForSeconds(0.2f);
        }
        if (!middleSentryDown)
        {
            Light2D l = sentry2.GetComponentInChildren<Light2D>();
            l.enabled = true;
            l.intensity = 0;
            DOTween.To(() => l.intensity,
                (float x) => l.intensity = x,
                1.19f,
                0.8f);
            FindObjectOfType<AudioManager>().Play("QPieLaser");
            yield return new WaitForSeconds(0.8f);
            if (sentry2 != null)
            {
                sentry2.GetComponent<Sentry>().Enable();
            }
            yield return new WaitForSeconds(0.2f);
        }
        if (!rightSentryDown)
        {
            Light2D l = sentry3.GetComponentInChildren<Light2D>();
            l.enabled = true;
            l.intensity = 0;
            DOTween.To(() => l.intensity,
                (float x) => l.intensity = x,
                1.19f,
                0.8f);
            FindObjectOfType<AudioManager>().Play("QPieLaser");
            yield return new WaitForSeconds(0.8f);
            if (sentry3 != null)
            {
                sentry3.GetComponent<Sentry>().Enable();
            }
            yield return new WaitForSeconds(0.2f);
        }
        // All active sentries stay armed for 5 s before their lights fade out.
        yield return new WaitForSeconds(5);

        if (!leftSentryDown)
        {
            DOTween.To(() => sentry1.GetComponentInChildren<Light2D>().intensity,
                (float x) => sentry1.GetComponentInChildren<Light2D>().intensity = x,
                0,
                0.8f);
        }
        if (!middleSentryDown)
        {
            DOTween.To(() => sentry2.GetComponentInChildren<Light2D>().intensity,
                (float x) => sentry2.GetComponentInChildren<Light2D>().intensity = x,
                0,
                0.8f);
        }
        if (!rightSentryDown)
        {
            DOTween.To(() => sentry3.GetComponentInChildren<Light2D>().intensity,
                (float x) => sentry3.GetComponentInChildren<Light2D>().intensity = x,
                0,
                0.8f);
        }

        yield return new WaitForSeconds(1f);

        if (!leftSentryDown)
        {
            sentry1.transform.DOJump(new Vector2(sentry1.transform.position.x, 39.49f), 5, 1, 0.7f);
        }
        if (!middleSentryDown)
        {
            sentry2.transform.DOJump(new Vector2(sentry2.transform.position.x, 39.49f), 5, 1, 0.7f);
        }
        if (!rightSentryDown)
        {
            sentry3.transform.DOJump(new Vector2(sentry3.transform.position.x, 39.49f), 5, 1, 0.7f);
        }
        // The down flags are checked after the sentries retreat; only when all three are down does
        // the next vulnerable attack become RickAttack.
        if (leftSentryDown && middleSentryDown && rightSentryDown)
        {
            vulnerableAttackProgress = 3;
        }
        // The flags are cleared before the final 1 s wait, so the timers start running again while
        // the sentries are still leaving the screen.
        ernAttacking = false;
        vulnerableAttacking = false;
        Shout();
        yield return new WaitForSeconds(1f);
        
        // Sentries still standing are hidden once they have jumped offscreen, ready for the next
        // ErnAttack.
        if (!leftSentryDown)
        {
            sentry1.SetActive(false);
        }
        if (!middleSentryDown)
        {
            sentry2.SetActive(false);
        }
        if (!rightSentryDown)
        {
            sentry3.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves `vulnerableAttackProgress` at 3, so this attack repeats on each vulnerable turn until
    /// RickAttackDamaged is called.
    /// </summary>
    IEnumerator RickAttack()
    {
        transform.DOShakePosition(1.5f);
        yield return new WaitForSeconds(1.7f);
        animator.Play("rickattack");
        FindObjectOfType<AudioManager>().Play("QPieSlam");
        CameraShake();
        yield return new WaitForSeconds(5f);
        animator.Play("idle");
        vulnerableAttacking = false;
    }

    public IEnumerator RickAttackDamaged()
    {
        animator.Play("rickdamaged");
        FindObjectOfType<AudioManager>().Play("Lever");
        yield return new WaitForSeconds(0.5f);
        FindObjectOfType<AudioManager>().Play("GrodaDownedHit");
        FindObjectOfType<AudioManager>().Play("Q-Pie");
        // Progress 4 and phase 2 stop any further phase-1 attacks, and the boss then drifts to x =
        // -100.
        vulnerableAttackProgress = 4;
        vulnerableAttacking = false;
        phase = 2;
        GameManager.FlashWhite(spriteRenderer, 0.1f);
        animator.Play("idle");
        yield return new WaitForSeconds(1f);
        targetPosition = -100;
        animator.Play("side");
        yield return new WaitForSeconds(4f);
        // After 4 s a dialogue trigger fires, aimed at Ern's current position.
        GameObject.Find("QPieBossMiddleTrigger").GetComponent<DialogueTrigger>().TriggerDialogue(GameObject.Find("Ern").transform.position);
    }

    void CameraShake()
    {
        FindObjectOfType<CameraShake>().ShakeLight();
    }

    public void DamagedEye(bool right)
    {
        // An eye hit also ends the current tear attack at once through StopTears.
        GameManager.FlashWhite(spriteRenderer, 0.1f);
        FindObjectOfType<AudioManager>().Play("GrodaDownedHit");
        FindObjectOfType<AudioManager>().Play("Q-Pie");
        StopTears();
        if (right)
        {
            rightEyeDown = true;
        }
        else
        {
            leftEyeDown = true;
        }
        // Progress only moves on after both eyes are down; hitting the same eye twice does nothing
        // more.
        if (rightEyeDown && leftEyeDown)
        {
            vulnerableAttackProgress = 2;
        }
    }

    public void StartFlyingPhaseVoid()
    {
        StartCoroutine(StartFlyingPhase());
    }

    /// <summary>
    /// Shakes the camera every 0.15 s, 14 times in all. The white fade starts after the seventh
    /// shake, with StartFlyingPhase2 passed as its callback, and the shaking continues while it
    /// runs.
    /// </summary>
    public IEnumerator StartFlyingPhase()
    {
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<FadeToBlack>().StartWhiteFade(StartFlyingPhase2);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
        FindObjectOfType<CameraShake>().ShakeDefault();
        yield return new WaitForSeconds(0.15f);
    }

    public void StartFlyingPhase2()
    {
        phase = 3;

        // From this point a death restarts the fight at the phase-2 offscreen state (see Start).
        GameManager.AddEvent("FinalBossCheckpoint");
        GameObject.Find("Death").tag = "Untagged";
        // The "Death" object loses its tag and becomes a solid collider.
        GameObject.Find("Death").GetComponent<BoxCollider2D>().isTrigger = false;
        GameObject.Find("AttackPrompt").GetComponent<ButtonPromptTrigger>().SpawnPrompt();
        cannon.SetActive(true);
        GameObject.Find("Tilemap").SetActive(false);
        animator.Play("side");
        // Turning the collider on lets OnTriggerEnter2D receive hits from "DestructionZone".
        GetComponent<PolygonCollider2D>().enabled = true;
        GameManager.HealEveryone();
        GameManager.GetErn().GetComponent<PlayerMovement>().finalBossRickAttack = true;
        GameManager.GetRick().GetComponent<PlayerMovement>().finalBossRickAttack = true;
        // Position and target are set together so the boss appears at x = 29 without drifting.
        targetPosition = 29;
        transform.position = new Vector2(29, 11.75f);

        // Resets the cycle so the first flying attack is a missile, 2 s after the flying stage
        // starts.
        normalAttackTimer = 2f;
        normalAttack = 1;
        StartCoroutine(FlyingFallingRocks());
        StartCoroutine(ExplodeBackground());
    }

    IEnumerator FlyingFallingRocks()
    {
        // The loop ends on its own once FinalDeath changes `phase` to 4.
        while(phase == 3)
        {
            GameObject o = Instantiate(rockPre, new Vector2(Random.Range(-35.09f, 35.20f), 41.5f), new Quaternion());
            Rigidbody2D r = o.GetComponent<Rigidbody2D>();
            o.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground 1";
            r.angularVelocity = 90;
            r.velocity = new Vector2(0f, -20f);
            Destroy(o, 15);
            yield return new WaitForSeconds(3f);
        }
    }

    void FlyingAttack()
    {
        normalAttacking = true;
        // Flying attacks use a single timer: 2 idle seconds between attacks, each attack lasting
        // about 2.5 s.
        normalAttackTimer = 2;
        if (normalAttack == 1)
        {
            StartCoroutine(MissileAttack());
        }
        else
        {
            StartCoroutine(CannonShotAttack());
        }
        normalAttack++;
        if (normalAttack == 3)
        {
            normalAttack = 1;
        }
    }

    IEnumerator MissileAttack()
    {
        animator.Play("missile");
        yield return new WaitForSeconds(1f);
        GameObject o = Instantiate(missilePre, new Vector2(24.17f, 7.77f), new Quaternion());
        o.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // The missile starts fully transparent and fades in over 0.5 s.
        o.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
        yield return new WaitForSeconds(1f);
        animator.Play("side");
        yield return new WaitForSeconds(0.5f);
        normalAttacking = false;
    }

    IEnumerator CannonShotAttack()
    {
        yield return new WaitForSeconds(1f);
        FindObjectOfType<AudioManager>().Play("CannonShot");
        GameObject o = Instantiate(cannonShotPre, transform.Find("Cannon/ShootPoint").position, new Quaternion());
        // The shot starts at a quarter of its scale and grows to a scale of 1 over 0.4 s.
        o.transform.localScale *= 0.25f;
        o.transform.DOScale(new Vector3(1, 1, 1), 0.4f);
        yield return new WaitForSeconds(1.5f);
        normalAttacking = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits count only during the flying stage; once phase is 4 they are ignored.
        if(collision.gameObject.name == "DestructionZone" && phase == 3)
        {
            FlyingDamage();
        }
    }

    void FlyingDamage()
    {
        GameManager.FlashWhite(spriteRenderer, 0.1f);
        FindObjectOfType<AudioManager>().Play("GrodaDownedHit");
        // Each entry into "DestructionZone" removes one point from the starting 20.
        flyingHealth--;
        if(flyingHealth <= 0)
        {
            // StartCoroutine runs FinalDeath until its first yield, so `phase` is already 4 when
            // this call returns, and later triggers cannot start it again.
            StartCoroutine(FinalDeath());
        }
    }

    IEnumerator FinalDeath()
    {
        FindObjectOfType<Music>().FadeOut();
        phase = 4;
        cannon.SetActive(false);
        GetComponent<PolygonCollider2D>().enabled = false;
        GameManager.GetInstance().talkFrozen = true;
        // Removing the checkpoint means a later Start plays the full intro again.
        GameManager.RemoveEvent("FinalBossCheckpoint");
        animator.Play("idle");
        GameManager.GetErn().GetComponent<BoxCollider2D>().enabled = false;
        FindObjectOfType<PauseMenu>().inGameMenus = true;
        // 0.3x slow motion for one real second; WaitForSecondsRealtime ignores the time scale, so
        // the pause lasts one real second rather than one scaled second.
        Time.timeScale = 0.3f;
        yield return new WaitForSecondsRealtime(1);
        Time.timeScale = 1;
        // The coroutine is started on the generator's own component, so its StopAllCoroutines in
        // Dissapear ends it.
        GameObject.Find("ExplosionGenerator").GetComponent<ExplosionGenerator>().StartCoroutine(GameObject.Find("ExplosionGenerator").GetComponent<ExplosionGenerator>().Generate());
        yield return new WaitForSecondsRealtime(1.5f);
        
        FindObjectOfType<FadeToBlack>().StartWhiteFade(Dissapear);
    }

    void Dissapear()
    {
        spriteRenderer.enabled = false;
        GameObject.Find("ExplosionGenerator").GetComponent<ExplosionGenerator>().StopAllCoroutines();
        // The ending chain is: white fade, then Dissapear, then 3.5 s, then End, then fade, then
        // LoadFinalCutscene, then 2 s, then the scene load.
        Invoke("End", 3.5f);
    }

    void End()
    {
        // Set before the fade starts, so the screen stays dark until the next scene loads.
        FindObjectOfType<FadeToBlack>().dontFadeBack = true;
        FindObjectOfType<FadeToBlack>().StartFade(LoadFinalCutscene);
    }

    void LoadFinalCutscene()
    {
        GameManager.GetErn().GetComponent<PlayerMovement>().DisableFlying();
        Invoke("LoadFinalCutscene2", 2);
    }

    void LoadFinalCutscene2()
    {
        FindObjectOfType<Saving>().LoadScene("After Boss Falling");
    }

    void Shout()
    {
        // Started by name, so StopCoroutine can find an earlier ShoutVoice and the voices do not
        // overlap.
        StopCoroutine("ShoutVoice");
        StartCoroutine("ShoutVoice");
        // The scream text follows the game language: German uses germanScreams, and every other
        // value uses screams.
        string[] arrayToUse;
        if (GameManager.language == "German")
        {
            arrayToUse = germanScreams;
        }
        else
        {
            arrayToUse = screams;
        }
        GameObject o = Instantiate(screamBoxPrefab, GameObject.Find("ScreamCanvas").transform);
        o.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = arrayToUse[screamprogress];
        screamprogress++;
        // The index wraps after five lines, so both arrays need at least five entries.
        if (screamprogress >= 5)
        {
            screamprogress = 0;
        }
    }

    IEnumerator ShoutVoice()
    {
        AudioManager ad = FindObjectOfType<AudioManager>();
        // Three voice clips, 0.12 s apart.
        int counter = 3;
        while(counter > 0)
        {
            ad.Play("Q-Pie");
            counter--;
            yield return new WaitForSeconds(0.12f);
        }
    }

    IEnumerator ExplodeBackground()
    {
        yield return new WaitForSeconds(10);
        // Starts background explosions 10 s into the flying stage. StopAllCoroutines on that
        // component ends them 3 s later.
        GameObject.Find("BackgroundExplosionGenerator").GetComponent<ExplosionGenerator>().StartCoroutine(GameObject.Find("BackgroundExplosionGenerator").GetComponent<ExplosionGenerator>().Generate());
        yield return new WaitForSeconds(3);
        GameObject.Find("BackgroundExplosionGenerator").GetComponent<ExplosionGenerator>().StopAllCoroutines();
    }
}
