/*
 * Restores a scene to match saved story progress when it loads. Start calls Check once. Check
 * compares the active scene's name against a fixed list and, in the block that matches, reads
 * GameManager state (the events collection of strings, backathangout, nightLevel and
 * collectedAnimals). Based on that state it destroys, hides, moves, re-animates or re-scripts
 * objects it looks up by name. The scene blocks are separate ifs, so only the block whose name
 * matches does anything. GameObject.Find returns only active objects, while Destroy takes effect
 * at the end of the frame, so later lookups in the same call still find destroyed objects but not
 * deactivated ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EventChecker : MonoBehaviour
{
    /// <summary>
    /// Runs the check once, on the first frame this component is enabled; a story change made later
    /// in the same scene is not applied unless Check is called again.
    /// </summary>
    public void Start()
    {
        Check();   
    }

    /// <summary>
    /// Unguarded Find calls expect the named object to be present and active; if one is missing,
    /// the chained GetComponent or transform access throws and the rest of Check does not run.
    /// </summary>
    public void Check()
    {
        //Q-Pie Chase
        if(SceneManager.GetActiveScene().name == "Q-Pie Chase" && GameManager.events.Contains("ChaseFinished"))
        {
            // Once the chase is done the pursuers are removed, and the boulder's animator jumps
            // straight to its final state instead of replaying the drop.
            Destroy(GameObject.Find("Q-Pie"));
            Destroy(GameObject.Find("Claws"));
            GameObject.Find("Boulder").GetComponent<Animator>().Play("alreadydown");
        }
        //Hangout Spot
        if(SceneManager.GetActiveScene().name == "Hangout Spot")
        {
            // In daytime, once the follow line has been said, the employee is placed at x = 145
            // keeping its current height, and the follow trigger is switched off; the null check
            // covers a trigger that is already inactive.
            if(GameManager.events.Contains("EmployeeAlreadySaidFollow") && !GameManager.nightLevel)
            {
                GameObject.Find("Employee").transform.position = new Vector2(145, GameObject.Find("Employee").transform.position.y);
                if(GameObject.Find("EmployeeFollowMeTrigger") != null)
                {
                    GameObject.Find("EmployeeFollowMeTrigger").SetActive(false);
                }
            }
            // backathangout rebuilds the hangout for the return visit: Jimmy and the testing block
            // go, the elevator unlocks, Loak switches to the fried animation and LoakGrilled
            // dialogue, and the puzzle doors and reminders are hidden.
            if(GameManager.backathangout)
            {
                Destroy(GameObject.Find("Jimmy"));
                Destroy(GameObject.Find("JimmyFirstEncounterTrigger"));
                GameObject.Find("Elevator").GetComponent<Elevator>().locked = false;
                GameObject.Find("Loak").GetComponent<Animator>().Play("fried");
                GameObject.Find("Loak").GetComponent<NPC>().dialogue = "LoakGrilled";
                Destroy(GameObject.Find("TestingQuartersBlock"));
                Destroy(GameObject.Find("Employee"));
                Destroy(GameObject.Find("EmployeeFollowMeTrigger"));
                // Before chapter 4 only, Varg is moved to x = 144.17 unflipped and the vents
                // trigger's collider is enabled; from chapter 4 the block below removes that
                // trigger instead.
                if(!GameManager.events.Contains("Chapter 4"))
                {
                    GameObject.Find("Varg").transform.position = new Vector2(144.17f, GameObject.Find("Varg").transform.position.y);
                    GameObject.Find("Varg").GetComponent<SpriteRenderer>().flipX = false;
                    GameObject.Find("MikeOpenVentsTrigger").GetComponent<BoxCollider2D>().enabled = true;
                }
                GameObject.Find("MikeFirstEncounterTrigger").GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("Varg").GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("WaitUp").SetActive(false);
                GameObject.Find("PuzzleDoor1").SetActive(false);
                GameObject.Find("PuzzleDoor2").SetActive(false);
                GameObject.Find("PuzzleDoor3").SetActive(false);
                if(GameObject.Find("FollowReminder") != null)
                {
                    GameObject.Find("FollowReminder").SetActive(false);
                }
            }
            // From chapter 4 the Mike triggers and both chapter blocks are removed, Mike faces
            // flipped in a neutral pose, Loak is shocked and Varg is hidden; Mike himself is
            // hidden once MikeFiredTalked is recorded.
            if(GameManager.events.Contains("Chapter 4"))
            {
                Destroy(GameObject.Find("MikeFirstEncounterTrigger"));
                Destroy(GameObject.Find("MikeOpenVentsTrigger"));
                Destroy(GameObject.Find("Chapter4Block"));
                Destroy(GameObject.Find("Chapter4Block2"));
                Destroy(GameObject.Find("MikeFirstEncounterTrigger"));
                GameObject.Find("Mike").GetComponent<SpriteRenderer>().flipX = true;
                GameObject.Find("Mike").GetComponent<Animator>().Play("neutral");
                GameObject.Find("Loak").GetComponent<Animator>().Play("shocked");
                GameObject.Find("Loak").GetComponent<NPC>().dialogue = "LoakShocked";
                GameObject.Find("Varg").SetActive(false);
                if(GameManager.events.Contains("MikeFiredTalked"))
                {
                    GameObject.Find("Mike").SetActive(false);
                }
            }
            else
            {
                // Padda only stays in the hangout from chapter 4 on, so earlier visits remove it.
                Destroy(GameObject.Find("Padda"));
            }
        }
        //Cage
        if(SceneManager.GetActiveScene().name == "Cage")
        {
            // On the return visit the cage conversation is skipped and the door is opened through
            // CageDoor.Unlock.
            if(GameManager.backathangout)
            {
                Destroy(GameObject.Find("conv1Trigger"));
                Destroy(GameObject.Find("ConversationTimer"));
                GameObject.Find("CageDoor").GetComponent<CageDoor>().Unlock();
            }
        }
        //Factory
        if(SceneManager.GetActiveScene().name == "Factory")
        {
            if(GameManager.events.Contains("CrushedWall"))
            {
                Destroy(GameObject.Find("CrushWallTrigger"));
                // With the wall already crushed, the explosions animator is stopped so it does not
                // play again, and the cracked object held by Explosions is shown directly.
                GameObject.Find("Explosions").GetComponent<Animator>().enabled = false;
                FindObjectOfType<Explosions>().cracked.SetActive(true);
            }

            // Chapter 4 opens the factory by deactivating the cover tilemap, the door, the intro
            // room and the noswitch trigger.
            if(GameManager.events.Contains("Chapter 4"))
            {
                GameObject.Find("TilemapCover").SetActive(false);
                GameObject.Find("Door").SetActive(false);
                GameObject.Find("IntroRoom").SetActive(false);
                GameObject.Find("noswitchTrigger").SetActive(false);
            }
        }
        //Biosphere
        if(SceneManager.GetActiveScene().name == "Biosphere")
        {
            if(GameManager.events.Contains("Chapter 4"))
            {
                // In chapter 4 Greece is replaced by the gravestone, whose sprite renderer is
                // turned on, and Varg, Padda, Igel Cott and the Varg trigger are hidden.
                Destroy(GameObject.Find("Greece"));
                GameObject.Find("GreeceGravestone").GetComponent<SpriteRenderer>().enabled = true;
                GameObject.Find("Varg").SetActive(false);
                GameObject.Find("VargRightEnableTrigger").SetActive(false);
                GameObject.Find("Padda").SetActive(false);
                GameObject.Find("Igel Cott").SetActive(false);
            }
            if(GameManager.events.Contains("KasperQuestFinished"))
            {
                GameObject.Find("Kasper").GetComponent<BoxCollider2D>().enabled = false;
            }
            if(GameManager.events.Contains("MikeFallen"))
            {
                GameObject.Find("WaitUpBridge").SetActive(false);
            }
        }
        //Groda's Meadow
        if(SceneManager.GetActiveScene().name == "Groda's Meadow")
        {
            // The Groda state decides which cutscene trigger stays. Beaten leaves neither and
            // freezes Groda with a static body and no collider. Fought once keeps only
            // GrodaCutsceneTrigger2, and never fought keeps only GrodaCutsceneTrigger. BeatGroda
            // is tested first, so it wins when both flags are set.
            if(GameManager.events.Contains("BeatGroda"))
            {
                Destroy(GameObject.Find("GrodaCutsceneTrigger"));
                Destroy(GameObject.Find("GrodaCutsceneTrigger2"));
                GameObject.Find("Groda").GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("Groda").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            }
            else if(GameManager.events.Contains("GrodaFoughtOnce"))
            {
                Destroy(GameObject.Find("GrodaCutsceneTrigger"));
            }
            else
            {
                Destroy(GameObject.Find("GrodaCutsceneTrigger2"));
            }

            // Chapter 4 removes Groda, Mike and any trigger still present; before it, the note and
            // construction tape are hidden instead.
            if(GameManager.events.Contains("Chapter 4"))
            {
                if(GameObject.Find("GrodaCutsceneTrigger") != null)
                {
                    Destroy(GameObject.Find("GrodaCutsceneTrigger"));
                }
                if(GameObject.Find("GrodaCutsceneTrigger2") != null)
                {
                    Destroy(GameObject.Find("GrodaCutsceneTrigger2"));
                }
                Destroy(GameObject.Find("Groda"));
                Destroy(GameObject.Find("Mike"));
            }
            else
            {
                Destroy(GameObject.Find("Note from Groda"));
                GameObject.Find("ConstructionTape").SetActive(false);
            }
        }
        if(SceneManager.GetActiveScene().name == "FastTravel")
        {
            GameObject.Find("Drake").GetComponent<Animator>().Play("flying");
        }
        if(SceneManager.GetActiveScene().name == "Rescue Center")
        {
            // Before chapter 5, 20 or more collected animals move Groda to (11.375, 336.375) and
            // turn its collider on; 19 or fewer leave Groda in place and hide the note.
            if(!GameManager.events.Contains("Chapter 5"))
            {
                if(GameManager.collectedAnimals.Count >= 20)
                {
                    GameObject.Find("Groda").transform.position = new Vector2(11.375f, 336.375f);
                    GameObject.Find("Groda").GetComponent<BoxCollider2D>().enabled = true;
                    if(GameObject.Find("Rave") != null)
                    {
                        GameObject.Find("Rave").SetActive(false);
                    }
                    // Dialogue is chosen in two steps: the flower sets GrodaRescueCenterTop, then
                    // a missing leg retract overrides it. Example: 20 animals, flower owned and no
                    // leg retract give GrodaRescueCenterTopNoLegRetract; without the flower it is
                    // the NotStrongEnough variant whatever the leg retract.
                    if(GameManager.events.Contains("GottenEnhancedLifeFlower"))
                    {
                        GameObject.Find("Groda").GetComponent<NPC>().dialogue = "GrodaRescueCenterTop";
                        if(!GameManager.events.Contains("GottenLegRetract"))
                        {
                            GameObject.Find("Groda").GetComponent<NPC>().dialogue = "GrodaRescueCenterTopNoLegRetract";
                        }
                    }
                    else
                    {
                        GameObject.Find("Groda").GetComponent<NPC>().dialogue = "GrodaRescueCenterTopNotStrongEnough";
                    }
                }
                else
                {
                    GameObject.Find("Note from Groda").SetActive(false);
                }
            }
            else
            {
                // From chapter 5 both Groda and Rave are hidden.
                GameObject.Find("Groda").SetActive(false);
                GameObject.Find("Rave").SetActive(false);
            }
        }
        if(SceneManager.GetActiveScene().name == "Pipe Hub Cage" && GameManager.events.Contains("Zelda"))
        {
            GameObject.Find("Zelda").GetComponent<BoxCollider2D>().enabled = false;
        }
        if(SceneManager.GetActiveScene().name == "Biosphere Bar" && GameManager.events.Contains("Chapter 4"))
        {
            GameObject.Find("Varg").GetComponent<BoxCollider2D>().enabled = false;
        }
        if(SceneManager.GetActiveScene().name == "Way To Hangout Spot" && GameManager.events.Contains("Chapter 4"))
        {
            Destroy(GameObject.Find("ScreamCanvas"));
        }
        if(SceneManager.GetActiveScene().name == "Beer Bear Bar")
        {
            // Before chapter 4 the tape and note are hidden; from chapter 4 the characters are
            // hidden and the tape and note stay visible.
            if(!GameManager.events.Contains("Chapter 4"))
            {
                GameObject.Find("ConstructionTape").SetActive(false);
                GameObject.Find("Note from Biere").SetActive(false);
            }
            else
            {
                GameObject.Find("Groda").SetActive(false);
                GameObject.Find("Varg").SetActive(false);
                if(GameObject.Find("GrodaBeerBearBarTrigger") != null)
                {
                    GameObject.Find("GrodaBeerBearBarTrigger").SetActive(false);
                }
                GameObject.Find("Greece").SetActive(false);
            }
        }
        if(SceneManager.GetActiveScene().name == "Intrusion Hub" && !GameManager.events.Contains("Chapter 4"))
        {
            GameObject.Find("ConstructionTape").SetActive(false);
        }
        if(SceneManager.GetActiveScene().name == "Loak Experiment")
        {
            if(GameManager.events.Contains("ChinaChimpFallen"))
            {
                // Once the chimp has fallen it is placed at y = 20.25, keeping its x.
                GameObject.Find("China Chimp").transform.position = new Vector2(GameObject.Find("China Chimp").transform.position.x, 20.25f);
            }
        }
        if(SceneManager.GetActiveScene().name == "Jimmy Chase")
        {
            // reallyplay records whether a chase in progress was rebuilt; only then is the Vents
            // track left unplayed.
            bool reallyplay = false;
            if(!GameManager.events.Contains("BeatJimmyChase"))
            {
                GameObject.Find("ConstructionTape").SetActive(false);
                // A chase that was started but not beaten is rebuilt. The enabler runs, and Jimmy
                // is drawn behind the tiles at sorting order -1, parented to JimmyLarge at local
                // (-1.125, 3.25) and facing right. JimmyChase is then enabled, and the three
                // players are put at fixed start points.
                if(GameManager.events.Contains("JimmyChaseStarted"))
                {
                    if(GameObject.Find("JimmyChaseStart") != null)
                    {
                        GameObject.Find("JimmyChaseStart").SetActive(false);
                    }
                    GameObject.Find("JimmyEnabler").GetComponent<ObjectEnabler>().Enable();
                    GameObject.Find("Jimmy").GetComponent<SpriteRenderer>().sortingLayerName = "BackgroundTiles";
                    GameObject.Find("Jimmy").GetComponent<SpriteRenderer>().sortingOrder = -1;
                    GameObject.Find("Jimmy").transform.parent = GameObject.Find("JimmyLarge").transform;
                    GameObject.Find("Jimmy").transform.localPosition = new Vector2(-1.125f, 3.25f);
                    GameObject.Find("Jimmy").GetComponent<Animator>().Play("right");
                    FindObjectOfType<JimmyChase>().enabled = true;
                    GameObject.Find("Bob").transform.position = new Vector2(-12.41537f, -2.860113f);
                    GameObject.Find("Ern").transform.position = new Vector2(-7.415375f, -1.859948f);
                    GameObject.Find("Rick").transform.position = new Vector2(-2.415375f, -1.232645f);
                    reallyplay = true;
                }
            }

            // Example: a chase never started, or one already beaten, leaves reallyplay false, so
            // Music plays Vents.
            if(!reallyplay)
            {
                FindObjectOfType<Music>().Play("Vents");
            }
        }
        if(SceneManager.GetActiveScene().name == "Light 1" && GameManager.events.Contains("GottenRednose"))
        {
            GameObject.Find("ConstructionTape").SetActive(false);
        }
    }
}
