using UnityEngine;

/// <summary>
/// Per-scene settings: the death rules PlayerMovement reads and the camera rules that
/// CameraFollow.UpdateCameraOptions applies (locked axes, the locked point, extra zoom out).
/// </summary>
public class LevelOptions : MonoBehaviour
{
    public bool dyingRestartsScene;
    public bool anyDeadRestartsScene;
    public bool dontFadeOutMusicOnDeath;

    public bool lockedX;
    public bool lockedY;
    public Vector2 lockedPosition;
    public float zoomout;
}
