/*
 * Drives the game from standard input: Main loads a scene (the first argument, else the home
 * scene) through Start, then passes each input line to Run until input ends, a line reads quit or
 * the game has set Engine.quit. Start must reset the engine and register the scene builders before
 * loading, because the load happens inside the frame it runs. Each command sets Input fields or
 * calls a button's action and then runs one frame, or several for wait, so a press or release is
 * seen for exactly one frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the scenes, runs the frames and turns typed commands into taps and
/// button presses. Commands: click NAME [N], down X Y, drag X Y, up, key Escape, wait SECONDS,
/// show, quit.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        // With the invariant culture, float.Parse and the 0.00 formatting in Show use a dot
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start(args.Length > 0 ? args[0] : Setting.SCENE_HOME);
        string line;
        // Engine.quit is tested before ReadLine, so once the game calls Application.Quit no
        // further line is read.
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }

    /// <summary>
    /// As the game's first scene would: the sound object starts, then the named scene loads.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        Scenes.Register();
        var soundObject = new GameObject("Sound");
        SoundController sound = soundObject.AddComponent<SoundController>();
        sound.audioSource = soundObject.AddComponent<AudioSource>();
        sound.button = new AudioClip { name = "button" };
        sound.point = new AudioClip { name = "point" };
        sound.win = new AudioClip { name = "win" };
        // LoadScene only records the name, and the Frame below builds the scene at its end. The
        // new behaviours get Awake now, but Start and Update only on the next frame.
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "click":
                // The rest is rejoined with single spaces, so names such as Stage 1 or Level 12
                // are matched whole.
                Click(string.Join(" ", words.Skip(1)));
                break;
            case "down":
                Down(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "drag":
                Drag(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "up":
                Up();
                break;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(words[1]);
                Engine.Frame();
                break;
            case "wait":
                Wait(float.Parse(words[1]));
                break;
            case "show":
                foreach (GameObject obj in Engine.Objects.Where(o => o.transform.parent == null))
                {
                    Show(obj, 0);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    /// <summary>
    /// Presses the first button of that name whose object is shown.
    /// </summary>
    public static void Click(string name)
    {
        // When nothing matches, FirstOrDefault gives a default tuple whose press is null. Names
        // repeat (Back sits on the stage and level panels, Play on the home and level panels), so
        // only a button whose object is active in the hierarchy counts.
        Action press = Scenes.buttons.FirstOrDefault(b => b.name == name && b.on.activeInHierarchy).press;
        if (press == null)
        {
            Console.WriteLine("no button " + name + " is shown");
            return;
        }
        press();
        Engine.Frame();
    }

    public static void Down(float x, float y)
    {
        Input.mouseDown = Input.mouseHeld = true;
        Drag(x, y);
    }

    public static void Drag(float x, float y)
    {
        // With the camera at the origin, size 5 on the 1080 by 1920 screen gives 192 pixels a
        // unit, so world (1, 2) becomes screen (732, 1344).
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y));
        Engine.Frame();
    }

    public static void Up()
    {
        Input.mouseHeld = false;
        Input.mouseUp = true;
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // Each frame adds timeScale/60 seconds of game time. So wait 0.5 runs 30 frames, and wait
        // 0.005 rounds to none.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// One line an object: name, world position, and what a player would see on it.
    /// </summary>
    static void Show(GameObject obj, int depth)
    {
        // Returning here also skips the children, so a hidden panel prints nothing beneath it. The
        // HideInHierarchy test leaves out LeanTween's updater.
        if (!obj.activeSelf || obj.hideFlags == HideFlags.HideInHierarchy)
        {
            return;
        }
        Vector3 p = obj.transform.position;
        var line = new StringBuilder($"{new string(' ', depth * 2)}{obj.name} ({p.x:0.00}, {p.y:0.00})");
        Text text = obj.GetComponent<Text>();
        TextMesh textMesh = obj.GetComponent<TextMesh>();
        Image image = obj.GetComponent<Image>();
        SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
        LineRenderer lineRenderer = obj.GetComponent<LineRenderer>();
        if (text != null || textMesh != null)
        {
            line.Append($" \"{text?.text ?? textMesh.text}\"");
        }
        if (image != null)
        {
            line.Append($" image {image.sprite?.name} {Hex(image.color)}");
        }
        if (sprite != null)
        {
            line.Append($" sprite {sprite.sprite?.name} {Hex(sprite.color)}");
        }
        if (lineRenderer != null)
        {
            line.Append($" line {Hex(lineRenderer.material.color)}");
        }
        if (Scenes.buttons.Any(b => b.on == obj))
        {
            line.Append(" [button]");
        }
        Console.WriteLine(line);
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Show(obj.transform.GetChild(i).gameObject, depth + 1);
        }
    }

    /// <summary>
    /// #rrggbb, with the alpha after it while it is below 1.
    /// </summary>
    static string Hex(Color c)
    {
        // Each channel is scaled to 0..255, rounded and written as two hex digits. Grey (0.6, 0.6,
        // 0.6) gives 153 each, #999999, and an alpha of 0.5 appends 80.
        string hex = string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(v * 255)).ToString("x2")));
        return "#" + (c.a < 1 ? hex : hex.Substring(0, 6));
    }
}
