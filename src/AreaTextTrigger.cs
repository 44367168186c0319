using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the area's name when a hero enters: the title fades in, stays showTime seconds and fades
/// out. It shows once; the trigger is removed after.
/// </summary>
public class AreaTextTrigger : MonoBehaviour
{
    public string areaName;
    public TextMeshProUGUI areaText;
    public float showTime = 3f;
    public float fadeTime = 1f;
    bool shown;

    public void Show()
    {
        if (!shown)
        {
            shown = true;
            StartCoroutine(ShowCo());
        }
    }

    IEnumerator ShowCo()
    {
        areaText.text = areaName;
        areaText.DOFade(1f, fadeTime);
        yield return new WaitForSeconds(fadeTime + showTime);
        areaText.DOFade(0f, fadeTime);
        Destroy(gameObject);
    }
}
