using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part on the stand-in: builds the three scenes in code, loads MainMenu, then
/// plays the lines read from standard input as frames and prints what moves.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        RegisterScenes();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Play(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                Print();
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException)
            {
                Console.WriteLine($"error: '{line}' is neither 'click Game|Guide|Close' in its scene nor 'KEYS [FRAMES]'");
            }
        }
    }

    /// <summary>
    /// "click NAME" calls the handler of that button, then runs a frame; "KEYS [FRAMES]" holds the
    /// keys (KeyCode names joined by +, or none) for that many frames.
    /// </summary>
    static void Play(string[] words)
    {
        if (words.Length == 2 && words[0] == "click")
        {
            Action click = words[1] switch
            {
                "Game" => Object.FindObjectsOfType<MainMenuScript>().First().OnGameButtonClick,
                "Guide" => Object.FindObjectsOfType<MainMenuScript>().First().OnGuideButtonClick,
                "Close" => Object.FindObjectsOfType<CloseGuideScript>().First().OnCloseButtonClick,
                _ => throw new FormatException()
            };
            click();
            Engine.Frame();
            return;
        }
        if (words.Length != 1 && words.Length != 2)
        {
            throw new FormatException();
        }
        KeyCode[] keys = words[0] == "none" ? new KeyCode[0] : words[0].Split('+')
            .Select(name => Enum.GetNames<KeyCode>().Contains(name) ? Enum.Parse<KeyCode>(name) : throw new FormatException())
            .ToArray();
        int frames = words.Length == 2 ? int.Parse(words[1]) : 1;
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(keys);
        }
    }

    /// <summary>
    /// The scene and the time, then each object that has a body, a camera or a background, and each
    /// projectile: where it is, how fast it moves and, for the player, the x scale that shows where
    /// it faces.
    /// </summary>
    static void Print()
    {
        Console.WriteLine($"{SceneManager.GetActiveScene().name} t={Time.time:0.00}");
        foreach (GameObject shown in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            Rigidbody2D body = shown.GetComponent<Rigidbody2D>();
            if (body || shown.GetComponent<Camera>() || shown.GetComponent<ParallaxBackground>() || shown.GetComponent<Projectile>())
            {
                Vector3 position = shown.transform.position;
                string line = $"  {shown.name} at ({position.x:0.00}, {position.y:0.00})";
                line += body ? $" velocity ({body.velocity.x:0.00}, {body.velocity.y:0.00})" : "";
                line += shown.CompareTag("Player") ? $" scale {shown.transform.localScale.x}" : "";
                Console.WriteLine(line);
            }
        }
    }

    /// <summary>
    /// The build settings: the three scenes, each built in code.
    /// </summary>
    public static void RegisterScenes()
    {
        Engine.AddScene("MainMenu", () => new GameObject("MainMenu").AddComponent<MainMenuScript>());
        Engine.AddScene("Guide", () => new GameObject("Guide").AddComponent<CloseGuideScript>());
        Engine.AddScene("Game", BuildGame);
    }

    /// <summary>
    /// Every job is reached by walking from the player's start: the ladder, the trap and the boss
    /// to the left, the melee and the ranged monster to the right.
    /// </summary>
    static void BuildGame()
    {
        Level();
        Box("Ladder", "Ladder", -4, 4, 1, 8).isTrigger = true;
        Box("Trap", "Default", -10, 0.25f, 1, 0.5f).gameObject.tag = "Trap";
        Player(0);
        Monster<MonsterAI>("Monster", 12);
        Monster<RangedMonsterAI>("RangedMonster", 24).projectilePrefab = ProjectilePrefab();
        Monster<BossAI>("Boss", -20);
        MainCamera();
        Background();
    }

    /// <summary>
    /// Ground with its top at y 0 from x -30 to 40, the walls at both ends and the floor below.
    /// </summary>
    public static void Level()
    {
        Box("Ground", "Ground", 5, -0.5f, 70, 1);
        Box("LeftBound", "Bounds", -30, 10, 1, 30);
        Box("RightBound", "Bounds", 40, 10, 1, 30);
        Box("BottomBound", "Bounds", 5, -5, 70, 1);
    }

    public static BoxCollider2D Box(string name, string layer, float x, float y, float width, float height)
    {
        GameObject gameObject = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        gameObject.transform.position = new Vector3(x, y, 0);
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>
    /// The player stands on the ground at x, at the base scale of 4 that its script uses.
    /// </summary>
    public static PlayerController Player(float x)
    {
        GameObject player = Box("Player", "Player", x, 0.5f, 1, 1).gameObject;
        player.tag = "Player";
        player.transform.localScale = new Vector3(4, 4, 1);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.monsterLayer = LayerMask.GetMask("Monster");
        return controller;
    }

    public static T Monster<T>(string name, float x) where T : MonoBehaviour, new()
    {
        GameObject monster = Box(name, "Monster", x, 0.5f, 1, 1).gameObject;
        monster.tag = "Monster";
        monster.AddComponent<Rigidbody2D>();
        monster.AddComponent<SpriteRenderer>();
        monster.AddComponent<Animator>();
        return monster.AddComponent<T>();
    }

    /// <summary>
    /// An inactive object that the ranged monster copies for each shot.
    /// </summary>
    public static GameObject ProjectilePrefab()
    {
        BoxCollider2D box = Box("Projectile", "Default", 0, 0, 0.5f, 0.5f);
        box.isTrigger = true;
        box.gameObject.AddComponent<Projectile>();
        box.gameObject.SetActive(false);
        return box.gameObject;
    }

    public static CameraFollow MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 2, -10);
        camera.AddComponent<Camera>();
        return camera.AddComponent<CameraFollow>();
    }

    public static ParallaxBackground Background()
    {
        GameObject background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().size = new Vector2(30, 10);
        return background.AddComponent<ParallaxBackground>();
    }
}
