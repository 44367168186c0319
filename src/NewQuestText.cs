/*
 * Shows a quest banner: the coroutine sets the text, plays the pre animator's down state with the
 * TextJuicer effect, and plays up after four seconds. After 1.5 more seconds it stops the effect,
 * resets its progress and zeroes the text alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BrunoMikoski.TextJuicer;
public class NewQuestText : MonoBehaviour
{
    public TextMeshProUGUI main;
    public Animator pre;

    public void Show(string what)
    {
        StartCoroutine(Co(what));
    }

    IEnumerator Co(string what)
    {
        main.text = what;
        // The juicer is marked dirty and updated so the effect uses the new text before Play.
        main.GetComponent<TMP_TextJuicer>().SetDirty();
        main.GetComponent<TMP_TextJuicer>().UpdateIfDirty();
        pre.Play("down");
        main.GetComponent<TMP_TextJuicer>().Play();
        yield return new WaitForSeconds(4);
        pre.Play("up");
        yield return new WaitForSeconds(1.5f);
        main.GetComponent<TMP_TextJuicer>().Stop();
        main.GetComponent<TMP_TextJuicer>().SetProgress(0);
        Color tempColor = main.color;
        tempColor.a = 0;
        main.color = tempColor;

    }
}
