using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own PlayerPrefs file and starts from an emptied scene at normal time scale,
/// as a scene change leaves the game.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", _prefs);
        Time.timeScale = 1f;
        SceneManager.LoadScene("Empty");
        EngineLoop.Frame();
    }

    public void Dispose()
    {
        File.Delete(_prefs);
    }
}
