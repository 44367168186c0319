/*
 * Shows this object already open when the event named by eventOpened is in GameManager.events, and
 * Unlock enables the assigned trigger collider if one is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimalsNeeded : MonoBehaviour {
    public BoxCollider2D triggerCollider;
    public string eventOpened;
    public void Start() {
        if (GameManager.events.Contains(eventOpened)) {
            GetComponent<Animator>().Play("opened");
        }
    }
    public void Unlock() {
        if (this.triggerCollider != null) {
            triggerCollider.enabled = true;
        }
    }
}
