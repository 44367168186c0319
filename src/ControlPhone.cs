using UnityEngine;

/// <summary>
/// A phone heroes click through its Range (Interact, called by name); a click starts its dialogue.
/// dontRegisterNextClick, set by a dialogue line, swallows the press that ends that dialogue.
/// </summary>
public class ControlPhone : MonoBehaviour
{
    public bool dontRegisterNextClick;

    void Interact()
    {
        if (dontRegisterNextClick)
        {
            dontRegisterNextClick = false;
            return;
        }
        GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
    }
}
