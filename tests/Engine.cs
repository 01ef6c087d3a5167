using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh stand-in engine with its own data folder and a fresh game state.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();

    static readonly List<(FieldInfo field, object value)> initialStatics = typeof(TheGame).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, Copy(f.GetValue(null)))).ToList();

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (!(value is IList list) || !value.GetType().IsGenericType) return value;
        IList fresh = (IList)Activator.CreateInstance(value.GetType());
        foreach (object item in list) fresh.Add(item);
        return fresh;
    }

    protected EngineTest()
    {
        EngineHost.Reset();
        // The game's static fields start again from the values they had before the first test, as in a new process.
        foreach (var (field, value) in initialStatics) field.SetValue(null, Copy(value));
        EngineHost.log = log.Add;
        Application.persistentDataPath = dataDir;
        Directory.CreateDirectory(dataDir);
        TheGame.curSave = new SavedGame();
    }

    /// <summary>Starts the program as the README does and begins a new game on the first level.</summary>
    protected void NewGame()
    {
        Program.Start(dataDir);
        Program.Do("click NewGameButton");
        Program.Do("wait 31");
    }

    /// <summary>A short tap on the joystick's centre: "Aktival".</summary>
    protected static void Tap()
    {
        Input.SetTouch(0, new Vector2(150, 150));
        EngineHost.Step();
        Input.SetTouch(0, null);
        EngineHost.Run(0.05f);
    }

    /// <summary>Moves the mouse over the object's collider, or its position when it has none.</summary>
    protected static void MouseTo(GameObject g)
    {
        Collider2D c = g.GetComponent<Collider2D>();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(c != null ? c.bounds.center : g.transform.position));
        EngineHost.Step();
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
