// The start: does the engine's part of loading scene 0, then runs frames from typed commands and
// prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Console.WriteLine(Scene.Load());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
    Console.WriteLine(Scene.Command(line));

public static class Scene
{
    /// <summary>
    /// Registers scene 0 and loads it: the frame that loads it, then its first frame.
    /// </summary>
    public static string Load()
    {
        SceneManager.scenes[0] = Build;
        SceneManager.LoadScene(0);
        Frames(2);
        return Show();
    }

    // Scene 0 as the engine loads it. The hero comes first, so it runs before Main in each frame.
    static void Build()
    {
        GameObject hero = Add("Hero", 0, 3, 1.5f, 2);
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<Collider2D>();
        hero.AddComponent<MoveHero>().speed = 5;

        GameObject background = Add("Background");
        background.AddComponent<MoveTerrain>();

        GameObject manager = Add("PaternManager");
        PaternManager paterns = manager.AddComponent<PaternManager>();
        // The hero's row meets a child when its pattern has risen 3 past the child's depth. The
        // middle stays clear; the items and hazards lie at the walls, x = ±3.5.
        paterns.basicPaterns = new[] { Prefab("basic", ("Item", 3.5f, -5), ("SpeedPowerUp", -3.5f, -5),
            ("JumpObstacle", 3.5f, -20), ("Obstacle", -3.5f, -20)) };
        paterns.advancePaterns = new[] { Prefab("advanced", ("Obstacle", -3.5f, -10), ("JumpObstacle", 3.5f, -10),
            ("Item", -3.5f, -30), ("JumpObstacle", 3.5f, -40)) };

        GameObject bands = Add("GameParams");
        Main main = Add("Main").AddComponent<Main>();
        main.parameters = new[] { Band(bands, 0, 1000, 5, 10), Band(bands, 1000, 3000, 6, 12), Band(bands, 3000, 1000000, 8, 14) };
        main.ScoreText = Add("ScoreText");
        main.ScoreText.AddComponent<Text>().text = "0";
        main.StatusText = Add("StatusText");
        main.StatusText.AddComponent<Text>();
        main.buttonPlayAgain = Add("buttonPlayAgain");
        main.buttonMenu = Add("buttonMenu");
        main.Image = Add("Image");
        main.Hero = hero;
        main.Lava = Add("Lava", -0.2f, 12);
        main.terrain = new[] { background };
        main.PaternManager = manager;
    }

    static GameObject Add(string name, float x = 0, float y = 0, float width = 1, float height = 1, bool inScene = true)
    {
        var o = new GameObject(name);
        o.transform.localPosition = new Vector3(x, y, 0);
        o.transform.localScale = new Vector3(width, height, 1);
        if (inScene) Engine.objects.Add(o);
        return o;
    }

    // A pattern prefab, 60 high, kept out of the scene; each child is tagged with its name.
    static GameObject Prefab(string name, params (string tag, float x, float y)[] children)
    {
        GameObject pattern = Add(name, inScene: false);
        foreach (var c in children)
        {
            GameObject child = Add(c.tag, c.x, c.y, inScene: false);
            child.tag = c.tag;
            child.AddComponent<Collider2D>();
            child.transform.SetParent(pattern.transform);
        }
        return pattern;
    }

    static GameParams Band(GameObject o, float distanceMin, float distanceMax, float speed, float heroSpeed)
    {
        GameParams band = o.AddComponent<GameParams>();
        band.distanceMin = distanceMin;
        band.distanceMax = distanceMax;
        band.speed = speed;
        band.heroSpeed = heroSpeed;
        return band;
    }

    public static Main Main => Engine.objects.Select(o => o.GetComponent<Main>()).First(m => m != null);

    /// <summary>
    /// Runs one typed command and returns what the screen shows after it.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "wait": Frames(int.Parse(words[1])); break;
                case "space": Key(KeyCode.Space); break;
                case "left": Key(KeyCode.LeftArrow); break;
                case "right": Key(KeyCode.RightArrow); break;
                case "esc": Key(KeyCode.Escape); break;
                case "touch":
                    float x = float.Parse(words[1], CultureInfo.InvariantCulture);
                    Input.touches = new[] { new Touch { position = new Vector2(x * Screen.width, Screen.height / 2) } };
                    Frames(words.Length > 2 ? int.Parse(words[2]) : 1);
                    Input.touches = new Touch[0];
                    Frames(1);
                    break;
                // A button hidden by zero scale can't be clicked.
                case "again":
                    if (Main.buttonPlayAgain.transform.localScale.x == 0) return "Play again is hidden";
                    Main.PlayAgain();
                    Frames(2);
                    break;
                case "menu":
                    if (Main.buttonMenu.transform.localScale.x == 0) return "the menu button is hidden";
                    Main.CloseApp();
                    break;
                default: return "unknown command: " + line;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            return "unknown command: " + line;
        }
        return Show();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // A key is down for one frame and up the next.
    static void Key(KeyCode key)
    {
        Input.keysDown.Add(key);
        Frames(1);
        Input.keysDown.Clear();
        Input.keysUp.Add(key);
        Frames(1);
        Input.keysUp.Clear();
    }

    // The score text, the status text when shown, and the hero's position.
    static string Show()
    {
        Main main = Main;
        string status = main.StatusText.activeSelf ? " | " + main.StatusText.GetComponent<Text>().text.Replace("\r\n", " / ") : "";
        return main.ScoreText.GetComponent<Text>().text + status + " | hero " + (Vector2)main.Hero.transform.position;
    }
}
