using UnityEngine;

/// <summary>
/// Fades the outdoor look in and out like FadeToBlack's on/back: with on set, back false fades the
/// sprites' alpha up to 1 (outdoors), back true down to 0 (indoors); it stops when done.
/// </summary>
public class OutdoorsFader : MonoBehaviour
{
    public bool on;
    public bool back;
    public SpriteRenderer[] sprites;
    public float speed = 1f;

    void Update()
    {
        if (on)
        {
            on = false;
            foreach (SpriteRenderer sp in sprites)
            {
                Color c = sp.color;
                c.a += (back ? -speed : speed) * Time.deltaTime;
                if (c.a >= 1f || c.a <= 0f)
                {
                    c.a = back ? 0f : 1f;
                }
                else
                {
                    on = true;
                }
                sp.color = c;
            }
        }
    }
}
