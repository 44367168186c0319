/*
 * Moves characters through a pipe network. An end piece pulls in a character with legRetract set,
 * switches it to pipe gliding at speed 90, and lets a gliding character out after 0.1 s. A corner
 * piece records which side of its centre a gliding character came from, and once Update sees the
 * character cross that centre it snaps the character there and turns its pipeGlidingVelocity
 * according to the corner's rotation. After each entry or turn, a 0.7 s cooldown makes the piece
 * ignore new contacts.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class GlassPipe : MonoBehaviour
{
    /// <summary>
    /// end marks an opening that takes characters in and lets them out; corner marks a bend.
    /// </summary>
    public bool end;
    public bool corner;

    float triggeredTimer;
    bool cooldown;
    /// <summary>
    /// Glide speed magnitude; also used to scale the turn direction passed to SmoothRotateTo down
    /// to unit length.
    /// </summary>
    float speed = 90;

    /// <summary>
    /// The character that entered this corner most recently; only one is tracked, so a second
    /// character replaces the first.
    /// </summary>
    GameObject prevPlayer;
    /// <summary>
    /// moreX and moreY are true when the corner lay right of or above the character at entry, which
    /// tells Update the direction in which the character must cross the corner's centre.
    /// </summary>
    bool turnPlayerSoon, moreX, moreY;

    private void Update()
    {
        // Counts the cooldown down; cooldown clears when the timer reaches zero, 0.7 s after an
        // entry or turn.
        if (triggeredTimer > 0)
        {
            triggeredTimer -= Time.deltaTime;
            if (triggeredTimer <= 0)
            {
                cooldown = false;
            }
        }

        if (turnPlayerSoon)
        {
            // A character that entered left of the corner turns once its x passes the corner's x,
            // and one that entered from the right turns once its x drops below it; y is checked
            // the same way.
            if (moreX)
            {
                if (transform.position.x < prevPlayer.transform.position.x)
                {
                    TurnCorner();
                    turnPlayerSoon = false;
                }
            }
            else
            {
                if (prevPlayer.transform.position.x < transform.position.x)
                {
                    TurnCorner();
                    turnPlayerSoon = false;
                }
            }

            if (moreY)
            {
                if (transform.position.y < prevPlayer.transform.position.y)
                {
                    TurnCorner();
                    turnPlayerSoon = false;
                }
            }
            else
            {
                if (prevPlayer.transform.position.y < transform.position.y)
                {
                    TurnCorner();
                    turnPlayerSoon = false;
                }
            }

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "character")
        {
            if (!cooldown)
            {
                if (end)
                {
                    if (!collision.gameObject.GetComponent<PlayerMovement>().pipeGliding)
                    {
                        if (collision.gameObject.GetComponent<PlayerMovement>().legRetract)
                        {
                            // DOTween.KillAll stops every running tween, not only this
                            // character's, before the glide starts.
                            DOTween.KillAll();
                            FindObjectOfType<AudioManager>().Play("PipeEnter");
                            FindObjectOfType<AudioManager>().Play("PipeGlide");
                            transform.Find("Particles").GetComponent<ParticleSystem>().Play();
                            // While gliding, the character is drawn on PlayerBehind, has no
                            // gravity and becomes a trigger collider, so it passes through solid
                            // colliders; OutOfPipe reverses each of these.
                            collision.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "PlayerBehind";
                            collision.gameObject.GetComponent<PlayerMovement>().legRetractSpeedMultiplier = 1f;
                            collision.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
                            collision.gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
                            collision.gameObject.GetComponent<PlayerMovement>().pipeGliding = true;
                            // The entry direction follows this piece's rotation: at 0 degrees the
                            // character moves left at -90, at 180 degrees right at +90; any other
                            // angle leaves pipeGlidingVelocity unchanged.
                            if (transform.eulerAngles.z == 0)
                            {
                                collision.gameObject.GetComponent<PlayerMovement>().pipeGlidingVelocity = new Vector2(-speed, 0);
                            }
                            if (transform.eulerAngles.z == 180)
                            {
                                collision.gameObject.GetComponent<PlayerMovement>().pipeGlidingVelocity = new Vector2(speed, 0);
                            }
                            triggeredTimer = 0.7f;
                            cooldown = true;
                        }
                    }
                    else
                    {
                        // A character already gliding that reaches an end is let out; this path
                        // sets no cooldown.
                        StartCoroutine(OutOfPipe(collision.gameObject));
                    }

                }

                if (corner && collision.gameObject.GetComponent<PlayerMovement>().pipeGliding)
                {
                    prevPlayer = collision.gameObject;
                    // Strict comparisons leave moreX or moreY unchanged when the character is
                    // exactly level with the corner on that axis.
                    if (transform.position.x > prevPlayer.transform.position.x)
                    {
                        moreX = true;
                    }
                    if (transform.position.x < prevPlayer.transform.position.x)
                    {
                        moreX = false;
                    }
                    if (transform.position.y > prevPlayer.transform.position.y)
                    {
                        moreY = true;
                    }
                    if (transform.position.y < prevPlayer.transform.position.y)
                    {
                        moreY = false;
                    }
                    turnPlayerSoon = true;
                    
                }
            }
        }
    }

    IEnumerator OutOfPipe(GameObject c)
    {
        // The character keeps gliding for 0.1 s before release; jump and ground buffers are zeroed
        // so no stored jump fires on exit.
        yield return new WaitForSeconds(0.1f);
        c.GetComponent<PlayerMovement>().jumpPressRemember = 0;
        c.GetComponent<PlayerMovement>().groundedRemember = 0;
        FindObjectOfType<AudioManager>().Stop("PipeGlide");
        FindObjectOfType<AudioManager>().Play("PipeExit");
        transform.Find("Particles").GetComponent<ParticleSystem>().Play();
        c.GetComponent<SpriteRenderer>().sortingLayerName = "Player";
        c.gameObject.GetComponent<PlayerMovement>().legRetractSpeedMultiplier = 1f;
        c.GetComponent<Rigidbody2D>().gravityScale = c.GetComponent<PlayerMovement>().originalGravity;
        c.GetComponent<BoxCollider2D>().isTrigger = false;
        c.GetComponent<PlayerMovement>().pipeGliding = false;
        c.GetComponent<PlayerMovement>().pipeGlidingVelocity = new Vector2(0, 0);
    }

    void TurnCorner()
    {
        // Snaps the character onto the corner centre so the new direction starts on the pipe's
        // axis.
        prevPlayer.transform.position = transform.position;

        Vector2 vertical = new Vector2();
        Vector2 horizontal = new Vector2();

        // Each rotation pairs one vertical and one horizontal outgoing velocity: at 270 degrees,
        // down (0,-90) and right (90,0). At any other angle both stay zero, so the turn stops the
        // character.
        if (transform.eulerAngles.z == 270f)
        {
            vertical = new Vector2(0f, -speed);
            horizontal = new Vector2(speed, 0f);
        }
        if (transform.eulerAngles.z == 180f)
        {
            vertical = new Vector2(0f, -speed);
            horizontal = new Vector2(-speed, 0f);
        }
        if (transform.eulerAngles.z == 0f)
        {
            vertical = new Vector2(0f, speed);
            horizontal = new Vector2(speed, 0f);
        }
        if (transform.eulerAngles.z == 90f)
        {
            vertical = new Vector2(0f, speed);
            horizontal = new Vector2(-speed, 0f);
        }

        Vector2 newSpeed = new Vector2(0, 0);

        // A character arriving along one leg leaves along the other. At 270 degrees, moving up
        // (0,90) equals -vertical and leaves right (90,0); moving left (-90,0) equals -horizontal
        // and leaves down. Any other velocity gives zero.
        if (prevPlayer.GetComponent<PlayerMovement>().pipeGlidingVelocity == -vertical)
        {
            newSpeed = horizontal;
        }
        else
        if (prevPlayer.gameObject.GetComponent<PlayerMovement>().pipeGlidingVelocity == -horizontal)
        {
            newSpeed = vertical;
        }

        prevPlayer.gameObject.GetComponent<PlayerMovement>().pipeGlidingVelocity = newSpeed;
        // The stored velocity is set first, and only the rotation target is mirrored for a
        // character with x scale -1; dividing by speed gives SmoothRotateTo a unit direction such
        // as (1,0).
        if (prevPlayer.gameObject.transform.localScale.x == -1)
        {
            newSpeed = -newSpeed;
        }
        prevPlayer.gameObject.GetComponent<PlayerMovement>().SmoothRotateTo(newSpeed / speed);
        triggeredTimer = 0.7f;
        cooldown = true;
    }
}
