using UnityEngine;

public class EventChangesDialogue : MonoBehaviour
{
    // This is a script if dialogue is dependent on game events. As of now it doesn't take multiple causes but just one. It's important that the script is placed under the character as opposed to the event-script which should generally be placed at the ground as a generic script.

    #region General
    [Header("General")]
    public bool checkAtStart; // If the event is executed from the start i.e. at the same time as the scene starts (as opposed to when you interact with the character).
    #endregion

    #region Event1
    [Header("Event 1")]
    public string Event; // The game event that needs to be active for the dialogue to change.
    public string notEvent; // If the event shouldn't be active for the dialogue to change. Leave blank if it isn't relevant.
    public string dialogue; // The dialogue that needs to be played, obviously.
    #endregion
    #region Function1
    [Header("Function 1")]
    public string customFunction; // If the dialogue should change for some more advanced reason, you can add a function further down in the Check function
    #endregion
    /// <summary>
    /// With checkAtStart off, the dialogue only changes when some other script calls Check.
    /// </summary>
    void Start()
    {
        if (checkAtStart)
        {
            Check();
        }
        
    }

    public void Check() // Is sometimes executed from outside scripts and is therefore public.
    {
        // Event and notEvent are only compared with the empty string, so a null value counts as
        // filled in here.
        if (Event != "" && notEvent != "") // Checks first if there are 2 events that needs to be true/false for the dialogue to change.
        {
            if ((GameManager.events.Contains(Event)) && (!GameManager.events.Contains(notEvent))) // Changes dialogue if both events are true/false.
            {
                GetComponent<NPC>().dialogue = dialogue;
            }
        }
        else if (notEvent != "")  // Checks if just the NOT event needs to be true/false for the dialogue to change.
        {
            if (!GameManager.events.Contains(notEvent))
            {
                GetComponent<NPC>().dialogue = dialogue;
            }
        }
        else if (GameManager.events.Contains(Event)) // Checks only the Event part of the equation (i.e. notEvent is blank or empty).
        {
            GetComponent<NPC>().dialogue = dialogue;
        }
        // This runs after the event checks, so a custom function's dialogue replaces whatever they
        // set. The name must match exactly, including case, and an unknown name changes nothing.
        if (customFunction != null && customFunction != "") // Activates the desired custom function if there is one.
        {
            if (customFunction == "CheckIfCarryingDrink") // Exactly what it says.
            {
                CheckIfCarryingDrink();
                return;
            }
            else if (customFunction == "IgelCheckRings") // Changes the dialogue once you've gotten enough rings.
            {
                IgelCheckRings();
                return;
            }
            else if (customFunction == "PhonThrownKey") // If the player has thrown the key, Phon will act sad about it.
            {
                PhonThrownKey();
                return;
            }
            else if (customFunction == "BulletRescueCenter") // Bulle wants something to drink.
            {
                BulletRescueCenter();
                return;
            }
            else if (customFunction == "Fisk") // The fisk changes once the leg retract has been given.
            {
                Fisk();
                return;
            }
            else if (customFunction == "MushmushTheMushRoom") // Just one of the more confusing checks.
            {
                MushmushTheMushRoom();
                return;
            }
            else if (customFunction == "MushmushBiosphere") // Just one of the more confusing checks.
            {
                MushmushBiosphere();
                return;
            }
            else if (customFunction == "HundHangoutSpot") // Hund's dialogue depends on the chapter and the hangout spot.
            {
                HundHangoutSpot();
                return;
            }
            else if (customFunction == "DetectiveShield") // Karl won't let the shields out of his sight that easily.
            {
                DetectiveShield();
                return;
            }
            else if (customFunction == "RaveHint") // Rave gets more helpful the further you've come.
            {
                RaveHint();
                return;
            }
            else if (customFunction == "KasperBiosphere") // Kasper's dialogue depends on the chapter.
            {
                KasperBiosphere();
                return;
            }
        }
    }
    /// <summary>
    /// Nothing changes unless GreeceDrunk or TalkedToPadda is set, and GreeceDrunk wins over every
    /// other state.
    /// </summary>
    private void CheckIfCarryingDrink() // If you come back with something for Grek to drink.
    {
        if (GameManager.events.Contains("GreeceDrunk"))
        {
            GetComponent<NPC>().dialogue = "GreeceAlreadyDrunk";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else if (GameManager.events.Contains("TalkedToPadda")) // Check if you've talked to Padda so the drink is worth fetching.
        {
            if (GameManager.events.Contains("GreeceGottenMission")) // Checks if you've talked to Grek and accepted his quest.
            {
                bool foundDrink = false;
                // Any nonzero carried value counts as the drink. Every carrying character is made
                // to drop it, so all of them are cleared, not just the first one found.
                foreach (GameObject c in GameObject.FindGameObjectsWithTag("character")) // Loops through your characters to check if one of them is carrying the magical drink.
                {
                    // Characters with no entry in carrying are skipped rather than read.
                    if (GameManager.carrying.ContainsKey(c.name))
                    {
                        if (GameManager.carrying[c.name] != (int)Carryable.None)
                        {
                            foundDrink = true;
                            c.GetComponent<PlayerMovement>().Uncarry();
                        }
                    }
                }
                if (foundDrink) // You've got the drink so Grek looks all thirsty-and-ready-to-go.
                {
                    GetComponent<NPC>().dialogue = "GreeceFoundDrink";
                    GetComponent<NPC>().individualCharacterDialogue = false;
                }
                else
                {
                    GetComponent<NPC>().dialogue = "GreeceFindDrink";
                    GetComponent<NPC>().individualCharacterDialogue = true;
                }
            }
            else
            {
                // Before the mission is accepted, the drink is only detected and is never taken
                // from the character.
                bool foundDrink = false;
                foreach (GameObject c in GameObject.FindGameObjectsWithTag("character")) // Loops through your characters to check if one of them is carrying the magical drink.
                {
                    if (GameManager.carrying.ContainsKey(c.name))
                    {
                        if (GameManager.carrying[c.name] != (int)Carryable.None)
                        {
                            foundDrink = true;
                        }
                    }
                }
                GetComponent<NPC>().dialogue = "GreeceFindDrinkAlreadyHaveDrink";
                GetComponent<NPC>().individualCharacterDialogue = true;

                if (foundDrink)
                {
                    GetComponent<NPC>().dialogue = "GreeceFindDrinkAlreadyHaveDrink";
                    GetComponent<NPC>().individualCharacterDialogue = true;

                }
                else
                {
                    GetComponent<NPC>().dialogue = "GreeceFindDrink";
                    GetComponent<NPC>().individualCharacterDialogue = true;

                }
            }
        }
    }
    /// <summary>
    /// Twelve rings or more lets you progress. With 11, Igel still asks for them.
    /// </summary>
    private void IgelCheckRings() // If you've got 12 rings you can progress.
    {
        if (GameManager.howmanyrings >= 12)
        {
            GetComponent<NPC>().dialogue = "IgelCottFoundRings";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else
        {
            GetComponent<NPC>().dialogue = "IgelCottFindRings";
            GetComponent<NPC>().individualCharacterDialogue = true;
        }
    }
    private void PhonThrownKey() // Just a little touch of sadness for Phon.
    {
        // With the event set this runs on every Check. The sad animation is only started when
        // layer 0 isn't already in it, so it doesn't restart. The key child is looked up before it
        // is destroyed, so later calls find nothing and skip it.
        if (GameManager.events.Contains("PhonThrownKey"))
        {
            Destroy(GetComponent<BoxCollider2D>());
            if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("sad"))
            {
                GetComponent<Animator>().Play("sad");
            }
            if (transform.Find("Whole Key") != null)
            {
                Destroy(transform.Find("Whole Key").gameObject);
            }
        }
    }
    private void BulletRescueCenter() // Bullan really loves her some drink.
    {
        // Once BulletGivenDrink is set, carried drinks are left alone and no longer dropped.
        if (GameManager.events.Contains("BulletGivenDrink"))
        {
            GetComponent<NPC>().individualCharacterDialogue = false;
            GetComponent<NPC>().dialogue = "BulletFlyOver";
            return;
        }
        bool foundDrink = false;
        // As with Grek, any nonzero carried value counts and every carrying character drops it.
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("character")) // Loops through your characters to check if one of them is carrying the magical drink.
        {
            if (GameManager.carrying.ContainsKey(c.name))
            {
                if (GameManager.carrying[c.name] != (int)Carryable.None)
                {
                    foundDrink = true;
                    c.GetComponent<PlayerMovement>().Uncarry();
                }
            }
        }
        if (foundDrink)
        {
            GetComponent<NPC>().dialogue = "BulletGottenDrink";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else
        {
            GetComponent<NPC>().dialogue = "BulletBringDrink";
            GetComponent<NPC>().individualCharacterDialogue = true;
        }
    }
    private void Fisk() // If your character has already gotten the leg retract, the fisk says something else.
    {
        if (GameManager.events.Contains("GottenLegRetract"))
        {
            GetComponent<NPC>().dialogue = "FiskAlreadyGiven";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else
        {
            GetComponent<NPC>().dialogue = "FiskMeeting";
            GetComponent<NPC>().individualCharacterDialogue = true;
        }
    }
    private void MushmushTheMushRoom() // OH MY, a few ifs and elses.
    {
        // Order matters here. A finished chase without the fruit wins even in Chapter 4, and
        // Chapter 4 wins over already having the fruit.
        if (GameManager.events.Contains("ChaseFinished") && (!GameManager.events.Contains("MushmushGottenFruit")))
        {
            GetComponent<NPC>().dialogue = "MushmushFoundManet";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else if (GameManager.events.Contains("Chapter 4"))
        {
            GetComponent<NPC>().individualCharacterDialogue = true;
            GetComponent<NPC>().dialogue = "MushmushChapter4";
        }
        else if (GameManager.events.Contains("MushmushGottenFruit"))
        {
            GetComponent<NPC>().dialogue = "MushmushGottenFruit";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else
        {
            GetComponent<NPC>().dialogue = "MushmushFirst";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
    }
    private void MushmushBiosphere() // Mushmush visits her friends at the biosphere a lot, but always gotta go back.
    {
        // Chapter 4 gives the same line as in MushmushTheMushRoom.
        if (GameManager.events.Contains("Chapter 4"))
        {
            GetComponent<NPC>().individualCharacterDialogue = true;
            GetComponent<NPC>().dialogue = "MushmushChapter4";
        }
        else
        {
            GetComponent<NPC>().dialogue = "MushmushOutisdeMeadow";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
    }
    private void HundHangoutSpot()  // People/animals have their hangout spots.
    {

        // This method never sets individualCharacterDialogue, so it keeps whatever value it
        // already had.
        if (GameManager.events.Contains("Chapter 4"))
        {
            GetComponent<NPC>().dialogue = "HundChapter4";
        }
        else if (GameManager.backathangout)
        {
            GetComponent<NPC>().dialogue = "HundBackAtHangoutSpot";
        }
        else
        {
            GetComponent<NPC>().dialogue = "Hund";
        }
    }
    private void DetectiveShield() // Karl doesn't trust your shouty friend to give you the shields.
    {
        if (GameManager.events.Contains("Chapter 4"))
        {
            GetComponent<NPC>().dialogue = "DetectiveShieldChapter4";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
        else
        {
            GetComponent<NPC>().dialogue = "DetectiveShield";
            GetComponent<NPC>().individualCharacterDialogue = true;
        }
    }
    private void RaveHint() // The hint depends on how far you've come.
    {
        // The leg retract wins over the animal count. With 10 or more collected animals but no leg
        // retract, the second hint plays. This method also leaves individualCharacterDialogue
        // unchanged.
        if (GameManager.events.Contains("GottenLegRetract"))
        {
            GetComponent<NPC>().dialogue = "RaveHint3";
        }
        else if (GameManager.collectedAnimals.Count >= 10)
        {
            GetComponent<NPC>().dialogue = "RaveHint2";
        }
        else
        {
            GetComponent<NPC>().dialogue = "RaveHint1";
        }
    }
    private void KasperBiosphere()
    {
        // Chapter 4 switches to per-character dialogue, and the hint before that is shared.
        if (GameManager.events.Contains("Chapter 4"))
        {
            GetComponent<NPC>().dialogue = "KasperChapter4";
            GetComponent<NPC>().individualCharacterDialogue = true;
        }
        else
        {
            GetComponent<NPC>().dialogue = "KasperHint";
            GetComponent<NPC>().individualCharacterDialogue = false;
        }
    }
}
