/*
 * Runs the boss from one Update loop that holds several frame-by-frame state machines. A timer
 * picks at random between shifting the body and a falling-rocks attack. One hand slams down at a
 * random character, one hand chases Ern when he flies high, and both hands cover the eyes when a
 * character nears an eye after a glass breaks. Slam, chase and rocks share chosenHand, its home
 * and its BottomPos, which each attack sets before use. Stage integers and countdowns move each
 * machine on, and SetHandPose keeps each hand's weak spot in step with its sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RaveBoss : MonoBehaviour
{
    LayerMask whatIsGround;
    public GameObject leftHand;
    public GameObject rightHand;
    public Sprite handSprite;
    public Sprite flatHandSprite;
    public Sprite openHandSprite;
    public Sprite coverHandSprite;
    /// <summary>
    /// Set from HandAttack until the hand is home again; while it is set, ChooseAttack and new
    /// chases are held off.
    /// </summary>
    bool handAttacking;
    Vector2 handAttackTarget;
    GameObject chosenHand;
    GameObject chosenHandBottomPos;
    /// <summary>
    /// Slam stages are 0 idle, 1 flying above the target, 2 shaking, 3 falling, 4 landed and 5
    /// returning.
    /// </summary>
    int handAttackingStage = 0;
    /// <summary>
    /// Home of the hand in chosenHand, copied from that hand's original whenever chosenHand
    /// changes; slams and chases return to it.
    /// </summary>
    Vector2 chosenHandOriginalPos;
    Vector2 leftHandOriginalPos;
    Vector2 rightHandOriginalPos;
    Vector2 leftHandCoverPos;
    Vector2 rightHandCoverPos;
    /// <summary>
    /// Seconds to the next slam. It counts only while no slam, cover, body move or rocks attack is
    /// running, and resets to 7 when a slam ends.
    /// </summary>
    float handAttackTimer = 7f;
    float handFallDownTimer;
    float handReturnTimer;
    /// <summary>
    /// The hand that rises during the rocks attack while chosenHand drops.
    /// </summary>
    GameObject notChosenHand;
    public GameObject ern;
    bool chasingErn;
    int chasingErnStage = 0;
    public string bodyLocation = "mid";
    /// <summary>
    /// The first choice comes after 12 seconds and then one every 10; the timer waits at zero while
    /// a slam or chase runs.
    /// </summary>
    public float chooseAttackTimer = 12;
    bool eyeCover;
    public RaveBossCloseToEyeDetector leftCloseToEyeDetector;
    public RaveBossCloseToEyeDetector rightCloseToEyeDetector;
    public RaveBossGlass leftGlass;
    public RaveBossGlass rightGlass;
    public bool movingBody;
    bool fallingRocks;
    /// <summary>
    /// Rocks stages are 1 shaking, 2 hands slamming in turn and 3 hands returning.
    /// </summary>
    int fallingRocksStage;
    float fallingRocksStartTimer;
    public GameObject rockPrefab;

    void Start()
    {
        whatIsGround = GameManager.GetInstance().NPCWhatIsGround;
        ern = GameObject.Find("Ern");
        leftHandOriginalPos = leftHand.transform.position;
        rightHandOriginalPos = rightHand.transform.position;
    }

    void Update()
    {
        // Decremented only while positive, so a choice blocked by a slam or chase fires on the
        // frame that attack ends.
        if (chooseAttackTimer > 0)
        {
            chooseAttackTimer -= Time.deltaTime;
        }

        if (chooseAttackTimer <= 0 && !handAttacking && !chasingErn)
        {
            ChooseAttack();
            chooseAttackTimer = 10;
        }

        // Slides the body at 10 units a second to the x for bodyLocation, keeping y, and stops
        // within 0.5 units without snapping to the exact x.
        if(movingBody)
        {
            if(bodyLocation == "left")
            {
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(117.3f, transform.position.y), Time.deltaTime * 10);
                if(Vector2.Distance(transform.position, new Vector2(117.3f, transform.position.y)) < 0.5f)
                {
                    movingBody = false;
                }
            }
            if(bodyLocation == "right")
            {
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(162.875f, transform.position.y), Time.deltaTime * 10);
                if (Vector2.Distance(transform.position, new Vector2(162.875f, transform.position.y)) < 0.5f)
                {
                    movingBody = false;
                }
            }
            if(bodyLocation == "mid")
            {
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(137.54f, transform.position.y), Time.deltaTime * 10);
                if (Vector2.Distance(transform.position, new Vector2(137.54f, transform.position.y)) < 0.5f)
                {
                    movingBody = false;
                }
            }
        }

        if (fallingRocks)
        {
            if(fallingRocksStage == 1)
            {
                if(fallingRocksStartTimer > 0)
                {
                    fallingRocksStartTimer -= Time.deltaTime;
                    if(fallingRocksStartTimer <= 0)
                    {
                        fallingRocksStage = 2;
                    }
                }
            }

            if(fallingRocksStage == 2)
            {
                // Velocity is set each frame, which holds the falling and rising hands at exactly
                // 70 units a second.
                chosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -70);
                notChosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 70);

                // On landing the roles swap: the rising hand becomes chosenHand and falls from the
                // next frame while the landed one rises, and this repeats until stage 3.
                if (Physics2D.OverlapCircle(chosenHandBottomPos.transform.position, 0.2f, whatIsGround))
                {
                    chosenHand.GetComponent<BoxCollider2D>().enabled = false;
                    chosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                    FindObjectOfType<CameraShake>().Shake(0.2f, 0.5f);
                    if (chosenHand == rightHand)
                    {
                        chosenHand = leftHand;
                        chosenHandOriginalPos = leftHandOriginalPos;
                    }
                    else
                    {
                        chosenHand = rightHand;
                        chosenHandOriginalPos = rightHandOriginalPos;
                    }
                    chosenHandBottomPos = chosenHand.transform.Find("BottomPos").gameObject;
                    UpdateNotChosenHand();
                }
            }

            // Both hands return home at 30 units a second; clearing fallingRocks also stops the
            // rock loop in FallingRocksAttack after its current wait.
            if(fallingRocksStage == 3)
            {
                rightHand.transform.position = Vector2.MoveTowards(rightHand.transform.position, rightHandOriginalPos, Time.deltaTime * 30);
                leftHand.transform.position = Vector2.MoveTowards(leftHand.transform.position, leftHandOriginalPos, Time.deltaTime * 30);
                if (Vector2.Distance(rightHand.transform.position, rightHandOriginalPos) < 0.5f && Vector2.Distance(leftHand.transform.position, leftHandOriginalPos) < 0.5f)
                {
                    fallingRocks = false;
                }
            }
        }

        // Slams freeze, timers included, during a cover, a body move or a rocks attack.
        if (!eyeCover && !movingBody && !fallingRocks)
        {
            if (handAttacking)
            {
                // These countdowns run before the stage blocks, so a timer set by a stage starts
                // counting on the next frame.
                if (handFallDownTimer > 0)
                {
                    handFallDownTimer -= Time.deltaTime;
                    if (handFallDownTimer <= 0)
                    {
                        SetHandPose(chosenHand, flatHandSprite);
                        HandFallDown();
                    }
                }
                if (handReturnTimer > 0)
                {
                    handReturnTimer -= Time.deltaTime;
                    if (handReturnTimer <= 0)
                    {
                        SetHandPose(chosenHand, handSprite);
                        HandReturn();
                    }
                }

                // Stage 1 flies the hand to height 30 above the character at 30 units a second,
                // then shakes it for 2 seconds and drops it after 2.3.
                if (handAttackingStage == 1)
                {
                    chosenHand.transform.position = Vector2.MoveTowards(chosenHand.transform.position, handAttackTarget, Time.deltaTime * 30);
                    if (Vector2.Distance(chosenHand.transform.position, handAttackTarget) < 0.5f)
                    {
                        chosenHand.transform.DOShakePosition(2, 1);
                        handAttackingStage = 2;
                        SetHandPose(chosenHand, flatHandSprite);
                        handFallDownTimer = 2.3f;
                    }
                }

                if (handAttackingStage == 3)
                {
                    chosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -50);

                    // BottomPos is tested with a 0.2 radius circle against whatIsGround; landing
                    // turns the collider off, and the hand heads home 1.5 seconds later.
                    if (Physics2D.OverlapCircle(chosenHandBottomPos.transform.position, 0.2f, whatIsGround))
                    {
                        handAttackingStage = 4;
                        chosenHand.GetComponent<BoxCollider2D>().enabled = false;
                        chosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        FindObjectOfType<CameraShake>().Shake(0.2f, 0.5f);
                        handReturnTimer = 1.5f;
                    }
                }

                if (handAttackingStage == 5)
                {
                    chosenHand.transform.position = Vector2.MoveTowards(chosenHand.transform.position, chosenHandOriginalPos, Time.deltaTime * 30);
                    if (Vector2.Distance(chosenHand.transform.position, chosenHandOriginalPos) < 0.5f)
                    {
                        handAttackingStage = 0;
                        handAttacking = false;
                        handAttackTimer = 7;
                    }
                }
            }
            else
            {
                if (handAttackTimer <= 0)
                {
                    if (!chasingErn)
                    {
                        HandAttack();
                    }
                }
                else
                {
                    handAttackTimer -= Time.deltaTime;
                }
            }
        }
        if (!chasingErn && !eyeCover && !handAttacking)
        {
            // The chase starts only when Ern is above y 14 and flying, and not during a slam, so
            // it never takes over chosenHand from one.
            if(ern.transform.position.y > 14)
            {
                if (ern.GetComponent<PlayerMovement>().isFlying)
                {
                    ChaseErnAttack();
                }
            }
        }
        if (chasingErn && !eyeCover)
        {
            // If Ern drops below y 14 the chase gives up, though the hand still moves toward Ern
            // this frame; getting within 0.5 units of Ern ends his flying and hurts him.
            if (chasingErnStage == 1)
            {
                if(ern.transform.position.y < 14)
                {
                    SetHandPose(chosenHand, handSprite);
                    chasingErnStage = 2;
                }
                chosenHand.transform.position = Vector2.MoveTowards(chosenHand.transform.position, ern.transform.position, Time.deltaTime * 50);
                if (Vector2.Distance(chosenHand.transform.position, ern.transform.position) < 0.5f)
                {
                    ern.GetComponent<PlayerMovement>().DisableFlying();
                    ern.GetComponent<PlayerMovement>().Hurt();
                    SetHandPose(chosenHand, handSprite);
                    chasingErnStage = 2;
                }
            }
            if(chasingErnStage == 2)
            {
                // Getting home frees chasingErn, which lets ChooseAttack, slams and chases run
                // again.
                chosenHand.transform.position = Vector2.MoveTowards(chosenHand.transform.position, chosenHandOriginalPos, Time.deltaTime * 30);
                if (Vector2.Distance(chosenHand.transform.position, chosenHandOriginalPos) < 0.5f)
                {
                    chasingErnStage = 0;
                    chasingErn = false;
                }
            }
        }

        if (eyeCover == false)
        {
            // At least one glass must be broken, and a character must be near either eye.
            if (rightGlass.crackLevel <= 0 || leftGlass.crackLevel <= 0)
            {
                if (rightCloseToEyeDetector.gosInRange.Count > 0 || leftCloseToEyeDetector.gosInRange.Count > 0)
                {
                    eyeCover = true;

                    // The current hand positions are saved apart from the originals, so the hands
                    // return to wherever they were when the cover started.
                    rightHandCoverPos = rightHand.transform.position;
                    leftHandCoverPos = leftHand.transform.position;
                    rightHand.transform.position = rightGlass.transform.position;
                    leftHand.transform.position = leftGlass.transform.position;
                    SetHandPose(leftHand, coverHandSprite);
                    SetHandPose(rightHand, coverHandSprite);
                    // chosenHand is set by an earlier attack; before any, there is nothing to stop.
                    if (chosenHand != null)
                    {
                        chosenHand.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                        chosenHand.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
            }
        }
        // The cover ends only when both detectors are empty; if a slam was falling, HandFallDown
        // turns its collider back on so stage 3 resumes.
        if (eyeCover && leftCloseToEyeDetector.gosInRange.Count == 0 && rightCloseToEyeDetector.gosInRange.Count == 0)
        {
            SetHandPose(leftHand, handSprite);
            SetHandPose(rightHand, handSprite);
            rightHand.transform.position = rightHandCoverPos;
            leftHand.transform.position = leftHandCoverPos;
            if(handAttackingStage == 3)
            {
                HandFallDown();
            }
            eyeCover = false;
        }

    }

    /// <summary>
    /// Aims at height 30 above a random character. 137.54 is the mid x used in Update, so a
    /// character at x 150 gets the right hand and one at x 120 the left.
    /// </summary>
    void HandAttack()
    {
        handAttackTarget = new Vector2(GameManager.GetRandomCharacter().transform.position.x, 30);

        //chooses which hand to use
        if (handAttackTarget.x > 137.54f)
        {
            chosenHand = rightHand;
            chosenHandOriginalPos = rightHandOriginalPos;
        }
        else
        {
            chosenHand = leftHand;
            chosenHandOriginalPos = leftHandOriginalPos;
        }
        chosenHandBottomPos = chosenHand.transform.Find("BottomPos").gameObject;
        handAttackingStage = 1;
        handAttacking = true;
    }

    /// <summary>
    /// Also resumes a fall when the eye cover ends, since the cover turns this collider off.
    /// </summary>
    void HandFallDown()
    {
        handAttackingStage = 3;
        chosenHand.GetComponent<BoxCollider2D>().enabled = true;
        SetHandPose(chosenHand, flatHandSprite);
    }

    void HandReturn()
    {
        handAttackingStage = 5;
        chosenHand.GetComponent<SpriteRenderer>().sprite = handSprite;
    }

    /// <summary>
    /// Uses the hand on Ern's side of x 137.54; the open sprite is set directly, so the weak spot
    /// keeps its current state.
    /// </summary>
    void ChaseErnAttack()
    {
        //chooses which hand to use
        if (ern.transform.position.x > 137.54f)
        {
            chosenHand = rightHand;
            chosenHandOriginalPos = rightHandOriginalPos;
        }
        else
        {
            chosenHand = leftHand;
            chosenHandOriginalPos = leftHandOriginalPos;
        }
        chosenHandBottomPos = chosenHand.transform.Find("BottomPos").gameObject;
        //puts hand in chase pose
        chosenHand.GetComponent<SpriteRenderer>().sprite = openHandSprite;
        chasingErnStage = 1;
        chasingErn = true;
    }

    /// <summary>
    /// Only handSprite shows the weak spot; every other sprite passed here hides it.
    /// </summary>
    void SetHandPose(GameObject whichHand, Sprite sprite)
    {
        whichHand.GetComponent<SpriteRenderer>().sprite = sprite;
        if (sprite == handSprite)
        {
            whichHand.GetComponent<RaveBossHand>().EnableWeakSpot();
        }
        else
        {
            whichHand.GetComponent<RaveBossHand>().DisableWeakSpot();
        }
    }

    /// <summary>
    /// Int Random.Range excludes its maximum, so attack is 1 or 2, giving an even pick between
    /// MoveBody and the rocks attack.
    /// </summary>
    void ChooseAttack()
    {
        int attack = Random.Range(1, 3);
        if(attack == 1)
        {
            MoveBody();
        }
        if(attack == 2)
        {
            StartCoroutine(FallingRocksAttack());
        }
    }

    /// <summary>
    /// Both hands shake and go flat, which hides their weak spots; the current chosenHand falls
    /// first once Update has counted 2 seconds of stage 1.
    /// </summary>
    IEnumerator FallingRocksAttack()
    {
        fallingRocksStage = 1;
        fallingRocks = true;
        rightHand.transform.DOShakePosition(2, 1);
        leftHand.transform.DOShakePosition(2, 1);
        SetHandPose(rightHand, flatHandSprite);
        SetHandPose(leftHand, flatHandSprite);
        UpdateNotChosenHand();
        fallingRocksStartTimer = 2;

        yield return new WaitForSeconds(3);

        // A rock falls every 1.4 seconds from 3 seconds in. After the second rock, at 5.8 seconds
        // (3 + 2 × 1.4), timer reaches 5 and stage 3 stops both hands.
        int timer = 7;
        while (fallingRocks)
        {
            // Each rock appears at a random x between 95.25 and 188 at height 65.375, falling at
            // 20 units a second and spinning at 90 degrees a second.
            GameObject r = Instantiate(rockPrefab, new Vector2(Random.Range(95.25f, 188), 65.375f), new Quaternion());
            r.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -20);
            r.GetComponent<Rigidbody2D>().angularVelocity = 90;

            yield return new WaitForSeconds(1.4f);
            timer -= 1;
            if (timer <= 5 && fallingRocksStage != 3)
            {
                rightHand.GetComponent<Rigidbody2D>().velocity = new Vector3();
                leftHand.GetComponent<Rigidbody2D>().velocity = new Vector3();
                fallingRocksStage = 3;
            }
        }
    }

    /// <summary>
    /// From left or right the body always goes back to mid; from mid it goes right or left with
    /// even odds.
    /// </summary>
    void MoveBody()
    {
        if(bodyLocation == "left")
        {
            bodyLocation = "mid";
        }
        else if(bodyLocation == "right")
        {
            bodyLocation = "mid";
        }
        else if(bodyLocation == "mid")
        {
            int choice = Random.Range(1, 3);
            if(choice == 1)
            {
                bodyLocation = "right";
            }
            if(choice == 2)
            {
                bodyLocation = "left";
            }
        }
        movingBody = true;

    }

    /// <summary>
    /// If chosenHand is neither hand, notChosenHand keeps its old value.
    /// </summary>
    void UpdateNotChosenHand()
    {
        if (chosenHand == rightHand)
        {
            notChosenHand = leftHand;
        }
        if (chosenHand == leftHand)
        {
            notChosenHand = rightHand;
        }
    }
}
