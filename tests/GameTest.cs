using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh launch of the app would: its own PlayerPrefs file, no object of an
/// earlier test (the kept managers included), no listener, no current mission, normal time scale.
/// </summary>
public abstract class GameTest : IDisposable
{
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", _prefs);
        Time.timeScale = 1f;
        if (Singleton<Manager>.Instance != null)
            UnityEngine.Object.Destroy(Singleton<Manager>.Instance.gameObject);
        if (Singleton<SoundManager>.Instance != null)
            UnityEngine.Object.Destroy(Singleton<SoundManager>.Instance.gameObject);
        SceneManager.LoadScene("Empty");
        EngineLoop.Frame();
        ((IDictionary)typeof(Messenger).GetField("_listeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        typeof(MissionManager).GetField("_currentMission", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public void Dispose()
    {
        File.Delete(_prefs);
    }

    /// <summary>
    /// Launches the game as its first scene does (the start's Loading scene) and runs frames until
    /// Loading has sent the player on to the next scene.
    /// </summary>
    protected static void Boot()
    {
        SceneManager.RegisterScene("Loading", Program.BuildLoadingScene);
        SceneManager.LoadScene("Loading");
        for (int i = 0; i < 600 && (SceneManager.GetActiveScene().name == "Loading" || SceneManager.GetActiveScene().name == "Empty"); i++)
            EngineLoop.Frame();
    }

    /// <summary>
    /// Sets a serialized field, as a scene or prefab file does.
    /// </summary>
    protected static void SetField(object target, string name, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
