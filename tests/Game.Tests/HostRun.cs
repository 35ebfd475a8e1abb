using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

// The engine is static: tests that run it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests;

/// <summary>
/// Runs the host in-process on a fresh engine and its own data folder (GAME_DATA_DIR), with a list
/// of commands, and keeps every printed line. The game's objects stay readable after the run.
/// </summary>
public sealed class HostRun
{
    public List<string> Output { get; } = [];
    public string DataDir { get; }
    readonly Host host = new();

    HostRun(string dataDir) => DataDir = dataDir;

    /// <summary>Starts the game as `dotnet run --project example` does, then runs the commands.</summary>
    public static HostRun Start(params string[] commands) => StartIn(NewDataDir(), Host.StartSeconds, commands);

    /// <summary>Starts the game on the given data folder (its saved PlayerPrefs are read), then runs the commands.</summary>
    public static HostRun StartIn(string dataDir, float startSeconds, params string[] commands)
    {
        UseDataDir(dataDir);
        var run = new HostRun(dataDir);
        Engine.output = run.Output.Add;
        run.host.Start(startSeconds);
        run.host.Run(commands);
        return run;
    }

    /// <summary>Runs more commands on the same game (no end run, no exit).</summary>
    public void Then(params string[] commands)
    {
        foreach (var c in commands)
            host.Execute(c);
    }

    /// <summary>A new empty data folder.</summary>
    public static string NewDataDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Points the engine at a data folder and resets it (PlayerPrefs are read from there).</summary>
    public static void UseDataDir(string dataDir)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Engine.Reset();
        // A new launch of the game: its plain static state starts empty, as in a new process.
        Messenger.Cleanup();
        InputUtil.isOnUI = false;
    }

    /// <summary>Saves PlayerPrefs ints into a data folder, as an earlier session of the game would have.</summary>
    public static void SavePrefs(string dataDir, params (string key, int value)[] prefs)
    {
        UseDataDir(dataDir);
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>Home -> Btn_Start -> Btn_Home: ChooseScene the short way, past the story.</summary>
    public static readonly string[] ToChooseScene =
        ["tap /Canvas/GameUILayer/Btn_Start", "wait 2", "tap /Canvas/GameUILayer/Btn_Home", "wait 1"];

    /// <summary>ChooseScene -> the yogurt's cup chooser, whose odd cups (decorations) are locked.</summary>
    public static readonly string[] ToYogurtCups = [.. ToChooseScene, "tap /Canvas/Yogurt", "wait 3"];

    /// <summary>Home -> Btn_Start -> both story layers (Btn_Next) -> ChooseScene, as a player taps through it.</summary>
    public static readonly string[] ThroughStory =
        ["tap /Canvas/GameUILayer/Btn_Start", "wait 4", "tap /Canvas/GameUILayer/Btn_Next", "wait 4",
         "tap /Canvas/GameUILayer/Btn_Next", "wait 5"];

    /// <summary>MakeJuiceScene's first step: the jug poured into the mould four times.</summary>
    public static readonly string[] PourJuiceWater =
        Times(4, "drag /GameLayer/PourWaterLayer/water /GameLayer/PourWaterLayer/model", "wait 6");

    /// <summary>MakeJuiceScene's freezer: the door closed, switched on, and off again inside the OK window.</summary>
    public static readonly string[] FreezeJuiceWater =
        ["tap /GameLayer/FreezeWaterLayer/freezer/door", "wait 1", "tap /GameLayer/FreezeWaterLayer/freezer/switch", "wait 7",
         "tap /GameLayer/FreezeWaterLayer/freezer/switch", "wait 4"];

    /// <summary>The commands n times over, in order.</summary>
    public static string[] Times(int n, params string[] commands) =>
        Enumerable.Repeat(commands, n).SelectMany(c => c).ToArray();

    /// <summary>The object at a hierarchy path (see Host.Find), or null.</summary>
    public GameObject Find(string path) => Host.Find(path);

    public bool Printed(string text) => Output.Exists(l => l.Contains(text));

    /// <summary>The recipe card loaded its art (recipe/NAME.png) and took the captured dessert, with no load refused.</summary>
    public bool CardLoaded(string recipe) =>
        Printed("Load Texture  recipe/" + recipe + ".png") && Printed("UpdateRecipe===3") && !Printed("couldn't be started");

    /// <summary>Index of the first line containing text, or -1.</summary>
    public int Line(string text) => Output.FindIndex(l => l.Contains(text));
}
