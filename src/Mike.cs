using UnityEngine;

/// <summary>
/// Mike's own three heart icons, which PlayerMovement shows while a hero controls him.
/// </summary>
public class Mike : MonoBehaviour
{
    public SpriteRenderer heart1;
    public SpriteRenderer heart2;
    public SpriteRenderer heart3;
}
