/*
 * Holds the session's one GameData and moves it between PlayerPrefs, where it is one serialized
 * string under SaveKey, and the cloud through CloudHelper. Init must run first, since every other
 * member works on the object it builds. SaveLocal writes only when the data is marked Dirty.
 * Pausing also writes to the cloud, and on resume a changed account or cloud copy leads, once the
 * player confirms, to a save and a scene reload.
 */
using System;
using UnityEngine;

/// <summary>
/// Owns the GameData: loads it from the saved string, merges it with the cloud, and writes it
/// back.
/// </summary>
public static class GameDataManager
{
    const string SaveKey = "GameData";

    static GameData _gameData;
    /// <summary>
    /// The account seen at the last load; OnApplicationResume compares against it to notice a
    /// switch of account.
    /// </summary>
    static string _userID;

    public static GameData GameData
    {
        get { return _gameData; }
    }

    /// <summary>
    /// Reads the saved string (defaults when there is none), merges the cloud copy, then calls
    /// onLoaded.
    /// </summary>
    public static void Init(Action onLoaded)
    {
        _gameData = new GameData();
        string saved = PlayerPrefs.GetString(SaveKey, string.Empty);
        if (string.IsNullOrEmpty(saved))
        {
            _gameData.SetDefault();
            Debug.Log("GameDataManager: no save data, using defaults");
        }
        else
        {
            _gameData.Deserialize(saved);
            Debug.Log("GameDataManager: save data loaded");
        }
        // Cleared so that freshly loaded or default data is not written back by the next SaveLocal
        // until something changes it.
        _gameData.Dirty = false;

        _userID = CloudHelper.UserID;
        CloudHelper.Load(success =>
        {
            // A failed cloud load still finishes startup, using the local data only.
            if (!success)
            {
                onLoaded();
                return;
            }

            _gameData.SyncCloud(changed =>
            {
                Debug.Log("GameDataManager: cloud synced" + (changed ? ", local data changed" : string.Empty));
                onLoaded();
            });
        });
    }

    public static void SaveLocal()
    {
        if (_gameData == null || !_gameData.Dirty)
        {
            return;
        }

        PlayerPrefs.SetString(SaveKey, _gameData.Serialize());
        PlayerPrefs.Save();
        _gameData.Dirty = false;
        Debug.Log("GameDataManager: saved");
    }

    public static void OnApplicationPause()
    {
        SaveLocal();
        if (_gameData != null)
        {
            _gameData.WriteCloudIfChanged(null);
        }
    }

    /// <summary>
    /// Another account, or a cloud copy changed on another device, asks the player to reload.
    /// </summary>
    public static void OnApplicationResume()
    {
        if (_gameData == null)
        {
            return;
        }

        CloudHelper.Load(success =>
        {
            if (!success)
            {
                return;
            }

            if (CloudHelper.UserID != _userID)
            {
                // Updated before the prompt, so a later resume with the same account does not ask
                // again even if the player has not reloaded yet.
                _userID = CloudHelper.UserID;
                Manager.ShowMessage(Configs.TextCloudAccountChangedTitle, Configs.TextCloudAccountChangedMessage, Configs.TextCloudReloadButton, () =>
                {
                    _gameData.ReadCloud();
                    Reload();
                });
            }
            else if (_gameData.DataVersionChanged)
            {
                Manager.ShowMessage(Configs.TextCloudDataChangedTitle, Configs.TextCloudDataChangedMessage, Configs.TextCloudReloadButton, () =>
                {
                    _gameData.SyncCloud(changed => Reload());
                });
            }
        });
    }

    static void Reload()
    {
        // SaveLocal runs before the scene reload, so any unsaved change is written first.
        SaveLocal();
        TransitionManager.ReloadScene();
    }
}
