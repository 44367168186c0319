/*
 * Runs one scripted story action chosen by name. TriggerFunction passes the string field function
 * to Invoke, so whichever method of this class has that name runs, and callers never name those
 * methods directly. Start removes the trigger before it can fire when its destroyEvent is already
 * in GameManager.events, or, for the treetops entrance, when EnteredTreetops is. Most actions
 * record events, change the physics or position of objects tagged "character", and destroy the
 * trigger or its BoxCollider2D. Timed effects run through coroutines or through the noise and
 * waterfall countdowns that Update drives once their flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FunctionTrigger : MonoBehaviour
{
    /// <summary>
    /// Name of the method in this class that TriggerFunction invokes; it is resolved by string, so
    /// it must match a method name exactly, case included.
    /// </summary>
    public string function;
    /// <summary>
    /// Event that, if already recorded in GameManager.events at Start, destroys this trigger; an
    /// empty string skips the check.
    /// </summary>
    public string destroyEvent;

    /// <summary>
    /// While true, Update counts noiseTimer down and repeats the noise; set only by NoiseTimer and
    /// never cleared in this class.
    /// </summary>
    bool noiseTimerBool;
    float noiseTimer;

    /// <summary>
    /// Arms the 18-second countdown that ends the waterfall slow fall; Update clears it once the
    /// countdown runs out.
    /// </summary>
    bool waterfallTimerBool;
    float waterfallTimer;

    /// <summary>
    /// Set by NoiseTimer so that later TriggerFunction calls on this instance do nothing.
    /// </summary>
    bool cantTrigger;

    /// <summary>
    /// Set to true whenever WaterfallActivate runs; this class never reads it back.
    /// </summary>
    public bool collidedWaterfallOnce;

    /// <summary>
    /// Set by StartWindPlatforming on the object named AfterWindRespawnAllCharacters; until then
    /// TeleportAllCharacters on that object does nothing.
    /// </summary>
    [HideInInspector] public bool afterWindRespawnAllCharacters;

    private void Start()
    {
        // The treetops entrance checks its own fixed event as well as destroyEvent, so it is
        // removed even when destroyEvent is empty.
        if (gameObject.name == "TreetopsEntranceTrigger" && GameManager.events.Contains("EnteredTreetops"))
        {
            Destroy(gameObject);
        }
        if (destroyEvent != "" && GameManager.events.Contains(destroyEvent))
        {
            Destroy(gameObject);
        }
    }

    public void TriggerFunction()
    {
        if (!cantTrigger)
        {
            // Invoke looks the method up by name on this component, so private methods such as
            // StartErnChase can be reached.
            Invoke(function, 0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (noiseTimerBool)
        {
            noiseTimer -= Time.deltaTime;

            // Example: armed at 4, once 4 seconds of frames have passed the noise plays, the
            // camera shakes and the timer resets to 4, so the effect repeats every 4 seconds.
            if (noiseTimer <= 0)
            {
                FindObjectOfType<AudioManager>().Play("Loud Noise Ern Prologue");
                FindObjectOfType<CameraShake>().ShakeDefault();
                noiseTimer = 4f;
            }
        }
        if (waterfallTimerBool)
        {
            waterfallTimer -= Time.deltaTime;

            if (waterfallTimer <= 0)
            {
                Destroy(GetComponent<BoxCollider2D>());
                // Restores normal falling for every character by resetting gravity to
                // originalGravity and clearing slowlyFalling and the waterfall animation, which
                // undoes WaterfallActivate.
                foreach (GameObject c in GameObject.FindGameObjectsWithTag("character"))
                {
                    c.GetComponent<Rigidbody2D>().gravityScale = c.GetComponent<PlayerMovement>().originalGravity;
                    c.GetComponent<PlayerMovement>().slowlyFalling = false;
                    c.GetComponent<Animator>().SetBool("waterfall", false);
                }
                // Clearing the flag makes this restore run only once per activation.
                waterfallTimerBool = false;
            }
        }
    }

    /// <summary>
    /// Starts the chase: removes the noise trigger and the obstacle spawner, makes Ern fly in the
    /// scared pose, enables the chase borders and fades the music. After 7 seconds CaptureUFOCo
    /// moves on to another scene.
    /// </summary>
    private void StartErnChase()
    {
        Destroy(GameObject.Find("LoudNoiseTrigger"));
        GameObject.Find("Ern").GetComponent<PlayerMovement>().forceFly = true;
        GameObject.Find("Ern").GetComponent<PlayerMovement>().StartFlying();
        GameObject.Find("ChaseBorders").GetComponent<PolygonCollider2D>().enabled = true;
        Destroy(GameObject.Find("Obstacle Spawner Boxes"));

        // FindObjectOfType returns a single PlayerMovement, so only one character gets cantDie
        // here.
        FindObjectOfType<PlayerMovement>().cantDie = true;
        FindObjectOfType<Music>().FadeOut();
        GameObject.Find("Ern").GetComponent<Animator>().SetBool("flyScared", true);
        GameObject.Find("CaptureUFO").GetComponent<Animator>().Play("in");
        // The coroutine runs on this component, so only the collider is destroyed next, not the
        // GameObject, which keeps the 7-second wait alive.
        StartCoroutine(CaptureUFOCo());
        Destroy(GetComponent<BoxCollider2D>());
    }

    public IEnumerator CaptureUFOCo()
    {
        yield return new WaitForSeconds(7f);
        FindObjectOfType<AudioManager>().Play("CannonShot");
        FindObjectOfType<FadeToBlack>().StartInstant("Rick's Home");
    }

    /// <summary>
    /// Arms the repeating noise in Update with a first delay of 4 seconds and blocks this trigger
    /// from firing again.
    /// </summary>
    public void NoiseTimer()
    {
        cantTrigger = true;
        noiseTimer = 4f;
        noiseTimerBool = true;
    }

    /// <summary>
    /// Puts every character into a slow waterfall descent: gravity off, a fixed downward speed of 7
    /// with horizontal speed kept, and slowlyFalling set. Update undoes this after 18 seconds.
    /// </summary>
    public void WaterfallActivate()
    {
        collidedWaterfallOnce = true;
        foreach (GameObject character in GameObject.FindGameObjectsWithTag("character"))
        {
            character.GetComponent<Rigidbody2D>().gravityScale = 0;
            character.GetComponent<Animator>().SetBool("waterfall", true);
            character.GetComponent<Rigidbody2D>().velocity = new Vector2(character.GetComponent<Rigidbody2D>().velocity.x, -7f);
            character.GetComponent<PlayerMovement>().slowlyFalling = true;
        }
        waterfallTimer = 18f;
        waterfallTimerBool = true;

        foreach (GameObject rock in GameObject.FindGameObjectsWithTag("WaterfallRock"))
        {
            rock.GetComponent<WaterfallRock>().Activate();
        }

        GameObject.Find("WaterfallBorders").SetActive(true);
    }

    private void Hum()
    {
        FindObjectOfType<AudioManager>().Play("Humming");
    }

    /// <summary>
    /// Records EnteredTreetops, so the entrance trigger's Start removes it on later loads, then
    /// closes both doors and passes PlaceCharactersTreetopsReal to StartFade as its callback.
    /// </summary>
    private void PlaceCharactersTreetops()
    {
        GameManager.AddEvent("EnteredTreetops");
        GameObject.Find("DoorTTEntrance").GetComponent<Door>().Close();
        GameObject.Find("BigBridge").GetComponent<Door>().Close();

        FindObjectOfType<FadeToBlack>().StartFade(PlaceCharactersTreetopsReal);
    }

    /// <summary>
    /// Puts the three characters side by side at fixed treetop coordinates, Bob at the left and
    /// Rick at the right, all at the same height.
    /// </summary>
    void PlaceCharactersTreetopsReal()
    {
        GameObject.Find("Bob").transform.position = new Vector2(198f, 181.1399f);
        GameObject.Find("Ern").transform.position = new Vector2(203f, 181.1399f);
        GameObject.Find("Rick").transform.position = new Vector2(209f, 181.1399f);
    }

    /// <summary>
    /// Records MikeFallen and makes sure the music is playing, then leaves the setup to SMFco.
    /// </summary>
    private void SpawnMikeFalling()
    {
        FindObjectOfType<Music>().PlayIfNotPlaying("The Biosphere");
        GameManager.AddEvent("MikeFallen");
        StartCoroutine(SMFco());
    }

    IEnumerator SMFco()
    {
        // A zero-second wait still puts the rest off until the coroutine resumes on a later frame.
        yield return new WaitForSeconds(0f);
        Destroy(GetComponent<BoxCollider2D>());
        GameManager.GetInstance().talkFrozen = true;
        // The fade callback is RespawnAllCharacters on whichever character GameManager.PickTarget
        // returns, so the respawn happens through the fade and not here.
        FindObjectOfType<FadeToBlack>().StartFade(GameManager.PickTarget().GetComponent<PlayerMovement>().RespawnAllCharacters);
        GameObject.Find("WaterfallBorders").GetComponent<BoxCollider2D>().enabled = false;
        GameObject.Find("WaterfallBorders2").GetComponent<BoxCollider2D>().enabled = false;
        var mike = GameObject.Find("Mike");
        // Mike is reset to a fixed drop point as a dynamic body with gravity 3 and zero velocity,
        // and the waterfall rocks are restarted, so the fall replays from the same state each
        // time.
        mike.transform.position = new Vector2(453.4f, 100);
        mike.GetComponent<Animator>().SetBool("waterfall", true);
        mike.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        mike.GetComponent<Rigidbody2D>().gravityScale = 3f;
        mike.GetComponent<Rigidbody2D>().velocity = new Vector2();
        foreach (GameObject rock in GameObject.FindGameObjectsWithTag("WaterfallRock"))
        {
            rock.GetComponent<WaterfallRock>().Restart();
        }
        mike.GetComponent<SceneEvents>().MikeStartGroundChecking();
    }

    /// <summary>
    /// Records EnteredBiosphere and removes the trigger, so it fires once.
    /// </summary>
    private void EnteredBiosphereEvent()
    {
        GameManager.AddEvent("EnteredBiosphere");
        Destroy(gameObject);
    }

    /// <summary>
    /// Does nothing until StartWindPlatforming has armed this instance; after that the teleport
    /// runs as the fade callback.
    /// </summary>
    void TeleportAllCharacters()
    {
        if (afterWindRespawnAllCharacters)
        {
            FindObjectOfType<FadeToBlack>().StartFade(TeleportAllCharactersReal);
        }
    }

    void TeleportAllCharactersReal()
    {
        // Lines the characters up around this trigger: Bob 4 units to the right, Ern on it, Rick 4
        // to the left. A trigger at (100, 20) puts them at (104, 20), (100, 20) and (96, 20). The
        // trigger then destroys itself.
        GameObject.Find("Bob").transform.position = new Vector2(transform.position.x + 4f, transform.position.y);
        GameObject.Find("Ern").transform.position = new Vector2(transform.position.x, transform.position.y);
        GameObject.Find("Rick").transform.position = new Vector2(transform.position.x - 4f, transform.position.y);
        Destroy(gameObject);
    }

    private void StartWindPlatforming()
    {
        // Arms a different FunctionTrigger, found by object name, not this one.
        GameObject.Find("AfterWindRespawnAllCharacters").GetComponent<FunctionTrigger>().afterWindRespawnAllCharacters = true;
    }

    /// <summary>
    /// Turns on the right-side enabler and turns off the left one, then removes this trigger.
    /// </summary>
    void VargRightEnable()
    {
        GameObject.Find("VargRightEnabler").GetComponent<ObjectEnabler>().Enable();
        GameObject.Find("VargLeftEnabler").GetComponent<ObjectEnabler>().Disable();
        Destroy(gameObject);
    }

    void KorpKrewIntro()
    {
        StartCoroutine(KorpKrewIntroReal());
    }

    /// <summary>
    /// Freezes talking, waits 0.5 s, plays the jingle, waits 3 s more, then starts this object's
    /// dialogue at Ern's position; talkFrozen is not cleared in this method.
    /// </summary>
    IEnumerator KorpKrewIntroReal()
    {
        GameManager.GetInstance().talkFrozen = true;
        yield return new WaitForSeconds(0.5f);
        FindObjectOfType<AudioManager>().Play("KorpKrewJingle");
        yield return new WaitForSeconds(3f);
        GetComponent<DialogueTrigger>().TriggerDialogue(GameObject.Find("Ern").transform.position);
    }

    /// <summary>
    /// Forwards to a GuardActivator component on this same object, which sets oneDirection on its
    /// guards.
    /// </summary>
    void GuardActivator()
    {
        GetComponent<GuardActivator>().Activate();
    }

    /// <summary>
    /// Jumps straight to the second rave fight: starts it, places Greece at a fixed spot playing
    /// its die animation, stops following, and moves every character to one start point with full
    /// hearts.
    /// </summary>
    void RaveBossDebugStart()
    {
        GameObject.Find("Rave").GetComponent<SceneEvents>().BeginRaveFight2();
        GameObject.Find("Greece").transform.position = new Vector2(142.5927f, 0.1387438f);
        GameObject.Find("Greece").GetComponent<Animator>().Play("die");
        GameManager.GetInstance().cantToggleFollow = false;
        GameManager.StopFollowing();
        foreach (GameObject character in GameManager.GetAllCharacters())
        {
            // Set inside the loop, so with no characters heartsUnlocked stays as it was; otherwise
            // it is 2 before each FullHearts call.
            GameManager.heartsUnlocked = 2;
            character.transform.position = new Vector2(115.375f, 0.125f);
            character.GetComponent<PlayerMovement>().FullHearts(false);
        }
    }

    void AnimalSpawner()
    {
        GameObject.Find("AnimalSpawner").GetComponent<AnimalSpawner>().StartSpawning();
        Destroy(gameObject);
    }

    void ChapterThreeEvent()
    {
        // Adds to GameManager.events directly rather than through GameManager.AddEvent, unlike the
        // other event-recording actions here.
        GameManager.events.Add("Chapter 3");
        Destroy(gameObject);
    }

    /// <summary>
    /// Same slow-fall setup as WaterfallActivate but with a downward speed of 20 and no timed
    /// restore; the collider is disabled and the trigger destroyed, so it runs once.
    /// </summary>
    void JimmyFallingStart()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("character"))
        {
            c.GetComponent<Rigidbody2D>().gravityScale = 0;
            c.GetComponent<Animator>().SetBool("waterfall", true);
            c.GetComponent<Rigidbody2D>().velocity = new Vector2(c.GetComponent<Rigidbody2D>().velocity.x, -20f);
            c.GetComponent<PlayerMovement>().slowlyFalling = true;
        }

        Destroy(gameObject);
    }

    void JimmyFallingEnd()
    {
        // Stops the camera from following; 1.5 seconds later JimmyFallingEnd2 fades the music and
        // screen, and the fade callback loads the Chapter 5 scene.
        FindObjectOfType<CameraFollow>().enabled = false;
        Invoke("JimmyFallingEnd2", 1.5f);
    }

    void JimmyFallingEnd2()
    {
        FindObjectOfType<Music>().FadeOut();
        FindObjectOfType<FadeToBlack>().StartFade(LoadChapter5Intro);
        Destroy(gameObject);
    }

    void LoadChapter5Intro()
    {
        SceneManager.LoadScene("Chapter 5");
    }

    void AfterBossFallingStart()
    {
        // Like JimmyFallingStart but with the sleepfalling animation, and talkFrozen is set once
        // per character.
        GetComponent<BoxCollider2D>().enabled = false;
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("character"))
        {
            c.GetComponent<Rigidbody2D>().gravityScale = 0;
            c.GetComponent<Animator>().SetBool("sleepfalling", true);
            c.GetComponent<Rigidbody2D>().velocity = new Vector2(c.GetComponent<Rigidbody2D>().velocity.x, -20f);
            c.GetComponent<PlayerMovement>().slowlyFalling = true;
            GameManager.GetInstance().talkFrozen = true;
        }

        Destroy(gameObject);
    }

    void AfterBossFallingEnd()
    {
        FindObjectOfType<Music>().FadeOut();
        FindObjectOfType<FadeToBlack>().StartFade(AfterBossFallingEnd2);
        // Removes only the collider and keeps this component; the fade callback
        // AfterBossFallingEnd2 loads the Outro scene.
        Destroy(GetComponent<BoxCollider2D>());
    }

    void AfterBossFallingEnd2()
    {
        SceneManager.LoadScene("Outro");
    }

    void Chapter5BeginningDialogue()
    {
        // In singleplayer the dialogue object is found by the current character's name plus
        // DialogueTrigger, so a current character named Bob uses BobDialogueTrigger; in
        // multiplayer Ern's trigger is used.
        if (GameManager.singleplayer)
        {
            GameObject.Find(GameManager.GetInstance().currentCharacterGO.name + "DialogueTrigger").GetComponent<DialogueTrigger>().TriggerDialogue(GameManager.GetInstance().currentCharacterGO.transform.position);
        }
        else
        {
            GameObject.Find("ErnDialogueTrigger").GetComponent<DialogueTrigger>().TriggerDialogue(GameManager.GetErn().transform.position);
        }
        Destroy(gameObject);
    }

    void SwitchToBob()
    {
        // Only singleplayer switches control to Bob, but the trigger is destroyed in both modes.
        if (GameManager.singleplayer)
        {
            GameManager.GetInstance().SwitchCharacter(GameManager.GetBob(), null);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Records the opened event and plays the open animation; the 10 and 20 versions differ only in
    /// their names.
    /// </summary>
    void AnimalsNeeded10Trigger()
    {
        GameManager.AddEvent("AnimalsNeeded10Opened");
        GameObject.Find("AnimalsNeeded10").GetComponent<Animator>().Play("open");
    }

    void AnimalsNeeded20Trigger()
    {
        GameManager.AddEvent("AnimalsNeeded20Opened");
        GameObject.Find("AnimalsNeeded20").GetComponent<Animator>().Play("open");
    }

    void AreaTextTriggerRemove()
    {
        // The null check lets this run even when the area text trigger is already gone.
        if (GameObject.Find("AreaTextTrigger") != null)
        {
            Destroy(GameObject.Find("AreaTextTrigger"));
        }
    }
}
