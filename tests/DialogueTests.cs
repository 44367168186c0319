/*
 * Writes language files into the test data folder and reads them back through Lang, checking how
 * the files are parsed and how language switches and unknown names behave. It then builds a
 * GlobalDialogueManager with a dialogue canvas and plays conversations through Talk presses,
 * heroes walking into NPC and trigger zones, and events recorded in GameManager. DialogueObjects
 * fills the gdm and refs fields and runs inside each level's setup, so those fields stay null
 * until Level has run. Each Talk press is one Talk input followed by one engine step.
 */
using System.IO;
using Luminosity.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Talking: the conversation data, a conversation played with Talk, NPC ranges, dialogue
/// triggers and dialogue picked by events.
/// </summary>
public class DialogueTests : TestWorld
{
    /// <summary>
    /// Set by DialogueObjects. Each test reads them after its Level call.
    /// </summary>
    GlobalDialogueManager gdm;
    DialogueCanvasRefferences refs;

    /// <summary>The scene's GlobalDialogueManager and the dialogue canvas (DialogueManager beside the UI references).</summary>
    void DialogueObjects()
    {
        gdm = new GameObject("GlobalDialogueManager").AddComponent<GlobalDialogueManager>();
        var canvas = new GameObject("DialogueCanvas");
        refs = canvas.AddComponent<DialogueCanvasRefferences>();
        refs.nameText = Child(canvas, "Name", 0f, 0.5f).AddComponent<TextMeshProUGUI>();
        refs.dialogueText = Child(canvas, "Text", 0f, 0f).AddComponent<TextMeshProUGUI>();
        refs.animator = canvas.AddComponent<Animator>();
        canvas.AddComponent<DialogueManager>();
    }

    /// <summary>An NPC standing at x with its talk range, as the levels hold one.</summary>
    static NPC Npc(string name, float x, string dialogue, bool individual)
    {
        // The NPC's zone is 2 by 3, centred 1.5 up at x, and carries the "npc" tag.
        GameObject go = Zone(name, "npc", x, 1.5f, 2f, 3f);
        go.AddComponent<Range>();
        NPC npc = go.AddComponent<NPC>();
        npc.dialogue = dialogue;
        npc.individualCharacterDialogue = individual;
        return npc;
    }

    static void Talk()
    {
        InputManager.Press("Talk", PlayerID.One);
        Engine.Step();
    }

    static void MoveTo(GameObject hero, float x)
    {
        // Only x changes. The two frames give the physics step time to report entering or leaving
        // a zone.
        hero.transform.position = new Vector3(x, hero.transform.position.y, 0f);
        Frames(2);
    }

    [Fact]
    public void LangReadsTheFileOfTheLanguageAndGivesAnEmptyConversationForAnUnknownName()
    {
        // A "#" line is skipped, "canMove" after the name in brackets turns that flag on, and
        // blank lines are dropped. Each sentence is who|action|text, and only the first two pipes
        // split it: "Ern||a|b" reads as Ern, an empty action, and the text "a|b".
        File.WriteAllText(Path.Combine(dataPath, "English.txt"),
            "# test\n[Greet] canMove\nBob|Wave|Hi there\n\nErn||a|b\n[Other]\nRick||x\n");
        File.WriteAllText(Path.Combine(dataPath, "German.txt"), "[Greet]\nBob||Hallo\n");
        // Points Lang at the files just written.
        Lang.folder = dataPath;

        SentConv english = Lang.GetConv("Greet");
        Assert.True(english.canMove);
        Assert.Equal(2, english.Count);
        Assert.Equal(new[] { "Bob", "Wave", "Hi there" }, new[] { english[0].whosays, english[0].consays, english[0].whatsays });
        Assert.Equal(new[] { "Ern", "", "a|b" }, new[] { english[1].whosays, english[1].consays, english[1].whatsays });
        // "[Other]" has no canMove, so the flag is false.
        Assert.False(Lang.GetConv("Other").canMove);

        GameManager.language = "German";
        // After the language changes, Start reloads the file. German has no "[Other]" section, so
        // GetConv returns an empty conversation rather than null.
        Lang.Start();
        SentConv german = Lang.GetConv("Greet");
        Assert.False(german.canMove);
        Assert.Equal("Hallo", Assert.Single(german).whatsays);

        SentConv unknown = Lang.GetConv("Other");
        Assert.NotNull(unknown);
        Assert.Empty(unknown);
    }

