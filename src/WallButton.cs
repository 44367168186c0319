using UnityEngine;

/// <summary>
/// The wall button of the opening; SceneEvents.Opening shows its pressed sprite.
/// </summary>
public class WallButton : MonoBehaviour
{
    public Sprite pressed;
}
