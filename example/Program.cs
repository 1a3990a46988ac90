using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as Unity would: loads the first scene, Loading, laid out as its scene file holds
/// it, runs the frame loop for some seconds of game time, then quits. Later runs reuse the saved
/// PlayerPrefs file (prefs.json, or the file named by GAME_PREFS).
/// </summary>
public static class Program
{
    const float PreloadSeconds = 2f;
    const float RunSeconds = 6f;

    public static void Main()
    {
        SceneManager.RegisterScene("Loading", BuildLoadingScene);
        Debug.Log("Example: load scene Loading");
        SceneManager.LoadScene("Loading");
        EngineLoop.Run(PreloadSeconds);
        ReportAssets();
        EngineLoop.Run(RunSeconds);
        Debug.Log("Example: active scene " + SceneManager.GetActiveScene().name + ", quit");
        EngineLoop.Quit();
    }

    /// <summary>
    /// The Loading object with its label, and the Manager and SoundManager prefab assets it refers
    /// to. The serialized fields are set before the object wakes, as a scene file sets them.
    /// </summary>
    public static void BuildLoadingScene()
    {
        GameObject managerPrefab = EngineLoop.CreatePrefab("Manager");
        managerPrefab.AddComponent<Manager>();
        GameObject soundManagerPrefab = EngineLoop.CreatePrefab("SoundManager");
        soundManagerPrefab.AddComponent<SoundManager>();

        var root = new GameObject("Loading");
        root.SetActive(false);
        var label = new GameObject("LoadingText");
        label.transform.SetParent(root.transform, false);
        Text text = label.AddComponent<Text>();

        Loading loading = root.AddComponent<Loading>();
        SetField(loading, "_loading", text);
        SetField(loading, "_managerPrefab", managerPrefab);
        SetField(loading, "_soundManagerPrefab", soundManagerPrefab);
        root.SetActive(true);
    }

    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Prints which of the game's config and factory assets Loading has preloaded so far.
    /// </summary>
    static void ReportAssets()
    {
        var assets = typeof(Loading).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType
                && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonScriptableObject<>))
            .OrderBy(t => t.Name).ToList();
        var loaded = assets.Where(t => t.BaseType.GetProperty("Instance").GetValue(null) != null).Select(t => t.Name).ToList();
        Debug.Log(string.Format("Example: {0} assets loaded: {1}", loaded.Count, string.Join(", ", loaded)));
    }
}