    [Fact]
    public void ConversationShowsOneSentencePerTalkAndItsEndUnfreezesTheHeroes()
    {
        Level("Talk Level", DialogueObjects);
        Engine.Step();
        GameObject bob = GameObject.Find("Bob");
        bob.AddComponent<SceneEvents>();
        // Five collected animals are what turns HundAnimalCount1 into the "5 ANIMALS!" text.
        GameManager.collectedAnimals.AddRange(new[] { 1, 2, 3, 4, 5 });
        var conv = new SentConv();
        // Each triple is the command sent to Bob, the speaker and the text, in the order addsent
        // takes them.
        foreach (string[] s in new[] { new[] { "HundAnimalCount1", "Bob", "first" }, new[] { "EnableWalkieTalkie", "Ern", "second" }, new[] { "", "Rick", "third" } })
        {
            var line = new sent();
            line.addsent(s[0], s[1], s[2]);
            conv.Add(line);
        }

        // The first sentence shows at once: the heroes freeze and the canvas animates in.
        gdm.StartDialogue(conv, bob);
        Assert.True(gdm.isTalking);
        Assert.True(GameManager.GetInstance().talkFrozen);
        Assert.Equal("Bob", refs.nameText.text);
        Assert.Equal("first", refs.dialogueText.text);
        Assert.True(refs.animator.GetCurrentAnimatorStateInfo(0).IsName("in"));

        // Walking is held down, but the conversation doesn't let the heroes move.
        float bobX = bob.transform.position.x;
        InputManager.SetAxis("Horizontal", PlayerID.One, 1f);
        Frames(10);
        Assert.Equal(bobX, bob.transform.position.x, 3);
        // While the conversation runs, the canvas sits 2 units above Bob.
        Assert.Equal(bob.transform.position.y + 2f, refs.transform.position.y, 3);

        // HundAnimalCount1, sent to Bob by the first sentence, replaced the second one's text.
        Talk();
        Assert.Equal("Ern", refs.nameText.text);
        Assert.Equal("5 ANIMALS!", refs.dialogueText.text);
        Assert.Equal(3f, refs.transform.position.x, 3);
        // The flag set by the second sentence's EnableWalkieTalkie command only appears once the
        // third sentence is shown.
        Assert.False(refs.animator.GetBool("walkieTalkie"));

        Talk();
        Assert.Equal("third", refs.dialogueText.text);
        Assert.True(refs.animator.GetBool("walkieTalkie"));

        // The last Talk ends the conversation, and the extra step lets the end take effect.
        Talk();
        Engine.Step();
        Assert.False(gdm.isTalking);
        Assert.False(GameManager.GetInstance().talkFrozen);
        Assert.True(refs.animator.GetCurrentAnimatorStateInfo(0).IsName("out"));
        // Horizontal is still held from earlier, so once the heroes are free Bob moves more than a
        // unit.
        Frames(10);
        Assert.True(bob.transform.position.x > bobX + 1f);
    }

    [Fact]
    public void HeroInAnNpcRangeGetsThePromptAndTalkPlaysTheNpcsConversationForThatHero()
    {
        NPC fisk = null;
        Level("Talk Level", () =>
        {
            DialogueObjects();
            GameManager gm = GameManager.GetInstance();
            // Prompt sources that the range clones when a hero comes in. Only the keyboard prompt
            // appears for player one here.
            gm.enterPromptKBM = new GameObject("PromptKBM");
            gm.enterPromptController = new GameObject("PromptController");
            fisk = Npc("Fisk", 20f, "FiskMeeting", true);
            GameObject phone = Zone("ControlPhone", "Range", 30f, 1.5f, 2f, 3f);
            phone.AddComponent<Range>();
            phone.AddComponent<ControlPhone>().dialogue = "MikeFallen";
        });
        Engine.Step();
        GameObject bob = GameObject.Find("Bob");

        // Standing in Fisk's zone brings up the keyboard prompt.
        MoveTo(bob, 20f);
        Assert.NotNull(GameObject.Find("PromptKBM(Clone)"));
        Assert.Null(GameObject.Find("PromptController(Clone)"));

        // Only "FiskMeetingBob" is in the data ("FiskMeeting" alone would be an empty conversation).
        Talk();
        Assert.True(gdm.isTalking);
        Assert.True(fisk.isTalking);
        Assert.Equal("Fisk", refs.nameText.text);
        // The range records which hero talked, and the individual dialogue uses that hero.
        Assert.Same(bob, fisk.GetComponent<Range>().playerThatInteracted);

        // The Talk press that ends the conversation doesn't start it again.
        Talk();
        Frames(2);
        Assert.False(gdm.isTalking);
        Assert.False(fisk.isTalking);

        // Leaving the zone removes the prompt clone.
        MoveTo(bob, 0f);
        Assert.Null(GameObject.Find("PromptKBM(Clone)"));

        // The control phone stays after a call and can be called again.
        MoveTo(bob, 30f);
        // The same conversation is started and ended twice, showing that the phone still works
        // after its first call.
        for (int i = 0; i < 2; i++)
        {
            Talk();
            Assert.Equal((true, "Mike"), (gdm.isTalking, refs.nameText.text));
            Talk();
            Frames(2);
        }
    }

