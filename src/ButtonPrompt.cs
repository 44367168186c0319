/*
 * Shows an on-screen prompt that plays its "out" animation and removes itself once any of the four
 * players presses the configured button or pushes the same-named axis past half its range.
 */
using UnityEngine;
using Luminosity.IO;

public class ButtonPrompt : MonoBehaviour
{
    public string input;

    private void Update()
    {
        // An empty input name turns off both checks, so the prompt stays until Out is called from
        // elsewhere.
        if (input != "")
        {
            if (InputManager.GetButtonDown(input, PlayerID.One) || InputManager.GetButtonDown(input, PlayerID.Two) || InputManager.GetButtonDown(input, PlayerID.Three) || InputManager.GetButtonDown(input, PlayerID.Four))
            {
                Out();
            }

            if (CheckIfOverHalf(PlayerID.One) || CheckIfOverHalf(PlayerID.Two) || CheckIfOverHalf(PlayerID.Three) || CheckIfOverHalf(PlayerID.Four))
            {
                Out();
            }
        }
    }

    public void Out()
    {
        // For the Jump prompt, dismissal waits until the object named Ern is not grounded; while
        // it is grounded the call does nothing, and Update tries again on the next press.
        if (input == "Jump")
        {
            if (!GameObject.Find("Ern").GetComponent<PlayerMovement>().isGrounded)
            {
                GetComponent<Animator>().Play("out");
                // The one-second delay lets the out animation play before the object is destroyed.
                Destroy(gameObject, 1f);
            }
        }
        else
        {
            GetComponent<Animator>().Play("out");
            Destroy(gameObject, 1f);
        }
    }

    /// <summary>
    /// Reads the axis for one player; for example -0.7 or 0.6 returns true, while exactly 0.5
    /// returns false because both bounds are strict.
    /// </summary>
    private bool CheckIfOverHalf(PlayerID player)
    {
        if (InputManager.GetAxis(input, player) < -0.5f || InputManager.GetAxis(input, player) > 0.5f)
        {
            return true;
        }
        return false;
    }
}
