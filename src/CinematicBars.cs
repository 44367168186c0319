using UnityEngine;
using DG.Tweening;

/// <summary>
/// Letterbox bars for cutscenes: Show(size, time) tweens the top and bottom bars' height to size
/// over time; a size of 0 takes them away.
/// </summary>
public class CinematicBars : MonoBehaviour
{
    public RectTransform topBar;
    public RectTransform bottomBar;

    public void Show(float size, float time)
    {
        DOTween.To(() => topBar.sizeDelta.y, SetHeight, size, time);
    }

    void SetHeight(float height)
    {
        topBar.sizeDelta = new Vector2(topBar.sizeDelta.x, height);
        bottomBar.sizeDelta = new Vector2(bottomBar.sizeDelta.x, height);
    }
}
