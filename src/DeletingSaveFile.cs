/*
 * Runs a hold-to-delete confirmation for one save slot. While any player holds UI_Submit, a
 * counter shows 3, 2, 1 and the image tweens from gray to red; after three seconds the slot's save
 * file is deleted from persistent data. Releasing early resets the text and fades the image back
 * to gray. UpdateNumber sets the slot and its title before the box is used.
 */
using System.IO;
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Luminosity.IO;

public class DeletingSaveFile : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int number;
    public Image image;
    public float timer;
    public TextMeshProUGUI text;
    public TextMeshProUGUI titleText;
    /// <summary>
    /// True while the button is not held; Update uses it to call Down once on press and Up once on
    /// release.
    /// </summary>
    public bool up = true;

    private void OnEnable()
    {
        image.color = Color.gray;
        text.text = "Hold A or Space";
    }

    private void Update()
    {
        if (InputManager.GetButton("UI_Submit", PlayerID.One) || InputManager.GetButton("UI_Submit", PlayerID.Two) || InputManager.GetButton("UI_Submit", PlayerID.Three) || InputManager.GetButton("UI_Submit", PlayerID.Four))
        {
            // Down runs only on the first held frame, so the three-second tween starts once per
            // press.
            if (up)
            {
                Down();
            }
        }
        if (!InputManager.GetButton("UI_Submit", PlayerID.One) && !InputManager.GetButton("UI_Submit", PlayerID.Two) && !InputManager.GetButton("UI_Submit", PlayerID.Three) && !InputManager.GetButton("UI_Submit", PlayerID.Four) && up == false)
        {
            Up();
        }

        // The timer counts only while the button is held, and each whole second picks the digit;
        // e.g. 1.4 seconds shows "2".
        if (!up)
        {
            timer += Time.deltaTime;
            if (timer >= 0 && timer < 1)
            {
                text.text = "3";
            }
            if (timer >= 1 && timer < 2)
            {
                text.text = "2";
            }
            if (timer >= 2 && timer < 3)
            {
                text.text = "1";
            }
            if (timer >= 3)
            {
                try
                {
                    // The path is built from the slot number, e.g. slot 2 gives savefile_2.inc
                    // under the persistent data path.
                    File.Delete(Application.persistentDataPath + "/savefile_" + number.ToString() + ".inc");
                    text.text = "Deleted save " + number + "!";
                }
                catch
                {
                    text.text = "Couln't delete save " + number + "! ...Wait, that's odd. ";
                }
                image.DOKill();
                image.color = Color.red;
                up = true;
            }
        }
        else
        {
            timer = 0;
        }
    }

    private void Down()
    {
        image.DOKill();
        image.DOColor(Color.red, 3);
        up = false;
    }

    private void Up()
    {
        text.text = "Hold A or Space";
        image.DOKill();
        image.DOColor(Color.gray, 0.3f);
        up = true;
    }

    /// <summary>
    /// Only slots 1 to 3 get a title; any other number still sets the file number but leaves the
    /// previous title in place.
    /// </summary>
    public void UpdateNumber(int num)
    {
        number = num;
        if(number == 1)
        {
            titleText.text = "Do you want to DELETE File 1?! Why?!";
        }
        if(number == 2)
        {
            titleText.text = "Do you actually want to delete File 2? You monster!";
        }
        if(number == 3)
        {
            titleText.text = "Do you really want to delete File 3? Poor File 3...";
        }
    }

    /// <summary>
    /// Both pointer handlers are empty, so clicks and taps do not start the hold; only UI_Submit
    /// does.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
    }
}
