/*
 * Flies toward target at 100 units a second until it is within 0.2 units, stops there, and
 * destroys itself one second later; with no target it does nothing and never expires.
 */
using UnityEngine;

public class SwitchingTrail : MonoBehaviour
{   
    public Transform target;
    public bool reachedTarget;
    public float destroyTimer;

    void Start()
    {
        
    }

    void Update()
    {
        if (target != null) {
            if (!reachedTarget) {
                transform.position = Vector2.MoveTowards(transform.position, target.position, 100f * Time.deltaTime);
            }

            // reachedTarget makes the one-second timer start only once.
            if (!reachedTarget && Vector2.Distance(transform.position, target.position) < 0.2f) {
                reachedTarget = true;
                destroyTimer = 1f;
            }

            if (destroyTimer > 0) {
                destroyTimer -= Time.deltaTime;
                if (destroyTimer <= 0) {
                    DestroyTrail();
                }
            }
        }
    }

    void DestroyTrail() {
        Destroy(this.gameObject);
    }
}
