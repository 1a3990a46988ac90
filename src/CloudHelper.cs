/*
 * Forwards authentication, loading, saving and key access to a single ICloud instance created with
 * the class. Dates are kept as strings, and a null date removes its key.
 */
using System;
using UnityEngine;

/// <summary>
/// Static access to the cloud save; the backend is the game's own DefaultCloud, kept in
/// PlayerPrefs.
/// </summary>
public static class CloudHelper
{
    static ICloud _cloud = new DefaultCloud();

    public static string UserID
    {
        get { return _cloud.UserID; }
    }

    public static void Init()
    {
        _cloud.Init();
        // Logs the runtime type name of the backend, such as DefaultCloud.
        Debug.Log("CloudHelper: Init (" + _cloud.GetType().Name + ")");
    }

    public static bool Authenticated()
    {
        return _cloud.Authenticated();
    }

    public static void Authenticate(Action<bool> callback)
    {
        _cloud.Authenticate(callback);
    }

    public static void Load(Action<bool> callback)
    {
        _cloud.Load(callback);
    }

    public static void Save(Action callback)
    {
        // The success flag passed back is ignored, so the caller's callback cannot tell success
        // from failure. A null callback is skipped.
        _cloud.Save(success =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static bool HasKey(string key)
    {
        return _cloud.HasKey(key);
    }

    public static void RemoveKey(string key)
    {
        _cloud.RemoveKey(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        return _cloud.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        _cloud.SetString(key, value);
    }

    /// <summary>
    /// An absent or empty key means no time.
    /// </summary>
    public static DateTime? GetDateTime(string key)
    {
        string text = GetString(key, null);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        // Reads text written by SetDateTime through ToSaveString. Parsing is left to the
        // ToDateTime extension.
        return text.ToDateTime();
    }

    public static void SetDateTime(string key, DateTime? value)
    {
        if (value == null)
        {
            // A null value removes the key instead of storing any text for it.
            RemoveKey(key);
        }
        else
        {
            SetString(key, value.Value.ToSaveString());
        }
    }
}
