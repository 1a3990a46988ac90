using System;
using UnityEngine;

/// <summary>
/// Free gems grow back one at a time, one every EconomicConfig.FreeGemSpawnTime seconds, up to
/// EconomicConfig.FreeGemMax; the time of the last one is saved, so they also grow while the
/// game is closed.
/// </summary>
public static class FreeGemSpawner
{
    public static void Init()
    {
        Update();
        Debug.Log(string.Format("FreeGemSpawner: free gems {0}/{1}", GamePrefs.FreeGem, SingletonScriptableObject<EconomicConfig>.Instance.FreeGemMax));
    }

    public static void Update()
    {
        var config = SingletonScriptableObject<EconomicConfig>.Instance;
        if (GamePrefs.FreeGem >= config.FreeGemMax)
        {
            GamePrefs.FreeGemSpawnTime = null;
            return;
        }

        DateTime now = DateTime.Now;
        if (GamePrefs.FreeGemSpawnTime == null)
        {
            GamePrefs.FreeGemSpawnTime = now;
            return;
        }

        DateTime spawnTime = GamePrefs.FreeGemSpawnTime.Value;
        int count = (int)((now - spawnTime).TotalSeconds / config.FreeGemSpawnTime);
        if (count > 0)
        {
            GamePrefs.FreeGem = Math.Min(config.FreeGemMax, GamePrefs.FreeGem + count);
            GamePrefs.FreeGemSpawnTime = spawnTime.AddSeconds(count * config.FreeGemSpawnTime);
        }
    }
}
