using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game through the example host, as a player does, in a fresh save folder.
public sealed class GameRun
{
    public readonly string Save;

    public GameRun(string scene = null, string save = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "cs-test-" + Guid.NewGuid().ToString("N"));
        Example.Program.Start(scene ?? Example.Scenes.Boot, Save, null);
    }

    // Runs steps (frames:N, click:PATH, key:KEY, dump) and returns the last dump.
    public string Do(params string[] steps)
    {
        string shown = null;
        foreach (var s in steps) shown = Example.Program.Step(s) ?? shown;
        return shown;
    }

    public static GameObject Find(string path) => GameObject.Find(path);
}
