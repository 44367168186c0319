using System;
using UnityEngine;

/// <summary>
/// Zooms the camera in (or out) by a percentage of its size, closing the given share of the gap
/// each frame, and calls whenZoomed once there; Back eases it to the size it had before (no zoom,
/// nothing to undo).
/// </summary>
public class CameraZoomEffect : MonoBehaviour
{
    Camera cam;
    bool zoomed;
    bool changing;
    float originalSize;
    float targetSize;
    float speed;
    Action whenZoomed;

    void Awake()
    {
        cam = GetComponentInChildren<Camera>();
    }

    public void StartZoom(float speed, float percent, Action whenZoomed, bool zoomIn)
    {
        if (!zoomed)
        {
            originalSize = cam.orthographicSize;
        }
        zoomed = true;
        changing = true;
        this.speed = speed;
        this.whenZoomed = whenZoomed;
        targetSize = originalSize * (zoomIn ? 1f - percent / 100f : 1f + percent / 100f);
    }

    public void Back()
    {
        if (!zoomed)
        {
            return;
        }
        zoomed = false;
        changing = true;
        whenZoomed = null;
        targetSize = originalSize;
    }

    void LateUpdate()
    {
        if (!changing)
        {
            return;
        }
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetSize, speed);
        // The last hundredth of a unit is snapped, so the zoom ends.
        if (Mathf.Abs(cam.orthographicSize - targetSize) < 0.01f)
        {
            cam.orthographicSize = targetSize;
            changing = false;
            if (whenZoomed != null)
            {
                whenZoomed();
                whenZoomed = null;
            }
        }
    }
}
