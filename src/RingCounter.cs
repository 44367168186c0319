using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI counter of GameManager.howmanyrings; its text and icons fade in and out together.
/// </summary>
public class RingCounter : MonoBehaviour
{
    public float fadeTime = 0.5f;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        GetComponent<TextMeshProUGUI>().text = GameManager.howmanyrings.ToString();
    }

    public void FadeIn()
    {
        Fade(1f);
    }

    public void FadeOut()
    {
        Fade(0f);
    }

    void Fade(float alpha)
    {
        GetComponent<TextMeshProUGUI>().DOFade(alpha, fadeTime);
        foreach (Image icon in GetComponentsInChildren<Image>())
        {
            icon.DOFade(alpha, fadeTime);
        }
    }
}
