/*
 * Runs a gate that three named characters unlock by each touching its "left" or "right" child from
 * one side. Touched decides the side: the one opposite towardsLeft lights that character's ring.
 * The other side plays the character's wait-up line if no conversation is running and makes it
 * walk a bit. Once Bob, Ern and Rick have all unlocked, both side children are destroyed and the
 * gate sinks away after one second.
 */
using UnityEngine;
using DG.Tweening;

public class WaitUp : MonoBehaviour
{   
    public bool towardsLeft;
    [HideInInspector] public bool bob;
    [HideInInspector] public bool ern;
    [HideInInspector] public bool rick;

    /// <summary>
    /// Whitens the ring over 0.4 seconds, shows its Icon child fading in over 0.2 seconds and
    /// slides the icon to a local y chosen by the ring's name. Needs an "Icon" child with a
    /// SpriteRenderer.
    /// </summary>
    public void UnlockRing(GameObject g) {
        g.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.4f);
        g.transform.Find("Icon").GetComponent<SpriteRenderer>().enabled = true;
        g.transform.Find("Icon").GetComponent<SpriteRenderer>().DOFade(1, 0.2f);
        if (g.name == "BobRing") {
            g.transform.Find("Icon").transform.DOLocalMoveY(-0.26f, 0.4f);
        } else if (g.name == "ErnRing") {
            g.transform.Find("Icon").transform.DOLocalMoveY(-0.517f, 0.4f);
        } else if (g.name == "RickRing") {
            g.transform.Find("Icon").transform.DOLocalMoveY(-0.555f, 0.4f);
        }
    }

    public void Touched(string which, GameObject character) {
        // With towardsLeft false, touching "left" unlocks and touching "right" plays the line.
        if ((which == "left" && !towardsLeft) || (which == "right" && towardsLeft)) {
            if (character.name == "Bob") {
                bob = true;
                UnlockRing(this.transform.Find("WaitUpSign/BobRing").gameObject);
            }
            if (character.name == "Ern") {
                ern = true; 
                UnlockRing(this.transform.Find("WaitUpSign/ErnRing").gameObject);
            }
            if (character.name == "Rick") {
                rick = true;
                UnlockRing(this.transform.Find("WaitUpSign/RickRing").gameObject);
            }

            // The flags persist, so touch order doesn't matter and repeat touches only replay the
            // ring tweens.
            if (bob && ern && rick) {
                Destroy(this.transform.Find("left").gameObject);
                Destroy(this.transform.Find("right").gameObject);
                Invoke("Dissapear", 1f);
            }
        }
        if ((which == "left" && towardsLeft) || (which == "right" && !towardsLeft)) {
            if (character.name == "Bob") {
                // A running conversation only skips the line; WalkABit still runs, so the
                // character needs an NPC component.
                if (!FindObjectOfType<GlobalDialogueManager>().isTalking) {
                    SentConv sc = Lang.GetConv("WaitUpBob");
                    FindObjectOfType<GlobalDialogueManager>().StartDialogue(sc, character);
                }
                character.GetComponent<NPC>().WalkABit(which);
            }
            if (character.name == "Ern") {
                if (!FindObjectOfType<GlobalDialogueManager>().isTalking) {
                    SentConv sc = Lang.GetConv("WaitUpErn");
                    FindObjectOfType<GlobalDialogueManager>().StartDialogue(sc, character);
                }
                character.GetComponent<NPC>().WalkABit(which);
            }
            if (character.name == "Rick") {
                if (!FindObjectOfType<GlobalDialogueManager>().isTalking) {
                    SentConv sc = Lang.GetConv("WaitUpRick");
                    FindObjectOfType<GlobalDialogueManager>().StartDialogue(sc, character);
                }
                character.GetComponent<NPC>().WalkABit(which);
            }
        }
    }

    /// <summary>
    /// Over 1.7 seconds flattens the gate vertically and lowers it 3 units; the object is kept.
    /// </summary>
    void Dissapear() {
        transform.DOScaleY(0, 1.7f);
        transform.DOMoveY(transform.position.y - 3, 1.7f);
    }
}
