using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty engine, with its saves and prefs in a fresh temporary folder.
public abstract class EngineTestBase : IDisposable
{
    protected readonly string _dataPath;

    protected EngineTestBase()
    {
        // "N" gives 32 hex digits and no dashes, so every test gets a unique folder.
        _dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dataPath);
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", _dataPath);
        EngineLoop.Reset();
        UnityEngine.Random.InitState(1); // the same rolls on every run
    }

    public void Dispose()
    {
        // What quitting a game does (Logic.Quit): its quests are static and hold to the static flags until cleaned.
        if (Logic.Get(true) != null && GameFlags.Get(true) != null)
            typeof(Logic).GetMethod("CleanPersistantData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Logic.Get(), null);
        // Runs after CleanPersistantData, which needs the live Logic and GameFlags that this reset
        // clears.
        EngineLoop.Reset();
        // A file still held open only leaves the folder behind; it never fails the test.
        try { Directory.Delete(_dataPath, true); } catch (IOException) { }
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineLoop.Frame();
    }
}
