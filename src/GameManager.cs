/*
 * Holds the run-wide game state in static fields (events, quests, rings, fruits, carried items,
 * collected animals, input owners, last hero) and controls which of the heroes Bob, Ern and Rick
 * the player drives. Awake creates any missing static collections and caches the heroes by name.
 * Start binds input and picks the starting hero. Update listens for Join presses, which move
 * single-player input between keyboard and controllers, and for Switch Left/Right, which cycle
 * heroes. Switching orders the characters by x position, skips dead ones, and updates bot flags,
 * leadership, the camera and nearby Range checks. The static helpers find the instance with
 * FindObjectOfType and look characters up by tag or name, so they depend on a GameManager and the
 * tagged heroes being active in the loaded scene.
 */
using System;
using UnityEngine;
using Luminosity.IO;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public GameObject enterPromptController;
    public GameObject enterPromptKBM;
    /// <summary>
    /// Cached by name in Awake and returned by GetBob, GetErn and GetRick; each is null if no
    /// active object with that name existed when Awake ran.
    /// </summary>
    GameObject Bob;
    GameObject Ern;
    GameObject Rick;
    [HideInInspector]
    public GameObject currentCharacterGO;
    public static string currentCharacter;
    /// <summary>
    /// Name of the hero last switched to outside the prologue; Start looks it up with
    /// GameObject.Find to restore that hero in later scenes, and uses Bob while it is still null.
    /// </summary>
    public static string lastCharacter;
    /// <summary>
    /// Either flag being true makes Update ignore Switch Left and Switch Right.
    /// </summary>
    public bool talkFrozen;
    public bool noswitch = false;
    /// <summary>
    /// Single-player input device: 0 is the keyboard, 1 to 3 are controllers, matching the pid
    /// passed to SwitchInput.
    /// </summary>
    public static int playernumber;
    public static int savefile = 1;
    /// <summary>
    /// PlayerID read for the switch buttons; SwitchInput sets it one step above the device number,
    /// so pid 0 gives One and pid 3 gives Four.
    /// </summary>
    Luminosity.IO.PlayerID currentPlayerID;
    public static bool singleplayer = true;
    public static bool twoplayercoop;
    /// <summary>
    /// Per-hero input owners for two-player coop; SwitchCharacter hands the leaving hero's entry to
    /// the hero taking over and records it under the new hero's name.
    /// </summary>
    public static PlayerID BobInput;
    public static PlayerID ErnInput;
    public static PlayerID RickInput;
    public static PlayerID playerOneInput;
    public static PlayerID playerTwoInput;
    public static PlayerID playerThreeInput;
    /// <summary>
    /// Name of the hero most recently left in coop, which has just become a bot.
    /// </summary>
    public static string tpcWhichPlayerIsBot;
    public static List<string> fruits;
    public static List<string> rings;
    public static List<string> events;
    public static bool nightLevel;
    public static bool backathangout;
    public static Dictionary<string, int> carrying;
    public static List<string> quests;
    public static bool controller = false;
    public static List<string> buttons;
    public Sprite[] drinks;
    public static int howmanyfruits = 0;
    public static int howmanyrings = 0;
    public static int heartsUnlocked = 1;
    public LayerMask NPCWhatIsGround;
    /// <summary>
    /// Vertical offsets PlaceCharacterOnGround adds to the ground hit point; ground at y 3 puts Bob
    /// at 4.125, Ern at 5.125 and Rick at 5.75.
    /// </summary>
    public static float bobHeight = 1.125f;
    public static float ernHeight = 2.125f;
    public static float rickHeight = 2.75f;
    public Material whiteMaterial;
    public Material defaultSpriteMaterial;
    /// <summary>
    /// Awake only ever sets this to false, when the saved ControllerVibration preference is 0.
    /// </summary>
    public static bool controllerVibration = true;
    public static List<string> dialoguesTriggered;
    public GameObject switchingTrail;
    public static string currentSceneName;
    public static string fastTravellingTo;
    public static bool fastTravelling;
    public bool cantToggleFollow = false;
    public CameraFollow cameraFollow;
    /// <summary>
    /// Only the value "German" changes what TranslateUsing and TranslateQuest return; any other
    /// value leaves their input untouched.
    /// </summary>
    public static string language = "English";
    /// <summary>
    /// True in the three home scenes; while it holds, SwitchCharacter does not record
    /// lastCharacter.
    /// </summary>
    public static bool prologue;
    /// <summary>
    /// Most recent trail from SpawnSwitchingTrail, kept so a trail still in flight can be
    /// retargeted instead of spawning another.
    /// </summary>
    private GameObject lastTrail;
    /// <summary>
    /// Indexes into animalSprites, appended by CollectedAnimal and replayed by AnimalSpawner;
    /// duplicates are kept.
    /// </summary>
    public static List<int> collectedAnimals;
    public GameObject collectAnimalTextPrefab;
    public GameObject collectibleAnimalShine;
    public Sprite[] animalSprites;
    /// <summary>
    /// When set, SwitchCharacter refuses any switch to the object named Ern and plays the error
    /// sound instead.
    /// </summary>
    public bool cantSwitchToErn = false;
    public bool switchLevelAlreadyTriggered;
    public bool dialogueDontMakeTalkingSound;
    public bool grodaFighting;
    public GameObject savingIcon;

    void Awake() {
        // Culture-sensitive number and date formatting and parsing on this thread then follow
        // en-US rules whatever the system locale is.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        // The shared collections are static, so they are created only while still null; entries
        // gathered in earlier scenes survive later scene loads.
        if (GameManager.events == null) {
            GameManager.events = new List<string>();
        }
        if (GameManager.carrying == null) {
        	carrying = new Dictionary<string, int>();
        }
        if (GameManager.quests == null) {
        	quests = new List<string>();
        }
        if (GameManager.buttons == null) {
        	buttons = new List<string>();
        }
        if (GameManager.dialoguesTriggered == null) {
        	dialoguesTriggered = new List<string>();
        }
        if (GameManager.collectedAnimals == null) {
        	collectedAnimals = new List<int>();
        }
        if (GameManager.rings == null) {
        	rings = new List<string>();
        }
        if (GameManager.fruits == null) {
        	fruits = new List<string>();
        }
        // The scene name decides prologue mode: only the three home scenes count as prologue.
        GameManager.currentSceneName = SceneManager.GetActiveScene().name;
        if (GameManager.currentSceneName == "Bob's Home" || GameManager.currentSceneName == "Ern's Home" || GameManager.currentSceneName == "Rick's Home") {
        	GameManager.prologue = true;
        } else {
        	GameManager.prologue = false;
        }
        // GameObject.Find only sees active objects, so a hero disabled or absent at this point
        // stays null here and in the static getters.
        this.Rick = GameObject.Find("Rick");
        this.Ern = GameObject.Find("Ern");
        this.Bob = GameObject.Find("Bob");
        // Vibration is turned off only when the key exists and holds 0; a missing key keeps the
        // current value.
        if (PlayerPrefs.HasKey("ControllerVibration") && PlayerPrefs.GetInt("ControllerVibration") == 0) {
            GameManager.controllerVibration = false;
        }
    }
    void Start() {
        // In multiplayer the camera starts on the hero whose home scene is loaded; other scenes
        // leave the camera target unchanged.
        if (!GameManager.singleplayer) {
            if (GameManager.currentSceneName == "Bob's Home") {
                FindObjectOfType<CameraFollow>().target = Bob.transform;
            }
            if (GameManager.currentSceneName == "Ern's Home") {
                FindObjectOfType<CameraFollow>().target = Ern.transform;
            }
            if (GameManager.currentSceneName == "Rick's Home") {
                FindObjectOfType<CameraFollow>().target = Rick.transform;
            }
        }
        // Single player first reapplies the stored device without a notice, then picks the hero:
        // the owner of a home scene, otherwise the last recorded hero, or Bob if none was recorded
        // yet.
        if (GameManager.singleplayer) {
            SwitchInput(GameManager.playernumber, false);
        	if (SceneManager.GetActiveScene().name == "Rick's Home") {
        		SwitchCharacter(Rick, null);
        	} else if (SceneManager.GetActiveScene().name == "Ern's Home") {
        		SwitchCharacter(Ern, null);
        	} else if (SceneManager.GetActiveScene().name == "Bob's Home") {
        		SwitchCharacter(Bob, null);
        	} else if (GameManager.lastCharacter == null) {
                SwitchCharacter(Bob, null);
            } else {
                SwitchCharacter(GameObject.Find(GameManager.lastCharacter), null);
            }
        }
        // The night look is applied only in the Hangout Spot scene, even when nightLevel is set.
        if (GameManager.nightLevel) {
            if (SceneManager.GetActiveScene().name == "Hangout Spot") {
                GetComponent<SetNight>().Night();
            }
        }
        // Multiplayer always runs with the controller flag on.
        if (!GameManager.singleplayer) {
            GameManager.controller = true;
        }
    }
    /// <summary>
    /// Shows the given text in the object named UsingInput for two seconds, then clears it.
    /// </summary>
    IEnumerator UsingInput(string words) {
        GameObject.Find("UsingInput").GetComponent<TextMeshProUGUI>().text = words;
        yield return new WaitForSeconds(2);
        GameObject.Find("UsingInput").GetComponent<TextMeshProUGUI>().text = "";
    }
    /// <summary>
    /// Only four exact strings have German versions; anything else comes back unchanged.
    /// </summary>
    string TranslateUsing(string s) {
        if (GameManager.language == "German") {
            if (s == "Using Keyboard") {
                return "Tastatur verwenden";
            }
            if (s == "Using Controller 1") {
                return "Verwenden von Controller 1";
            }
            if (s == "Using Controller 2") {
                return "Verwenden von Controller 2";
            }
            if (s == "Using Controller 3") {
                return "Verwenden von Controller 3";
            }
            return s;
        } else {
            return s;
        }
    }
    /// <summary>
    /// Binds single-player input to a device: pid 0 is the keyboard on PlayerID One, pids 1 to 3
    /// are controllers on PlayerIDs Two to Four. The same PlayerID goes to every hero found, so
    /// whichever hero is switched to later answers the same device. Values outside 0 to 3 change
    /// nothing; show starts the two-second notice.
    /// </summary>
    public void SwitchInput(int pid, bool show) {
        if (pid == 0) {
            GameManager.controller = false;
            GameManager.playernumber = 0;
            currentPlayerID = Luminosity.IO.PlayerID.One;
            if (show) {
                StartCoroutine(UsingInput(TranslateUsing("Using Keyboard")));
            }
            // Heroes not found by name are skipped instead of being dereferenced.
            GameObject bob = GameObject.Find("Bob");
            if (bob != null) {
                bob.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.One;
            }
            GameObject ern = GameObject.Find("Ern");
            if (ern != null) {
                ern.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.One;
            }
            GameObject rick = GameObject.Find("Rick");
            if (rick != null) {
                rick.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.One;
            }
        }
        if (pid == 1) {
            GameManager.controller = true;
            GameManager.playernumber = 1;
            currentPlayerID = Luminosity.IO.PlayerID.Two;
            if (show) {
                StartCoroutine(UsingInput(TranslateUsing("Using Controller 1")));
            }
            GameObject bob = GameObject.Find("Bob");
            if (bob != null) {
                bob.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Two;
            }
            GameObject ern = GameObject.Find("Ern");
            if (ern != null) {
                ern.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Two;
            }
            GameObject rick = GameObject.Find("Rick");
            if (rick != null) {
                rick.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Two;
            }
        }
        if (pid == 2) {
            GameManager.controller = true;
            GameManager.playernumber = 2;
            currentPlayerID = Luminosity.IO.PlayerID.Three;
            if (show) {
                StartCoroutine(UsingInput(TranslateUsing("Using Controller 2")));
            }
            GameObject bob = GameObject.Find("Bob");
            if (bob != null) {
                bob.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Three;
            }
            GameObject ern = GameObject.Find("Ern");
            if (ern != null) {
                ern.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Three;
            }
            GameObject rick = GameObject.Find("Rick");
            if (rick != null) {
                rick.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Three;
            }
        }
        if (pid == 3) {
            GameManager.controller = true;
            GameManager.playernumber = 3;
            currentPlayerID = Luminosity.IO.PlayerID.Four;
            if (show) {
                StartCoroutine(UsingInput(TranslateUsing("Using Controller 3")));
            }
            GameObject bob = GameObject.Find("Bob");
            if (bob != null) {
                bob.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Four;
            }
            GameObject ern = GameObject.Find("Ern");
            if (ern != null) {
                ern.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Four;
            }
            GameObject rick = GameObject.Find("Rick");
            if (rick != null) {
                rick.GetComponent<PlayerMovement>().playerID = Luminosity.IO.PlayerID.Four;
            }

        }
        
    }
    void Update() {
        if (GameManager.singleplayer) {
            // A Join press on any PlayerID moves single-player input to that device; the
            // playernumber check ignores the device already in use, so its notice is not shown
            // again.
            if (GameManager.playernumber != 0 && InputManager.GetButtonDown("Join", PlayerID.One)) {
                SwitchInput(0, true);
            }
            if (GameManager.playernumber != 1 && InputManager.GetButtonDown("Join", PlayerID.Two)) {
                SwitchInput(1, true);
            }
            if (GameManager.playernumber != 2 && InputManager.GetButtonDown("Join", PlayerID.Three)) {
                SwitchInput(2, true);
            }
            if (GameManager.playernumber != 3 && InputManager.GetButtonDown("Join", PlayerID.Four)) {
                SwitchInput(3, true);
            }
        }
        if (GameManager.singleplayer) {
            // Hero cycling listens only to the active device and is blocked while noswitch or
            // talkFrozen is set.
            if (InputManager.GetButtonDown("Switch Left", currentPlayerID) && !noswitch && !talkFrozen) {
                ChangeCharacterNumber("left");
            }
            if (InputManager.GetButtonDown("Switch Right", currentPlayerID) && !noswitch && !talkFrozen) {
                ChangeCharacterNumber("right");
            }
        }
    }
    void RefreshCurrentCharacter() {
    }
    /// <summary>
    /// Returns the last alive, player-controlled character in tag-search order; when there is none
    /// it creates and returns a new, empty GameObject, so callers always get a non-null object.
    /// </summary>
    public static GameObject PickTarget() {
        GameObject[] characters = GameObject.FindGameObjectsWithTag("character");
        GameObject found = null;
        foreach (GameObject t in characters) {
            if (!t.GetComponent<PlayerMovement>().isBot && !t.GetComponent<PlayerMovement>().dead) {
                found = t;
            }
        }
        return found != null ? found : new GameObject();
    }
    /// <summary>
    /// Cycles control by screen order. The current hero seeds both extremes, and each tagged
    /// character with a strictly larger or smaller x replaces them. Right moves left-to-right and
    /// wraps from the rightmost to the leftmost; left runs the other way. If the natural choice is
    /// dead the other hero is tried, and if both are dead the error sound plays. Example: with Bob
    /// at x 0, Ern at 5, Rick at 9 and Ern current, right picks Rick, or Bob if Rick is dead.
    /// </summary>
    void ChangeCharacterNumber(string direction) {
        GameObject[] characters = GameObject.FindGameObjectsWithTag("character");
        float farRightX = currentCharacterGO.transform.position.x;
        float farLeftX = currentCharacterGO.transform.position.x;
        GameObject farRight = currentCharacterGO;
        GameObject farLeft = currentCharacterGO;
        GameObject middle = currentCharacterGO;
        PlayerMovement farRightPM = currentCharacterGO.GetComponent<PlayerMovement>();
        PlayerMovement farLeftPM = currentCharacterGO.GetComponent<PlayerMovement>();
        PlayerMovement middlePM = currentCharacterGO.GetComponent<PlayerMovement>();
        foreach (GameObject character in characters) {
            PlayerMovement pm = character.GetComponent<PlayerMovement>();
            if (character.transform.position.x > farRightX) {
                farRightX = character.transform.position.x;
                farRight = character;
                farRightPM = pm;
            }
            if (character.transform.position.x < farLeftX) {
                farLeftX = character.transform.position.x;
                farLeft = character;
                farLeftPM = pm;
            }
        }
        foreach (GameObject character in characters) {
            PlayerMovement pm = character.GetComponent<PlayerMovement>();
            // With three characters at distinct x values this leaves the one between the extremes;
            // because the comparisons are strict, a character tied with the current extreme does
            // not replace it.
            if (character != farRight && character != farLeft) {
                middle = character;
                middlePM = pm;
            }
        }
        if (direction == "right") {
            if (currentCharacterGO == farRight) {
                if (!farLeftPM.dead) {
                    SwitchCharacter(farLeft, currentCharacterGO);
                } else if (!middlePM.dead) {
                    SwitchCharacter(middle, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            } else if (currentCharacterGO != farRight && currentCharacterGO != farLeft) {
                if (!farRightPM.dead) {
                    SwitchCharacter(farRight, currentCharacterGO);
                } else if (!farLeftPM.dead) {
                    SwitchCharacter(farLeft, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            } else {
                if (!middlePM.dead) {
                    SwitchCharacter(middle, currentCharacterGO);
                } else if (!farRightPM.dead) {
                    SwitchCharacter(farRight, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            }
        }
        if (direction == "left") {
            if (currentCharacterGO == farLeft) {
                if (!farRightPM.dead) {
                    SwitchCharacter(farRight, currentCharacterGO);
                } else if (!middlePM.dead) {
                    SwitchCharacter(middle, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            } else if (currentCharacterGO != farRight && currentCharacterGO != farLeft) {
                if (!farLeftPM.dead) {
                    SwitchCharacter(farLeft, currentCharacterGO);
                } else if (!farRightPM.dead) {
                    SwitchCharacter(farRight, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            } else {
                if (!middlePM.dead) {
                    SwitchCharacter(middle, currentCharacterGO);
                } else if (!farLeftPM.dead) {
                    SwitchCharacter(farLeft, currentCharacterGO);
                } else {
                    ErrorSound();
                }
            }
        }
    }
    void ErrorSound() {
        FindObjectOfType<AudioManager>().Play("CantSwitchError");
    }
    
    /// <summary>
    /// Same ordering as ChangeCharacterNumber but measured from origin and without skipping dead
    /// characters; any direction other than "right" or "left" returns null.
    /// </summary>
    public GameObject GetCharacterInDirection(string direction, GameObject origin) {
        GameObject[] characters = GameObject.FindGameObjectsWithTag("character");
        float farRightX = origin.transform.position.x;
        float farLeftX = origin.transform.position.x;
        GameObject farRight = origin;
        GameObject farLeft = origin;
        GameObject middle = origin;
        foreach (GameObject character in characters) {
            if (character.transform.position.x > farRightX) {
                farRightX = character.transform.position.x;
                farRight = character;
            }
            if (character.transform.position.x < farLeftX) {
                farLeftX = character.transform.position.x;
                farLeft = character;
            }
        }
        foreach (GameObject character in characters) {
            if (character != farRight && character != farLeft) {
                middle = character;
            }
        }
        if (direction == "right") {
            if (origin == farRight) {
                return farLeft;
            } else if (origin != farRight && origin != farLeft) {
                return farRight;
            } else {
                return middle;
            }
        }
        if (direction == "left") {
            if (origin == farLeft) {
                return farRight;
            } else if (origin != farRight && origin != farLeft) {
                return farLeft;
            } else {
                return middle;
            }
        }
        return null;
    }
    /// <summary>
    /// Gives control to character. fromWho is the hero being left and may be null in single player,
    /// as Start passes it; in two-player coop it is dereferenced, so it must be set there.
    /// </summary>
    public void SwitchCharacter(GameObject character, GameObject fromWho) {
        if (cantSwitchToErn && character.name == "Ern") {
            ErrorSound();
            return;
        }
        // The trail and switch sound appear only for a real change between two heroes.
        if (fromWho != null && character != fromWho) {
            SpawnSwitchingTrail(fromWho.transform, character.transform);
            FindObjectOfType<AudioManager>().Play("SwitchCharacter");
        }
        if (GameManager.singleplayer) {
            // Every hero is reset to an idle bot with no follow links; leaderSwitch records
            // whether any of them led a group, and if so the new hero takes over leadership
            // through FollowMe(false).
            bool leaderSwitch = false;
            foreach (GameObject t in GetAllCharacters()) {
                if (t.GetComponent<PlayerMovement>().leader) {
                    t.GetComponent<PlayerMovement>().leader = false;
                    leaderSwitch = true;
                }
                t.GetComponent<PlayerMovement>().following = null;
                t.GetComponent<PlayerMovement>().follower = false;
                t.GetComponent<PlayerMovement>().isBot = true;
                t.GetComponent<Animator>().SetFloat("speed", 0);
            }
            this.currentCharacterGO = character;
            // Prologue switches are not remembered, so a hero picked in a home scene does not
            // become the default for later scenes.
            if (!GameManager.prologue) {
                GameManager.lastCharacter = character.name;
            }
            // Only the chosen hero stops being a bot, and the camera then follows it.
            character.GetComponent<PlayerMovement>().isBot = false;
            if (leaderSwitch) {
                character.GetComponent<PlayerMovement>().FollowMe(false);
            }
            FindObjectOfType<CameraFollow>().target = character.transform;
        }
        // In coop the departing hero becomes a bot and the new hero inherits its input. Example:
        // if Bob is held by PlayerID Two and switches to Rick, Rick's playerID becomes BobInput
        // (Two) and RickInput is then set to Two; the camera's target list swaps Bob's transform
        // for Rick's.
        if (GameManager.twoplayercoop) {
            fromWho.GetComponent<PlayerMovement>().following = null;
            fromWho.GetComponent<PlayerMovement>().follower = false;
            fromWho.GetComponent<PlayerMovement>().isBot = true;
            fromWho.GetComponent<Animator>().SetFloat("speed", 0);
            PlayerMovement activer = character.GetComponent<PlayerMovement>();
            activer.isBot = false;
            activer.switchframe = false;
            if (fromWho.name == "Bob") {
                activer.playerID = GameManager.BobInput;
            }
            if (fromWho.name == "Ern") {
                activer.playerID = GameManager.ErnInput;
            }
            if (fromWho.name == "Rick") {
                activer.playerID = GameManager.RickInput;
            }
            if (activer.gameObject.name == "Bob") {
                GameManager.BobInput = activer.playerID;
            }
            if (activer.gameObject.name == "Ern") {
                GameManager.ErnInput = activer.playerID;
            }
            if (activer.gameObject.name == "Rick") {
                GameManager.RickInput = activer.playerID;
            }
            GameManager.tpcWhichPlayerIsBot = fromWho.name;
            FindObjectOfType<CameraFollow>().targets.Remove(fromWho.transform);
            FindObjectOfType<CameraFollow>().targets.Add(character.transform);
        }
        // Ranges, npc zones and cage doors recheck their characters because the controlled hero has changed.
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("Range")) {
            t?.GetComponent<Range>()?.CheckCharacters();
        }
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("npc")) {
            t.GetComponent<Range>().CheckCharacters();
        }
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("CageDoor")) {
            t.GetComponent<Range>().CheckCharacters();
        }
    }
    /// <summary>
    /// Appends without a duplicate check and shows the translated name; FindObjectOfType has to
    /// find a NewQuestText in the scene.
    /// </summary>
    public static void StartedQuest(string questName) {
        quests.Add(questName);
        FindObjectOfType<NewQuestText>().Show(TranslateQuest(questName));
    }
    /// <summary>
    /// List.Remove takes out only the first occurrence, so a quest started twice stays listed once.
    /// </summary>
    public static void CompletedQuest(string questName) {
        if (quests.Contains(questName)) {
            quests.Remove(questName);
        }
    }
    /// <summary>
    /// Matches the stored quest key exactly, including any prefix, and returns the key itself when
    /// no German text exists or another language is set.
    /// </summary>
    public static string TranslateQuest(string questName) {
        if (GameManager.language == "German") {
            if (questName == "Find someone bouncy") {
                return "Finde jemanden der federt!";
            }
            if (questName == "quest:Bring Greece a drink") {
                return "Bringe Greece ein Getränk!";
            }
            if (questName == "Locate Phon the orca") {
                return "Finde Phon den Orca!";
            }
            if (questName == "Gain Igel's Respect...?") {
                return "Verdiene dir Igel's Respekt...?!";
            }
            if (questName == "Reach Life Inc Headquarters") {
                return "Erreiche das Life Inc Hauptquartier!";
            }
            if (questName == "Find the shattered key") {
                return "Finde den zerbrochenen Schlüssel!";
            }
            if (questName == "Light up the dark") {
                return "Erleuchte die Dunkelheit!";
            }
			if (questName == "Rescue 20 animals") {
                return "Rette 20 Tiere!";
            }
            if (questName == "Grab the bird a drink") {
                return "Bring dem Vogel ein Getränk!";
            }
            if (questName == "Search the Testing Quarters") {
                return "Durchsuche die Testquartiere!";
            }
            if (questName == "Search the Biosphere Top") {
                return "Durchsuche die obere Biosphäre!";
            }
            if (questName == "Get back to Groda") {
                return "Gehe zurück zu Groda!";
            }
            return questName;
        } else {
            return questName;
        }
    }
    /// <summary>
    /// The ring count is kept apart from the list and grows on every call, even for an id already
    /// in rings; the on-screen counter refreshes only when one exists.
    /// </summary>
    public static void CollectedRing(string id) {
        rings.Add(id);
        GameManager.howmanyrings++;
        if (FindObjectOfType<RingCounter>() != null) {
            FindObjectOfType<RingCounter>().Refresh();
        }
    }
    /// <summary>
    /// Returns the last bot character in tag-search order, or a new empty GameObject when none is a
    /// bot.
    /// </summary>
    public static GameObject TwoPlayerFindInactivePlayer() {
        GameObject[] characters = GameObject.FindGameObjectsWithTag("character");
        GameObject found = null;
        foreach (GameObject t in characters) {
            if (t.GetComponent<PlayerMovement>().isBot) {
                found = t;
            }
        }
        return found != null ? found : new GameObject();
    }
    /// <summary>
    /// In single player only the controlled hero stops following; otherwise every non-bot hero
    /// does.
    /// </summary>
    public static void StopFollowing() {
        if (GameManager.singleplayer) {
            GameManager.FindObjectOfType<GameManager>().currentCharacterGO.GetComponent<PlayerMovement>().StopFollowing();
        } else {
            foreach (GameObject t in GetAllCharacters()) {
                if (!t.GetComponent<PlayerMovement>().isBot) {
                    t.GetComponent<PlayerMovement>().StopFollowing();
                }
            }
        }
    }
    public static GameObject[] GetAllCharacters() {
        return GameObject.FindGameObjectsWithTag("character");
    }
    /// <summary>
    /// Static entry that runs the flash on the scene's GameManager; the sprite uses whiteMaterial
    /// for howLong seconds, 0.1 by default.
    /// </summary>
    public static void FlashWhite(SpriteRenderer sp, float howLong = 0.1f) {
        GetInstance().StartCoroutine(GetInstance().FlashWhiteCo(sp, howLong));
    }
    IEnumerator FlashWhiteCo(SpriteRenderer sp, float howLong) {
        if (sp != null) {
            sp.material = whiteMaterial;
        }
        yield return new WaitForSeconds(howLong);
        // Rechecked after the wait because the sprite may be destroyed meanwhile; the default
        // sprite material is restored, not whatever material the renderer had before.
        if (sp != null) {
            sp.material = defaultSpriteMaterial;
        }
    }
    /// <summary>
    /// A trail still travelling is retargeted and its destroyTimer reset to 0 instead of spawning a
    /// second one. A new trail starts at origin once the last one has arrived, or when none exists
    /// or it was destroyed, since a destroyed Unity object compares equal to null.
    /// </summary>
    public void SpawnSwitchingTrail(Transform origin, Transform target) {
        if (lastTrail != null) {
            if (lastTrail.GetComponent<SwitchingTrail>().reachedTarget) {
                GameObject t = Instantiate(switchingTrail, origin.position, new Quaternion());
                t.GetComponent<SwitchingTrail>().target = target;
                lastTrail = t;
            } else {
                lastTrail.GetComponent<SwitchingTrail>().target = target;
                lastTrail.GetComponent<SwitchingTrail>().destroyTimer = 0;
            }
        } else {
            GameObject t = Instantiate(switchingTrail, origin.position, new Quaternion());
            t.GetComponent<SwitchingTrail>().target = target;
            lastTrail = t;
        }
    }
    /// <summary>
    /// events acts as a set: adding a name already present does nothing.
    /// </summary>
    public static void AddEvent(string eventName) {
        if (!events.Contains(eventName)) {
            events.Add(eventName);
        }
    }
    public static void RemoveEvent(string eventName) {
        if (events.Contains(eventName)) {
            events.Remove(eventName);
        }
    }
    /// <summary>
    /// Searches the scene on each call and returns null when no active GameManager exists.
    /// </summary>
    public static GameManager GetInstance() {
        return FindObjectOfType<GameManager>();
    }
    public static GameObject GetCanvas() {
        return GameObject.Find("Canvas");
    }
    /// <summary>
    /// Revives every tagged character, then points the camera at all of them.
    /// </summary>
    public static void RespawnAllCharacters() {
        foreach (GameObject t in GameManager.GetAllCharacters()) {
            t.GetComponent<PlayerMovement>().Revive();
        }
        FindObjectOfType<CameraFollow>().TargetAllCharacters();
    }
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so each alive character is equally likely; if
    /// all are dead, any character may be returned.
    /// </summary>
    public static GameObject GetRandomCharacter() {
        GameObject[] characters = GameManager.GetAllCharacters();
        List<GameObject> alive = new List<GameObject>();
        foreach (GameObject t in characters) {
            if (!t.GetComponent<PlayerMovement>().dead) {
                alive.Add(t);
            }
        }
        if (alive.Count > 0) {
            return alive[UnityEngine.Random.Range(0, alive.Count)];
        }
        int randomCharacterIndex = UnityEngine.Random.Range(0, characters.Length);
        return characters[randomCharacterIndex];
    }
    public static void CollectedAnimal(int id) {
        collectedAnimals.Add(id);
    }
    public static GameObject GetBob() {
        return GetInstance().Bob;
    }
    public static GameObject GetErn() {
        return GetInstance().Ern;
    }
    public static GameObject GetRick() {
        return GetInstance().Rick;
    }
    /// <summary>
    /// Uses the heroes cached in Awake, so all three must have been active then.
    /// </summary>
    public static void HealEveryone() {
        GetBob().GetComponent<PlayerMovement>().FullHearts(false);
        GetErn().GetComponent<PlayerMovement>().FullHearts(false);
        GetRick().GetComponent<PlayerMovement>().FullHearts(false);
    }
    public static GameObject PickRandomTarget() {
        // The integer Range excludes 4, so n is 1, 2 or 3 with equal chance; dead heroes are not
        // skipped.
        int n = UnityEngine.Random.Range(1, 4);
        if (n == 1) {
            return GetBob();
        } else if (n == 2) {
            return GetErn();
        } else {
            return GetRick();
        }
    }
    /// <summary>
    /// All three heroes share the same ray start, so they land on the ground found below that one
    /// point while each keeps its own x.
    /// </summary>
    public static void PlaceAllCharactersOnGround(Vector2 raycastStartPosition) {
        PlaceCharacterOnGround(GameObject.Find("Bob"), raycastStartPosition);
        PlaceCharacterOnGround(GameObject.Find("Ern"), raycastStartPosition);
        PlaceCharacterOnGround(GameObject.Find("Rick"), raycastStartPosition);
    }
    /// <summary>
    /// Casts 10 units straight down against the Ground and Default layers; with no hit the
    /// character stays where it is. Only Bob, Ern and Rick are moved, each by its own height; a hit
    /// at y -2 puts Rick at y 0.75.
    /// </summary>
    public static void PlaceCharacterOnGround(GameObject character, Vector2 raycastStartPosition) {
        LayerMask layerMask = LayerMask.GetMask("Ground", "Default");
        var hit = Physics2D.Raycast(raycastStartPosition, -Vector2.up, 10, layerMask);
        if (hit.collider != null) {
            if (character.name == "Bob") {
                character.transform.position = new Vector2(character.transform.position.x, hit.point.y + bobHeight);
            }
            if (character.name == "Ern") {
                character.transform.position = new Vector2(character.transform.position.x, hit.point.y + ernHeight);
            }
            if (character.name == "Rick") {
                character.transform.position = new Vector2(character.transform.position.x, hit.point.y + rickHeight);
            }
        }
    }
}
