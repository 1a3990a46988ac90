/// <summary>
/// Cloud storage contract: Init, an authentication check and request, a user ID, Load and Save
/// reporting success through a bool callback, and key-value access for int, long, float and string,
/// with getters taking defaults.
/// </summary>
public interface ICloud
{
    void Init();
    bool Authenticated();
    void Authenticate(System.Action<bool> callback);
    string UserID { get; }
    void Load(System.Action<bool> callback);
    void Save(System.Action<bool> callback);
    bool HasKey(string key);
    void RemoveKey(string key);
    void Clear();
    int GetInt(string key, int defaultValue = 0);
    void SetInt(string key, int value);
    long GetLong(string key, long defaultValue = 0);
    void SetLong(string key, long value);
    float GetFloat(string key, float defaultValue = 0);
    void SetFloat(string key, float value);
    string GetString(string key, string defaultValue = null);
    void SetString(string key, string value);
}
