using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The saving indicator on "SavingIconCanvas": FadeIn shows the icon for a moment, then it fades out.
/// </summary>
public class SavingIcon : MonoBehaviour
{
    public Image icon;
    public float showTime = 2f;

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        icon.DOKill();
        icon.DOColor(new Color(icon.color.r, icon.color.g, icon.color.b, 1f), 0.5f);
        // Real time, because the fade to black may stop the clock.
        yield return new WaitForSecondsRealtime(showTime);
        icon.DOColor(new Color(icon.color.r, icon.color.g, icon.color.b, 0f), 0.5f);
    }
}
