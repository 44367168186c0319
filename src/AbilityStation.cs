using UnityEngine;

/// <summary>
/// Touched by a player-controlled hero: records its ability event and unlocks that ability on the
/// heroes present, as PlayerMovement.Start does for heroes of later scenes.
/// </summary>
public class AbilityStation : MonoBehaviour
{
    // "GrabbedWallJump", "GottenRednose" or "GottenLegRetract".
    public string abilityEvent = "GrabbedWallJump";

    public void Activate()
    {
        GameManager.AddEvent(abilityEvent);
        foreach (GameObject c in GameManager.GetAllCharacters())
        {
            PlayerMovement pm = c.GetComponent<PlayerMovement>();
            if (abilityEvent == "GrabbedWallJump")
            {
                pm.wallJumpUnlocked = true;
            }
            if (abilityEvent == "GottenRednose")
            {
                pm.rednoseUnlocked = true;
            }
            if (abilityEvent == "GottenLegRetract")
            {
                pm.legRetractUnlocked = true;
            }
        }
    }
}
