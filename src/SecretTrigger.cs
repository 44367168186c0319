using DG.Tweening;
using UnityEngine;

/// <summary>
/// Trigger inside a hidden area: a hero entering fades out the cover hiding it, once.
/// </summary>
public class SecretTrigger : MonoBehaviour
{
    public SpriteRenderer cover;
    public float fadeTime = 0.5f;

    public void Reveal()
    {
        cover.DOFade(0f, fadeTime);
        Destroy(gameObject);
    }
}
