using UnityEngine;

/// <summary>
/// On "EnableClaw"-tagged triggers: the first hero to walk in brings the claw out (its object is
/// switched on) and the trigger is used up.
/// </summary>
public class EnableClaw : MonoBehaviour
{
    public GameObject claw;

    public void Enable()
    {
        claw.SetActive(true);
        Destroy(gameObject);
    }
}
