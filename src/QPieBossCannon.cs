/*
 * Every frame turns this object about z toward the target from GameManager.GetErn, which is
 * fetched again whenever it is null.
 */
using UnityEngine;

public class QPieBossCannon : MonoBehaviour
{
    private GameObject target;

    void Update()
    {
        if(target == null)
        {
            target = GameManager.GetErn();
        }

        Vector3 diff = target.transform.position;
        diff.x -= transform.position.x;
        diff.y -= transform.position.y;

        float rotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        // Adding 180 points the object's local negative x axis at the target.
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, rotZ + 180));
    }


}
