using UnityEngine;

/// <summary>
/// On "Wind"-tagged triggers. Any wind pushes a flying Ern out of flight; with disableBetterJump
/// the heroes inside lose the better-jump gravity until they land.
/// </summary>
public class Wind : MonoBehaviour
{
    public bool disableBetterJump;
}
