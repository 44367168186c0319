using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class QPieBossTears : MonoBehaviour
{
    float startHeight;
    float startWidth;
    public string id;
    public CapsuleCollider2D eyeCol;
    // Start is called before the first frame update
    void Start()
    {
        startHeight = GetComponent<SpriteRenderer>().size.y;
        startWidth = GetComponent<SpriteRenderer>().size.x;
    }

    public void On()
    {
        // The tween id is unique per eye, so On can restart its own growth without touching the
        // other eye's tears.
        DOTween.Kill("tears" + id);
        GetComponent<SpriteRenderer>().size = new Vector2(startWidth, startHeight);
        // The height grows from its start to 100 over 5 seconds while the width stays fixed; the
        // sprite needs a size-based draw mode for this to show.
        DOTween.To(() => GetComponent<SpriteRenderer>().size, x => GetComponent<SpriteRenderer>().size = x, new Vector2(startWidth, 100f), 5).SetId("tears" + id);
        StartCoroutine(OnCo());
    }

    IEnumerator OnCo()
    {
        GetComponent<SpriteRenderer>().DOFade(1, 1f);
        yield return new WaitForSeconds(0.5f);
        // The colliders are enabled half a second after the fade starts, so the tears do not hit
        // before they are visible.
        eyeCol.enabled = true;
        GetComponent<BoxCollider2D>().enabled = true;
    }

    public void Off()
    {
        // Off does not kill the growth tween, so the size keeps growing until the next On resets
        // it. The pending OnCo and the fade in are stopped, so tears turned off stay off.
        StopAllCoroutines();
        eyeCol.enabled = false;
        GetComponent<SpriteRenderer>().DOKill();
        GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
