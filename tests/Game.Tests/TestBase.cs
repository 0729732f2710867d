// Every test starts from an empty world of the engine stand-in, with PlayerPrefs in a folder of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestBase : IDisposable
{
    protected TestBase()
    {
        var dir = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", dir);
        EngineLoop.Reset();
        EngineLoop.LevelLoader = Levels.Load;
    }

    public void Dispose() { EngineLoop.Reset(); }

    /// <summary>A touch of finger 0 at screen pixels, as Input.SetTouches takes it.</summary>
    protected static Touch NewTouch(float x, float y, TouchPhase phase)
    {
        return new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase };
    }
}
