using UnityEngine;

/// <summary>
/// A phone heroes click through its Range (Interact, called by name); a click starts its dialogue,
/// whose sentence methods go to Bob as a DialogueTrigger's do. dontRegisterNextClick, set by a
/// dialogue line, swallows the press that ends that dialogue.
/// </summary>
public class ControlPhone : MonoBehaviour
{
    public string dialogue;
    public bool dontRegisterNextClick;

    void Interact()
    {
        if (dontRegisterNextClick)
        {
            dontRegisterNextClick = false;
            return;
        }
        FindObjectOfType<GlobalDialogueManager>().StartDialogue(Lang.GetConv(dialogue), GameObject.Find("Bob"));
    }
}
