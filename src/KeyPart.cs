/*
 * A collectible key piece. Start removes it if collectEvent is already recorded, and hides it
 * until the PhonThrownKey event exists; Enable shows it later. Touching it records collectEvent,
 * adds CollectedAllKeys once all four key events are present, updates the counter, and grows and
 * fades the sprite over 0.7 s before the object is destroyed at 1 s.
 */
using DG.Tweening;
using UnityEngine;

public class KeyPart : MonoBehaviour
{
    public SpriteRenderer sp;
    public string collectEvent;
    public CircleCollider2D cc;
    public ParticleSystem ps;

    void Start()
    {
        if (GameManager.events.Contains(collectEvent))
        {
            Destroy(gameObject);
        }
        if (!GameManager.events.Contains("PhonThrownKey"))
        {
            Disable();
        }
    }

    void Disable()
    {
        ps.Stop();
        sp.enabled = false;
        cc.enabled = false;
    }

    public void Enable()
    {
        ps.Play();
        sp.enabled = true;
        cc.enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "character")
        {
            // The collider is removed at once so the piece cannot be collected twice during its 1
            // s fade-out.
            Destroy(GetComponent<CircleCollider2D>());
            FindObjectOfType<AudioManager>().Play("GetItem");
            GameManager.events.Add(collectEvent);
            transform.DOScale(new Vector3(2,2,1), 0.7f);
            sp.DOFade(0, 0.7f);
            if (GameManager.events.Contains("CollectedKey1") && GameManager.events.Contains("CollectedKey2") && GameManager.events.Contains("CollectedKey3") && GameManager.events.Contains("CollectedKey4"))
            {
                GameManager.events.Add("CollectedAllKeys");
            }
            FindObjectOfType<KeyPartCounter>().UpdateText();
            Destroy(gameObject, 1f);
        }
    }
}
