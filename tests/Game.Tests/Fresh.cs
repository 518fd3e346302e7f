using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own data folders.</summary>
public abstract class Fresh : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Fresh()
    {
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Path.Combine(Folder, "data"));
        Environment.SetEnvironmentVariable("GAME_CACHE_PATH", Path.Combine(Folder, "cache"));
        Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", null);
        Environment.SetEnvironmentVariable("GAME_SERVER_PATH", null);
        UnityEngine.Engine.Reset();
    }

    /// <summary>A run of the player, as a user types it; returns what it printed.</summary>
    protected static string Run(params string[] commands)
    {
        return RunFrom("TilteScene", commands);
    }

    /// <summary>A run of the player started at that scene (the title or the debug scene TestMode).</summary>
    protected static string RunFrom(string scene, params string[] commands)
    {
        StringWriter printed = new StringWriter();
        Player.Output = printed;
        UnityEngine.Engine.Reset();
        Player.Start(scene);
        foreach (string command in commands) Player.Command(command);
        return printed.ToString();
    }

    public void Dispose()
    {
        UnityEngine.Engine.Reset();
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
