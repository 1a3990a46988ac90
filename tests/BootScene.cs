using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Launches of the app one after another: a relaunch is a new process that finds only what the
/// last one wrote to its prefs file.
/// </summary>
public abstract class BootScene : GameTest, IDisposable
{
    private readonly List<string> _files = new List<string>();

    /// <summary>
    /// Ends this launch without quitting (as a phone kills an app in the background), then boots
    /// again from a copy of the prefs file as it is on disk.
    /// </summary>
    protected void Relaunch()
    {
        string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
        string next = prefs + "." + _files.Count + ".json";
        if (File.Exists(prefs))
            File.Copy(prefs, next);
        _files.Add(next);
        Environment.SetEnvironmentVariable("GAME_PREFS", next);

        UnityEngine.Object.Destroy(Singleton<Manager>.Instance.gameObject);
        UnityEngine.Object.Destroy(Singleton<SoundManager>.Instance.gameObject);
        SceneManager.LoadScene("Empty");
        EngineLoop.Frame();
        ((IDictionary)typeof(Messenger).GetField("_listeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        typeof(MissionManager).GetField("_currentMission", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Boot();
    }

    protected static string ActiveScene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    void IDisposable.Dispose()
    {
        foreach (string file in _files)
            File.Delete(file);
        Dispose();
    }
}
