/*
 * Tests quest banners, fruit and ring counters, key parts, rescued animals and carried drinks.
 * Each test builds its objects inside a Level setup callback: trigger pickups, tagged zones, UI
 * counters on TextMeshPro components, and objects with SceneEvents that receive cutscene steps by
 * SendMessage. Bob is then walked with WalkTo, and the tests check GameManager's lists and
 * counters, animator states, counter text and alpha values. Some tests write a language file into
 * dataPath and point Lang.folder at it so dialogue lines come from that file. The animal and drink
 * tests load a second scene and check that the rescued list and the carried drink are still there.
 */
using System.Collections.Generic;
using System.IO;
using BrunoMikoski.TextJuicer;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Quests, fruits and rings, key parts, rescued animals and carried drinks.</summary>
public class ItemTests : TestWorld
{
    /// <summary>A trigger pickup with the tag the hero's trigger code looks for, on a round collider.</summary>
    static GameObject Pickup(string name, string tag, float x, float y)
    {
        // The tag is set when the object is created. The SpriteRenderer and Animator are added
        // because pickup scripts take their sprite, destroy animation or references from them. The
        // 0.5 radius trigger makes Bob overlap the pickup when he walks past.
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = 0.5f;
        c.isTrigger = true;
        return go;
    }

    [Fact]
    public void QuestStartedShowsItsGermanNameIsListedAndCompletedOnce()
    {
        // The language is switched to German and a German file is written with the speaker's
        // section. That line names the quest in English, while the banner is expected to show a
        // German title.
        GameManager.language = "German";
        Lang.folder = dataPath;
        File.WriteAllText(Path.Combine(dataPath, "German.txt"), "[SpeakerQuest]\nSpeaker|quest:Search the Biosphere Top|...\n");
        NewQuestText banner = null;
        QuestUpdater list = null;
        GameObject cutscene = null;
        Level("Biosphere Top", () =>
        {
            var q = new GameObject("NewQuestText");
            banner = q.AddComponent<NewQuestText>();
            banner.main = Child(q, "Main", 0f, 0f).AddComponent<TextMeshProUGUI>();
            banner.main.gameObject.AddComponent<TMP_TextJuicer>();
            banner.pre = Child(q, "Pre", 0f, 0f).AddComponent<Animator>();
            var quests = new GameObject("Quests");
            quests.AddComponent<TextMeshProUGUI>();
            list = quests.AddComponent<QuestUpdater>();
            // The enabler is given the LegRetractScreen prefab that the later cutscene message
            // relies on.
            new GameObject("LegRetractScreenEnabler").AddComponent<ObjectEnabler>().objectToEnable = Engine.CreatePrefab("LegRetractScreen");
            DialogueObjects();
            GameManager.GetInstance().enterPromptKBM = Engine.CreatePrefab("EnterPrompt");
            // The speaker zone is tagged npc and carries Range, the NPC dialogue key and
            // SceneEvents, so talking to it and cutscene messages both work on the same object.
            cutscene = Zone("Speaker", "npc", -5f, 1f, 2f, 2f);
            cutscene.AddComponent<Range>();
            cutscene.AddComponent<NPC>().dialogue = "SpeakerQuest";
            cutscene.AddComponent<SceneEvents>();
        });
        Frames(2);

        // Talked to twice, the speaker's line "quest:<name>" starts the quest each time.
        WalkTo(-5f);
        // Each round taps Talk twice and waits two frames. Running it twice starts the same quest
        // twice, which is why the list later holds two identical lines.
        for (int i = 0; i < 2; i++)
        {
            Press("Talk");
            Press("Talk");
            Frames(2);
        }
        TMP_TextJuicer juicer = banner.main.GetComponent<TMP_TextJuicer>();
        Assert.Equal("Durchsuche die obere Biosphäre!", banner.main.text);
        Assert.Equal(("Durchsuche die obere Biosphäre!", true), (juicer.text, juicer.isPlaying));
        Assert.True(banner.pre.GetCurrentAnimatorStateInfo(0).IsName("down"));
        list.UpdateQuests();
        Assert.Equal("Durchsuche die obere Biosphäre!\nDurchsuche die obere Biosphäre!", list.GetComponent<TextMeshProUGUI>().text);

        // By 4.1 s the pre animator has gone back to "up" while the title is still fully opaque.
        // After 1.5 s more the juicer has stopped with progress 0 and the text has faded to alpha
        // 0.
        Engine.Run(4.1f);
        Assert.True(banner.pre.GetCurrentAnimatorStateInfo(0).IsName("up"));
        Assert.Equal(1f, banner.main.color.a);
        Engine.Run(1.5f);
        Assert.Equal((false, 0f, 0f), (juicer.isPlaying, juicer.progress, banner.main.color.a));

        // The leg retract cutscene completes the quest: one copy goes, and Bob gets the ability.
        cutscene.SendMessage("LegRetractScreen");
        list.UpdateQuests();
        Assert.Equal("Durchsuche die obere Biosphäre!", list.GetComponent<TextMeshProUGUI>().text);
        Assert.True(GameObject.Find("Bob").GetComponent<PlayerMovement>().legRetractUnlocked);
        Assert.Contains("GottenLegRetract", GameManager.events);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FruitAndRingPickedUpRaiseTheirCounters()
    {
        SecretFruit fruit = null;
        FlyingRing ring = null;
        FruitCounter fruits = null;
        RingCounter rings = null;
        GameObject cutscene = null;
        // A fruit collected in an earlier visit is gone at once.
        GameManager.fruits = new List<string> { "TreetopsFruit0" };
        Level("Treetops", () =>
        {
            // Two fruits are placed, one with the id already in GameManager.fruits, so only the
            // new one survives the first frames.
            fruit = Pickup("Fruit", "SecretFruit", -3f, 1f).AddComponent<SecretFruit>();
            fruit.id = "TreetopsFruit1";
            Pickup("Fruit", "SecretFruit", -4f, 1f).AddComponent<SecretFruit>().id = "TreetopsFruit0";
            ring = Zone("Ring", "FlyingRing", -6f, 1f).AddComponent<FlyingRing>();
            ring.id = "IgelRing3";
            var fc = new GameObject("FruitCounter");
            fc.AddComponent<TextMeshProUGUI>();
            fruits = fc.AddComponent<FruitCounter>();
            // The fruit counter starts inactive and is switched on later to check that it shows
            // the count when enabled.
            fc.SetActive(false);
            var rc = new GameObject("RingCounter");
            // The ring text and its icon start fully transparent so the fade-in can be measured.
            rc.AddComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0f);
            rings = rc.AddComponent<RingCounter>();
            Child(rc, "Icon", -1f, 0f).AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            // The door object gets Door, Animator and BoxCollider2D through chained AddComponent
            // calls, and its collider is checked later.
            new GameObject("IgelDoor").AddComponent<Door>().gameObject.AddComponent<Animator>().gameObject.AddComponent<BoxCollider2D>();
            cutscene = new GameObject("Igel");
            cutscene.AddComponent<SceneEvents>();
        });
        Frames(2);
        Assert.Single(Object.FindObjectsOfType<SecretFruit>());
        Assert.Equal("0", rings.GetComponent<TextMeshProUGUI>().text);

        // Walking to x -7 passes the fruit at -3 and the ring at -6.
        WalkTo(-7f);
        // The new fruit id is appended after the earlier one, and the fruit plays its destroy
        // animation while the object still exists.
        Assert.Equal(1, GameManager.howmanyfruits);
        Assert.Equal(new[] { "TreetopsFruit0", "TreetopsFruit1" }, GameManager.fruits);
        Assert.True(fruit.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("destroy"));
        Assert.Equal(1, GameManager.howmanyrings);
        Assert.Equal(new[] { "IgelRing3" }, GameManager.rings);
        // The ring object is gone at once, so Unity's null comparison is true, whereas the fruit
        // lasts until the 1 s run below.
        Assert.True(ring == null);
        Assert.Equal("1", rings.GetComponent<TextMeshProUGUI>().text);
        Engine.Run(1f);
        Assert.True(fruit == null);
        fruits.gameObject.SetActive(true);
        Frames(1);
        Assert.Equal("1", fruits.GetComponent<TextMeshProUGUI>().text);

        // The counter fades in for Igel's talk and out once his door opens.
        cutscene.SendMessage("ShowRingCounter");
        Engine.Run(0.6f);
        Assert.Equal(1f, rings.GetComponent<TextMeshProUGUI>().color.a);
        Assert.Equal(1f, rings.GetComponentInChildren<Image>().color.a);
        cutscene.SendMessage("RefreshIgelDoor");
        Engine.Run(0.6f);
        Assert.Equal(0f, rings.GetComponent<TextMeshProUGUI>().color.a);
        Assert.Equal(0f, rings.GetComponentInChildren<Image>().color.a);
        Assert.False(GameObject.Find("IgelDoor").GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KeyPartsAppearWhenThrownAndCountToFour()
    {
        var parts = new List<KeyPart>();
        KeyPartCounter counter = null;
        GameObject phon = null;
        Level("Biosphere", () =>
        {
            for (int i = 1; i <= 4; i++)
            {
                // The four parts land at x -3, -5, -7 and -9, and each has its own collect event.
                GameObject go = Pickup("KeyPart" + i, "KeyPart", -1f - 2f * i, 1f);
                KeyPart part = go.AddComponent<KeyPart>();
                part.collectEvent = "CollectedKey" + i;
                part.sp = go.GetComponent<SpriteRenderer>();
                part.cc = go.GetComponent<CircleCollider2D>();
                part.ps = go.AddComponent<ParticleSystem>();
                parts.Add(part);
            }
            var c = new GameObject("KeyPartCounter");
            counter = c.AddComponent<KeyPartCounter>();
            // The counter's text object is a child, and its active state tells whether the counter
            // is visible.
            counter.go = Child(c, "Text", 0f, 0f);
            counter.go.AddComponent<TextMeshProUGUI>();
            phon = new GameObject("Phon");
            phon.AddComponent<SceneEvents>();
            Child(phon, "Whole Key", 0f, 0f);
        });
        Frames(2);
        // Before the throw, the counter is hidden and every part has its sprite and collider off.
        Assert.False(counter.go.activeSelf);
        Assert.All(parts, p => Assert.False(p.sp.enabled || p.cc.enabled));

        // Hidden parts can't be picked up.
        WalkTo(-10f);
        WalkTo(0f);
        Assert.DoesNotContain(GameManager.events, e => e.StartsWith("CollectedKey"));

        // Phon throws the key: the parts show up and each is picked once.
        GameManager.AddEvent("PhonThrownKey");
        phon.SendMessage("KeyThrowSound");
        Assert.All(parts, p => Assert.True(p.sp.enabled && p.cc.enabled));
        // Walking to -3.5 collects only part 1 at -3, giving "1/4".
        WalkTo(-3.5f);
        Assert.Equal("1/4", counter.go.GetComponent<TextMeshProUGUI>().text);
        // The return pass crosses part 1 again without counting it twice. The full walk to -10
        // collects parts 2 to 4, and CollectedAllKeys follows the fourth event.
        WalkTo(0f);
        WalkTo(-10f);
        Assert.Equal("4/4", counter.go.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "PhonThrownKey", "CollectedKey1", "CollectedKey2", "CollectedKey3", "CollectedKey4", "CollectedAllKeys" }, GameManager.events);
        // All parts are destroyed within 1 s of being picked up.
        Engine.Run(1f);
        Assert.All(parts, p => Assert.True(p == null));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnimalRescuedIsReleasedLaterByTheSpawner()
    {
        // Animal 2 was rescued in an earlier visit.
        GameManager.collectedAnimals = new List<int> { 2 };
        GameObject glitter = Engine.CreatePrefab("Glitter");
        CollectibleAnimal animal = null;
        GameObject cutscene = null;
        Level("Biosphere", () =>
        {
            // Both animals share one position. The loop leaves animal pointing at id 7, the only
            // one still present after start since id 2 was already rescued.
            foreach (int id in new[] { 2, 7 })
            {
                GameObject go = Pickup("CollectibleAnimal", "Untagged", -3f, 0.5f);
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                animal = go.AddComponent<CollectibleAnimal>();
                animal.id = id;
                animal.glitterPrefab = glitter;
            }
            new GameObject("AnimalsNeeded10").AddComponent<Animator>();
            Zone("AnimalsNeeded10Trigger", "FunctionTrigger", -8f, 1f).AddComponent<FunctionTrigger>().function = "AnimalsNeeded10Trigger";
            cutscene = new GameObject("Hund");
            cutscene.AddComponent<SceneEvents>();
        });
        // These prefabs are assigned after Level returns but before the first frames run.
        GameManager gm = GameManager.GetInstance();
        gm.collectAnimalTextPrefab = Engine.CreatePrefab("CollectAnimalText");
        gm.collectibleAnimalShine = Engine.CreatePrefab("CollectibleAnimalShine");
        Frames(2);
        Assert.Single(Object.FindObjectsOfType<CollectibleAnimal>());

        // The rescue message attaches a Glitter clone as a child of the remaining animal.
        cutscene.SendMessage("RescueMissionStarted");
        Assert.NotNull(animal.transform.Find("Glitter(Clone)"));

        // Walking to -9 passes the animal at -3 and the function trigger at -8.
        WalkTo(-9f);
        // Id 7 is appended after 2, and the rescue text and shine spawn at the animal's own
        // position.
        Assert.Equal(new[] { 2, 7 }, GameManager.collectedAnimals);
        Assert.True(animal == null);
        Assert.Equal(new Vector3(-3f, 0.5f, 0f), GameObject.Find("CollectAnimalText(Clone)").transform.position);
        Assert.Equal(new Vector3(-3f, 0.5f, 0f), GameObject.Find("CollectibleAnimalShine(Clone)").transform.position);
        Assert.True(GameObject.Find("AnimalsNeeded10").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));

        // The rescue center releases every rescued animal from the spawner, 0.4 s apart, as falling bodies.
        Sprite[] sprites = new Sprite[40];
        // The sprite table is indexed by animal id, so only slots 2 and 7 need names here.
        sprites[2] = new Sprite { name = "Otter" };
        sprites[7] = new Sprite { name = "Fox" };
        GameObject animalPrefab = Engine.CreatePrefab("Animal");
        animalPrefab.AddComponent<SpriteRenderer>();
        CircleCollider2D body = animalPrefab.AddComponent<CircleCollider2D>();
        body.radius = 0.5f;
        body.isTrigger = true;
        // The released prefab starts as a kinematic trigger with glitter, like an uncollected
        // animal, so the assertions below show what the release changes.
        animalPrefab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        animalPrefab.AddComponent<CollectibleAnimal>().glitterPrefab = glitter;
        Level("Rescue Center", () =>
        {
            GameManager.GetInstance().animalSprites = sprites;
            var spawner = new GameObject("AnimalSpawner");
            spawner.transform.position = new Vector3(-10f, 6f, 0f);
            AnimalSpawner s = spawner.AddComponent<AnimalSpawner>();
            s.animalPrefab = animalPrefab;
            s.triggerAtStart = true;
            var door = new GameObject("AnimalsNeeded10");
            door.AddComponent<Animator>();
            door.AddComponent<AnimalsNeeded>().eventOpened = "AnimalsNeeded10Opened";
        });
        Frames(2);
        // In the rescue center the door is already in its "opened" state after two frames.
        Assert.True(GameObject.Find("AnimalsNeeded10").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("opened"));
        // Half a second is enough for both releases, 0.4 s apart, and the sprites are expected in
        // the order of collectedAnimals: Otter for 2, Fox for 7.
        Engine.Run(0.5f);
        CollectibleAnimal[] released = Object.FindObjectsOfType<CollectibleAnimal>();
        Assert.Equal(new[] { "Otter", "Fox" }, System.Array.ConvertAll(released, a => a.GetComponent<SpriteRenderer>().sprite.name));
        // Two seconds later, each released animal carries the plain name, has its script off, a
        // solid collider, no glitter and a dynamic body, and has fallen from y 6 to rest at y 0.5.
        Engine.Run(2f);
        foreach (CollectibleAnimal a in released)
        {
            Assert.Equal("CollectibleAnimal", a.name);
            Assert.False(a.enabled || a.GetComponent<CircleCollider2D>().isTrigger);
            Assert.Null(a.glitterPrefab);
            Assert.Equal(RigidbodyType2D.Dynamic, a.GetComponent<Rigidbody2D>().bodyType);
            Assert.Equal(0.5f, a.transform.position.y, 2);
        }
        // Releasing the animals leaves the rescued list unchanged.
        Assert.Equal(new[] { 2, 7 }, GameManager.collectedAnimals);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BreakfastFoundThenADrinkCarriedIntoTheNextSceneIsDroppedAtTheGarbageCan()
    {
        // The English file holds the breakfast line with the canMove flag.
        File.WriteAllText(Path.Combine(dataPath, "English.txt"), "[FoundBreakfast] canMove\nBob||That's breakfast!\n");
        Lang.folder = dataPath;
        FoodItems food = null;
        GameObject mom = null;
        Level("Bob's Home", () =>
        {
            // The three food items sit at x -3, -4.5 and -6, beyond the dialogue trigger at -1.5.
            for (int i = 0; i < 3; i++) Pickup("FoodItem", "FoodItem", -3f - 1.5f * i, 1f);
            DialogueTrigger breakfast = Zone("MaybeFoundBreakfastTrigger", "Untagged", -1.5f, 1f).AddComponent<DialogueTrigger>();
            breakfast.dialogue = "FoundBreakfast";
            breakfast.eventRequired = breakfast.notEventRequired = "";
            var ui = new GameObject("FoodItems");
            food = ui.AddComponent<FoodItems>();
            food.text = ui.AddComponent<TextMeshProUGUI>();
            DialogueObjects();
            mom = new GameObject("Mom");
            mom.AddComponent<SceneEvents>();
        });
        Frames(2);
        Assert.Equal("0/3", food.text.text);

        // The trigger is passed before the food is found, and works on the way back.
        WalkTo(-7f);
        Assert.Equal("3/3", food.text.text);
        // Passing the trigger before the food is found starts no dialogue.
        Assert.False(Object.FindObjectOfType<GlobalDialogueManager>().isTalking);
        Engine.Run(2f);
        // Two seconds after pickup no FoodItem-tagged object remains.
        Assert.Empty(GameObject.FindGameObjectsWithTag("FoodItem"));
        WalkTo(0f);
        Assert.True(Object.FindObjectOfType<GlobalDialogueManager>().isTalking);
        // HideFoodItems fades the counter text to alpha 0 within 0.6 s.
        mom.SendMessage("HideFoodItems");
        Engine.Run(0.6f);
        Assert.Equal(0f, food.text.color.a);

        // Drink 5 makes the carrier see-through; it stays with Bob into the next scene.
        PlayerMovement bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();
        // Carrying drink 5 turns Bob's sprite to alpha 0.2.
        GameManager.GetInstance().drinks[5] = new Sprite { name = "Ghost Drink" };
        bob.Carry(5);
        Assert.Equal(0.2f, bob.GetComponent<SpriteRenderer>().color.a);
        Level("Hangout Spot", () =>
        {
            // The garbage can zone is tagged Range and sits at x -5, so WalkTo(-4.5) ends inside
            // it.
            GameObject can = Zone("GarbageCan", "Range", -5f, 1f, 2f, 2f);
            can.AddComponent<Range>();
            can.AddComponent<GarbageCan>();
            new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
        });
        GameManager gm = GameManager.GetInstance();
        // The drink sprite and enter prompt are assigned again after the load, before the first
        // frames run.
        gm.drinks[5] = new Sprite { name = "Ghost Drink" };
        gm.enterPromptKBM = Engine.CreatePrefab("EnterPrompt");
        Frames(2);
        bob = GameObject.Find("Bob").GetComponent<PlayerMovement>();
        // The carried drink is drawn by Bob's child object named "carrying".
        SpriteRenderer carried = bob.transform.Find("carrying").GetComponent<SpriteRenderer>();
        Assert.Equal((5, "Ghost Drink", 0.2f), (bob.carrying, carried.sprite.name, bob.GetComponent<SpriteRenderer>().color.a));

        WalkTo(-4.5f);
        Assert.NotNull(GameObject.Find("EnterPrompt(Clone)"));
        InputManager.Press("Talk", PlayerID.One);
        Frames(2);
        // Dropping the drink clears it on Bob and in GameManager.carrying for Bob, and his alpha
        // returns to 1.
        Assert.Equal((0, 0, 1f), (bob.carrying, GameManager.carrying["Bob"], bob.GetComponent<SpriteRenderer>().color.a));
        // The carried sprite is cleared and the enter prompt is removed.
        Assert.Null(carried.sprite);
        Assert.Null(GameObject.Find("EnterPrompt(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Builds the global dialogue manager and a dialogue canvas holding name text, body text, an
    /// animator and a DialogueManager. The quest and breakfast tests call it from their setup
    /// callbacks.
    /// </summary>
    static void DialogueObjects()
    {
        new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
        var canvas = new GameObject("DialogueCanvas");
        DialogueCanvasRefferences refs = canvas.AddComponent<DialogueCanvasRefferences>();
        refs.nameText = Child(canvas, "Name", 0f, 0.5f).AddComponent<TextMeshProUGUI>();
        refs.dialogueText = Child(canvas, "Text", 0f, 0f).AddComponent<TextMeshProUGUI>();
        refs.animator = canvas.AddComponent<Animator>();
        canvas.AddComponent<DialogueManager>();
    }
}
