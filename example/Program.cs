using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: sets the data folder, registers the scene builders and the TheGame prefab,
/// loads the main menu and turns each line of standard input into input for the next frames.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data"));
        string line;
        while (!EngineHost.quitRequested && (line = System.Console.In.ReadLine()) != null)
        {
            Do(line);
        }
    }

    public static void Start(string dataFolder)
    {
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(dataFolder, "StreamingAssets");
        Directory.CreateDirectory(Application.streamingAssetsPath);
        EngineHost.frameLength = 1f / 60f;
        EngineHost.RegisterScene("mainMenu_a", MenuScene.Build);
        EngineHost.RegisterScene("lvlNiki01", LevelScene.Build);
        EngineHost.Prefab("TheGame", LevelScene.BuildTheGame);
        EngineHost.LoadScene("mainMenu_a");
        EngineHost.Step();
    }

    /// <summary>
    /// One line of input: key K (press and release), hold K, release K, click NAME, touch ID X Y,
    /// lift ID, type TEXT, wait SECONDS, quit.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "key": Input.SetKey(Key(arg), true); EngineHost.Step(); Input.SetKey(Key(arg), false); EngineHost.Step(); break;
            case "hold": Input.SetKey(Key(arg), true); EngineHost.Step(); break;
            case "release": Input.SetKey(Key(arg), false); EngineHost.Step(); break;
            case "click": Click(arg); break;
            case "touch":
                float[] n = arg.Split(' ').Select(float.Parse).ToArray();
                Input.SetTouch((int)n[0], new Vector2(n[1], n[2]));
                EngineHost.Step();
                break;
            case "lift": Input.SetTouch(int.Parse(arg), null); EngineHost.Step(); break;
            case "type":
                // An on-screen keyboard the game has opened and not closed gets the text, as on the device.
                if (TouchScreenKeyboard.last != null && !TouchScreenKeyboard.last.done) TouchScreenKeyboard.Submit(arg);
                Input.Type(arg);
                EngineHost.Step();
                break;
            case "wait": EngineHost.Run(float.Parse(arg)); break;
            case "quit": EngineHost.quitRequested = true; break;
            default: Debug.Log("Unknown input: " + line); break;
        }
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    /// <summary>Moves the mouse over the named object, presses and releases the left button.</summary>
    static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null || Camera.main == null) { Debug.Log("Nothing to click: " + name); return; }
        Collider2D collider = target.GetComponent<Collider2D>();
        Vector3 point = collider != null ? collider.bounds.center : target.transform.position;
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(point));
        EngineHost.Step();
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
        EngineHost.Step();
    }
}
