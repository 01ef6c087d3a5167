using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh stand-in engine with its own data folder and a fresh game state.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();

    protected EngineTest()
    {
        EngineHost.Reset();
        // The game's static fields start again from their initial values, as in a new process.
        foreach (Type t in typeof(TheGame).Assembly.GetTypes().Where(t => t.TypeInitializer != null && !t.IsGenericTypeDefinition))
        {
            t.TypeInitializer.Invoke(null, null);
        }
        EngineHost.log = log.Add;
        Application.persistentDataPath = dataDir;
        Directory.CreateDirectory(dataDir);
        TheGame.loading = false;
        TheGame.playerControll = true;
        TheGame.canSave = true;
        TheGame.curSave = new SavedGame();
        Options.instance = null;
    }

    /// <summary>Starts the program as the README does and begins a new game on the first level.</summary>
    protected void NewGame()
    {
        Program.Start(dataDir);
        Program.Do("click NewGameButton");
        Program.Do("wait 31");
    }

    /// <summary>A short tap on the joystick area: "Aktival".</summary>
    protected static void Tap()
    {
        Input.SetTouch(0, new Vector2(200, 200));
        EngineHost.Step();
        Input.SetTouch(0, null);
        EngineHost.Run(0.05f);
    }

    protected string[] Saves(string pattern = "*.sav") =>
        Directory.Exists(Path.Combine(dataDir, "Saves")) ? Directory.GetFiles(Path.Combine(dataDir, "Saves"), pattern) : new string[0];

    protected IEnumerable<string> Errors => log.Where(l => l.Contains("Exception"));

    public void Dispose()
    {
        EngineHost.log = System.Console.WriteLine;
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
