/*
 * Fades a text element, and an optional image, in over about a second, holds it for timer seconds,
 * then fades it out. After the fade-out it invokes the method named in function on this component
 * and destroys the parent object. The pause menu's inGameMenus flag is set while this runs and is
 * cleared when the fade-out ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FadeInAndOut : MonoBehaviour
{
    /// <summary>
    /// 1 fades in, 2 waits, 3 fades out.
    /// </summary>
    private int stage = 1;
    private TextMeshProUGUI text;
    public float timer = 5;
    public Image img;
    public string function;

    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        Color c = text.color;
        c.a = 0;
        text.color = c;
        if(img != null)
        {
            Color d = img.color;
            d.a = 0;
            img.color = d;
        }

        FindObjectOfType<PauseMenu>().inGameMenus = true;
    }

    void Update()
    {
        if(stage == 1)
        {
            Color c = text.color;
            c.a += Time.deltaTime;
            text.color = c;
            if(img != null)
            {
                // The image fades in only until it reaches about half opacity, so it stays
                // semi-transparent behind the text.
                if(img.color.a < 0.5019608f)
                {
                    Color d = img.color;
                    d.a += Time.deltaTime;
                    img.color = d;
                }
            }
            if (text.color.a >= 1f)
            {
                stage = 2;
            }
        }
        // The stages are not chained with else, so a stage reached in one block runs in the same
        // frame.
        if(stage == 2)
        {
            timer -= Time.deltaTime;
            if(timer <= 0)
            {
                stage = 3;
            }
        }
        if(stage == 3)
        {
            Color c = text.color;
            c.a -= Time.deltaTime;
            text.color = c;
            if (img != null)
            {
                Color d = img.color;
                d.a -= Time.deltaTime;
                img.color = d;
            }
            if (text.color.a <= 0f)
            {
                if (function != "")
                {
                    // Invoke finds the method by name on this component; EnableMovement is the one
                    // defined here.
                    Invoke(function, 0f);
                }
                FindObjectOfType<PauseMenu>().inGameMenus = false;
                // The whole parent object is removed, not just this text.
                Destroy(transform.parent.gameObject, 0.1f);
            }
        }
    }

    /// <summary>
    /// Clears talkFrozen on the GameManager found in the scene.
    /// </summary>
    void EnableMovement()
    {
        FindObjectOfType<GameManager>().talkFrozen = false;
    }
}
