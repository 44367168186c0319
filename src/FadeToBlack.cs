/*
 * Drives a full-screen Image overlay that fades to opaque, runs a queued action at full cover,
 * then fades back to clear. Two flags hold the state: on means a fade is running, and back means
 * it is heading toward transparent. Update changes alpha each frame by elapsed time times fast, so
 * fast 1 takes about a second per direction and fast 2 about half a second. Callers queue a
 * callback or a scene name, and DoMethod fires each of them once when the screen is covered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeToBlack : MonoBehaviour
{
    public delegate void TestDelegate();

    private bool back;
    private bool on;
    private Image image;
    private TestDelegate prevMethod;
    private string prevSceneName;
    private float fast = 1f;
    public bool dontFadeBack;

    private void Start ()
    {
        image = GetComponent<Image>();
        // Starting fully black with back already set makes every scene open by fading in at double
        // speed.
        QuickOut();
    }

    public void Pointless()
    {
        
    }

    private void Update()
    {
        if(on)
		{
            //Fade Out
            if(!back)
            {
                // Fading out uses unscaled time, so it advances even while Time.timeScale is 0;
                // DoMethod sets timeScale back to 1 before the scaled fade in.
                image.color += new Color(0f, 0f, 0f, Time.unscaledDeltaTime * fast);
                if(image.color.a >= 1f)
                {
                    DoMethod();
                    // With dontFadeBack the screen stays covered and DoMethod runs again each
                    // frame, but since it cleared both queued items, those calls only reset
                    // timeScale.
                    if(!dontFadeBack)
                    {
                        back = true;
                    }
                }
            }
            
            //Fade In
            if(back)
            {
                image.color -= new Color(0f, 0f, 0f, Time.deltaTime * fast);
                if(image.color.a <= 0f)
                {
                    back = false;
                    on = false;
                }
            }
        }
    }

    public void StartFade(TestDelegate method)
    {
        fast = 1f;
        prevMethod = method;
        image.color = new Color(0f, 0f, 0f, 0f);
        on = true;
        back = false;
    }

    public void StartWhiteFade(TestDelegate method)
    {
        fast = 1f;
        prevMethod = method;
        image.color = new Color(1f, 1f, 1f, 0f);
        on = true;
        back = false;
    }

    public void QuickOut()
    {
        fast = 2f;
        image.color = Color.black;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
        on = true;
        back = true;
    }

    public void StartFadeAndLoadScene(string sceneName)
    {
        if(GameObject.Find("SavingIconCanvas") != null)
        {
            GameObject.Find("SavingIconCanvas").GetComponent<SavingIcon>().FadeIn();
        }
        prevSceneName = sceneName;
        image.color = new Color(0f, 0f, 0f, 0f);
        on = true;
        back = false;
        fast = 2f;
    }

    public void StartInstant(string sceneName)
    {
        image.color = new Color(0f, 0f, 0f, 0f);
        // The instant variants do not set on, so Update does not fade them back by itself.
        StartCoroutine(Instant(sceneName));
    }

    public void StartInstantFunction(TestDelegate method)
    {
        image.color = new Color(0f, 0f, 0f, 0f);
        prevMethod = method;
        StartCoroutine(InstantFunction(method));
    }

    public IEnumerator Instant(string sceneName)
    {
        image.color += new Color(0f, 0f, 0f, 1f);
        yield return new WaitForSecondsRealtime(1f);
        FindObjectOfType<Saving>().LoadScene(sceneName);
    }

    public IEnumerator InstantFunction(TestDelegate method)
    {
        image.color += new Color(0f, 0f, 0f, 1f);
        yield return new WaitForSecondsRealtime(1f);
        DoMethod();
    }

    private void DoMethod()
    {
        Time.timeScale = 1f;
        if(prevMethod != null)
        {
            prevMethod();
            prevMethod = null;
        }
        if(prevSceneName != null)
        {
            FindObjectOfType<Saving>().LoadScene(prevSceneName);
            prevSceneName = null;
        }
    }
}