    [Fact]
    public void DialogueTriggerWaitsForItsEventThenPlaysWithCinematicBars()
    {
        DialogueTrigger trigger = null;
        RectTransform top = null;
        Level("Talk Level", () =>
        {
            DialogueObjects();
            CinematicBars bars = new GameObject("CinematicBars").AddComponent<CinematicBars>();
            top = bars.topBar = Child(bars.gameObject, "Top", 0f, 1f).AddComponent<RectTransform>();
            bars.bottomBar = Child(bars.gameObject, "Bottom", 0f, -1f).AddComponent<RectTransform>();
            trigger = Zone("MikeFallenTrigger", "DialogueTrigger", 20f, 1.5f, 2f, 3f).AddComponent<DialogueTrigger>();
            trigger.dialogue = "MikeFallen";
            trigger.eventRequired = "Chapter 4";
            trigger.notEventRequired = "";
            trigger.cinematicBars = true;
            trigger.saveTriggered = true;
            trigger.cameraPosition = new Vector2(20f, 5f);
        });
        Engine.Step();
        GameObject bob = GameObject.Find("Bob");

        // Before "Chapter 4" is recorded, entering the zone starts nothing and the trigger
        // survives.
        MoveTo(bob, 20f);
        Assert.False(gdm.isTalking);
        Assert.True(trigger);

        MoveTo(bob, 0f);
        GameManager.AddEvent("Chapter 4");
        MoveTo(bob, 20f);
        Assert.True(gdm.isTalking);
        Assert.Equal("Mike", refs.nameText.text);
        Assert.True(GameManager.GetInstance().talkFrozen);
        // Once played, the trigger destroys itself and its name is saved in dialoguesTriggered,
        // because saveTriggered is on.
        Assert.False(trigger);
        Assert.Contains("MikeFallenTrigger", GameManager.dialoguesTriggered);
        Engine.Run(0.4f);
        // Within 0.4 seconds the bars grow to a height of 120, and they shrink back to 0 after the
        // conversation ends.
        Assert.Equal(120f, top.sizeDelta.y, 3);
        // The camera, set to the trigger's camera position, goes back to its depth.
        Assert.InRange(Object.FindObjectOfType<CameraFollow>().transform.position.z, -10f, -9.5f);

        Talk();
        Engine.Run(0.4f);
        Assert.False(gdm.isTalking);
        Assert.Equal(0f, top.sizeDelta.y, 3);
    }

    [Fact]
    public void IgelPicksFoundRingsAtTwelveRingsAndFindRingsAtEleven()
    {
        NPC igel = null;
        Level("Talk Level", () =>
        {
            DialogueObjects();
            GameManager gm = GameManager.GetInstance();
            gm.enterPromptKBM = new GameObject("PromptKBM");
            igel = Npc("Igel Cott", 20f, "IgelCottFindRings", true);
            EventChangesDialogue changes = igel.gameObject.AddComponent<EventChangesDialogue>();
            // Empty Event and notEvent leave the choice entirely to the IgelCheckRings custom
            // function.
            changes.Event = "";
            changes.notEvent = "";
            changes.customFunction = "IgelCheckRings";
        });
        Engine.Step();
        MoveTo(GameObject.Find("Bob"), 20f);

        // Eleven rings keep the "find" conversation and its individual lines per hero.
        GameManager.howmanyrings = 11;
        Talk();
        Assert.Equal("IgelCottFindRings", igel.dialogue);
        Assert.True(igel.individualCharacterDialogue);
        Assert.True(gdm.isTalking);
        Assert.Equal("Igel Cott", refs.nameText.text);
        Talk();
        Frames(2);

        // Twelve rings switch the dialogue to "IgelCottFoundRings" and make it shared by all
        // heroes.
        GameManager.howmanyrings = 12;
        Talk();
        Assert.Equal("IgelCottFoundRings", igel.dialogue);
        Assert.False(igel.individualCharacterDialogue);
        Assert.True(gdm.isTalking);
        Assert.Equal("Igel Cott", refs.nameText.text);
    }
}
