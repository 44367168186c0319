using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the dialogue canvas beside DialogueCanvasRefferences and shows a conversation one
/// sentence at a time above whoever says it; Talk (TalkInput) moves on to the next sentence.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    // Set by a sentence's method; replaces the text of the next sentence shown.
    public string customSent;
    public bool enableWalkieTalkieNextSentence;
    public bool disableWalkieTalkieNextSentence;
    // How far above the talker the bubble sits; NPC.bubbleHigher adds to it.
    public float bubbleHeight = 2f;
    DialogueCanvasRefferences refs;
    SentConv conv;
    int index;
    GameObject speaker;
    Transform talker;

    public void Begin(SentConv conv, GameObject speaker, bool walkieTalkie)
    {
        // A conversation still closing must not end this one.
        StopAllCoroutines();
        refs = GetComponent<DialogueCanvasRefferences>();
        this.conv = conv;
        this.speaker = speaker;
        index = -1;
        refs.animator.SetBool("walkieTalkie", walkieTalkie);
        refs.animator.Play("in");
        NextSentence();
    }

    public void TalkInput()
    {
        if (conv != null)
        {
            NextSentence();
        }
    }

    /// <summary>
    /// The sentence's method is sent by name to the speaker once the sentence shows, so what it
    /// sets (customSent, the walkie-talkie flags) applies to the sentence after it; a method
    /// "quest:<name>" starts that quest instead.
    /// </summary>
    void NextSentence()
    {
        index++;
        if (index >= conv.Count)
        {
            conv = null;
            StartCoroutine(Close());
            return;
        }
        sent s = conv[index];
        if (enableWalkieTalkieNextSentence)
        {
            refs.animator.SetBool("walkieTalkie", true);
        }
        if (disableWalkieTalkieNextSentence)
        {
            refs.animator.SetBool("walkieTalkie", false);
        }
        enableWalkieTalkieNextSentence = false;
        disableWalkieTalkieNextSentence = false;

        refs.nameText.text = s.whosays;
        refs.dialogueText.text = s.whatsays;
        if (customSent != null && customSent != "")
        {
            refs.dialogueText.text = customSent;
            customSent = null;
        }
        // The bubble follows the named character when it is in the scene, else the speaker.
        talker = speaker.transform;
        if (GameObject.Find(s.whosays) != null)
        {
            talker = GameObject.Find(s.whosays).transform;
        }
        PlaceBubble();
        if (s.consays.StartsWith("quest:"))
        {
            GameManager.StartedQuest(s.consays.Substring("quest:".Length));
        }
        else if (s.consays != "")
        {
            speaker.SendMessage(s.consays);
        }
    }

    void LateUpdate()
    {
        if (conv != null)
        {
            PlaceBubble();
        }
    }

    void PlaceBubble()
    {
        float height = bubbleHeight;
        if (talker.GetComponent<NPC>() != null)
        {
            height += talker.GetComponent<NPC>().bubbleHigher;
        }
        transform.position = talker.position + Vector3.up * height;
    }

    /// <summary>
    /// The end waits a frame for the "out" state, so the Talk press that closed the conversation
    /// can't start the same one again through a Range in that frame.
    /// </summary>
    IEnumerator Close()
    {
        refs.animator.Play("out");
        refs.animator.SetBool("walkieTalkie", false);
        yield return null;
        FindObjectOfType<GlobalDialogueManager>().EndDialogue();
    }
}
