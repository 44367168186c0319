/*
 * Sets oneDirection on every assigned guard and skips empty array slots.
 */
using UnityEngine;

public class GuardActivator : MonoBehaviour
{
    public Guard[] guards;

    public void Activate()
    {
        foreach (Guard g in guards)
        {
            if (g != null)
                g.oneDirection = true;
        }
    }
}
