using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interaction zone (tagged "Range", "npc" or "CageDoor"): shows the enter prompt while a
/// player-controlled hero is inside, and on Talk plays its NPC's conversation or calls the host
/// object's Interact by name.
/// </summary>
public class Range : MonoBehaviour
{
    [HideInInspector] public GameObject playerThatInteracted;
    // Where the prompt appears, relative to this object.
    public Vector2 promptOffset = new Vector2(0, 2);
    List<GameObject> characters = new List<GameObject>();
    GameObject prompt;

    public void EnteredRange(GameObject character)
    {
        if (!characters.Contains(character))
        {
            characters.Add(character);
        }
        CheckCharacters();
    }

    public void ExitedRange(GameObject character)
    {
        characters.Remove(character);
        CheckCharacters();
    }

    /// <summary>
    /// Bots don't get a prompt, so this reruns after a hero switch.
    /// </summary>
    public void CheckCharacters()
    {
        bool playerInside = false;
        foreach (GameObject c in characters)
        {
            if (!c.GetComponent<PlayerMovement>().isBot)
            {
                playerInside = true;
            }
        }
        if (playerInside && prompt == null)
        {
            GameManager gm = GameManager.GetInstance();
            GameObject prefab = GameManager.controller ? gm.enterPromptController : gm.enterPromptKBM;
            prompt = Instantiate(prefab, transform.position + (Vector3)promptOffset, Quaternion.identity);
        }
        if (!playerInside)
        {
            DisablePrompt();
        }
    }

    public void DisablePrompt()
    {
        if (prompt != null)
        {
            Destroy(prompt);
            prompt = null;
        }
    }

    /// <summary>
    /// Does nothing during a conversation or while the heroes are frozen (e.g. a fast travel list
    /// is open).
    /// </summary>
    public void Interact(GameObject player)
    {
        // SendMessage("Interact") below reaches this method too, without a player.
        if (player == null || GameManager.GetInstance().talkFrozen || FindObjectOfType<GlobalDialogueManager>().isTalking)
        {
            return;
        }
        playerThatInteracted = player;
        NPC npc = GetComponent<NPC>();
        if (npc == null)
        {
            SendMessage("Interact");
            return;
        }
        if (GetComponent<EventChangesDialogue>() != null)
        {
            GetComponent<EventChangesDialogue>().Check();
        }
        string key = npc.dialogue;
        if (npc.individualCharacterDialogue)
        {
            key += player.name;
        }
        npc.isTalking = true;
        FindObjectOfType<GlobalDialogueManager>().StartDialogue(Lang.GetConv(key), gameObject);
    }
}
