using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Floor button: PlayerMovement reports heroes landing on and leaving its "ButtonMain" child. It is
/// down while at least one hero stands on it; pressing records its id in GameManager.buttons.
/// </summary>
public class ButtonScript : MonoBehaviour
{
    public string id;
    public bool pressed;
    public UnityEvent onPressed = new UnityEvent();
    public UnityEvent onUnpressed = new UnityEvent();
    int standing;

    public void Pressed(GameObject who)
    {
        standing++;
        if (!pressed)
        {
            pressed = true;
            if (!GameManager.buttons.Contains(id))
            {
                GameManager.buttons.Add(id);
            }
            FindObjectOfType<AudioManager>().Play("ButtonDown");
            onPressed.Invoke();
        }
    }

    public void Unpressed()
    {
        standing--;
        if (standing <= 0)
        {
            standing = 0;
            pressed = false;
            onUnpressed.Invoke();
        }
    }
}
