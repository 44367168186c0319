using UnityEngine;

/// <summary>
/// A claw of the Cid fight. Once switched on with a target hero it grabs that hero where it is
/// (clawCaptured, body held still) and carries it along with the claw until Release lets go.
/// clawCaptured is set only at the grab, so a scene may free the hero's controls while the claw
/// still holds its body (Bob steering Mike).
/// </summary>
public class MetalClaw : MonoBehaviour
{
    public GameObject target;
    public bool on;
    bool holding;
    Vector3 offset;

    void LateUpdate()
    {
        if (on && !holding)
        {
            holding = true;
            offset = target.transform.position - transform.position;
            target.GetComponent<PlayerMovement>().clawCaptured = true;
            target.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            target.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
        if (holding)
        {
            target.transform.position = transform.position + offset;
        }
    }

    public void Release()
    {
        on = false;
        holding = false;
        target.GetComponent<PlayerMovement>().clawCaptured = false;
        target.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }
}
