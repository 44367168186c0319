using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Luminosity.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared test setup: each test gets a fresh engine, its own persistentDataPath and the game's static state
/// as at program start. The builders make the objects a level of the game holds, with inspector-like values.
/// </summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string dataPath;

    protected TestWorld()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Engine.Reset();
        Debug.echo = false;
        foreach (KeyValuePair<FieldInfo, object> start in StartValues)
            start.Key.SetValue(null, start.Value is IList list ? Activator.CreateInstance(list.GetType(), list) : start.Value);
    }

    /// <summary>The game's static fields as at program start, taken before any test changes them.</summary>
    static readonly Dictionary<FieldInfo, object> StartValues = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<"))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .ToDictionary(f => f, f => f.GetValue(null));

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>Registers a scene builder, loads the scene and runs the frame that loads it (Start runs on the next Step).</summary>
    protected static void LoadScene(string name, Action build)
    {
        Engine.RegisterScene(name, build);
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    protected static PlayerMovement Pm(string name)
    {
        return GameObject.Find(name).GetComponent<PlayerMovement>();
    }

    /// <summary>A player's press of an input action, and the frame that reads it.</summary>
    protected static void Press(string action, PlayerID player = PlayerID.One)
    {
        InputManager.Press(action, player);
        Engine.Step();
    }

    /// <summary>Steps until the condition holds (at most max frames).</summary>
    protected static void Until(Func<bool> condition, int max = 3000)
    {
        for (int i = 0; i < max; i++)
        {
            if (condition()) return;
            Engine.Step();
        }
        throw new Exception("condition not reached in " + max + " frames");
    }

    /// <summary>Bob walks with the Horizontal axis until he reaches x, then stands for a few frames.</summary>
    protected static void WalkTo(float x)
    {
        Transform bob = GameObject.Find("Bob").transform;
        float dir = x < bob.position.x ? -1f : 1f;
        InputManager.SetAxis("Horizontal", PlayerID.One, dir);
        for (int i = 0; i < 600 && (bob.position.x - x) * dir < 0; i++) Engine.Step();
        InputManager.SetAxis("Horizontal", PlayerID.One, 0f);
        Frames(10);
    }

    protected static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A hero as the levels hold it: body, feet and wall checks, hearts, carried item, attack zone, rednose.</summary>
    protected static GameObject Hero(string name, float x, float y, PlayerID player = PlayerID.One)
    {
        float half = name == "Ern" ? GameManager.ernHeight : name == "Rick" ? GameManager.rickHeight : GameManager.bobHeight;
        var go = new GameObject(name) { tag = "character" };
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().gravityScale = 3f;
        BoxCollider2D body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(1f, half * 2f);
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<NPC>();
        PlayerMovement pm = go.AddComponent<PlayerMovement>();
        pm.playerID = player;
        pm.animator = animator;
        pm.boxCollider = body;
        pm.jumpForce = 20f;
        pm.landingParticles = Engine.CreatePrefab("LandingParticles");
        pm.whatIsGround = LayerMask.GetMask("Ground");
        pm.whatIsWall = LayerMask.GetMask("Ground");
        pm.topLeft = Child(go, "topLeft", -0.45f, -half + 0.05f).transform;
        pm.bottomRight = Child(go, "bottomRight", 0.45f, -half - 0.1f).transform;
        pm.rightWallRef = Child(go, "rightWallRef", 0.55f, 0f).transform;
        pm.leftWallRef = Child(go, "leftWallRef", -0.55f, 0f).transform;
        GameObject hearts = Child(go, "Hearts", 0f, half + 0.5f);
        pm.heartHeader = hearts.transform;
        pm.heart1 = Child(hearts, "heart1", -0.6f, 0f).AddComponent<SpriteRenderer>();
        pm.heart2 = Child(hearts, "heart2", 0f, 0f).AddComponent<SpriteRenderer>();
        pm.heart3 = Child(hearts, "heart3", 0.6f, 0f).AddComponent<SpriteRenderer>();
        pm.heartSprite = new Sprite { name = "heart" };
        pm.blackHeartSprite = new Sprite { name = "blackHeart" };
        Child(go, "carrying", 0f, half + 0.3f).AddComponent<SpriteRenderer>();
        BoxCollider2D zone = Child(go, "DestructionZone", 1f, 0f).AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.enabled = false;
        pm.rednose = Child(go, "Rednose", 0.5f, half - 0.5f);
        pm.rednose.AddComponent<SpriteRenderer>();
        Child(pm.rednose, "RednoseLight1", 0f, 0f).AddComponent<Light2D>();
        Child(pm.rednose, "RednoseLight2", 0f, 0f).AddComponent<Light2D>();
        pm.whiteMaterial = new Material { name = "white" };
        pm.defaultMaterial = new Material { name = "default" };
        pm.spriteLit = new Material { name = "spriteLit" };
        pm.Dissolve = new Material { name = "dissolve" };
        return go;
    }

    /// <summary>A solid box on the "Ground" layer.</summary>
    protected static GameObject Ground(float x, float y, float width, float height = 1f)
    {
        var go = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    /// <summary>A trigger box with a name and tag, as the levels use for pickups, zones and triggers.</summary>
    protected static GameObject Zone(string name, string tag, float x, float y, float width = 1f, float height = 1f)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, 0f);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = true;
        return go;
    }

    /// <summary>The managers every level has: GameManager, Canvas, AudioManager with Music (no sounds) and the camera.</summary>
    protected static GameManager Managers()
    {
        var go = new GameObject("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        gm.drinks = new Sprite[8];
        gm.animalSprites = new Sprite[40];
        gm.whiteMaterial = new Material { name = "white" };
        gm.defaultSpriteMaterial = new Material { name = "default" };
        gm.switchingTrail = Engine.CreatePrefab("SwitchingTrail");
        gm.switchingTrail.AddComponent<SwitchingTrail>();
        new GameObject("Canvas").AddComponent<RectTransform>();
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new Sound[0];
        audio.filterMixer = new AudioMixer();
        audio.gameObject.AddComponent<Music>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
        gm.cameraFollow = cam.AddComponent<CameraFollow>();
        cam.AddComponent<CameraShake>();
        return gm;
    }

    /// <summary>A level with the managers, the three heroes standing on a long floor at y = 0 (Bob at x = 0, Ern at 3, Rick at 6).</summary>
    protected static void Level(string sceneName, Action extra = null)
    {
        LoadScene(sceneName, () =>
        {
            Managers();
            Ground(0f, -0.5f, 400f);
            Hero("Bob", 0f, GameManager.bobHeight);
            Hero("Ern", 3f, GameManager.ernHeight);
            Hero("Rick", 6f, GameManager.rickHeight);
            if (extra != null) extra();
        });
    }
}
