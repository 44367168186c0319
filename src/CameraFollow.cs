using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera (this object; the Camera itself may be a child) smoothly toward what it
/// follows: a non-player target while one is set, else in co-op the middle of the living player
/// heroes in targets, else the single target (the active hero). Locked axes stay at lockedPosition.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public List<Transform> targets = new List<Transform>();
    // Share of the remaining distance covered each frame.
    public float smoothSpeed = 0.2f;
    public bool lockedX;
    public bool lockedY;
    public Vector2 lockedPosition;

    Transform nonPlayerTarget;
    bool frozen;
    Camera cam;
    float defaultSize;
    float z;

    void Start()
    {
        cam = GetComponentInChildren<Camera>();
        z = transform.position.z;
        defaultSize = cam.orthographicSize;
        UpdateCameraOptions();
        // The prologue starts with one hero on screen, which GameManager makes the target. The heroes
        // are gathered once every Start has run, when the co-op bot is known.
        if (!GameManager.singleplayer && !GameManager.prologue)
        {
            Invoke("TargetAllCharacters", 0f);
        }
    }

    void LateUpdate()
    {
        if (frozen)
        {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, DesiredPosition(), smoothSpeed);
    }

    Vector3 DesiredPosition()
    {
        Vector3 p = transform.position;
        if (nonPlayerTarget != null)
        {
            p = nonPlayerTarget.position;
        }
        else if (!GameManager.singleplayer && targets.Count > 0)
        {
            // The middle of the box around all targets frames them together.
            float minX = targets[0].position.x, maxX = minX, minY = targets[0].position.y, maxY = minY;
            foreach (Transform t in targets)
            {
                minX = Mathf.Min(minX, t.position.x);
                maxX = Mathf.Max(maxX, t.position.x);
                minY = Mathf.Min(minY, t.position.y);
                maxY = Mathf.Max(maxY, t.position.y);
            }
            p = new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f);
        }
        else if (target != null)
        {
            p = target.position;
        }
        if (lockedX)
        {
            p.x = lockedPosition.x;
        }
        if (lockedY)
        {
            p.y = lockedPosition.y;
        }
        p.z = z;
        return p;
    }

    /// <summary>
    /// Targets every living hero a player controls (bots and the dead are left out).
    /// </summary>
    public void TargetAllCharacters()
    {
        targets = new List<Transform>();
        foreach (GameObject c in GameManager.GetAllCharacters())
        {
            PlayerMovement pm = c.GetComponent<PlayerMovement>();
            if (!pm.dead && !pm.isBot)
            {
                targets.Add(c.transform);
            }
        }
    }

    public void RemoveTargetCoop(Transform t)
    {
        targets.Remove(t);
    }

    public void StartFollowingNonPlayerTarget(Transform t)
    {
        nonPlayerTarget = t;
    }

    public void StopFollowingNonPlayerTarget()
    {
        nonPlayerTarget = null;
    }

    public void JumpToNonPlayerTarget()
    {
        transform.position = DesiredPosition();
    }

    public void FreezeAtCurrentPosition()
    {
        frozen = true;
    }

    /// <summary>
    /// Takes the scene's LevelOptions camera rules; run it again after changing them.
    /// </summary>
    public void UpdateCameraOptions()
    {
        LevelOptions options = FindObjectOfType<LevelOptions>();
        if (options != null)
        {
            lockedX = options.lockedX;
            lockedY = options.lockedY;
            lockedPosition = options.lockedPosition;
            cam.orthographicSize = defaultSize + options.zoomout;
        }
    }
}
