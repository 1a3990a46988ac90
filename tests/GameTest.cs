using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh launch of the app would: its own PlayerPrefs file, and nothing of an
/// earlier test (objects, kept managers, listeners, loaded assets, laid-out scenes, the current
/// mission, the store listener, the last interstitial), at normal time scale.
/// </summary>
public abstract class GameTest : IDisposable
{
    private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private const BindingFlags AnyStatic = BindingFlags.Static | BindingFlags.NonPublic;
    private readonly List<string> _files = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", NewPrefsFile());
        NewProcess();
    }

    public void Dispose()
    {
        foreach (string file in _files)
            File.Delete(file);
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
    /// Ends this launch (quitting saves; a killed app keeps only what reached its prefs file), then
    /// launches again as a new process reading that file as it is on disk.
    /// </summary>
    protected void Relaunch(bool quit)
    {
        if (quit)
            EngineLoop.Quit();
        string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
        string next = NewPrefsFile();
        if (File.Exists(prefs))
            File.Copy(prefs, next);
        Environment.SetEnvironmentVariable("GAME_PREFS", next);
        NewProcess();
        Boot();
    }

    /// <summary>
    /// Sets a serialized field, as a scene or prefab file does.
    /// </summary>
    public static void SetField(object target, string name, object value)
    {
        Field(target, name).SetValue(target, value);
    }

    public static T Get<T>(object target, string name)
    {
        return (T)Field(target, name).GetValue(target);
    }

    private static FieldInfo Field(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
            if (field != null)
                return field;
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    private string NewPrefsFile()
    {
        string file = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
        _files.Add(file);
        return file;
    }

    private static void NewProcess()
    {
        Time.timeScale = 1f;
        if (Singleton<Manager>.Instance != null)
            UnityEngine.Object.Destroy(Singleton<Manager>.Instance.gameObject);
        if (Singleton<SoundManager>.Instance != null)
            UnityEngine.Object.Destroy(Singleton<SoundManager>.Instance.gameObject);
        SceneManager.LoadScene("Empty");
        EngineLoop.Frame();
        ((IDictionary)typeof(Messenger).GetField("_listeners", AnyStatic).GetValue(null)).Clear();
        ((IDictionary)typeof(Resources).GetField("_loaded", AnyStatic).GetValue(null)).Clear();
        ((IDictionary)typeof(SceneManager).GetField("_builders", AnyStatic).GetValue(null)).Clear();
        typeof(MissionManager).GetField("_currentMission", AnyStatic).SetValue(null, null);
        typeof(IAPStoreListener).GetField("_instance", AnyStatic).SetValue(null, null);
        typeof(AdsManager).GetField("_lastInterstitialTime", AnyStatic).SetValue(null, -1f);
        typeof(Time).GetField("_unscaledTime", AnyStatic).SetValue(null, 0d);
        typeof(Time).GetField("_realtime", AnyStatic).SetValue(null, 0d);
        ((System.Diagnostics.Stopwatch)typeof(Time).GetField("_outsideFrames", AnyStatic).GetValue(null)).Restart();
    }
}
