/*
 * Runs a 2D searchlight that may spin or sweep between two angles, flicker on and off, and patrol
 * between two points, all paused while the light is disabled or not moving. Sight means a 30-unit
 * ray through layerMask whose first hit is tagged "character". With instaKill a sighted character
 * is hurt or killed at once. Otherwise a spot turns the light red, freezes movement and starts a
 * 0.4 second countdown. If sight still holds at the end, kill is armed and the next trigger step
 * hurts or kills. Several methods share kill, checkAndKillTimer and moving, so both light toggles
 * also cancel a countdown in progress.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class Sentry : MonoBehaviour
{   
    public LayerMask layerMask;
    public Rigidbody2D rb;
    public Light2D lightSource;
    public PolygonCollider2D polyCol;
    /// <summary>
    /// Character seen when the latest countdown began; it is the one hurt or killed once kill is
    /// armed.
    /// </summary>
    GameObject lastPlayer;

    Color originalLightColor;
    /// <summary>
    /// Seconds left in the spot countdown; zero or less means none is running.
    /// </summary>
    float checkAndKillTimer;
    /// <summary>
    /// Armed by CheckAndKill and used up by the next OnTriggerStay2D call with a character.
    /// </summary>
    bool kill;

    [Header("Constant Spinning")]
    public bool constantSpinning;
    /// <summary>
    /// Angular velocity is 90 times this in degrees per second, so 2 gives 180; the sign sets the
    /// direction and is flipped at each sweep bound.
    /// </summary>
    public float constantSpinningSpeed;
    public bool twoAngles;
    float twoAnglesWaitTimer;
    /// <summary>
    /// Bounds are compared with WrapAngle of the z rotation, so give them in the -180 to 180 range,
    /// angle1 below angle2.
    /// </summary>
    public float angle1;
    public float angle2;

    [HideInInspector] public bool disabled;
    public bool instaKill;
    public bool onlyHurt;

    void Start()
    {
        // Kept so the red and white alert colours can be undone.
        originalLightColor = lightSource.color;
        // Seeds the cycle through the off-timer branch: the light stays on, and when this runs out
        // TurnOnLight starts the regular on countdown.
        if (flicker) {
            flickerOffTimer = flickerOnTime;
        }
    }

    public void Disable() {
        disabled = true;
        TurnOffLight();
    }
    public void Enable() {
        disabled = false;
        TurnOnLight();
    }

    /// <summary>
    /// Maps degrees into -180..180, e.g. 270 gives -90 and 90 stays 90.
    /// </summary>
    static float WrapAngle(float angle) {
         angle %= 360;
         if (angle > 180)
             return angle - 360;
 
         return angle;
    }

    // Update is called once per frame
    void Update()
    {
        if (!disabled) {
            if (constantSpinning) {
                if (moving) {
                    if (twoAngles) {
                        // Sweep example with angle1 -45, angle2 45 and speed -1: turns at -90
                        // degrees a second until the wrapped angle drops below -45, then the speed
                        // becomes 1, rotation stops for 0.5 seconds, and it turns back until the
                        // angle passes 45.
                        if (twoAnglesWaitTimer <= 0) {
                            rb.angularVelocity = 90 * constantSpinningSpeed;
                            if (constantSpinningSpeed < 0 && WrapAngle(transform.eulerAngles.z) < angle1) {
                                constantSpinningSpeed = Mathf.Abs(constantSpinningSpeed);
                                twoAnglesWaitTimer = 0.5f;
                                rb.angularVelocity = 0;
                            }
                            if (constantSpinningSpeed > 0 && WrapAngle(transform.eulerAngles.z) > angle2) {
                                constantSpinningSpeed = -Mathf.Abs(constantSpinningSpeed);
                                twoAnglesWaitTimer = 0.5f;
                                rb.angularVelocity = 0;
                            }
                        } else {
                            twoAnglesWaitTimer -= Time.deltaTime;
                        }
                    } else {
                        rb.angularVelocity = 90 * constantSpinningSpeed;
                    }
                } else {
                    // A spot clears moving, which halts the spin.
                    rb.angularVelocity = 0;
                }
            }

            // Each timer that runs out switches the light and starts the opposite timer, so on and
            // off periods alternate.
            if (flicker && moving) {
                if (flickerOnTimer > 0) {
                    flickerOnTimer -= Time.deltaTime;
                    if (flickerOnTimer <= 0) {
                        TurnOffLight();
                        flickerOffTimer = flickerOffTime;
                    }
                }
                if (flickerOffTimer > 0) {
                    flickerOffTimer -= Time.deltaTime;
                    if (flickerOffTimer <= 0) {
                        TurnOnLight();
                        flickerOnTimer = flickerOnTime;
                    }
                }
            }

            // Heads to pathPosition1 until within 0.5 units, then to pathPosition2, swapping each
            // time; pathSpeed is in units per second.
            if (path && moving) {
                if (!back) {
                    if (Vector2.Distance(transform.position, pathPosition1) > 0.5f) {
                        transform.position = Vector2.MoveTowards(transform.position, pathPosition1, Time.deltaTime * pathSpeed);
                    } else {
                        back = true;
                    }
                } else {
                    if (Vector2.Distance(transform.position, pathPosition2) > 0.5f) {
                        transform.position = Vector2.MoveTowards(transform.position, pathPosition2, Time.deltaTime * pathSpeed);
                    } else {
                        back = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cleared for 0.4 seconds after each spot; pauses spinning, flicker and patrol.
    /// </summary>
    bool moving = true;
    /// <summary>
    /// Invoked by name 0.4 seconds after a spot. Completes "Phew" only if the countdown came within
    /// 0.04 seconds of its end and no kill is armed, then resets the countdown. A white flash is
    /// left for BackToRegularColor to undo.
    /// </summary>
    void EnableMoving() {
        if (!kill && phewAchievement) {
            Achievements.Completed("Phew");
        }
        phewAchievement = false;

        moving = true;
        kill = false;
        checkAndKillTimer = 0;
        if (lightSource.color != Color.white) {
            lightSource.color = originalLightColor;
        }
    }

    /// <summary>
    /// Both light toggles also cancel a countdown and an armed kill, so a flicker or Disable in the
    /// middle of a spot lets the character go.
    /// </summary>
    void TurnOffLight() {
        polyCol.enabled = false;
        lightSource.enabled = false;
        kill = false;
        checkAndKillTimer = 0;
    }
    void TurnOnLight() {
        polyCol.enabled = true;
        lightSource.enabled = true;
        kill = false;
        checkAndKillTimer = 0;
    }

    /// <summary>
    /// Runs every physics step while a collider stays inside the light polygon; a character needs a
    /// PlayerMovement component.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col) {
        if (col.gameObject.tag == "character") {
            // Each step with clear sight hits again and flashes white, which reverts after 0.1
            // seconds.
            if (instaKill) {
                if (CheckPlayerSight(col.gameObject)) {
                    if (onlyHurt) {
                        col.gameObject.GetComponent<PlayerMovement>().Hurt();
                    } else {
                        col.gameObject.GetComponent<PlayerMovement>().Die();
                    }
                    Invoke("BackToRegularColor", 0.1f);
                    lightSource.color = Color.white;
                }
            } else {
                // The countdown only ticks while a character stays inside. With under 0.04 seconds
                // left it marks phewAchievement, and at zero CheckAndKill decides.
                if (checkAndKillTimer > 0) {
                    checkAndKillTimer -= Time.deltaTime;
                    if (checkAndKillTimer < 0.04f) {
                        phewAchievement = true;
                    }
                    if (checkAndKillTimer <= 0) {
                        CheckAndKill();
                    }
                }
                // Sight is checked on the object now inside, but the hit goes to lastPlayer; kill
                // is cleared either way, so it acts on one step only.
                if (kill) {
                    if (CheckPlayerSight(col.gameObject)) {
                        if (onlyHurt) {
                            lastPlayer.GetComponent<PlayerMovement>().Hurt();
                        } else {
                            lastPlayer.GetComponent<PlayerMovement>().Die();
                        }
                        Invoke("BackToRegularColor", 0.1f);
                        lightSource.color = Color.white;
                    }
                    kill = false;
                }
                // A new spot turns the light red, starts a 0.4 second countdown and stops the
                // light moving until EnableMoving. The last spot's EnableMoving, still pending
                // when a kill spots again at once, is cancelled so it cannot end this countdown.
                if (CheckPlayerSight(col.gameObject) && checkAndKillTimer <= 0) {
                    lastPlayer = col.gameObject;
                    lightSource.color = Color.red;
                    checkAndKillTimer = 0.4f;

                    moving = false;
                    CancelInvoke("EnableMoving");
                    Invoke("EnableMoving", 0.4f);
                }
            }
        }
    }

    /// <summary>
    /// Reverts only while still white, so a red alert set during the 0.1 seconds stays.
    /// </summary>
    void BackToRegularColor() {
        if (lightSource.color == Color.white) {
            lightSource.color = originalLightColor;
        }
    }

    /// <summary>
    /// Arms kill if lastPlayer is still visible; otherwise the alert colour is dropped.
    /// </summary>
    void CheckAndKill() {
        if (CheckPlayerSight(lastPlayer)) {
            phewAchievement = false;
            kill = true;
        } else {
            lightSource.color = originalLightColor;
        }
    }

    /// <summary>
    /// Marks a countdown that got under 0.04 seconds; cleared when sight is confirmed and read by
    /// EnableMoving.
    /// </summary>
    bool phewAchievement;
    /// <summary>
    /// True only when the nearest layerMask collider along the ray is tagged "character", so an
    /// object in between blocks sight, and a different character in front also counts.
    /// </summary>
    bool CheckPlayerSight(GameObject character) {
        Vector3 start = this.transform.position;
        Vector3 direction = (character.transform.position - this.transform.position).normalized;
        float distance = 30f;
        
        // Shows the ray in the editor scene view only.
        Debug.DrawRay(start, direction * distance, Color.red);
        RaycastHit2D hit = Physics2D.Raycast(start, direction, distance, layerMask);
        
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "character") {
                return true;
            } else {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    [Header("Flicker")]
    public bool flicker;
    /// <summary>
    /// Seconds the light stays on, then off, in each flicker cycle.
    /// </summary>
    public float flickerOnTime;
    public float flickerOffTime;
    float flickerOnTimer;
    float flickerOffTimer;

    [Header("Path")]
    public bool path;
    public Vector2 pathPosition1;
    public Vector2 pathPosition2;
    public float pathSpeed = 1;
    /// <summary>
    /// True while heading to pathPosition2.
    /// </summary>
    bool back;
}
