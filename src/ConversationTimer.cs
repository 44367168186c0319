/*
 * Moves this object right at 3 units a second while the dialogue manager is not talking, and
 * starts any touched DialogueTrigger's dialogue, passing this position.
 */
using UnityEngine;

public class ConversationTimer : MonoBehaviour
{   
    GlobalDialogueManager gdm;
    void Start()
    {
        gdm = FindObjectOfType<GlobalDialogueManager>();
    }

    void Update()
    {
        if (!gdm.isTalking) {
            transform.Translate(Vector2.right * 3 * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "DialogueTrigger") {
            collision.gameObject.GetComponent<DialogueTrigger>().TriggerDialogue(transform.position);
        }
    }
}
