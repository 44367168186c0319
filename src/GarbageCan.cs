/*
 * Makes the interacting player, taken from Range, drop what it carries and hides the prompt; a
 * player carrying nothing is ignored.
 */
using UnityEngine;

public class GarbageCan : MonoBehaviour
{
    private void Interact()
    {
        if (GetComponent<Range>().playerThatInteracted.GetComponent<PlayerMovement>().carrying != (int)Carryable.None)
        {
            GetComponent<Range>().playerThatInteracted.GetComponent<PlayerMovement>().Uncarry();
            GetComponent<Range>().DisablePrompt();
        }
    }
}
