/*
 * Controls a boss that patrols between two x limits. While idle, it fires a quick shot every two
 * seconds or, after five idle seconds, alternates between an arm-extend attack and a spikes
 * attack. Update patrols and counts down its timers only while attacking, ducking and
 * quickShooting are all false, and the coroutines clear these flags when each move ends. A
 * MikeBullet makes the boss duck when it is not attacking and damages it during an attack. At zero
 * health it slows time, fades to white and, in the fade callback, resets the scene actors and
 * starts dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CidBoss : MonoBehaviour
{
    public Animator animator;
    public Rigidbody2D rb;
    public BoxCollider2D boxCollider;

    bool attacking;
    bool patrollingRight;
    bool ducking;
    /// <summary>
    /// Update checks this after the patrol code in the same frame, so a move started this frame
    /// ends with zero velocity instead of patrol speed.
    /// </summary>
    bool resetVelocityNextUpdate;
    bool quickShooting;
    bool dead;

    float duckTimer = 0;

    public int health = 20;

    public GameObject quickShotPrefab;

    /// <summary>
    /// Because this starts at 2, the first ChooseAttack wraps it to 1 and opens with the arm
    /// attack; after that the attacks alternate 2, 1, 2 and so on.
    /// </summary>
    int nextattack = 2;

    float noAttackTimer = 5;
    float quickShotTimer = 2;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!dead)
        {
            if (!attacking && !ducking && !quickShooting)
            {
                noAttackTimer -= Time.deltaTime;
                quickShotTimer -= Time.deltaTime;
                // When both timers are due, the quick shot goes first, and the attack follows on
                // the next idle frame.
                if (quickShotTimer <= 0)
                {
                    StartCoroutine(QuickShot());
                }
                else if (noAttackTimer <= 0)
                {
                    ChooseAttack();
                }

                // turn around at the edges of the arena
                if (transform.position.x > 50.875f)
                {
                    transform.localScale = new Vector2(-1, 1);
                    patrollingRight = false;
                }

                if (transform.position.x < 20.875f)
                {
                    transform.localScale = new Vector2(1, 1);
                    patrollingRight = true;
                }

                // move
                if (patrollingRight)
                {
                    rb.velocity = new Vector2(5, 0);
                    animator.SetFloat("speed", 1);
                }

                if (!patrollingRight)
                {
                    rb.velocity = new Vector2(-5, 0);
                    animator.SetFloat("speed", 1);
                }
            }

            if (ducking)
            {
                duckTimer -= Time.deltaTime;
                if (duckTimer <= 0)
                {
                    animator.Play("side");
                    ducking = false;
                }
            }

            if (resetVelocityNextUpdate)
            {
                rb.velocity = new Vector2(0, 0);
                animator.SetFloat("speed", 0);
                resetVelocityNextUpdate = false;
            }

            // FinalDeath sets dead, which skips this whole block afterwards, so the death sequence
            // starts only once.
            if (health <= 0)
            {
                FinalDeath();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "MikeBullet")
        {
            // Hits while idle or already ducking only trigger another duck, so damage lands only
            // during an attack or a quick shot.
            if (!attacking && !quickShooting)
            {
                Duck();
            }
            else
            {
                Hurt();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Mike")
        {
            // Only a landing from more than 4 units above bounces Mike up at speed 20. It also
            // sets noBetterJump on the PlayerMovement of the object named Bob.
            if (collision.gameObject.transform.position.y > transform.position.y + 4)
            {
                GameObject.Find("Bob").GetComponent<PlayerMovement>().noBetterJump = true;
                collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            }
        }
    }

    void Hurt()
    {
        health--;
        GameManager.FlashWhite(GetComponent<SpriteRenderer>(), 0.1f);
        FindObjectOfType<AudioManager>().Play("GrodaDownedHit");
    }

    void ChooseAttack()
    {
        // Example: 2 becomes 3, wraps to 1 and runs ExtendArmsStart; the next call makes it 2 and
        // runs SpikesStart.
        nextattack += 1;
        attacking = true;
        resetVelocityNextUpdate = true;

        if (nextattack == 3)
        {
            nextattack = 1;
        }

        if (nextattack == 1)
        {
            StartCoroutine(ExtendArmsStart());
        }
        if (nextattack == 2)
        {
            SpikesStart();
        }

        // The timer only counts down while idle, so five idle seconds pass between the end of one
        // attack and the start of the next.
        noAttackTimer = 5;
    }

    IEnumerator ExtendArmsStart()
    {
        attacking = true;
        animator.Play("idle");
        // make him disappear
        boxCollider.enabled = false;
        GetComponent<SpriteRenderer>().DOFade(0, 1);

        yield return new WaitForSeconds(1);

        transform.position = new Vector2(35.875f, transform.position.y);
        GetComponent<SpriteRenderer>().DOFade(1, 1);
        yield return new WaitForSeconds(1);
        boxCollider.enabled = true;
        StartCoroutine(ExtendArms());
    }

    IEnumerator ExtendArms()
    {
        animator.Play("extend arms");
        yield return new WaitForSeconds(3.5f);
        attacking = false;
    }

    void SpikesStart()
    {
        attacking = true;
        StartCoroutine(Spikes());
    }

    IEnumerator Spikes()
    {
        // trigger the spikes attack animation
        GameObject.Find("CidSpikesAttack").GetComponent<Animator>().Play("attack");
        animator.Play("idle");
        yield return new WaitForSeconds(3.5f);
        animator.Play("side");
        attacking = false;
    }

    void Duck()
    {
        ducking = true;
        rb.velocity = new Vector2(0, 0);
        animator.Play("duck");
        animator.SetFloat("speed", 0);
        // After 0.4 seconds Update plays side and clears ducking, and patrol resumes.
        duckTimer = 0.4f;
    }

    IEnumerator QuickShot()
    {
        quickShooting = true;
        animator.Play("quick shot");
        resetVelocityNextUpdate = true;

        yield return new WaitForSeconds(0.3f);

        // spawn and shoot bullet of troubles
        GameObject tempBullet = Instantiate(quickShotPrefab, new Vector2(transform.position.x + 1 * transform.localScale.x, transform.position.y + 0.4f), new Quaternion());
        tempBullet.GetComponent<Rigidbody2D>().velocity = new Vector2(30 * transform.localScale.x, 0);
        tempBullet.transform.DOScale(new Vector3(1, 1, 1), 0.2f);

        // play sound
        FindObjectOfType<AudioManager>().Play("PlasmaShot");

        Destroy(tempBullet, 10f);

        yield return new WaitForSeconds(0.5f);
        // The timer is reset only after the 0.8-second sequence ends, so shots come two idle
        // seconds apart.
        quickShotTimer = 2;
        quickShooting = false;
    }

    void FinalDeath()
    {
        dead = true;
        // Half-speed time lasts until StartAfterCutscene sets timeScale back to 1.
        Time.timeScale = 0.5f;
        FindObjectOfType<FadeToBlack>().StartWhiteFade(StartAfterCutscene);
    }

    void StartAfterCutscene()
    {
        GameManager.RemoveEvent("CidFightAgain");
        Time.timeScale = 1;

        transform.position = new Vector2(54.625f, -0.875f);
        transform.localScale = new Vector2(1, 1);
        animator.Play("idle");

        FindObjectOfType<Music>().FadeOut();

        // relocate mike and bob
        GameObject.Find("Mike").transform.position = new Vector2(40.04f, -0.5f);
        GameObject.Find("Mike").GetComponent<Animator>().SetBool("shooting", false);
        GameObject.Find("Mike").GetComponent<Animator>().Play("idle");
        GameObject.Find("Mike").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("Mike").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GameObject.Find("Mike").transform.localScale = new Vector2(1, 1);
        GameObject.Find("Mike").GetComponent<Animator>().Play("neutral");
        GameObject.Find("Bob").GetComponent<PlayerMovement>().FullHearts(false);

        GameObject.Find("Mike").transform.Find("Hearts").gameObject.SetActive(false);
        GameObject.Find("Bob").GetComponent<PlayerMovement>().mikeShooting = false;

        GameObject.Find("AfterCidFightTrigger").GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);

        // Removing only this component stops Update and the hit handling, while the object stays
        // in the scene idle.
        Destroy(GetComponent<CidBoss>());
    }
}
