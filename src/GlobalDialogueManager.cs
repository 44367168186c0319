using UnityEngine;

/// <summary>
/// One per scene, the entry point for conversations: hands them to the dialogue canvas's
/// DialogueManager for display and knows whether one is running.
/// </summary>
public class GlobalDialogueManager : MonoBehaviour
{
    // Set by a walkie-talkie DialogueTrigger; the next conversation starts in the walkie-talkie frame.
    public static bool walkieTalkie;
    public bool isTalking;
    GameObject speaker;

    /// <summary>
    /// A conversation that doesn't let the heroes move freezes them until it ends. A new
    /// conversation replaces a running one.
    /// </summary>
    public void StartDialogue(SentConv conv, GameObject speaker)
    {
        this.speaker = speaker;
        isTalking = true;
        if (!conv.canMove)
        {
            GameManager.GetInstance().talkFrozen = true;
        }
        FindObjectOfType<DialogueManager>().Begin(conv, speaker, walkieTalkie);
        walkieTalkie = false;
    }

    /// <summary>
    /// Called by the DialogueManager after the last sentence.
    /// </summary>
    public void EndDialogue()
    {
        isTalking = false;
        GameManager.GetInstance().talkFrozen = false;
        if (speaker.GetComponent<NPC>() != null)
        {
            speaker.GetComponent<NPC>().isTalking = false;
        }
        // Bars shown by a cutscene trigger slide away with the conversation's end.
        if (FindObjectOfType<CinematicBars>() != null)
        {
            FindObjectOfType<CinematicBars>().Show(0f, 0.3f);
        }
    }
}
