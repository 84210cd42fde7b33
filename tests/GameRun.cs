using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game through the example host, as a player does, in a fresh save folder. Each run starts
// as a new process would: the game's static fields are put back to their values at load.
public sealed class GameRun
{
    public readonly string Save;

    public GameRun(string scene = null, string save = null, string assetUrl = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "cs-test-" + Guid.NewGuid().ToString("N"));
        RestoreStatics();
        Example.Program.Start(scene ?? Example.Scenes.Boot, Save, assetUrl);
    }

    // Runs steps (frames:N, click:PATH, key:KEY, dump) and returns the last dump.
    public string Do(params string[] steps)
    {
        string shown = null;
        foreach (var s in steps) shown = Example.Program.Step(s) ?? shown;
        return shown;
    }

    static readonly List<(FieldInfo field, object value)> initial = new List<(FieldInfo, object)>();

    [ModuleInitializer]
    internal static void TakeStatics()
    {
        var game = typeof(CoreSystem.GameStarter).Assembly;
        var types = new HashSet<Type>();
        foreach (var t in game.GetTypes())
            for (var b = t; b != null && b.Assembly == game; b = b.BaseType)
                if (!b.ContainsGenericParameters) types.Add(b);
        foreach (var t in types)
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, Copy(f.GetValue(null))));
    }

    static void RestoreStatics()
    {
        foreach (var (f, v) in initial) f.SetValue(null, Copy(v));
    }

    // Fresh arrays and collections, so a run cannot change the values kept for the next one.
    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        if (v is IList l && v.GetType().GetConstructor(Type.EmptyTypes) != null)
        {
            var n = (IList)Activator.CreateInstance(v.GetType());
            foreach (var x in l) n.Add(x);
            return n;
        }
        if (v is IDictionary d && v.GetType().GetConstructor(Type.EmptyTypes) != null)
        {
            var n = (IDictionary)Activator.CreateInstance(v.GetType());
            foreach (DictionaryEntry x in d) n.Add(x.Key, x.Value);
            return n;
        }
        return v;
    }
}
