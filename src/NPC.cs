using UnityEngine;

/// <summary>
/// Talks and walks for a character (NPCs and the heroes): the conversation it plays when talked to
/// through its Range, and scripted walks on x that move it (and its speech bubble) to moveToX.
/// </summary>
public class NPC : MonoBehaviour
{
    public string dialogue;
    // The conversation played is dialogue + the talking hero's name, e.g. "FiskMeetingErn".
    public bool individualCharacterDialogue;
    [HideInInspector] public bool isTalking;
    // A walk target on x; 0 means not walking.
    public float moveToX;
    public float speed = 5f;
    // Added to 1 as a speed factor: -0.5 walks at half speed.
    public float walkSpeed;
    // Raises the speech bubble above the usual height.
    public float bubbleHigher;
    public float walkABitDistance = 3f;
    public float throughWallDistance = 6f;

    /// <summary>
    /// which is the WaitUp trigger that was touched, so the character steps back to that side.
    /// </summary>
    public void WalkABit(string which)
    {
        WalkABitCustom(which, walkABitDistance);
    }

    public void WalkABitCustom(string dir, float distance = 30f)
    {
        if (dir == "left")
        {
            moveToX = transform.position.x - distance;
        }
        else
        {
            moveToX = transform.position.x + distance;
        }
        // A hero stops taking input until the walk is done.
        if (GetComponent<PlayerMovement>() != null)
        {
            GetComponent<PlayerMovement>().waiting = true;
        }
    }

    /// <summary>
    /// The hero has already been made kinematic without a collider, so it walks through the wall.
    /// </summary>
    public void WalkABitThroughWall(string dir)
    {
        WalkABitCustom(dir, throughWallDistance);
    }

    void Update()
    {
        if (moveToX == 0)
        {
            return;
        }
        float x = Mathf.MoveTowards(transform.position.x, moveToX, speed * (1 + walkSpeed) * Time.deltaTime);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
        GetComponent<Animator>().SetFloat("speed", 1f);
        if (x == moveToX)
        {
            moveToX = 0;
            GetComponent<Animator>().SetFloat("speed", 0f);
            if (GetComponent<PlayerMovement>() != null)
            {
                GetComponent<PlayerMovement>().waiting = false;
            }
        }
    }
}
