/*
 * Implements ICloud on local PlayerPrefs with no remote service. Authentication always succeeds,
 * Authenticate, Load and Save call their callback at once with true, and the user ID is null.
 */
using UnityEngine;

public class DefaultCloud : ICloud
{
    void ICloud.Init() {}
    
    bool ICloud.Authenticated() { return true; }
    
    void ICloud.Authenticate(System.Action<bool> callback) { callback(true); }
    
    string ICloud.UserID { get { return null; } }
    
    void ICloud.Load(System.Action<bool> callback) { callback(true); }
    
    void ICloud.Save(System.Action<bool> callback) { callback(true); }
    
    bool ICloud.HasKey(string key) { return PlayerPrefs.HasKey(key); }
    
    void ICloud.RemoveKey(string key) { PlayerPrefs.DeleteKey(key); }
    
    /// <summary>
    /// Deletes every PlayerPrefs key, not only the keys written through this class.
    /// </summary>
    void ICloud.Clear() { PlayerPrefs.DeleteAll(); }
    
    int ICloud.GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    
    void ICloud.SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    
    /// <summary>
    /// PlayerPrefs stores no 64-bit integers, so longs are kept as decimal strings; a missing key
    /// returns defaultValue without parsing.
    /// </summary>
    long ICloud.GetLong(string key, long defaultValue) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).ToLong(defaultValue) : defaultValue; }
    
    void ICloud.SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString()); }

    float ICloud.GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
    
    void ICloud.SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
    
    string ICloud.GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
    
    void ICloud.SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}
